using System.Collections.Generic;
using Org.Apache.Zookeeper.Data;

namespace ZooKeeperNet;

/// <summary>The result of one entry of a batch, one kind for each reply the entry can get.</summary>
public abstract record OpResult
{
    /// <summary>The created path; Stat is null where the server sends none (a plain create).</summary>
    public record CreateResult(string Path, Stat Stat) : OpResult;

    public record DeleteResult : OpResult;

    public record SetDataResult(Stat Stat) : OpResult;

    public record CheckResult : OpResult;

    public record GetDataResult(byte[] Data, Stat Stat) : OpResult;

    public record GetChildrenResult(List<string> Children) : OpResult;

    /// <summary>An entry that failed, or that a failed transaction undid: Err is its error code.</summary>
    public record ErrorResult(int Err) : OpResult;
}
