/*
 * Serializes a path, a data buffer and an expected version in that order; the buffer carries its
 * own length, -1 for null, so null data reads back as null and empty data as an empty array.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.SetDataRequest.</summary>
public class SetDataRequest : IRecord
{
    public SetDataRequest() { }

    public SetDataRequest(string path, byte[] data, int version)
    {
        this.Path = path;
        this.Data = data;
        this.Version = version;
    }

    public string Path { get; set; }

    public byte[] Data { get; set; }

    public int Version { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Path, "path");
        // The length prefix is what lets the reader find where the version that follows begins.
        a_.WriteBuffer(Data, "data");
        a_.WriteInt(Version, "version");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Path = a_.ReadString("path");
        Data = a_.ReadBuffer("data");
        Version = a_.ReadInt("version");
        a_.EndRecord(tag);
    }
}
