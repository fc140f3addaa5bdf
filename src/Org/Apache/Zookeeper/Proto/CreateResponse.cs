using Org.Apache.Jute;
using System;
using System.Text;

namespace Org.Apache.Zookeeper.Proto
{
    /// <summary>
    /// A create response
    /// </summary>
    public class CreateResponse : IRecord
    {
        private String path;

        /// <summary>
        /// Path to created node.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value;} 
        }

        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public CreateResponse()
        {

        }

        /// <summary>
        /// Constructs instance with value.
        /// </summary>
        /// <param name="path"></param>
        public CreateResponse(String path)
        {
            // Assigns the field directly, with the same effect as the Path setter.
            this.path = path;
        }

        /// <summary>
        /// Serializes object
        /// </summary>
        /// <param name="a_">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive a_, String tag)
        {
            // The record holds only the path string, wrapped in record markers under the caller's
            // tag.
            a_.StartRecord(this, tag);
            a_.WriteString(path, "path");
            a_.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="a_">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive a_, String tag)
        {
            a_.StartRecord(tag);
            path = a_.ReadString("path");
            a_.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override String ToString()
        {
            StringBuilder s = new StringBuilder("CreateResponse:{");
            s.Append("Path=").Append(path);
            s.Append("}");
            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(Object peer_)
        {
            // Null or another type returns false before path is read.
            if (!(peer_ is CreateResponse)) {
                return false;
            }
            if (peer_ == this) {
                return true;
            }
            CreateResponse peer = (CreateResponse) peer_;
            bool ret = false;
            ret = path.Equals(peer.path);
            return ret;
        }

        /// <summary>
        /// Gets hash code.
        /// </summary>
        public override int GetHashCode() 
        {
            // Hash example: a path hash of 8 gives 37*17+8 = 637.
            int result = 17;
            int ret = path.GetHashCode();
            result = 37*result + ret;
            return result;
        }
    }
}
