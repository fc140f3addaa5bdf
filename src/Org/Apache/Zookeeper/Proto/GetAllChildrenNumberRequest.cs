/*
 * Carries one path string as a Jute record. Its serialized form is just that string under the tag
 * "path", between StartRecord and EndRecord, and equality and hashing use only the path.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetAllChildrenNumberRequest.</summary>
public class GetAllChildrenNumberRequest : IRecord
{
    public GetAllChildrenNumberRequest() { }

    public GetAllChildrenNumberRequest(string path)
    {
        this.Path = path;
    }

    public string Path { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Path, "path");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        // The path read here replaces any earlier value; the tag argument only frames the record.
        Path = a_.ReadString("path");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetAllChildrenNumberRequest:{");
        s.Append("Path=").Append(Path);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetAllChildrenNumberRequest peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        // Null or another type yields false first; otherwise the result is ordinal string equality
        // of the two paths.
        bool ret = Path.Equals(peer.Path);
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
        ret = Path.GetHashCode();
        // The hash is 629 plus the string hash of Path.
        result = (37 * result) + ret;
        return result;
    }
}
