/*
 * Wraps a single int error code as a Jute record, written and read under the tag "err", with
 * equality and hashing based on that one value.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.ErrorResponse.</summary>
public class ErrorResponse : IRecord
{
    public ErrorResponse() { }

    public ErrorResponse(int err)
    {
        this.Err = err;
    }

    public int Err { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteInt(Err, "err");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Err = a_.ReadInt("err");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("ErrorResponse:{");
        s.Append("Err=").Append(Err);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is ErrorResponse peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        // Two instances are equal exactly when their Err values match; the type test above has
        // already returned false for null.
        bool ret = Err == peer.Err;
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
        ret = Err;
        // The hash is 629 plus Err, so Err 5 gives 634. With default unchecked arithmetic, an Err
        // near int.MaxValue wraps around.
        result = (37 * result) + ret;
        return result;
    }
}
