/*
 * Sends a node path and a watch flag, written and read in that same order; with the binary archive
 * a path of 5 UTF-8 bytes makes a 4 + 5 + 1 = 10 byte record.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetDataRequest.</summary>
public class GetDataRequest : IRecord
{
    public GetDataRequest() { }

    public GetDataRequest(string path, bool watch)
    {
        this.Path = path;
        this.Watch = watch;
    }

    public string Path { get; set; }

    public bool Watch { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Path, "path");
        a_.WriteBool(Watch, "watch");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        // Deserialize overwrites both properties in place.
        Path = a_.ReadString("path");
        Watch = a_.ReadBool("watch");
        a_.EndRecord(tag);
    }
}
