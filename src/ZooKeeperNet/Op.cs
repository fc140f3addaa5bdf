/*
 * Models the single operations of a ZooKeeper multi-operation batch as records. Static factories
 * on the abstract Op choose the concrete record from their arguments. Each record stores those
 * arguments, reports an opcode and a Kind, and turns itself into a Jute request record through
 * ToRequestRecord. WithChroot rebuilds the same operation on another path, and Validate checks the
 * stored path.
 */
#nullable enable

using System.Collections.Generic;
using Org.Apache.Jute;
using Org.Apache.Zookeeper;
using Org.Apache.Zookeeper.Data;
using Org.Apache.Zookeeper.Proto;

namespace ZooKeeperNet;

/// <summary>Represents an operation in a multi-operation batch.</summary>
public abstract record Op
{
    /// <summary>
    /// These are set only by the constructor, so an operation's path, opcode and kind stay fixed
    /// once built.
    /// </summary>
    public string Path { get; private set; }
    public int Type { get; private set; }
    public OpKind Kind { get; private set; }

    /// <summary>
    /// Check, create, delete and set-data operations use Transaction. Only GetChildrenOp and
    /// GetDataOp use Read.
    /// </summary>
    public enum OpKind
    {
        Transaction,
        Read,
    }

    public Op(int type, string path, OpKind kind)
    {
        this.Type = type;
        this.Path = path;
        this.Kind = kind;
    }

    public abstract IRecord ToRequestRecord();

    public static Op Check(string path, int version) => new CheckOp(path, version);

    public static Op GetChildren(string path) => new GetChildrenOp(path);

    public static Op GetData(string path) => new GetDataOp(path);

    public static Op SetData(string path, byte[] data, int version) => new SetDataOp(path, data, version);

    /// <summary>
    /// The ttl argument is used only when the mode is a TTL mode. For any other mode it is dropped
    /// and a plain CreateOp is returned.
    /// </summary>
    public static Op Create(string path,
        byte[] data,
        List<ACL> acl,
        CreateMode createMode,
        long ttl = 0)
    {
        if (createMode.IsTTL)
        {
            return new CreateTTLOp(path, data, acl, createMode, ttl);
        }
        return new CreateOp(path, data, acl, createMode);
    }

    /// <summary>
    /// This overload stores the raw flags. It builds a CreateOp without checking for a TTL mode, so
    /// no TTL value is carried.
    /// </summary>
    public static Op Create(string path,
        byte[] data,
        List<ACL> acl,
        int flags)
    {
        return new CreateOp(path, data, acl, flags);
    }

    public static Op Create(string path,
        byte[] data,
        List<ACL> acl,
        int flags,
        long ttl)
    {
        // The flags are turned into a CreateMode only to choose between the TTL and plain records.
        // Both branches keep the raw flags.
        var createMode = CreateMode.FromFlag(flags, CreateMode.Persistent);
        if (createMode.IsTTL)
        {
            return new CreateTTLOp(path, data, acl, createMode, ttl);
        }
        return new CreateOp(path, data, acl, flags);
    }

    public static Op Delete(string path, int version) => new DeleteOp(path, version);

    public record CheckOp : Op
    {
        private readonly int _version;

        public CheckOp(string path, int version)
            : base(ZooDefs.OpCode.Check, path, OpKind.Transaction)
        {
            this._version = version;
        }

        public override IRecord ToRequestRecord() => new CheckVersionRequest(Path, this._version);

        public override Op WithChroot(string path) => new CheckOp(path, this._version);
    }

    public record CreateOp : Op
    {
        /// <summary>
        /// These are protected so CreateTTLOp can reuse them when it builds its own request and its
        /// chroot copy.
        /// </summary>
        protected byte[] data;
        protected List<ACL> acl;
        protected int flags;

        /// <summary>
        /// The opcode is worked out from the flags inside the base call, because Op's constructor
        /// needs the type before the fields are set.
        /// </summary>
        public CreateOp(string path,
            byte[] data,
            List<ACL> acl,
            int flags)
            : base(getOpcode(CreateMode.FromFlag(flags, CreateMode.Persistent)), path, OpKind.Transaction)
        {
            this.data = data;
            this.acl = acl;
            this.flags = flags;
        }

