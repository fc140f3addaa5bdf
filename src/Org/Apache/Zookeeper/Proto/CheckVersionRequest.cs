using System;
using System.Text;

namespace Org.Apache.Zookeeper.Proto
{
    using Jute;

    /// <summary>
    /// Check node version
    /// </summary>
    public class CheckVersionRequest : IRecord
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
        private int version;
        /// <summary>
        /// Gets version.
        /// </summary>
        public int Version
        {
            get { return version; }
            set { version = value; } 
        }

        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public CheckVersionRequest()
        {
            
        }

        /// <summary>
        /// Constructs new instance.
        /// </summary>
        /// <param name="path">Znode path.</param>
        /// <param name="version">Node version.</param>
        public CheckVersionRequest(string path, int version)
        {
            this.Path = path;
            this.Version = version;
        }

        /// <summary>
        /// Serializes object
        /// </summary>
        /// <param name="archive">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive archive, string tag)
        {
            // Path is written before version. Deserialize must keep the same order.
            archive.StartRecord(this, tag);
            archive.WriteString(path, "path");
            archive.WriteInt(version, "version");
            archive.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="archive">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive archive, string tag)
        {
            // Reads path and then version, mirroring Serialize field for field.
            archive.StartRecord(tag);
            path = archive.ReadString("path");
            version = archive.ReadInt("version");
            archive.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder("CheckVersionRequest:{");
            s.Append("Path=").Append(path);
            s.Append(",Version=").Append(version);
            s.Append('}');
            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(object peer_)
        {
            // Null or another type returns false here, before any field is read.
            if (!(peer_ is CheckVersionRequest))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            CheckVersionRequest peer = (CheckVersionRequest) peer_;
            bool ret = false;
            // Path uses string value equality. Version is compared as an int below.
            ret = path.Equals(peer.path);
            if (!ret)
            {
                return ret;
            }
            ret = (version == peer.version);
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
            // Hash example: path hash 2 and version 3 give 37*(37*17+2)+3 = 37*631+3 = 23,350.
            int result = 17;
            int ret = path.GetHashCode();
            result = 37*result + ret;
            ret = version;
            result = 37*result + ret;
            return result;
        }
    }
}
