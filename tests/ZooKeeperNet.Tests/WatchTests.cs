/*
 * Checks how watches deliver events from a live server. It covers one-shot watches set by GetData,
 * Exists and GetChildren, persistent and recursive watches from AddWatch, and removing watches.
 * The constructor connects with defaultEvents as the default watcher and creates root/a for each
 * test. The default watcher also gets the session's state events, so tests take node events
 * through NextNodeEvent.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace ZooKeeperNet.Tests;

public class WatchTests : IDisposable
{
    private readonly Events defaultEvents = new Events();
    private readonly ZooKeeper zk;
    private readonly string root;

    public WatchTests()
    {
        zk = Zk.Connect(defaultEvents);
        root = Zk.NewRoot(zk);
        zk.Create(root + "/a", null, Zk.OpenAcl, CreateMode.Persistent);
    }

    public void Dispose() => zk.Dispose();

    /// <summary>
    /// The watch must deliver exactly one node event with this type and path, and then nothing more
    /// within 500 ms.
    /// </summary>
    private static void FiresOnce(Events events, EventType type, string path)
    {
        Assert.Equal(new WatchedEvent(KeeperState.SyncConnected, type, path), events.NextNodeEvent());
        Assert.Null(events.NextNodeEvent(500));
    }

    [Fact]
    public void ADataWatchFiresOnce()
    {
        var events = new Events();
        // The watch is set on one read, so the second SetData finds no watch left and fires
        // nothing.
        zk.GetData(root + "/a", events, null);
        zk.SetData(root + "/a", Zk.Bytes("1"), -1);
        zk.SetData(root + "/a", Zk.Bytes("2"), -1);
        FiresOnce(events, EventType.NodeDataChanged, root + "/a");
    }

    [Fact]
    public async Task AnExistsWatchOnAMissingNodeFiresOnceWhenItIsCreated()
    {
        var events = new Events();
        // Exists on a missing node still sets a watch, which fires when the node is created. The
        // delete that follows fires nothing because the watch is already spent.
        Assert.Null(await zk.ExistsAsync(root + "/b", events));
        zk.Create(root + "/b", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Delete(root + "/b");
        FiresOnce(events, EventType.NodeCreated, root + "/b");
    }

    [Fact]
    public void AChildWatchFiresOnceAndAWatchFlagMeansTheDefaultWatcher()
    {
        // A watch flag of true hands the watch to the default watcher. Two creates give a single
        // event, carrying the parent's path.
        zk.GetChildren(root, true);
        zk.Create(root + "/b", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.Create(root + "/c", null, Zk.OpenAcl, CreateMode.Persistent);
        FiresOnce(defaultEvents, EventType.NodeChildrenChanged, root);
    }

    [Fact]
    public void APersistentWatchFiresForEveryEventOfItsPath()
    {
        var events = new Events();
        // A persistent watch stays set, so the data change, the new child and the second data
        // change arrive as three events in that order.
        zk.AddWatch(root + "/a", events, AddWatchMode.Persistent);
        zk.SetData(root + "/a", Zk.Bytes("1"), -1);
        zk.Create(root + "/a/b", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.SetData(root + "/a", Zk.Bytes("2"), -1);
        Assert.Equal(EventType.NodeDataChanged, events.NextNodeEvent().Type);
        Assert.Equal(EventType.NodeChildrenChanged, events.NextNodeEvent().Type);
        Assert.Equal(EventType.NodeDataChanged, events.NextNodeEvent().Type);
    }

    [Fact]
    public async Task ARecursiveWatchFiresForChangesBelowItsPath()
    {
        // With no watcher given, the recursive watch reports to the default watcher and fires for
        // a grandchild's creation and for each of its data changes.
        await zk.AddWatchAsync(root, AddWatchMode.PersistentRecursive);
        zk.Create(root + "/a/b", null, Zk.OpenAcl, CreateMode.Persistent);
        zk.SetData(root + "/a/b", Zk.Bytes("1"), -1);
        zk.SetData(root + "/a/b", Zk.Bytes("2"), -1);
        Assert.Equal(new WatchedEvent(KeeperState.SyncConnected, EventType.NodeCreated, root + "/a/b"), defaultEvents.NextNodeEvent());
        Assert.Equal(EventType.NodeDataChanged, defaultEvents.NextNodeEvent().Type);
        Assert.Equal(EventType.NodeDataChanged, defaultEvents.NextNodeEvent().Type);
    }

    [Fact]
    public async Task RemovedWatchersGetNoMoreEvents()
    {
        var data = new Events();
        var persistent = new Events();
        zk.GetData(root + "/a", data, null);
        zk.AddWatch(root + "/a", persistent, AddWatchMode.Persistent);
        // The specific data watcher is removed first, then every watch left on the path. After
        // that, SetData reaches neither watcher.
        zk.RemoveWatches(root + "/a", data, WatcherType.Data, false);
        await zk.RemoveAllWatchesAsync(root + "/a", WatcherType.Any, false);
        zk.SetData(root + "/a", Zk.Bytes("1"), -1);
        Assert.Null(data.NextNodeEvent(1000));
        // The wait on the first watcher already allowed time for any event, so the second is
        // checked without waiting.
        Assert.Null(persistent.NextNodeEvent(0));
    }

    [Fact]
    public void RemovingWhatIsNotThereThrowsNoWatcher()
    {
        // Removing a kind of watch the path doesn't have throws NoWatcher with that path, and so
        // does removing a watcher that was never registered.
        var error = Assert.Throws<KeeperException>(() => zk.RemoveAllWatches(root + "/a", WatcherType.Children, false));
        Assert.Equal((KeeperException.Code.NoWatcher, root + "/a"), (error.ErrorCode, error.Path));
        error = Assert.Throws<KeeperException>(() => zk.RemoveWatches(root + "/a", new Events(), WatcherType.Data, false));
        Assert.Equal(KeeperException.Code.NoWatcher, error.ErrorCode);
    }

    [Fact]
    public void ALocalRemovalNeedsNoServer()
    {
        using var proxy = new Proxy();
        var events = new Events();
        using var cut = Zk.Connect(events, server: proxy.Address);
        // Here events serves as both the default watcher and the data watcher, so the state events
        // arrive on it too.
        cut.GetData(root + "/a", events, null);
        proxy.Refusing = true;
        proxy.Cut();
        Assert.Equal(KeeperState.SyncConnected, events.Next().State);
        Assert.Equal(KeeperState.Disconnected, events.Next().State);
        // With the local flag set, the removal succeeds while the client is disconnected and can't
        // reach the server.
        cut.RemoveWatches(root + "/a", events, WatcherType.Data, true);
    }
}
