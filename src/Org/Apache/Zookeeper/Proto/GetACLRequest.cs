/*
 * Carries one path string as a Jute record. Serialize and Deserialize write and read it under the
 * tag "path", and Equals and GetHashCode depend only on that string.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetACLRequest.</summary>
public class GetACLRequest : IRecord
{
    public GetACLRequest() { }

    public GetACLRequest(string path)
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
        // Deserialize overwrites Path with whatever the archive reads. The tag passed in only
        // frames the record through StartRecord and EndRecord.
        Path = a_.ReadString("path");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetACLRequest:{");
        s.Append("Path=").Append(Path);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetACLRequest peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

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
        // The result is 629 plus the string hash of Path.
        result = (37 * result) + ret;
        return result;
    }
}
