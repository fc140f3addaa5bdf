/*
 * Carries a path and an int version through a Jute archive. Serialize and Deserialize handle path
 * first and version second, and Equals and GetHashCode use both fields.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.DeleteRequest.</summary>
public class DeleteRequest : IRecord
{
    public DeleteRequest() { }

    public DeleteRequest(string path, int version)
    {
        this.Path = path;
        this.Version = version;
    }

    public string Path { get; set; }

    public int Version { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Path, "path");
        a_.WriteInt(Version, "version");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Path = a_.ReadString("path");
        Version = a_.ReadInt("version");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("DeleteRequest:{");
        s.Append("Path=").Append(Path);
        s.Append(",Version=").Append(Version);
        s.Append('}');
        return s.ToString();
    }

    /// <summary>
    /// Returns false for null or other types before the reference check. It then compares Path with
    /// ordinal string equality and Version numerically.
    /// </summary>
    public override bool Equals(object? peer_)
    {
        if (!(peer_ is DeleteRequest peer))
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

        ret = Version == peer.Version;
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
        // Worked example: a Path hashing to h and a Version of 2 give 37·(629 + h) + 2, because
        // the seed 17 times 37 is 629.
        ret = Path.GetHashCode();
        result = (37 * result) + ret;
        ret = Version;
        result = (37 * result) + ret;
        return result;
    }
}
