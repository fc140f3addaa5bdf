/*
 * Carries a session identity's auth scheme and user as two strings, written and read in that
 * order; either may be null, which the binary archives write as length -1 and read back as null.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Data;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.data.ClientInfo, one identity of a session as whoAmI tells it.</summary>
public class ClientInfo : IRecord
{
    public ClientInfo() { }

    public ClientInfo(string authScheme, string user)
    {
        this.AuthScheme = authScheme;
        this.User = user;
    }

    public string AuthScheme { get; set; }

    public string User { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(AuthScheme, "authScheme");
        a_.WriteString(User, "user");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        AuthScheme = a_.ReadString("authScheme");
        User = a_.ReadString("user");
        a_.EndRecord(tag);
    }

    public override string ToString() => $"ClientInfo:{{AuthScheme={AuthScheme},User={User}}}";

    /// <summary>
    /// String equality compares by value, and two null fields count as equal.
    /// </summary>
    public override bool Equals(object? peer_) =>
        peer_ is ClientInfo peer && AuthScheme == peer.AuthScheme && User == peer.User;

    /// <summary>
    /// Null fields hash as 0, which agrees with Equals treating two nulls as equal.
    /// </summary>
    public override int GetHashCode() => (37 * ((37 * 17) + (AuthScheme?.GetHashCode() ?? 0))) + (User?.GetHashCode() ?? 0);
}
