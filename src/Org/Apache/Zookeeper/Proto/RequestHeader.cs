/*
 * Two ints, xid then type, written and read in that order; the binary archive encodes them as 8
 * big-endian bytes.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.RequestHeader.</summary>
public class RequestHeader : IRecord
{
    public RequestHeader() { }

    public RequestHeader(int xid, int type)
    {
        this.Xid = xid;
        this.Type = type;
    }

    public int Xid { get; set; }

    /// <summary>
    /// A raw int with no enum of its own here; Deserialize keeps whatever value arrives.
    /// </summary>
    public int Type { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteInt(Xid, "xid");
        a_.WriteInt(Type, "type");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Xid = a_.ReadInt("xid");
        Type = a_.ReadInt("type");
        a_.EndRecord(tag);
    }
}
