/*
 * Carries a list of path strings as a Jute record. Serialize writes them as one vector under
 * "ephemerals", and Deserialize rebuilds the list from the archive's index. Equals and GetHashCode
 * compare and hash the contents through RecordFields.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetEphemeralsResponse.</summary>
public class GetEphemeralsResponse : IRecord
{
    public GetEphemeralsResponse() { }

    public GetEphemeralsResponse(System.Collections.Generic.List<string> ephemerals)
    {
        this.Ephemerals = ephemerals;
    }

    public System.Collections.Generic.List<string> Ephemerals { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        // The list goes to StartVector and EndVector even if it is null; names are written one by
        // one only when it is non-null.
        a_.StartVector(Ephemerals, "ephemerals");
        if (Ephemerals != null)
        {
            int len1 = Ephemerals.Count;
            for (int vidx1 = 0; vidx1 < len1; vidx1++)
            {
                string e1 = Ephemerals[vidx1];
                a_.WriteString(e1, e1);
            }
        }
        a_.EndVector(Ephemerals, "ephemerals");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        IIndex vidx_ = a_.StartVector("ephemerals");
        // If the archive returns no index, Ephemerals is left unchanged. Otherwise a new list
        // replaces it, with one string read per step until Done returns true.
        if (vidx_ != null)
        {
            Ephemerals = new System.Collections.Generic.List<string>();
            for (; !vidx_.Done(); vidx_.Incr())
            {
                string e1 = a_.ReadString("e1");
                Ephemerals.Add(e1);
            }
        }

        a_.EndVector("ephemerals");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetEphemeralsResponse:{");
        s.Append("Ephemerals=").Append(Ephemerals);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetEphemeralsResponse peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        // The list contents, not the list reference, decide equality, as RecordFields compares
        // them in sequence.
        bool ret = RecordFields.SequenceEquals(Ephemerals, peer.Ephemerals);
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
        ret = RecordFields.SequenceHash(Ephemerals);
        // The result is 629 plus the sequence hash of the list.
        result = (37 * result) + ret;
        return result;
    }
}
