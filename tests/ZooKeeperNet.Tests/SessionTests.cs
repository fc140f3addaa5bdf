/*
 * Checks the session lifecycle against a live server. It covers the first SyncConnected event,
 * closing a session, pings on an idle session, chroot prefixes, reconnecting after a dropped
 * connection, and expiry. Events records watcher notifications for the test to take in order.
 * Proxy sits between client and server so a test can drop live connections and refuse new ones.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace ZooKeeperNet.Tests;

public class SessionTests
{
    [Fact]
    public void ConnectTellsTheDefaultWatcherSyncConnected()
    {
        var events = new Events();
        using var zk = Zk.Connect(events);
        // The first event to the default watcher is a state change, with type None and no path.
        Assert.Equal(new WatchedEvent(KeeperState.SyncConnected, EventType.None, null), events.Next());
    }

    [Fact]
    public void DisposeClosesTheSessionAndItsEphemeralNodesGo()
    {
        // A second session checks from outside, since the first is closed by then.
        using var other = Zk.Connect();
        string root = Zk.NewRoot(other);
        var zk = Zk.Connect();
        zk.Create(root + "/e", null, Zk.OpenAcl, CreateMode.Ephemeral);
        zk.Dispose();
        Assert.Null(other.Exists(root + "/e", false));
    }

    [Fact]
    public void PingsKeepAnIdleSessionAlive()
    {
        var events = new Events();
        using var zk = Zk.Connect(events, timeoutMs: 4000);
        string root = Zk.NewRoot(zk);
        zk.Create(root + "/e", null, Zk.OpenAcl, CreateMode.Ephemeral);
        // The sleep is twice the 4000 ms session timeout, so the ephemeral node survives only if
        // the idle client kept the session alive. The watcher then holds just the first
        // SyncConnected and nothing after it.
        Thread.Sleep(8000);
        using var other = Zk.Connect();
        Assert.NotNull(other.Exists(root + "/e", false));
        Assert.Equal(KeeperState.SyncConnected, events.Next().State);
        Assert.Null(events.Next(0));
    }

    [Fact]
    public void ChrootIsPutInFrontOfPathsAndTakenOffWhatComesBack()
    {
        using var plain = Zk.Connect();
        string root = Zk.NewRoot(plain);
        using var zk = Zk.Connect(chroot: root);
        // Create returns the path without the chroot prefix, while the plain connection sees the
        // node as a child of root. Under the chroot, "/" is root itself.
        Assert.Equal("/a", zk.Create("/a", null, Zk.OpenAcl, CreateMode.Ephemeral));
        Assert.Equal(new[] { "/a" }, zk.GetEphemerals("/"));
        Assert.Equal(new[] { "a" }, plain.GetChildren(root, false));
        Assert.NotNull(zk.Exists("/", false));
    }

    [Fact]
    public void ALostConnectionResumesTheSessionOnTheNextHost()
    {
        using var proxy = new Proxy();
        var events = new Events();
        // The proxy is listed first in the server string. After the cut, the client reports
        // Disconnected and then SyncConnected again, and the surviving ephemeral node shows the
        // session was resumed rather than replaced.
        using var zk = Zk.Connect(events, server: proxy.Address + "," + Zk.Server);
        string root = Zk.NewRoot(zk);
        zk.Create(root + "/e", null, Zk.OpenAcl, CreateMode.Ephemeral);
        Assert.Equal(KeeperState.SyncConnected, events.Next().State);
        proxy.Cut();
        Assert.Equal(KeeperState.Disconnected, events.Next().State);
        Assert.Equal(KeeperState.SyncConnected, events.Next().State);
        Assert.NotNull(zk.Exists(root + "/e", false));
    }

    [Fact]
    public void AnExpiredSessionFailsItsCallsWithSessionExpired()
    {
        using var proxy = new Proxy();
        var events = new Events();
        using var zk = Zk.Connect(events, timeoutMs: 4000, server: proxy.Address);
        using var other = Zk.Connect();
        string root = Zk.NewRoot(other);
        zk.Create(root + "/e", null, Zk.OpenAcl, CreateMode.Ephemeral);
        // With new connections refused, the client can't reach its only server. The loop waits up
        // to 40 times 500 ms for the other session to see the ephemeral node gone, meaning the
        // server has ended the session.
        proxy.Refusing = true;
        proxy.Cut();
        for (int i = 0; i < 40 && other.Exists(root + "/e", false) != null; i++)
        {
            Thread.Sleep(500);
        }
        // Once connections are allowed again, the client reconnects and learns of the expiry,
        // which can take up to 20 seconds. After that, calls fail with SessionExpired.
        proxy.Refusing = false;
        Assert.Equal(new KeeperState?[] { KeeperState.SyncConnected, KeeperState.Disconnected, KeeperState.Expired },
            new[] { events.Next(), events.Next(), events.Next(20000) }.Select(e => e?.State));
        var error = Assert.Throws<KeeperException>(() => zk.Exists(root, false));
        Assert.Equal(KeeperException.Code.SessionExpired, error.ErrorCode);
    }
}
