/*
 * Serializes a scheme and an identifier string in that order under the tags scheme and id;
 * Deserialize overwrites both fields on the existing instance, which is why ACL creates a new Id
 * before reading into it.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Data;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.data.Id, an authentication scheme and the identity in it.</summary>
public class Id : IRecord
{
    public Id() { }

    public Id(string scheme, string identifier)
    {
        this.Scheme = scheme;
        this.Identifier = identifier;
    }

    public string Scheme { get; set; }

    /// <summary>The id field; a member may not share its class's name.</summary>
    public string Identifier { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Scheme, "scheme");
        // The wire tag stays id even though the property is named Identifier.
        a_.WriteString(Identifier, "id");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Scheme = a_.ReadString("scheme");
        Identifier = a_.ReadString("id");
        a_.EndRecord(tag);
    }

    public override string ToString() => $"Id:{{Scheme={Scheme},Id={Identifier}}}";

    public override bool Equals(object? peer_) =>
        peer_ is Id peer && Scheme == peer.Scheme && Identifier == peer.Identifier;

    /// <summary>
    /// Uses the same 37/17 fold as ACL and ClientInfo, with null strings adding 0.
    /// </summary>
    public override int GetHashCode() => (37 * ((37 * 17) + (Scheme?.GetHashCode() ?? 0))) + (Identifier?.GetHashCode() ?? 0);
}
