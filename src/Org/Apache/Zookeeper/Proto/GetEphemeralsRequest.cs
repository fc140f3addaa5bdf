/*
 * Carries one prefix path string as a Jute record, written and read under the tag "prefixPath",
 * with equality and hashing based on that string alone.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.GetEphemeralsRequest.</summary>
public class GetEphemeralsRequest : IRecord
{
    public GetEphemeralsRequest() { }

    public GetEphemeralsRequest(string prefixPath)
    {
        this.PrefixPath = prefixPath;
    }

    public string PrefixPath { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(PrefixPath, "prefixPath");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        // The string read here replaces PrefixPath; the tag argument only frames the record
        // through StartRecord and EndRecord.
        PrefixPath = a_.ReadString("prefixPath");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("GetEphemeralsRequest:{");
        s.Append("PrefixPath=").Append(PrefixPath);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        if (!(peer_ is GetEphemeralsRequest peer))
        {
            return false;
        }

        if (ReferenceEquals(peer_, this))
        {
            return true;
        }

        // After the type test rejects null and other types, equality is ordinal string equality of
        // the two prefix paths.
        bool ret = PrefixPath.Equals(peer.PrefixPath);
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
        ret = PrefixPath.GetHashCode();
        // The hash is 629 plus the string hash, so a prefix hashing to 1 gives 630.
        result = (37 * result) + ret;
        return result;
    }
}
