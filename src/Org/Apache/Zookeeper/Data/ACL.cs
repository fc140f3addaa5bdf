/*
 * Serializes an ACL as an int permission mask followed by a nested Id record, and reads them back
 * in that order, creating a fresh Id before filling it.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Data;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.data.ACL, the permissions (read 1, write 2, create 4, delete 8, admin 16) given to an Id.</summary>
public class ACL : IRecord
{
    public ACL() { }

    public ACL(int perms, Id id)
    {
        this.Perms = perms;
        this.Id = id;
    }

    public int Perms { get; set; }

    public Id Id { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteInt(Perms, "perms");
        a_.WriteRecord(Id, "id");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Perms = a_.ReadInt("perms");
        Id = new Id();
        a_.ReadRecord(Id, "id");
        a_.EndRecord(tag);
    }

    public override string ToString() => $"ACL:{{Perms={Perms},Id={Id}}}";

    public override bool Equals(object? peer_) => peer_ is ACL peer && Perms == peer.Perms && Equals(Id, peer.Id);

    /// <summary>
    /// Folds the fields as 37 * (37 * 17 + Perms) plus the Id hash, with a null Id counting 0; for
    /// example, Perms 1 with a null Id gives 37 * 630 = 23310.
    /// </summary>
    public override int GetHashCode() => (37 * ((37 * 17) + Perms)) + (Id?.GetHashCode() ?? 0);
}
