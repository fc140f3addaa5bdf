/*
 * Carries a list of child names as a Jute record. Serialize writes them as one vector under
 * "children", and Deserialize rebuilds the list from the archive's index. Equals and GetHashCode
 * compare and hash the list contents through RecordFields rather than the list reference.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetChildrenResponse.</summary>
public class GetChildrenResponse : IRecord
{
    public GetChildrenResponse() { }

    public GetChildrenResponse(System.Collections.Generic.List<string> children)
    {
        this.Children = children;
    }

    public System.Collections.Generic.List<string> Children { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        // StartVector and EndVector get the list even when it is null; the loop that writes each
        // name runs only for a non-null list.
        a_.StartVector(Children, "children");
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
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        IIndex vidx_ = a_.StartVector("children");
        // A null index leaves Children as it was. Otherwise a new list replaces it and receives
        // one string per step, so an index that is done at once yields an empty list.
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
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetChildrenResponse:{");
        s.Append("Children=").Append(Children);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetChildrenResponse peer))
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

        return ret;
    }

    public override int GetHashCode()
    {
        int result = 17;
        int ret;
        ret = RecordFields.SequenceHash(Children);
        // The result is 629 plus the sequence hash of the list.
        result = (37 * result) + ret;
        return result;
    }
}
