/*
 * Echoes a single path string in the same one-field layout as SyncRequest, so the two records'
 * bytes are identical for the same path.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.SyncResponse.</summary>
public class SyncResponse : IRecord
{
    public SyncResponse() { }

    public SyncResponse(string path)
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
