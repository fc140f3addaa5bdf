using System;
using System.Text;

namespace Org.Apache.Zookeeper.Proto
{
    using Jute;

    /// <summary>
    /// Response to a create2 operation.
    /// </summary>
    public class Create2Response : IRecord
    {
        private string path;
        /// <summary>
        /// Gets created path.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; } 
        }
        /// <summary>
        /// The Stat record is nested inside this response and serialized under its own tag, "stat".
        /// </summary>
        private Org.Apache.Zookeeper.Data.Stat stat;
        /// <summary>
        /// Gets new znode stat.
        /// </summary>
        public Org.Apache.Zookeeper.Data.Stat Stat
        {
            get { return stat; }
            set { stat = value; } 
        }

        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public Create2Response()
        {
            
        }

        /// <summary>
        /// Constructs new instance from values.
        /// </summary>
        /// <param name="path">Actual path of a created node.</param>
        /// <param name="stat">New znode stat.</param>
        public Create2Response(string path, Org.Apache.Zookeeper.Data.Stat stat)
        {
            this.Path = path;
            this.Stat = stat;
        }

        /// <summary>
        /// Serializes object
        /// </summary>
        /// <param name="archive">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive archive, string tag)
        {
            // Path comes first, then the nested stat record. Deserialize follows the same order.
            archive.StartRecord(this, tag);
            archive.WriteString(path, "path");
            // The stat is written as a nested record, so its own Serialize emits its fields
            // between record markers.
            archive.WriteRecord(stat, "stat");
            archive.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="archive">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive archive, string tag)
        {
            archive.StartRecord(tag);
            path = archive.ReadString("path");
            // A new Stat is allocated on every read, so a reused instance never keeps stat fields
            // from an earlier message.
            stat = new Org.Apache.Zookeeper.Data.Stat();
            archive.ReadRecord(stat, "stat");
            archive.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder("Create2Response:{");
            s.Append("Path=").Append(path);
            s.Append(",Stat=").Append(stat);
            s.Append('}');

            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(object peer_)
        {
            if (!(peer_ is Create2Response))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            // The path is compared first. The stat comparison is delegated to Stat.Equals.
            Create2Response peer = (Create2Response) peer_;
            bool ret = false;
            ret = path.Equals(peer.path);
            if (!ret)
            {
                return ret;
            }
            ret = stat.Equals(peer.stat);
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
            // Hash example: path hash 4 and stat hash 9 give 37*(37*17+4)+9 = 37*633+9 = 23,430.
            int result = 17;
            int ret = path.GetHashCode();
            result = 37*result + ret;
            ret = stat.GetHashCode();
            result = 37*result + ret;
            return result;
        }
    }
}
