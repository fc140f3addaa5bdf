/*
 * Holds an int xid, a long zxid and an int err, written and read in that order; with the binary
 * archive a reply header is 4 + 8 + 4 = 16 bytes.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.ReplyHeader.</summary>
public class ReplyHeader : IRecord
{
    public ReplyHeader() { }

    public ReplyHeader(int xid, long zxid, int err)
    {
        this.Xid = xid;
        this.Zxid = zxid;
        this.Err = err;
    }

    public int Xid { get; set; }

    public long Zxid { get; set; }

    /// <summary>
    /// Kept as a raw int; 0 equals KeeperException.Code.Ok.
    /// </summary>
    public int Err { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteInt(Xid, "xid");
        a_.WriteLong(Zxid, "zxid");
        a_.WriteInt(Err, "err");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Xid = a_.ReadInt("xid");
        Zxid = a_.ReadLong("zxid");
        Err = a_.ReadInt("err");
        a_.EndRecord(tag);
    }
}
