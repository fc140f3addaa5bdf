using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Org.Apache.Zookeeper.Data;
using ZooKeeperNet;

namespace ZooKeeperNet.Tests;

/// <summary>The test server, named by ZK_SERVER (default 127.0.0.1:2181), and what the tests share.</summary>
public static class Zk
{
    public static readonly string Server = Environment.GetEnvironmentVariable("ZK_SERVER") ?? "127.0.0.1:2181";

    public static readonly List<ACL> OpenAcl = new List<ACL> { new ACL(31, new Id("world", "anyone")) };

    public static ZooKeeper Connect(IWatcher watcher = null, string chroot = "", int timeoutMs = 10000, string server = null) =>
        new ZooKeeper((server ?? Server) + chroot, TimeSpan.FromMilliseconds(timeoutMs), watcher ?? new Events());

    /// <summary>A fresh node for one test, so tests may run side by side.</summary>
    public static string NewRoot(ZooKeeper zk) => zk.Create("/test-" + Guid.NewGuid().ToString("N"), null, OpenAcl, CreateMode.Persistent);

    public static byte[] Bytes(string s) => System.Text.Encoding.UTF8.GetBytes(s);
}

/// <summary>A watcher that keeps what it receives, for a test to take in order.</summary>
public class Events : IWatcher
{
    private readonly BlockingCollection<WatchedEvent> received = new BlockingCollection<WatchedEvent>();

    public void Process(WatchedEvent @event) => received.Add(@event);

    /// <summary>The next event, or null when none comes within the time.</summary>
    public WatchedEvent Next(int ms = 10000) => received.TryTake(out var e, ms) ? e : null;

    /// <summary>The next event that is not a change of the session's state.</summary>
    public WatchedEvent NextNodeEvent(int ms = 10000)
    {
        WatchedEvent e;
        while ((e = Next(ms)) != null && e.Type == EventType.None)
        {
        }
        return e;
    }
}

/// <summary>Forwards connections to the test server and can cut them, or turn new ones away.</summary>
public sealed class Proxy : IDisposable
{
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly List<TcpClient> open = new List<TcpClient>();

    public Proxy()
    {
        listener.Start();
        _ = AcceptAsync();
    }

    public volatile bool Refusing;

    public string Address => "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

    public void Cut()
    {
        lock (open)
        {
            open.ForEach(client => client.Dispose());
            open.Clear();
        }
    }

    public void Dispose()
    {
        listener.Stop();
        Cut();
    }

    private async Task AcceptAsync()
    {
        string[] server = Zk.Server.Split(':');
        while (true)
        {
            TcpClient inbound = await listener.AcceptTcpClientAsync();
            if (Refusing)
            {
                inbound.Dispose();
                continue;
            }
            var outbound = new TcpClient();
            await outbound.ConnectAsync(server[0], int.Parse(server[1]));
            lock (open)
            {
                open.Add(inbound);
                open.Add(outbound);
            }
            _ = PumpAsync(inbound, outbound);
            _ = PumpAsync(outbound, inbound);
        }
    }

    private static async Task PumpAsync(TcpClient from, TcpClient to)
    {
        try
        {
            await from.GetStream().CopyToAsync(to.GetStream());
        }
        catch (Exception)
        {
        }
        from.Dispose();
        to.Dispose();
    }
}
