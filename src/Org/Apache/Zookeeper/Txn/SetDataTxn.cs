/*
 * Holds the path, new data bytes and version of a set-data transaction and converts it to and from
 * a Jute archive. Serialize and Deserialize handle path, data and version in one fixed order, and
 * Equals and GetHashCode use the same three values.
 */
namespace Org.Apache.Zookeeper.Txn
{
    using System;
    using System.Text;

    using Org.Apache.Jute;

    /// <summary>
    ///   A txn corresponding to setData
    /// </summary>
    public class SetDataTxn : IRecord
    {
        public SetDataTxn()
        {
        }

        public SetDataTxn(String path, byte[] data, int version)
        {
            this.Path = path;
            this.Data = data;
            this.Version = version;
        }

        public String Path { get; set; }

        public byte[] Data { get; set; }

        public int Version { get; set; }

        public void Serialize(IOutputArchive a_, String tag)
        {
            // The write order path, data, version must match the reads in Deserialize.
            a_.StartRecord(this, tag);
            a_.WriteString(Path, "path");
            a_.WriteBuffer(Data, "data");
            a_.WriteInt(Version, "version");
            a_.EndRecord(this, tag);
        }

        public void Deserialize(IInputArchive a_, String tag)
        {
            a_.StartRecord(tag);
            Path = a_.ReadString("path");
            Data = a_.ReadBuffer("data");
            Version = a_.ReadInt("version");
            a_.EndRecord(tag);
        }

        public override String ToString()
        {
            StringBuilder s = new StringBuilder("SetDataTxn:{");
            s.Append("Path=").Append(Path);
            // Data is appended as an array object, so the text shows its type name, not its bytes.
            s.Append(",Data=").Append(Data);
            s.Append(",Version=").Append(Version);
            s.Append('}');
            return s.ToString();
        }

        public override bool Equals(Object peer_)
        {
            if (!(peer_ is SetDataTxn))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            SetDataTxn peer = (SetDataTxn) peer_;
            bool ret;
            // The comparison stops at the first differing field, and the byte arrays are compared
            // by content through RecordFields rather than by reference.
            ret = Path.Equals(peer.Path);
            if (!ret)
            {
                return ret;
            }
            ret = RecordFields.SequenceEquals(Data, peer.Data);
            if (!ret)
            {
                return ret;
            }
            ret = (Version == peer.Version);
            if (!ret)
            {
                return ret;
            }
            return ret;
        }

        public override int GetHashCode()
        {
            int result = 17;
            // With a Path hash h, a Data hash d and Version 3, the result is
            // 37*(37*(37*17+h)+d)+3.
            int ret = Path.GetHashCode();
            result = 37*result + ret;
            ret = RecordFields.SequenceHash(Data);
            result = 37*result + ret;
            ret = Version;
            result = 37*result + ret;
            return result;
        }
    }

}
