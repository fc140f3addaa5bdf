/*
 * Wraps one Stat as a nested record with no bytes of its own; Deserialize replaces Stat with a
 * fresh instance before filling it, so an earlier Stat object is not changed.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.SetACLResponse.</summary>
public class SetACLResponse : IRecord
{
    public SetACLResponse() { }

    public SetACLResponse(Org.Apache.Zookeeper.Data.Stat stat)
    {
        this.Stat = stat;
    }

    public Org.Apache.Zookeeper.Data.Stat Stat { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteRecord(Stat, "stat");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Stat = new Org.Apache.Zookeeper.Data.Stat();
        a_.ReadRecord(Stat, "stat");
        a_.EndRecord(tag);
    }
}
