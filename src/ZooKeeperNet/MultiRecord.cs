using System;
using System.Collections.Generic;
using System.IO;
using Org.Apache.Jute;
using Org.Apache.Zookeeper.Proto;

namespace ZooKeeperNet;

/// <summary>
/// The body of a multi or multiRead request and of its reply: each entry goes out behind a
/// MultiHeader, and one OpResult an entry comes back, until the header that is done.
/// </summary>
internal class MultiRecord : IRecord
{
    private readonly List<Op> ops;
    private readonly Func<string, string> clientPath;

    /// <param name="ops">The entries, with the paths the server is to see.</param>
    /// <param name="clientPath">Turns a path that comes back into the caller's (takes a chroot off).</param>
    public MultiRecord(List<Op> ops, Func<string, string> clientPath)
    {
        this.ops = ops;
        this.clientPath = clientPath;
    }

    public List<OpResult> Results { get; } = new List<OpResult>();

    public void Serialize(IOutputArchive a_, string tag)
    {
        a_.StartRecord(this, tag);
        foreach (Op op in ops)
        {
            a_.WriteRecord(new MultiHeader(op.Type, false, -1), "header");
            a_.WriteRecord(op.ToRequestRecord(), "request");
        }
        a_.WriteRecord(new MultiHeader(-1, true, -1), "header");
        a_.EndRecord(this, tag);
    }

    public void Deserialize(IInputArchive a_, string tag)
    {
        a_.StartRecord(tag);
        var header = new MultiHeader();
        for (a_.ReadRecord(header, "header"); !header.Done; a_.ReadRecord(header, "header"))
        {
            Results.Add(ReadResult(a_, header.Type));
        }
        a_.EndRecord(tag);
    }

    private OpResult ReadResult(IInputArchive a_, int type)
    {
        switch (type)
        {
            case ZooDefs.OpCode.Create:
                return new OpResult.CreateResult(clientPath(Read(a_, new CreateResponse()).Path), null);
            case ZooDefs.OpCode.Create2:
                var created = Read(a_, new Create2Response());
                return new OpResult.CreateResult(clientPath(created.Path), created.Stat);
            case ZooDefs.OpCode.SetData:
                return new OpResult.SetDataResult(Read(a_, new SetDataResponse()).Stat);
            case ZooDefs.OpCode.Delete:
                return new OpResult.DeleteResult();
            case ZooDefs.OpCode.Check:
                return new OpResult.CheckResult();
            case ZooDefs.OpCode.GetData:
                var data = Read(a_, new GetDataResponse());
                return new OpResult.GetDataResult(data.Data, data.Stat);
            case ZooDefs.OpCode.GetChildren:
                return new OpResult.GetChildrenResult(Read(a_, new GetChildrenResponse()).Children);
            case ZooDefs.OpCode.Error:
                return new OpResult.ErrorResult(Read(a_, new ErrorResponse()).Err);
            default:
                throw new IOException($"Unexpected type {type} in a multi reply");
        }
    }

    private static T Read<T>(IInputArchive a_, T record) where T : IRecord
    {
        a_.ReadRecord(record, "response");
        return record;
    }
}
