/*
 * Wraps a single int count as a Jute record, written and read under the tag "totalNumber", with
 * equality and hashing based on that one value.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetAllChildrenNumberResponse.</summary>
public class GetAllChildrenNumberResponse : IRecord
{
    public GetAllChildrenNumberResponse() { }

    public GetAllChildrenNumberResponse(int totalNumber)
    {
        this.TotalNumber = totalNumber;
    }

    public int TotalNumber { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteInt(TotalNumber, "totalNumber");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        // The int read here replaces TotalNumber; the tag only brackets the record through
        // StartRecord and EndRecord.
        TotalNumber = a_.ReadInt("totalNumber");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetAllChildrenNumberResponse:{");
        s.Append("TotalNumber=").Append(TotalNumber);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetAllChildrenNumberResponse peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        // Two instances are equal exactly when the counts match, after the type test has rejected
        // null and other types.
        bool ret = TotalNumber == peer.TotalNumber;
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
        ret = TotalNumber;
        // For example, a count of 3 hashes to 37·17 + 3 = 632.
        result = (37 * result) + ret;
        return result;
    }
}
