/*
 * Wraps a transaction as an integer type plus an opaque byte buffer and reads and writes it
 * through a Jute archive, with the type first and the data second. Equals and GetHashCode look at
 * the type and then at the buffer contents through RecordFields.
 */
namespace Org.Apache.Zookeeper.Txn
{
    using System;
    using System.Text;

    using Org.Apache.Jute;

    /// <summary>
    ///   Ebnf definition:<br/>
    ///   @<p/>
    ///   include "txn.jute"; <p/>
    ///   <b>module</b> org.apache.zookeeper.txn { <br/>
    ///   <b>class</b> Txn {<br/>
    ///   &nbsp;&nbsp;int type; <br/>
    ///   &nbsp;&nbsp;buffer data; <br/>
    ///   } <p/>
    ///   } <p/>
    /// </summary>
    public class Txn : IRecord
    {

        public Txn()
        {
        }

        public Txn(int type, byte[] data)
        {
            this.Type = type;
            this.Data = data;
        }

        public int Type { get; set; }

        public byte[] Data { get; set; }

        public void Serialize(IOutputArchive a_, String tag)
        {
            a_.StartRecord(this, tag);
            // The type goes before the buffer on the wire, and Deserialize relies on this order.
            a_.WriteInt(Type, "type");
            a_.WriteBuffer(Data, "data");
            a_.EndRecord(this, tag);
        }

        public void Deserialize(IInputArchive a_, String tag)
        {
            a_.StartRecord(tag);
            Type = a_.ReadInt("type");
            Data = a_.ReadBuffer("data");
            a_.EndRecord(tag);
        }

        public override String ToString()
        {
            StringBuilder s = new StringBuilder("Txn:{");
            s.Append("Type=").Append(Type);
            // The buffer is appended as an object, giving its type name rather than its bytes.
            s.Append(",Data=").Append(Data);
            s.Append('}');
            return s.ToString();
        }

        public override bool Equals(Object peer_)
        {
            if (!(peer_ is Txn))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            Txn peer = (Txn) peer_;
            bool ret;
            // The int type is checked first, and the buffer comparison runs only when the types
            // match.
            ret = (Type == peer.Type);
            if (!ret)
            {
                return ret;
            }
            ret = RecordFields.SequenceEquals(Data, peer.Data);
            if (!ret)
            {
                return ret;
            }
            return ret;
        }

        public override int GetHashCode()
        {
            int result = 17;
            int ret = Type;
            // With Type 2, result is 37*17+2 = 631 before this step. A buffer hash h then gives
            // 37*631+h = 23347+h.
            result = 37*result + ret;
            ret = RecordFields.SequenceHash(Data);
            result = 37*result + ret;
            return result;
        }
    }

}