        public CreateOp(string path,
            byte[] data,
            List<ACL> acl,
            CreateMode createMode)
            : base(getOpcode(createMode), path, OpKind.Transaction)
        {
            this.data = data;
            this.acl = acl;
            // Storing the mode's flag value gives both constructors one representation, which
            // ToRequestRecord, WithChroot and Validate all read.
            this.flags = createMode.Flag;
        }

        /// <summary>
        /// TTL is tested before container. A TTL mode gives CreateTTL, a container mode gives
        /// CreateContainer, and every other mode gives Create.
        /// </summary>
        static int getOpcode(CreateMode createMode)
        {
            if (createMode.IsTTL)
            {
                return ZooDefs.OpCode.CreateTTL;
            }
            return createMode.IsContainer ? ZooDefs.OpCode.CreateContainer : ZooDefs.OpCode.Create;
        }

        public override IRecord ToRequestRecord() => new CreateRequest(Path, data, acl, flags);

        public override Op WithChroot(string path) => new CreateOp(path, data, acl, flags);

        /// <summary>
        /// The mode is worked out again from the stored flags. The path check then gets the
        /// sequential setting, which the base Validate does not pass.
        /// </summary>
        public override void Validate()
        {
            var createMode = CreateMode.FromFlag(flags);
            PathUtils.ValidatePath(Path, createMode.IsSequential);
        }
    }

    public record CreateTTLOp : CreateOp
    {
        readonly long _ttl;

        public CreateTTLOp(string path, byte[] data, List<ACL> acl, int flags, long ttl)
            : base(path, data, acl, flags)
        {
            this._ttl = ttl;
        }

        public CreateTTLOp(string path, byte[] data, List<ACL> acl,
            CreateMode createMode, long ttl)
            : base(path, data, acl, createMode)
        {
            this._ttl = ttl;
        }

        public override IRecord ToRequestRecord() => new CreateTTLRequest(Path, data, acl, flags, _ttl);

        /// <summary>
        /// The copy goes through the int-flags constructor, so the opcode is worked out again from
        /// the same flags and the TTL is kept.
        /// </summary>
        public override Op WithChroot(string path) => new CreateTTLOp(path, data, acl, flags, _ttl);

        public override void Validate()
        {
            var createMode = CreateMode.FromFlag(flags);
            PathUtils.ValidatePath(Path, createMode.IsSequential);
        }
    }

    public record DeleteOp : Op
    {
        private readonly int _version;

        public DeleteOp(string path, int version)
            : base(ZooDefs.OpCode.Delete, path, OpKind.Transaction)
        {
            this._version = version;
        }

        public override IRecord ToRequestRecord() => new DeleteRequest(Path, _version);

        public override Op WithChroot(string path) => new DeleteOp(path, _version);
    }

    public record SetDataOp : Op
    {
        private readonly byte[] _data;
        private readonly int _version;

        public SetDataOp(string path, byte[] data, int version)
            : base(ZooDefs.OpCode.SetData, path, OpKind.Transaction)
        {
            this._data = data;
            this._version = version;
        }

        public override IRecord ToRequestRecord() => new SetDataRequest(Path, _data, _version);

        public override Op WithChroot(string path) => new SetDataOp(path, _data, _version);
    }

    public record GetChildrenOp : Op
    {
        public GetChildrenOp(string path)
            : base(ZooDefs.OpCode.GetChildren, path, OpKind.Read)
        {
        }

        /// <summary>
        /// Read operations never set a watch: the second request argument is false.
        /// </summary>
        public override IRecord ToRequestRecord() => new GetChildrenRequest(Path, false);

        public override Op WithChroot(string path) => new GetChildrenOp(path);
    }

    public record GetDataOp : Op
    {
        public GetDataOp(string path)
            : base(ZooDefs.OpCode.GetData, path, OpKind.Read)
        {
        }

        public override IRecord ToRequestRecord() => new GetDataRequest(Path, false);

        public override Op WithChroot(string path) => new GetDataOp(path);
    }

    /// <summary>
    /// Only the create records override this, so every other operation validates its path without a
    /// sequential setting.
    /// </summary>
    public virtual void Validate()
    {
        PathUtils.ValidatePath(Path);
    }

    /// <summary>
    /// Each override returns a new operation of the same record type on the given path, with all
    /// other arguments carried over.
    /// </summary>
    public abstract Op WithChroot(string path);
}
