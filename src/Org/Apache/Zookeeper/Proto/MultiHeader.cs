/*
 * Carries an int type, a done flag and an int error code, serialized in that order as 4, 1 and 4
 * bytes by the binary archive, so each header takes 9 bytes.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.MultiHeader.</summary>
public class MultiHeader : IRecord
{
    public MultiHeader() { }

    public MultiHeader(int type, bool done, int err)
    {
        this.Type = type;
        this.Done = done;
        this.Err = err;
    }

    public int Type { get; set; }

    /// <summary>
    /// Read back as true from any nonzero byte, not only from 1.
    /// </summary>
    public bool Done { get; set; }

    public int Err { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.WriteInt(Type, "type");
        a_.WriteBool(Done, "done");
        a_.WriteInt(Err, "err");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        Type = a_.ReadInt("type");
        Done = a_.ReadBool("done");
        Err = a_.ReadInt("err");
        a_.EndRecord(tag);
    }
}
