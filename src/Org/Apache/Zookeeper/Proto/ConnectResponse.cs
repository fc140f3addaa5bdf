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
    public class ConnectResponse : IRecord
    {
        /// <summary>
        /// Wire order: protocolVersion, timeOut, sessionId, passwd, readOnly. Unlike ConnectRequest
        /// there is no lastZxidSeen field.
        /// </summary>
        private int protocolVersion;
        /// <summary>
        /// Gets protocol version.
        /// </summary>
        public int ProtocolVersion
        {
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }
        private int timeOut;
        /// <summary>
        /// Gets time out.
        /// </summary>
        public int TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }
        private long sessionId;

        /// <summary>
        /// Gets session id.
        /// </summary>
        public long SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
        private byte[] passwd;

        /// <summary>
        /// Gets passwd.
        /// </summary>
        public byte[] Passwd
        {
            get { return passwd; }
            set { passwd = value; }
        }
        private bool readOnly;

        /// <summary>
        /// Gets Readonly.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }


        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public ConnectResponse()
        {

        }

        /// <summary>
        /// Constructs new instance from values.
        /// </summary>
        /// <param name="protocolVersion">Protocol version.</param>
        /// <param name="timeOut">Time out.</param>
        /// <param name="sessionId">Session id.</param>
        /// <param name="passwd">Password.</param>
        /// <param name="readOnly">Readonly.</param>
        public ConnectResponse(int protocolVersion, int timeOut, long sessionId, byte[] passwd, bool readOnly)
        {
            this.ProtocolVersion = protocolVersion;
            this.TimeOut = timeOut;
            this.SessionId = sessionId;
            this.Passwd = passwd;
            this.ReadOnly = readOnly;
        }

        /// <summary>
        /// Serializes object.
        /// </summary>
        /// <param name="archive">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive archive, string tag)
        {
            // The order and widths here must mirror Deserialize: int, int, long, buffer, bool.
            archive.StartRecord(this, tag);
            archive.WriteInt(protocolVersion, "protocolVersion");
            archive.WriteInt(timeOut, "timeOut");
            archive.WriteLong(sessionId, "sessionId");
            archive.WriteBuffer(passwd, "passwd");
            archive.WriteBool(readOnly, "readOnly");
            archive.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object.
        /// </summary>
        /// <param name="archive">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive archive, string tag)
        {
            // The fields are read back in the order Serialize wrote them.
            archive.StartRecord(tag);
            protocolVersion = archive.ReadInt("protocolVersion");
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
            StringBuilder s = new StringBuilder("ConnectResponse:{");
            s.Append("ProtocolVersion=").Append(protocolVersion);
            s.Append(",TimeOut=").Append(timeOut);
            s.Append(",SessionId=").Append(sessionId);
            s.Append(",Passwd=").Append(passwd);
            s.Append(",ReadOnly=").Append(readOnly);
            s.Append("}");
            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value.
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(object peer_)
        {
            // Null or another type returns false before any field is read.
            if (!(peer_ is ConnectResponse))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            ConnectResponse peer=(ConnectResponse)peer_;
            bool ret = false;

            // Fields are checked in wire order and the method returns at the first mismatch.
            ret = (protocolVersion == peer.protocolVersion) ;
            if (!ret) {
                return ret;
            }
            ret = (timeOut == peer.timeOut) ;
            if (!ret) {
                return ret;
            }
            ret = (sessionId == peer.sessionId) ;
            if (!ret) {
                return ret;
            }
            ret = RecordFields.SequenceEquals(passwd, peer.passwd) ;
            if (!ret) {
                return ret;
            }
            ret = (readOnly == peer.readOnly) ;
            if (!ret) {
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Gets hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // sessionId is cast to int, so only its low 32 bits affect the hash.
            int result = 17;
            int ret = protocolVersion;
            result = 37 * result + ret;
            ret = timeOut;
            result = 37 * result + ret;
            ret = (int)sessionId;
            result = 37 * result + ret;
            ret = RecordFields.SequenceHash(passwd);
            result = 37 * result + ret;
            // A false readOnly adds 1 to the hash and a true one adds 0.
            ret = (readOnly == false) ? 1 : 0;
            result = 37 * result + ret;
            return result;
        }
    }
}
