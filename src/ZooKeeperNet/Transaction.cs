/*
 * Collects Op entries through chained calls, each appending one entry and returning the same
 * Transaction. Commit or CommitAsync then hands the whole list to the client's Multi, which sends
 * it as one batch and returns one result per entry.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Org.Apache.Zookeeper.Data;

namespace ZooKeeperNet;

/// <summary>
/// Gathers Op entries and commits them as one batch through the client's Multi.
/// </summary>
public class Transaction
{
    private readonly IZooKeeperOp zk;
    /// <summary>
    /// Kept in call order; ZooKeeper.MultiAsync and MultiRecord send the entries in this order.
    /// </summary>
    private readonly List<Op> ops = new List<Op>();

    public Transaction(IZooKeeperOp zk)
    {
        this.zk = zk;
    }

    public Transaction Create(string path, byte[] data, List<ACL> acl, CreateMode createMode, long ttl = 0)
    {
        ops.Add(Op.Create(path, data, acl, createMode, ttl));
        return this;
    }

    public Transaction Delete(string path, int version)
    {
        ops.Add(Op.Delete(path, version));
        return this;
    }

    public Transaction Check(string path, int version)
    {
        ops.Add(Op.Check(path, version));
        return this;
    }

    public Transaction SetData(string path, byte[] data, int version)
    {
        ops.Add(Op.SetData(path, data, version));
        return this;
    }

    /// <summary>
    /// Multi blocks until the batch is answered; CommitAsync returns the task instead.
    /// </summary>
    public IEnumerable<OpResult> Commit() => zk.Multi(ops);

    public Task<IEnumerable<OpResult>> CommitAsync() => zk.MultiAsync(ops);
}
