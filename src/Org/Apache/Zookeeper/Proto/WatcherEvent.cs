/*
 * Carries an int type, an int state and a path string in that order; the path goes last, after the
 * two fixed 4-byte ints, and may be null.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.WatcherEvent.</summary>
public class WatcherEvent : IRecord
{
    public WatcherEvent() { }

    public WatcherEvent(int type, int state, string path)
    {
        this.Type = type;
        this.State = state;
        this.Path = path;
    }

    /// <summary>
    /// Kept as a raw int; this record does no conversion to EventType.
    /// </summary>
    public int Type { get; set; }

    public int State { get; set; }

    public string Path { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteInt(Type, "type");
        a_.WriteInt(State, "state");
        a_.WriteString(Path, "path");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Type = a_.ReadInt("type");
        State = a_.ReadInt("state");
        Path = a_.ReadString("path");
        a_.EndRecord(tag);
    }
}
