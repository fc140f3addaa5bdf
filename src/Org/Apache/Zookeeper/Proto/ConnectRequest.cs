using System;
using System.Text;

namespace Org.Apache.Zookeeper.Proto
{
    using Jute;

    /// <summary>
    /// The connect packets are used to establish a connection between
    /// a client and zookeeper server.
    /// When a TCP connection is established to a zookeeper server, the 
    /// client sends a connect packet to start a session with a server
    /// Once the session is started, the session cannot be moved to 
    /// another server.
    /// </summary>
    public class ConnectRequest : IRecord
    {
        /// <summary>
        /// Field order on the wire: protocolVersion, lastZxidSeen, timeOut, sessionId, passwd,
        /// readOnly. Serialize and Deserialize both follow it.
        /// </summary>
        private int protocolVersion;
        /// <summary>
        /// Gets Protocol version.
        /// </summary>
        public int ProtocolVersion
        {
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }
        private long lastZxidSeen;
        /// <summary>
        /// Gets the last zxid seen.
        /// </summary>
        public long LastZxidSeen
        {
            get { return lastZxidSeen; }
            set { lastZxidSeen = value; }
        }
        private int timeOut;
        /// <summary>
        /// Gets the timeout.
        /// </summary>
        public int TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }
        private long sessionId;

        /// <summary>
        /// Gets the session id.
        /// </summary>
        public long SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
        private byte[] passwd;

        /// <summary>
        /// Gets the passwd.
        /// </summary>
        public byte[] Passwd
        {
            get { return passwd; }
            set { passwd = value; }
        }
        private bool readOnly;

        /// <summary>
        /// Gets the ReadOnly.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public ConnectRequest()
        {

        }

        /// <summary>
        /// Creates new instance.
        /// </summary>
        /// <param name="protocolVersion">Protocol version.</param>
        /// <param name="lastZxidSeen">Last zxid seen.</param>
        /// <param name="timeOut">Time out.</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="passwd">Password.</param>
        /// <param name="readOnly">ReadOnly.</param>
        public ConnectRequest(int protocolVersion, long lastZxidSeen, int timeOut, long sessionId, byte[] passwd, bool readOnly)
        {
            this.ProtocolVersion = protocolVersion;
            this.LastZxidSeen = lastZxidSeen;
            this.TimeOut = timeOut;
            this.SessionId = sessionId;
            this.Passwd = passwd;
            this.ReadOnly = readOnly;
        }

        /// <summary>
        /// Serializes object
        /// </summary>
        /// <param name="archive">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive archive, string tag)
        {
            // The long fields (lastZxidSeen, sessionId) and the int fields alternate. Widths and
            // order must match Deserialize exactly.
            archive.StartRecord(this, tag);
            archive.WriteInt(protocolVersion, "protocolVersion");
            archive.WriteLong(lastZxidSeen, "lastZxidSeen");
            archive.WriteInt(timeOut, "timeOut");
            archive.WriteLong(sessionId, "sessionId");
            // passwd is written as a single length-delimited buffer through the archive, in front
            // of the bool.
            archive.WriteBuffer(passwd, "passwd");
            archive.WriteBool(readOnly, "readOnly");
            archive.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="archive">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive archive, string tag)
        {
            // Reads the fields in the order Serialize writes them. Reordering any of them would
            // misalign every later field.
            archive.StartRecord(tag);
            protocolVersion = archive.ReadInt("protocolVersion");
            lastZxidSeen = archive.ReadLong("lastZxidSeen");
            timeOut = archive.ReadInt("timeOut");
            sessionId = archive.ReadLong("sessionId");
            passwd = archive.ReadBuffer("passwd");
            readOnly = archive.ReadBool("readOnly");
            archive.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder("ConnectRequest:{");
            s.Append("ProtocolVersion=").Append(protocolVersion);
            s.Append(",LastZxidSeen=").Append(lastZxidSeen);
            s.Append(",TimeOut=").Append(timeOut);
            s.Append(",SessionId=").Append(sessionId);
            s.Append(",Passwd=").Append(passwd);
            s.Append(",ReadOnly=").Append(ReadOnly);
            s.Append('}');
            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(object peer_)
        {
            if (!(peer_ is ConnectRequest))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            ConnectRequest peer = (ConnectRequest)peer_;
            bool ret = false;
            // The fields are compared in wire order, and the first mismatch returns false at once.
            ret = (protocolVersion == peer.protocolVersion);
            if (!ret)
            {
                return ret;
            }
            ret = (lastZxidSeen == peer.lastZxidSeen);
            if (!ret)
            {
                return ret;
            }
            ret = (timeOut == peer.timeOut);
            if (!ret)
            {
                return ret;
            }
            ret = (sessionId == peer.sessionId);
            if (!ret)
            {
                return ret;
            }
            ret = RecordFields.SequenceEquals(passwd, peer.passwd);
            if (!ret)
            {
                return ret;
            }
            ret = ReadOnly == peer.ReadOnly;

            if (!ret)
            {
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Gets hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // The long fields contribute only their low 32 bits, because of the int casts below.
            int result = 17;
            int ret = protocolVersion;
            result = 37 * result + ret;
            ret = (int)lastZxidSeen;
            result = 37 * result + ret;
            ret = timeOut;
            result = 37 * result + ret;
            ret = (int)sessionId;
            result = 37 * result + ret;
            ret = RecordFields.SequenceHash(passwd);
            result = 37 * result + ret;
            // A false ReadOnly adds 1 and a true one adds 0.
            ret = (ReadOnly == false) ? 1 : 0;
            result = 37 * result + ret;
            return result;
        }
    }
}
