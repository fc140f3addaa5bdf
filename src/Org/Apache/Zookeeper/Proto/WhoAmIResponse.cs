/*
 * Holds a list of ClientInfo records sent as one vector: a count, or -1 for a null list, followed
 * by each entry's auth scheme and user strings. Deserialize adds one new ClientInfo per counted
 * element, and when the count is negative it leaves the property untouched, so a fresh instance
 * keeps null.
 */
using Org.Apache.Jute;

namespace Org.Apache.Zookeeper.Proto;

/// <summary>ZooKeeper jute record: org.apache.zookeeper.proto.WhoAmIResponse.</summary>
public class WhoAmIResponse : IRecord
{
    public WhoAmIResponse() { }

    public WhoAmIResponse(System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ClientInfo> clientInfo)
    {
        this.ClientInfo = clientInfo;
    }

    public System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ClientInfo> ClientInfo { get; set; }

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        a_.StartVector(ClientInfo, "clientInfo");
        if (ClientInfo != null)
        {
            foreach (Org.Apache.Zookeeper.Data.ClientInfo e1 in ClientInfo)
            {
                a_.WriteRecord(e1, "e1");
            }
        }
        a_.EndVector(ClientInfo, "clientInfo");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        IIndex vidx_ = a_.StartVector("clientInfo");
        if (vidx_ != null)
        {
            ClientInfo = new System.Collections.Generic.List<Org.Apache.Zookeeper.Data.ClientInfo>();
            // A count of 0 is done at once and yields an empty, non-null list.
            for (; !vidx_.Done(); vidx_.Incr())
            {
                var e1 = new Org.Apache.Zookeeper.Data.ClientInfo();
                a_.ReadRecord(e1, "e1");
                ClientInfo.Add(e1);
            }
        }
        a_.EndVector("clientInfo");
        a_.EndRecord(tag);
    }
}
