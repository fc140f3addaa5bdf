namespace Org.Apache.Zookeeper.Txn
{
    using System;
    using System.Collections.Generic;
    using Org.Apache.Jute;
    using Org.Apache.Zookeeper.Data;

    /// <summary>
    /// A client can update the ACL of an existing znode
    /// </summary>
    public class SetACLTxn : IRecord
    {
        /// <summary>
        /// Fields are written and read in declaration order: path, acl, version. Any change must
        /// keep Serialize and Deserialize in step.
        /// </summary>
        private string path;
        /// <summary>
        /// Get path.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; } 
        }
        private List<ACL> acl;
        /// <summary>
        /// Get acl.
        /// </summary>
        public List<ACL> Acl
        {
            get { return acl; }
            set { acl = value; } 
        }
        private int version;
        public int Version
        {
            get { return version; }
            set { version = value; } 
        }

        /// <summary>
        /// Constructs empty instance
        /// </summary>
        public SetACLTxn()
        {
            
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="path">Znode path.</param>
        /// <param name="acl">ACL to set.</param>
        /// <param name="version">ACL version.</param>
        public SetACLTxn(string path, List<ACL> acl, int version)
        {
            this.Path = path;
            this.Acl = acl;
            this.Version = version;
        }

        /// <summary>
        /// Serializes object
        /// </summary>
        /// <param name="a_">Archive where object should be serialized to.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Serialize(IOutputArchive a_, string tag)
        {
            // Every field sits between StartRecord and EndRecord under the caller's tag, so this
            // record can nest inside another one.
            a_.StartRecord(this, tag);
            a_.WriteString(path, "path");
            // StartVector and EndVector are called even when acl is null, so the archive decides
            // how a missing list is encoded.
            a_.StartVector(acl, "acl");
            // With a null list no elements are written. An empty list also writes none, but it is
            // still passed to the archive as a list.
            if (acl != null)
            {
                int len1 = acl.Count;
                for (int vidx1 = 0; vidx1 < len1; vidx1++)
                {
                    // Each ACL element is written as a nested record under the fixed tag "e1".
                    // Deserialize reads with the same tag.
                    a_.WriteRecord(acl[vidx1], "e1");
                }
            }
            a_.EndVector(acl, "acl");
            a_.WriteInt(version, "version");
            a_.EndRecord(this, tag);
        }

        /// <summary>
        /// Deserializes object
        /// </summary>
        /// <param name="a_">Archive where object is stored.</param>
        /// <param name="tag">Serialization tag.</param>
        public void Deserialize(IInputArchive a_, string tag)
        {
            // Reads must follow the exact order of Serialize: path, then the acl vector, then
            // version.
            a_.StartRecord(tag);
            path = a_.ReadString("path");
            {
                // A null index from StartVector leaves acl as it was before this call. It is not
                // reset to null or to an empty list.
                IIndex _rio1 = a_.StartVector("acl");
                if (_rio1 != null)
                {
                    // A fresh list replaces any earlier acl, so reading into a reused instance
                    // does not append to old entries.
                    acl = new List<ACL>();
                    for (; !_rio1.Done(); _rio1.Incr())
                    {
                        ACL _rec1 = new ACL();
                        a_.ReadRecord(_rec1, "e1");
                        acl.Add(_rec1);
                    }
                }
                // EndVector runs whether or not the index was null, matching the unconditional
                // StartVector above.
                a_.EndVector("acl");
            }
            version = a_.ReadInt("version");
            a_.EndRecord(tag);
        }

        /// <summary>
        /// Gets string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder("SetACLTxn:{");
            s.Append("Path=").Append(path);
            s.Append(",Acl=").Append(acl);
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
            if (!(peer_ is SetACLTxn))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            SetACLTxn peer = (SetACLTxn) peer_;
            bool ret = false;
            ret = path.Equals(peer.path);
            if (!ret)
            {
                return ret;
            }
            ret = RecordFields.SequenceEquals(acl, peer.acl);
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
            // Hash example: path hash 5, acl hash 7, version 2 gives 37*(37*(37*17+5)+7)+2 =
            // 37*(37*634+7)+2 = 868,223. Overflow wraps in the default unchecked context.
            int result = 17;
            int ret = path.GetHashCode();
            result = 37*result + ret;
            ret = RecordFields.SequenceHash(acl);
            result = 37*result + ret;
            ret = version;
            result = 37*result + ret;
            return result;
        }
    }
}
