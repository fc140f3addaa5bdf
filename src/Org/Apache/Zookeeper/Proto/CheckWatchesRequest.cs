using System;
using System.Text;

namespace Org.Apache.Zookeeper.Proto
{
    using Jute;

    /// <summary>
    /// Check for outstanding watches
    /// </summary>
    public class CheckWatchesRequest : IRecord
    {
        private string path;
        /// <summary>
        /// Gets path.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; } 
        }
        private int type;
        /// <summary>
        /// Gets type.
        /// </summary>
        public int Type
        {
            get { return type; }
            set { type = value; } 
        }

        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public CheckWatchesRequest()
        {
            
        }

        /// <summary>
        /// Constructs new instance.
        /// </summary>
        /// <param name="path">Znode path.</param>
        /// <param name="type">WatcherType.</param>
        public CheckWatchesRequest(string path, int type)
        {
            this.Path = path;
            this.Type = type;
        }

        /// <summary>
        /// Serializes object
        /// </summary>
        /// <param name="archive">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive archive, string tag)
        {
            // Path is written before type, and Deserialize reads them back in that order.
            archive.StartRecord(this, tag);
            archive.WriteString(path, "path");
            archive.WriteInt(type, "type");
            archive.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="archive">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive archive, string tag)
        {
            // The read order mirrors Serialize: path, then type.
            archive.StartRecord(tag);
            path = archive.ReadString("path");
            type = archive.ReadInt("type");
            archive.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder("CheckWatchesRequest:{");
            s.Append("Path=").Append(path);
            s.Append(",Type=").Append(type);
            s.Append('}');
            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(object peer_)
        {
            // A null or non-matching argument returns false before any field is examined.
            if (!(peer_ is CheckWatchesRequest))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            CheckWatchesRequest peer = (CheckWatchesRequest) peer_;
            bool ret = false;
            // Path uses string value equality. Type is compared as an int below.
            ret = path.Equals(peer.path);
            if (!ret)
            {
                return ret;
            }
            ret = (type == peer.type);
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
            // Hash example: path hash 1 and type 2 give 37*(37*17+1)+2 = 37*630+2 = 23,312.
            int result = 17;
            int ret = path.GetHashCode();
            result = 37*result + ret;
            ret = type;
            result = 37*result + ret;
            return result;
        }
    }
}
