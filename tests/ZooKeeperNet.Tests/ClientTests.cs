/*
 * Exercises the client's request methods against a live server, with the sync and async forms side
 * by side. Each test opens its own connection and asks the shared helper for a fresh persistent
 * root node, so tests never see each other's nodes. Dispose closes the session after each test.
 * The assertions check both what each call returns and the Stat the server reports. The last test
 * checks how server errors and local path checks reach the caller as exceptions.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Org.Apache.Zookeeper.Data;
using Xunit;

namespace ZooKeeperNet.Tests;

public class ClientTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so the connection already exists when
    /// the constructor asks for a new root.
    /// </summary>
    private readonly ZooKeeper zk = Zk.Connect();
    private readonly string root;

    public ClientTests()
    {
        root = Zk.NewRoot(zk);
    }

    public void Dispose() => zk.Dispose();

    [Fact]
    public async Task CreateMakesANodeOfEachModeAndReturnsItsPath()
    {
        // Persistent, ephemeral, container and TTL creates return the path exactly as given.
        // Sequential modes append a ten-digit counter, so for those only the shape of the suffix
        // can be checked.
        Assert.Equal(root + "/p", zk.Create(root + "/p", Zk.Bytes("p"), Zk.OpenAcl, CreateMode.Persistent));
        Assert.Equal(root + "/e", await zk.CreateAsync(root + "/e", null, Zk.OpenAcl, CreateMode.Ephemeral));
        Assert.Matches(new Regex("/s[0-9]{10}$"), zk.Create(root + "/s", null, Zk.OpenAcl, CreateMode.PersistentSequential));
        Assert.Matches(new Regex("/es[0-9]{10}$"), zk.Create(root + "/es", null, Zk.OpenAcl, CreateMode.EphemeralSequential));
        Assert.Equal(root + "/c", zk.Create(root + "/c", null, Zk.OpenAcl, CreateMode.Container));
        // TTL modes take an extra TTL argument, 60000 here. The error test further down shows that
        // leaving it out fails with BadArguments.
        Assert.Equal(root + "/t", await zk.CreateAsync(root + "/t", null, Zk.OpenAcl, CreateMode.PersistentWithTTL, 60000));
        Assert.Matches(new Regex("/ts[0-9]{10}$"), zk.Create(root + "/ts", null, Zk.OpenAcl, CreateMode.PersistentSequentialWithTTL, 60000));
        // The ephemeral node reports a nonzero EphemeralOwner, while the TTL node reports 0 even
        // though it can also go away on its own.
        Assert.NotEqual(0, zk.Exists(root + "/e", false).EphemeralOwner);
        Assert.Equal(0, zk.Exists(root + "/t", false).EphemeralOwner);
        // Seven creates give seven children: p, e, c, t and the three sequential nodes.
        Assert.Equal(7, zk.GetChildren(root, false).Count());
    }

    [Fact]
    public async Task DeleteRemovesTheNode()
    {
        zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Create(root + "/b", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Delete(root + "/a");
        // A freshly created node is at version 0, so an expected version of 0 succeeds.
        await zk.DeleteAsync(root + "/b", 0);
        Assert.Empty(zk.GetChildren(root, false));
    }

    [Fact]
    public async Task ExistsGivesTheStatOrNull()
    {
        zk.Create(root + "/a", Zk.Bytes("abc"), Zk.OpenAcl, CreateMode.Persistent);
        // DataLength counts bytes: "abc" in UTF-8 is 3.
        Assert.Equal(3, zk.Exists(root + "/a", false).DataLength);
        // A missing node gives null here rather than the NoNode exception that GetData throws.
        Assert.Null(await zk.ExistsAsync(root + "/missing", false));
    }

    [Fact]
    public async Task GetDataGivesTheDataAndFillsTheCallersStat()
    {
        zk.Create(root + "/a", Zk.Bytes("abc"), Zk.OpenAcl, CreateMode.Persistent);
        var stat = new Stat();
        Assert.Equal(Zk.Bytes("abc"), zk.GetData(root + "/a", false, stat));
        // The Stat passed in is filled in place. It equals a fresh Exists result because nothing
        // changes the node in between, and Stat compares by value.
        Assert.Equal(zk.Exists(root + "/a", false), stat);
        Assert.Equal(Zk.Bytes("abc"), await zk.GetDataAsync(root + "/a", false, null));
    }

    [Fact]
    public async Task SetDataReturnsTheNewStat()
    {
        zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent);
        // Version 0 is expected, so the node moves to version 1. The next call passes -1, which
        // the server accepts without a version check, giving version 2 with a DataLength of 2 for
        // "yz".
        Assert.Equal(1, zk.SetData(root + "/a", Zk.Bytes("x"), 0).Version);
        Stat stat = await zk.SetDataAsync(root + "/a", Zk.Bytes("yz"), -1);
        Assert.Equal((2, 2), (stat.Version, stat.DataLength));
        Assert.Equal(Zk.Bytes("yz"), zk.GetData(root + "/a", false, null));
    }

    [Fact]
    public async Task SetACLAndGetACL()
    {
        var readOnly = new[] { new ACL(17, new Id("world", "anyone")) };
        zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent);
        Assert.Equal(Zk.OpenAcl, zk.GetACL(root + "/a", null));
        // A new node's Aversion is 0, and SetACL with an expected Aversion of 0 bumps it to 1.
        Assert.Equal(1, zk.SetACL(root + "/a", readOnly, 0).Aversion);
        var stat = new Stat();
        Assert.Equal(readOnly, await zk.GetACLAsync(root + "/a", stat));
        Assert.Equal(1, stat.Aversion);
        // The expected ACL version must now be 1, the Aversion just read, or the server rejects
        // the call.
        await zk.SetACLAsync(root + "/a", Zk.OpenAcl, 1);
    }

    [Fact]
    public async Task GetChildrenInItsFourForms()
    {
        zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Create(root + "/b", null, Zk.OpenAcl, CreateMode.Persistent);
        // The server gives no order for children, so the result is sorted before comparing.
        Assert.Equal(new[] { "a", "b" }, zk.GetChildren(root, false).OrderBy(c => c));
        // The cast selects the overload that takes a watcher, passing none.
        Assert.Equal(2, (await zk.GetChildrenAsync(root, (IWatcher)null)).Count());
        var stat = new Stat();
        Assert.Equal(2, zk.GetChildren(root, null, stat).Count());
        Assert.Equal(2, stat.NumChildren);
        var stat2 = new Stat();
        Assert.Equal(2, (await zk.GetChildrenAsync(root, false, stat2)).Count());
        // Both calls fill their Stat from the same unchanged parent, so the two compare equal and
        // report 2 children.
        Assert.Equal(stat, stat2);
    }

    [Fact]
    public async Task SyncAsyncAnswers()
    {
        await zk.SyncAsync(root);
        // A path without a leading slash is rejected on the client with ArgumentException, not by
        // the server.
        await Assert.ThrowsAsync<ArgumentException>(() => zk.SyncAsync("bad"));
    }

    [Fact]
    public async Task GetEphemeralsListsThisSessionsEphemeralNodes()
    {
        zk.Create(root + "/e", null, Zk.OpenAcl, CreateMode.Ephemeral);
        zk.Create(root + "/p", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Create(root + "/p/e", null, Zk.OpenAcl, CreateMode.Ephemeral);
        // GetEphemerals returns full paths, nested ones included. Under "/p" it returns only that
        // subtree.
        Assert.Equal(new[] { root + "/e", root + "/p/e" }, zk.GetEphemerals(root).OrderBy(p => p));
        Assert.Equal(new[] { root + "/p/e" }, await zk.GetEphemeralsAsync(root + "/p"));
    }

    [Fact]
    public async Task GetAllChildrenNumberCountsEveryDescendant()
    {
        zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Create(root + "/a/b", null, Zk.OpenAcl, CreateMode.Persistent);
        // Every descendant counts, not just direct children: root has a and a/b, so 2, while a has
        // only b, so 1.
        Assert.Equal(2, zk.GetAllChildrenNumber(root));
        Assert.Equal(1, await zk.GetAllChildrenNumberAsync(root + "/a"));
    }

    [Fact]
    public async Task WhoAmITellsTheSessionsIdentity()
    {
        // Over a loopback connection with no other authentication, the session's only identity is
        // the ip scheme with 127.0.0.1.
        Assert.Equal(new[] { new ClientInfo("ip", "127.0.0.1") }, zk.WhoAmI());
        Assert.Single(await zk.WhoAmIAsync());
    }

    [Fact]
    public async Task ServerErrorsThrowKeeperExceptionWithTheCodeAndPath()
    {
        zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Create(root + "/a/b", null, Zk.OpenAcl, CreateMode.Persistent);
        // The helper checks both the error code and the path the exception carries.
        void Throws(KeeperException.Code code, string path, Action call)
        {
            var error = Assert.Throws<KeeperException>(call);
            Assert.Equal((code, path), (error.ErrorCode, error.Path));
        }
        Throws(KeeperException.Code.NodeExists, root + "/a", () => zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent));
        Throws(KeeperException.Code.NoNode, root + "/x", () => zk.GetData(root + "/x", false, null));
        // Creating under a missing parent reports NoNode with the requested path, not the
        // parent's.
        Throws(KeeperException.Code.NoNode, root + "/x/y", () => zk.Create(root + "/x/y", null, Zk.OpenAcl, CreateMode.Persistent));
        // The node is at version 0 and 5 is expected, so the server reports BadVersion.
        Throws(KeeperException.Code.BadVersion, root + "/a", () => zk.SetData(root + "/a", null, 5));
        // The node a still has child b, so it can't be deleted.
        Throws(KeeperException.Code.NotEmpty, root + "/a", () => zk.Delete(root + "/a"));
        Throws(KeeperException.Code.BadArguments, root + "/t", () => zk.Create(root + "/t", null, Zk.OpenAcl, CreateMode.PersistentWithTTL));
        var async = await Assert.ThrowsAsync<KeeperException>(() => zk.DeleteAsync(root + "/a/b", 3));
        Assert.Equal(KeeperException.Code.BadVersion, async.ErrorCode);
        // A trailing slash or an empty segment fails local validation before any request is sent.
        Assert.Throws<ArgumentException>(() => zk.Create(root + "/a/", null, Zk.OpenAcl, CreateMode.Persistent));
        Assert.Throws<ArgumentException>(() => zk.Exists("//", false));
    }
}
