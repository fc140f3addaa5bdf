/*
 * Carries eleven node metadata fields, serialized and deserialized in one fixed sequence: four
 * longs, three ints, a long, two ints and a long. Both methods must list the fields in the same
 * order, because the archive tracks no tags and a swapped pair would shift every later field.
 * Equality compares all eleven fields, and the hash folds the same eleven values.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Data;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.data.Stat, the zxids, times, versions and sizes of a node.</summary>
public class Stat : IRecord
{
    public Stat() { }

    /// <summary>
    /// The arguments follow the wire order, so the positional constructor and Serialize agree field
    /// for field.
    /// </summary>
    public Stat(long czxid, long mzxid, long ctime, long mtime, int version, int cversion, int aversion,
        long ephemeralOwner, int dataLength, int numChildren, long pzxid)
    {
        this.Czxid = czxid;
        this.Mzxid = mzxid;
        this.Ctime = ctime;
        this.Mtime = mtime;
        this.Version = version;
        this.Cversion = cversion;
        this.Aversion = aversion;
        this.EphemeralOwner = ephemeralOwner;
        this.DataLength = dataLength;
        this.NumChildren = numChildren;
        this.Pzxid = pzxid;
    }

    public long Czxid { get; set; }

    public long Mzxid { get; set; }

    public long Ctime { get; set; }

    public long Mtime { get; set; }

    public int Version { get; set; }

    public int Cversion { get; set; }

    public int Aversion { get; set; }

    public long EphemeralOwner { get; set; }

    public int DataLength { get; set; }

    public int NumChildren { get; set; }

    public long Pzxid { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        // With BinaryOutputArchive a Stat takes 8 * 6 + 4 * 5 = 68 bytes, with no length prefix or
        // record header.
        a_.WriteLong(Czxid, "czxid");
        a_.WriteLong(Mzxid, "mzxid");
        a_.WriteLong(Ctime, "ctime");
        a_.WriteLong(Mtime, "mtime");
        a_.WriteInt(Version, "version");
        a_.WriteInt(Cversion, "cversion");
        a_.WriteInt(Aversion, "aversion");
        a_.WriteLong(EphemeralOwner, "ephemeralOwner");
        a_.WriteInt(DataLength, "dataLength");
        a_.WriteInt(NumChildren, "numChildren");
        a_.WriteLong(Pzxid, "pzxid");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        // Fills this instance in place, so a stream that ends partway leaves the earlier fields
        // already overwritten.
        a_.StartRecord(tag);
        Czxid = a_.ReadLong("czxid");
        Mzxid = a_.ReadLong("mzxid");
        Ctime = a_.ReadLong("ctime");
        Mtime = a_.ReadLong("mtime");
        Version = a_.ReadInt("version");
        Cversion = a_.ReadInt("cversion");
        Aversion = a_.ReadInt("aversion");
        EphemeralOwner = a_.ReadLong("ephemeralOwner");
        DataLength = a_.ReadInt("dataLength");
        NumChildren = a_.ReadInt("numChildren");
        Pzxid = a_.ReadLong("pzxid");
        a_.EndRecord(tag);
    }

    public override string ToString() =>
        $"Stat:{{Czxid={Czxid},Mzxid={Mzxid},Ctime={Ctime},Mtime={Mtime},Version={Version},Cversion={Cversion}," +
        $"Aversion={Aversion},EphemeralOwner={EphemeralOwner},DataLength={DataLength},NumChildren={NumChildren},Pzxid={Pzxid}}}";

    public override bool Equals(object? peer_) =>
        peer_ is Stat peer && Czxid == peer.Czxid && Mzxid == peer.Mzxid && Ctime == peer.Ctime && Mtime == peer.Mtime
        && Version == peer.Version && Cversion == peer.Cversion && Aversion == peer.Aversion
        && EphemeralOwner == peer.EphemeralOwner && DataLength == peer.DataLength && NumChildren == peer.NumChildren
        && Pzxid == peer.Pzxid;

    /// <summary>The 17/37 fold of the other records; the long fields give their low 32 bits.</summary>
    public override int GetHashCode()
    {
        // For a Stat with only Czxid set to 1, the first step gives 37 * 17 + 1 = 630, and each of
        // the remaining ten fields multiplies the running value by 37.
        int result = 17;
        // The int fields widen to long in the array and narrow back unchanged, so only the longs
        // lose their high 32 bits; for example, a Czxid of 0x1_0000_0000 adds 0.
        foreach (long field in new[] { Czxid, Mzxid, Ctime, Mtime, Version, Cversion, Aversion, EphemeralOwner, DataLength, NumChildren, Pzxid })
        {
            result = (37 * result) + (int)field;
        }
        return result;
    }
}
