/*
 * Carries the fields of a create call (path, data bytes, ACL list and an integer of flags) and
 * moves them to and from a Jute archive. Serialize and Deserialize walk the same four fields in
 * the same order inside a StartRecord/EndRecord pair, so the two must change together or a reader
 * will misparse the stream. Equals and GetHashCode use the same fields by value and hand the byte
 * array and the ACL list to RecordFields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Org.Apache.Zookeeper.Data;

namespace Org.Apache.Zookeeper.Proto
{
    using Jute;

    /// <summary>
    /// A client create request to create a node
    /// </summary>
    public class CreateRequest : IRecord
    {
        private string path;

        /// <summary>
        /// Znode path. 
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value;}
        }
        private byte[] data;
        /// <summary>
        /// Znode data.
        /// </summary>
        public byte[] Data
        {
            get { return data; }
            set { data = value;} 
        }

        private List<ACL> acl;
        /// <summary>
        /// Node acl.
        /// </summary>
        public List<ACL> Acl
        {
            get { return acl; }
            set { acl = value;} 
        }

        private int flags;
        /// <summary>
        /// Create flags.
        /// </summary>
        public int Flags
        {
            get { return flags; }
            set { flags = value;} 
        }

        /// <summary>
        /// Constructs empty instance.
        /// </summary>
        public CreateRequest()
        {

        }

        /// <summary>
        /// Constructs new instance from values.
        /// </summary>
        /// <param name="path">Znode path.</param>
        /// <param name="data">Znode data.</param>
        /// <param name="acl">Znode acl.</param>
        /// <param name="flags">Create flags.</param>
        public CreateRequest(string path, byte[] data, List<ACL> acl, int flags)
        {
            this.Path = path;
            this.Data = data;
            this.Acl = acl;
            this.Flags = flags;
        }

        /// <summary>
        /// Serializes object.
        /// </summary>
        /// <param name="a_">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive a_, string tag)
        {
            // The field order here (path, data, acl, flags) is the wire layout, and Deserialize
            // reads it back in exactly this order.
            a_.StartRecord(this, tag);
            a_.WriteString(path, "path");
            a_.WriteBuffer(data, "data");
            // The list itself is handed to the archive even when it is null; elements are written
            // only when it is non-null, each under the tag "e1".
            a_.StartVector(acl, "acl");
            if (acl != null)
            {
                int len1 = acl.Count;
                for (int vidx1 = 0; vidx1 < len1; vidx1++)
                {
                    a_.WriteRecord(acl[vidx1], "e1");
                }
            }
            a_.EndVector(acl, "acl");
            a_.WriteInt(flags, "flags");
            a_.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object.
        /// </summary>
        /// <param name="a_">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive a_, string tag)
        {
            a_.StartRecord(tag);
            path = a_.ReadString("path");
            data = a_.ReadBuffer("data");
            {
                // When StartVector returns no index the loop is skipped, so acl is not assigned
                // and keeps whatever value it held before the call.
                IIndex _rio1 = a_.StartVector("acl");
                if (_rio1 != null)
                {
                    acl = new List<ACL>();
                    for (; !_rio1.Done(); _rio1.Incr())
                    {
                        // Each element starts as a fresh ACL that ReadRecord fills in place before
                        // it is added to the list.
                        ACL _rec1 = new ACL();
                        a_.ReadRecord(_rec1, "e1");
                        acl.Add(_rec1);
                    }
                }
                a_.EndVector("acl");
            }
            flags = a_.ReadInt("flags");
            a_.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder("CreateRequest:{");
            s.Append("Path=").Append(path);
            // A byte array or list is appended through its own ToString, so the text shows the
            // type name rather than the contents.
            s.Append(",Data=").Append(data);
            s.Append(",Acl=").Append(acl);
            s.Append(",Flags=").Append(flags);
            s.Append("}");
            return s.ToString();
        }

        /// <summary>
        /// Compares objects by value
        /// </summary>
        /// <param name="peer_">Another object.</param>
        public override bool Equals(object peer_)
        {
            if (!(peer_ is CreateRequest))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            CreateRequest peer = (CreateRequest) peer_;
            bool ret = false;
            // The static string.Equals treats two null paths as equal and does not throw when
            // either path is null.
            ret = string.Equals(path, peer.path);
            if (!ret)
            {
                return ret;
            }
            ret = RecordFields.SequenceEquals(data, peer.data);
            if (!ret)
            {
                return ret;
            }
            ret = RecordFields.SequenceEquals(acl, peer.acl);
            if (!ret)
            {
                return ret;
            }
            ret = (flags == peer.flags);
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
            int result = 17;
            // A null path contributes 0, so after this step result is 37*17+0 = 629. Each later
            // field folds in the same way, result = 37*result + fieldHash, in int arithmetic.
            int ret = path?.GetHashCode() ?? 0;
            result = 37*result + ret;
            ret = RecordFields.SequenceHash(data);
            result = 37*result + ret;
            ret = RecordFields.SequenceHash(acl);
            result = 37*result + ret;
            ret = flags;
            result = 37*result + ret;
            return result;
        }
    }
}
