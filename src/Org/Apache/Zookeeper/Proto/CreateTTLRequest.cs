/*
 * Carries a create request with a time-to-live through a Jute archive. Serialize writes path, data
 * buffer, ACL vector, flags and ttl in that order, and Deserialize reads them back in the same
 * order, so the two methods must change together when a field is added or moved. Equals and
 * GetHashCode use the same five fields, and the RecordFields helpers compare and hash the byte
 * buffer and the ACL list by content rather than by reference.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.CreateTTLRequest.</summary>
public class CreateTTLRequest : IRecord
{
    public CreateTTLRequest() { }

    public CreateTTLRequest(string path, byte[] data, System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL> acl, int flags, long ttl)
    {
        this.Path = path;
        this.Data = data;
        this.Acl = acl;
        this.Flags = flags;
        this.Ttl = ttl;
    }

    public string Path { get; set; }

    public byte[] Data { get; set; }

    public System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL> Acl { get; set; }

    public int Flags { get; set; }

    public long Ttl { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Path, "path");
        a_.WriteBuffer(Data, "data");
        // StartVector and EndVector get the list even when it is null; only the element loop is
        // skipped, so the archive decides how a null list is encoded.
        a_.StartVector(Acl, "acl");
        if (Acl != null)
        {
            int len1 = Acl.Count;
            for (int vidx1 = 0; vidx1 < len1; vidx1++)
            {
                Org.Apache.Zookeeper.Data.ACL e1 = Acl[vidx1];
                // Each ACL writes itself as a nested record under the tag "e1", between the
                // vector's start and end markers.
                a_.WriteRecord(e1, "e1");
            }
        }
        a_.EndVector(Acl, "acl");
        a_.WriteInt(Flags, "flags");
        a_.WriteLong(Ttl, "ttl");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Path = a_.ReadString("path");
        Data = a_.ReadBuffer("data");
        IIndex vidx_ = a_.StartVector("acl");
        // When the archive returns no index, Acl is not assigned and keeps whatever value it held
        // before this call; otherwise a new list replaces it.
        if (vidx_ != null)
        {
            Acl = new System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL>();
            // The index, not a count read here, decides when the vector ends; each pass reads one
            // ACL into a fresh object and appends it.
            for (; !vidx_.Done(); vidx_.Incr())
            {
                Org.Apache.Zookeeper.Data.ACL e1 = new Org.Apache.Zookeeper.Data.ACL();
                a_.ReadRecord(e1, "e1");
                Acl.Add(e1);
            }
        }

        a_.EndVector("acl");
        Flags = a_.ReadInt("flags");
        Ttl = a_.ReadLong("ttl");
        a_.EndRecord(tag);
    }

    public override string ToString()
    {
        var s = new System.Text.StringBuilder("CreateTTLRequest:{");
        s.Append("Path=").Append(Path);
        s.Append(",Data=").Append(Data);
        s.Append(",Acl=").Append(Acl);
        s.Append(",Flags=").Append(Flags);
        s.Append(",Ttl=").Append(Ttl);
        s.Append('}');
        return s.ToString();
    }

    public override bool Equals(object? peer_)
    {
        // The type test comes first, so null or another type returns false before the reference
        // shortcut. After that, fields are compared in declaration order and the first mismatch
        // returns false.
        if (!(peer_ is CreateTTLRequest peer))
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

        ret = RecordFields.SequenceEquals(Data, peer.Data);
        if (!ret)
        {
            return ret;
        }

        ret = RecordFields.SequenceEquals(Acl, peer.Acl);
        if (!ret)
        {
            return ret;
        }

        ret = Flags == peer.Flags;
        if (!ret)
        {
            return ret;
        }

        ret = Ttl == peer.Ttl;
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
        result = (37 * result) + ret;
        ret = RecordFields.SequenceHash(Data);
        result = (37 * result) + ret;
        ret = RecordFields.SequenceHash(Acl);
        result = (37 * result) + ret;
        ret = Flags;
        result = (37 * result) + ret;
        // Ttl is cast to int before mixing, and each step multiplies the running value by 37. For
        // example, if Path, Data and Acl each hashed to 0 and Flags were 0, the sequence 17, 629,
        // 23273, 861101, 31860737 would end at 37·31860737 + Ttl, so Ttl 5 gives 1178847274.
        ret = (int)Ttl;
        result = (37 * result) + ret;
        return result;
    }
}
