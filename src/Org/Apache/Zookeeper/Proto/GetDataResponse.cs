/*
 * Pairs a node's data bytes with its Stat record. Serialize writes the buffer and then the nested
 * Stat, and Deserialize reads them in that order. Equals and GetHashCode compare the bytes by
 * content through RecordFields and defer to Stat.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetDataResponse.</summary>
public class GetDataResponse : IRecord
{
    public GetDataResponse() { }

    public GetDataResponse(byte[] data, Org.Apache.Zookeeper.Data.Stat stat)
    {
        this.Data = data;
        this.Stat = stat;
    }

    public byte[] Data { get; set; }

    public Org.Apache.Zookeeper.Data.Stat Stat { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteBuffer(Data, "data");
        a_.WriteRecord(Stat, "stat");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Data = a_.ReadBuffer("data");
        // Stat is newly created before ReadRecord fills it, so after a read it is not null; Data
        // is whatever ReadBuffer returns.
        Stat = new Org.Apache.Zookeeper.Data.Stat();
        a_.ReadRecord(Stat, "stat");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetDataResponse:{");
        // The byte array and Stat are appended through their ToString, so the array shows its type
        // name rather than its bytes.
        s.Append("Data=").Append(Data);
        s.Append(",Stat=").Append(Stat);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetDataResponse peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        bool ret = RecordFields.SequenceEquals(Data, peer.Data);
        if (!ret)
        {
            return ret;
        }

        ret = Stat.Equals(peer.Stat);
        if (!ret)
        {
            return ret;
        }

        return ret;
    }

    public override int GetHashCode()
    {
        int result = 17;
        int ret;
        ret = RecordFields.SequenceHash(Data);
        result = (37 * result) + ret;
        ret = Stat.GetHashCode();
        // The result is 37·(629 + dataHash) + statHash.
        result = (37 * result) + ret;
        return result;
    }
}
