/*
 * Covers batched operations against a live server. These include a builder-style transaction sent
 * with Commit or CommitAsync, a read batch sent through MultiAsync, and Multi under a chroot.
 * Results come back as typed OpResult entries in the same order as the ops. Each test uses its own
 * connection and fresh root node, like the single-call tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace ZooKeeperNet.Tests;

public class MultiTests : IDisposable
{
    private readonly ZooKeeper zk = Zk.Connect();
    private readonly string root;

    public MultiTests()
    {
        root = Zk.NewRoot(zk);
    }

    public void Dispose() => zk.Dispose();

    [Fact]
    public void ATransactionCreatesSetsChecksAndDeletes()
    {
        zk.Create(root + "/old", null, Zk.OpenAcl, CreateMode.Persistent);
        // The ops apply in order inside one transaction. SetData expects version 0 of a node
        // created earlier in the same batch, and Check then expects the resulting version 1.
        List<OpResult> results = zk.BeginTransaction()
            .Create(root + "/a", Zk.Bytes("a"), Zk.OpenAcl, CreateMode.Persistent)
            .Create(root + "/t", null, Zk.OpenAcl, CreateMode.PersistentWithTTL, 60000)
            .SetData(root + "/a", Zk.Bytes("b"), 0)
            .Check(root + "/a", 1)
            .Delete(root + "/old", 0)
            .Commit().ToList();
        // A plain create's result carries a null Stat, while the TTL create's result carries a
        // Stat equal to what Exists reports afterwards.
        Assert.Equal(new OpResult.CreateResult(root + "/a", null), results[0]);
        var ttl = Assert.IsType<OpResult.CreateResult>(results[1]);
        Assert.Equal(root + "/t", ttl.Path);
        Assert.Equal(ttl.Stat, zk.Exists(root + "/t", false));
        Assert.Equal(1, Assert.IsType<OpResult.SetDataResult>(results[2]).Stat.Version);
        Assert.IsType<OpResult.CheckResult>(results[3]);
        Assert.IsType<OpResult.DeleteResult>(results[4]);
        Assert.Equal(new[] { "a", "t" }, zk.GetChildren(root, false).OrderBy(c => c));
    }

    [Fact]
    public async Task AFailedTransactionLeavesNothingAndCarriesTheCodes()
    {
        // The Check expects version 5, but a would be at version 0, so the whole batch fails.
        // Every op still gets an ErrorResult: 0 for the create that would have succeeded, and a
        // nonzero code for the check and for the delete after it.
        IEnumerable<OpResult> results = await zk.BeginTransaction()
            .Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent)
            .Check(root + "/a", 5)
            .Delete(root + "/a", -1)
            .CommitAsync();
        Assert.Equal(new OpResult[] { new OpResult.ErrorResult(0), new OpResult.ErrorResult(-103), new OpResult.ErrorResult(-2) }, results);
        // Nothing from the failed batch is applied, so a was never created.
        Assert.Null(zk.Exists(root + "/a", false));
        // Path validation runs on the client before the batch is sent, so a trailing slash throws
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => zk.Multi(new[] { Op.Delete(root + "/", -1) }));
    }

    [Fact]
    public async Task AReadBatchGoesAsMultiReadAndFailsOnlyTheMissingRead()
    {
        zk.Create(root + "/a", Zk.Bytes("a"), Zk.OpenAcl, CreateMode.Persistent);
        // A read batch does not fail as a whole. The missing node gets an ErrorResult in its own
        // slot while the other reads return data.
        List<OpResult> results = (await zk.MultiAsync(new[] { Op.GetData(root + "/a"), Op.GetChildren(root), Op.GetData(root + "/x") })).ToList();
        var data = Assert.IsType<OpResult.GetDataResult>(results[0]);
        Assert.Equal(Zk.Bytes("a"), data.Data);
        Assert.Equal(1, data.Stat.DataLength);
        Assert.Equal(new[] { "a" }, Assert.IsType<OpResult.GetChildrenResult>(results[1]).Children);
        Assert.Equal(new OpResult.ErrorResult(-101), results[2]);
    }

    [Fact]
    public void ABatchUnderAChrootTakesAndGivesChrootedPaths()
    {
        // Under a chroot, ops take paths relative to the root and results come back with the
        // prefix removed. The sequential suffix is still appended.
        using var chrooted = Zk.Connect(chroot: root);
        List<OpResult> results = chrooted.Multi(new[]
        {
            Op.Create("/a", null, Zk.OpenAcl, CreateMode.Persistent),
            Op.Create("/a/c", null, Zk.OpenAcl, CreateMode.Container),
            Op.Create("/a/s", null, Zk.OpenAcl, CreateMode.PersistentSequential),
        }).ToList();
        Assert.Equal("/a", Assert.IsType<OpResult.CreateResult>(results[0]).Path);
        Assert.Equal("/a/c", Assert.IsType<OpResult.CreateResult>(results[1]).Path);
        Assert.Matches("^/a/s[0-9]{10}$", Assert.IsType<OpResult.CreateResult>(results[2]).Path);
        // Seen through the plain connection, the batch made a, a/c and the sequential node under
        // a, which is 3 descendants of root.
        Assert.Equal(3, zk.GetAllChildrenNumber(root));
    }
}
