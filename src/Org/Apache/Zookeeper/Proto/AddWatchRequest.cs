using System;
using System.Text;

namespace Org.Apache.Zookeeper.Proto
{
    using Jute;

    /// <summary>
    /// Request to add a watch on a znode
    /// </summary>
    public class AddWatchRequest : IRecord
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
        private int mode;
        /// <summary>
        /// Gets mode.
        /// </summary>
        public int Mode
        {
            get { return mode; }
            set { mode = value; } 
        }

        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public AddWatchRequest()
        {
            
        }

        /// <summary>
        /// Constructs new instance.
        /// </summary>
        /// <param name="path">Znode path.</param>
        /// <param name="mode">Watch mode.</param>
        public AddWatchRequest(string path, int mode)
        {
            this.Path = path;
            this.Mode = mode;
        }

        /// <summary>
        /// Serializes object
        /// </summary>
        /// <param name="archive">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive archive, string tag)
        {
            // Wire order is path then mode. Deserialize reads in the same order.
            archive.StartRecord(this, tag);
            archive.WriteString(path, "path");
            archive.WriteInt(mode, "mode");
            archive.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="archive">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive archive, string tag)
        {
            // Fields are assigned through the backing fields, with the same effect as the property
            // setters.
            archive.StartRecord(tag);
            path = archive.ReadString("path");
            mode = archive.ReadInt("mode");
            archive.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder("AddWatchRequest:{");
            s.Append("Path=").Append(path);
            s.Append(",Mode=").Append(mode);
            s.Append('}');
            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(object peer_)
        {
            // A type test comes first, so null or an unrelated type returns false before any field
            // is read.
            if (!(peer_ is AddWatchRequest))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            AddWatchRequest peer = (AddWatchRequest) peer_;
            bool ret = false;
            // Path is compared with string value equality. Mode is compared as a plain int below.
            ret = path.Equals(peer.path);
            if (!ret)
            {
                return ret;
            }
            ret = (mode == peer.mode);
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
            // Hash example: path hash 6 and mode 1 give 37*(37*17+6)+1 = 37*635+1 = 23,496.
            int result = 17;
            int ret = path.GetHashCode();
            result = 37*result + ret;
            ret = mode;
            result = 37*result + ret;
            return result;
        }
    }
}
