/*
 * Holds an ACL list and a Stat record for a response. Serialize writes the ACL vector before the
 * nested Stat, and Deserialize reads them in that order, so the wire layout depends on it. Equals
 * and GetHashCode compare list contents through the RecordFields helpers and defer to the Stat
 * record's own equality and hash.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetACLResponse.</summary>
public class GetACLResponse : IRecord
{
    public GetACLResponse() { }

    public GetACLResponse(System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL> acl, Org.Apache.Zookeeper.Data.Stat stat)
    {
        this.Acl = acl;
        this.Stat = stat;
    }

    public System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL> Acl { get; set; }

    public Org.Apache.Zookeeper.Data.Stat Stat { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        // The list is passed to StartVector and EndVector even if it is null. Only the per-element
        // writes are skipped, and each ACL is nested under the tag "e1".
        a_.StartVector(Acl, "acl");
        if (Acl != null)
        {
            int len1 = Acl.Count;
            for (int vidx1 = 0; vidx1 < len1; vidx1++)
            {
                Org.Apache.Zookeeper.Data.ACL e1 = Acl[vidx1];
                a_.WriteRecord(e1, "e1");
            }
        }
        a_.EndVector(Acl, "acl");
        a_.WriteRecord(Stat, "stat");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        IIndex vidx_ = a_.StartVector("acl");
        // If the archive returns no index, Acl keeps its earlier value instead of being reset to
        // null or empty.
        if (vidx_ != null)
        {
            Acl = new System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL>();
            for (; !vidx_.Done(); vidx_.Incr())
            {
                Org.Apache.Zookeeper.Data.ACL e1 = new Org.Apache.Zookeeper.Data.ACL();
                a_.ReadRecord(e1, "e1");
                Acl.Add(e1);
            }
        }

        a_.EndVector("acl");
        // A fresh Stat is created before ReadRecord fills it, so after a successful read Stat is
        // non-null whatever it held before.
        Stat = new Org.Apache.Zookeeper.Data.Stat();
        a_.ReadRecord(Stat, "stat");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetACLResponse:{");
        s.Append("Acl=").Append(Acl);
        s.Append(",Stat=").Append(Stat);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetACLResponse peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        bool ret = RecordFields.SequenceEquals(Acl, peer.Acl);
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
        ret = RecordFields.SequenceHash(Acl);
        result = (37 * result) + ret;
        // Combined as 37·(629 + aclHash) + statHash.
        ret = Stat.GetHashCode();
        result = (37 * result) + ret;
        return result;
    }
}
