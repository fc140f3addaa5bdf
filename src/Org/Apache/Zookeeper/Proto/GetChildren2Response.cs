/*
 * Pairs a list of child names with a Stat record. Serialize writes the string vector and then the
 * nested Stat, and Deserialize reads them back in that order. Equals and GetHashCode compare the
 * list contents through RecordFields and defer to Stat for the rest.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetChildren2Response.</summary>
public class GetChildren2Response : IRecord
{
    public GetChildren2Response() { }

    public GetChildren2Response(System.Collections.Generic.List<string> children, Org.Apache.Zookeeper.Data.Stat stat)
    {
        this.Children = children;
        this.Stat = stat;
    }

    public System.Collections.Generic.List<string> Children { get; set; }

    public Org.Apache.Zookeeper.Data.Stat Stat { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.StartVector(Children, "children");
        // Only the element writes depend on the list being non-null; StartVector and EndVector are
        // still called with the list.
        if (Children != null)
        {
            int len1 = Children.Count;
            for (int vidx1 = 0; vidx1 < len1; vidx1++)
            {
                string e1 = Children[vidx1];
                a_.WriteString(e1, e1);
            }
        }
        a_.EndVector(Children, "children");
        a_.WriteRecord(Stat, "stat");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        IIndex vidx_ = a_.StartVector("children");
        // If no index is returned, Children keeps its earlier value. Otherwise a new list is
        // filled with one string per index step until Done reports the end.
        if (vidx_ != null)
        {
            Children = new System.Collections.Generic.List<string>();
            for (; !vidx_.Done(); vidx_.Incr())
            {
                string e1 = a_.ReadString("e1");
                Children.Add(e1);
            }
        }

        a_.EndVector("children");
        // A fresh Stat is created and then filled, so any Stat object assigned earlier is left
        // untouched.
        Stat = new Org.Apache.Zookeeper.Data.Stat();
        a_.ReadRecord(Stat, "stat");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetChildren2Response:{");
        s.Append("Children=").Append(Children);
        s.Append(",Stat=").Append(Stat);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetChildren2Response peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        bool ret = RecordFields.SequenceEquals(Children, peer.Children);
        if (!ret)
        {
            return ret;
        }

        // Children are compared element by element first; Stat is compared with its own Equals
        // only when the lists match.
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
        ret = RecordFields.SequenceHash(Children);
        result = (37 * result) + ret;
        // The result is 37·(629 + childrenHash) + statHash.
        ret = Stat.GetHashCode();
        result = (37 * result) + ret;
        return result;
    }
}
