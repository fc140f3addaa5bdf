/*
 * Serializes a path, a vector of ACL records and a version: the vector starts with its count, or
 * -1 for a null list, then each ACL as a nested record. Deserialize builds a new list only when
 * StartVector returns an index, so for -1 it leaves Acl untouched, which is null on a fresh
 * instance, while a count of 0 gives an empty list.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.SetACLRequest.</summary>
public class SetACLRequest : IRecord
{
    public SetACLRequest() { }

    public SetACLRequest(string path, System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL> acl, int version)
    {
        this.Path = path;
        this.Acl = acl;
        this.Version = version;
    }

    public string Path { get; set; }

    public System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL> Acl { get; set; }

    public int Version { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteString(Path, "path");
        a_.StartVector(Acl, "acl");
        if (Acl != null)
        {
            foreach (Org.Apache.Zookeeper.Data.ACL e1 in Acl)
            {
                a_.WriteRecord(e1, "e1");
            }
        }
        a_.EndVector(Acl, "acl");
        a_.WriteInt(Version, "version");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Path = a_.ReadString("path");
        IIndex vidx_ = a_.StartVector("acl");
        if (vidx_ != null)
        {
            Acl = new System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ACL>();
            // The index counts the elements down, so a count of 2 reads two ACL records and then
            // stops at Done.
            for (; !vidx_.Done(); vidx_.Incr())
            {
                var e1 = new Org.Apache.Zookeeper.Data.ACL();
                a_.ReadRecord(e1, "e1");
                Acl.Add(e1);
            }
        }
        a_.EndVector("acl");
        Version = a_.ReadInt("version");
        a_.EndRecord(tag);
    }
}
