/*
 * Pairs an integer version with a 64-bit tree digest and serializes both through a Jute archive,
 * version first. Equals compares both values exactly, while GetHashCode folds them into one int.
 */
namespace Org.Apache.Zookeeper.Txn
{
    using System;
    using System.Text;

    using Org.Apache.Jute;

    /// <summary>
    ///   ebnf definition:
    ///   include "txn.jute";
    ///   module org.apache.zookeeper.txn {
    ///   class TxnDigest {
    ///   version;
    ///   treeDigest;
    ///   }
    ///   }
    /// </summary>
    public class TxnDigest : IRecord
    {
        public TxnDigest()
        {
        }

        public TxnDigest(int version, long treeDigest)
        {
            this.Version = version;
            this.TreeDigest = treeDigest;
        }

        public int Version { get; set; }

        public long TreeDigest { get; set; }

        public void Serialize(IOutputArchive a_, String tag)
        {
            a_.StartRecord(this, tag);
            // This order (version, then treeDigest) is the layout Deserialize expects.
            a_.WriteInt(Version, "version");
            a_.WriteLong(TreeDigest, "treeDigest");
            a_.EndRecord(this, tag);
        }

        public void Deserialize(IInputArchive a_, String tag)
        {
            a_.StartRecord(tag);
            Version = a_.ReadInt("version");
            TreeDigest = a_.ReadLong("treeDigest");
            a_.EndRecord(tag);
        }

        public override String ToString()
        {
            StringBuilder s = new StringBuilder("TxnDigest:{");
            s.Append("Version=").Append(Version);
            s.Append(",TreeDigest=").Append(TreeDigest);
            s.Append('}');
            return s.ToString();
        }

        public override bool Equals(Object peer_)
        {
            if (!(peer_ is TxnDigest))
            {
                return false;
            }
            if (peer_ == this)
            {
                return true;
            }
            TxnDigest peer = (TxnDigest) peer_;
            bool ret;
            ret = (Version == peer.Version);
            if (!ret)
            {
                return ret;
            }
            // This is a full 64-bit comparison, unlike the hash below, which keeps only the low 32
            // bits.
            ret = (TreeDigest == peer.TreeDigest);
            if (!ret)
            {
                return ret;
            }
            return ret;
        }

        public override int GetHashCode()
        {
            int result = 17;
            int ret = Version;
            result = 37*result + ret;
            // The cast keeps only the low 32 bits of the digest, so digests that differ only in
            // their upper half hash the same. With Version 1 and TreeDigest 5, result is 37*17+1 =
            // 630, then 37*630+5 = 23315.
            ret = (int) TreeDigest;
            result = 37*result + ret;
            return result;
        }
    }

}
