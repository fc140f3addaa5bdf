/*
 * Carries only a path, written as a length-prefixed UTF-8 string; with the binary archive a 3-byte
 * path becomes 4 + 3 = 7 bytes, and a null path becomes the four bytes of -1.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.SyncRequest.</summary>
public class SyncRequest : IRecord
{
    public SyncRequest() { }

    public SyncRequest(string path)
    {
        this.Path = path;
    }

    public string Path { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Path, "path");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Path = a_.ReadString("path");
        a_.EndRecord(tag);
    }
}
