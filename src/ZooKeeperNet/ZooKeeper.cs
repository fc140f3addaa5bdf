/*
 * Runs a client session over one TCP connection at a time. The constructor splits the connect
 * string into hosts and an optional chroot, then starts a thread running Run, which connects and
 * hand-shakes, then reads frames. Each call goes through SendAsync: it waits on the connected
 * task, then writes a framed request and queues a Packet under the sync lock. Receive then matches
 * each reply to the oldest Packet, fills its response, runs its watch registration and completes
 * it. When the connection drops, every pending Packet fails with ConnectionLoss and Run tries the
 * next host with the same session id. The synchronous methods block on their async twins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Org.Apache.Jute;
using Org.Apache.Zookeeper.Data;
using Org.Apache.Zookeeper.Proto;

namespace ZooKeeperNet;

/// <summary>
/// A client session with a ZooKeeper server, made from a connect string
/// "host:port[,host:port...][/chroot]". The session connects on a thread of its own, pings while
/// idle, and after a lost connection connects again, to the next host, with its id and password.
/// The default watcher gets the session's state changes; Dispose closes the session.
/// </summary>
public class ZooKeeper : IZooKeeperOp, IDisposable
{
    /// <summary>
    /// Run tries these in turn; an address without ':' gets port 2181.
    /// </summary>
    private readonly List<(string Host, int Port)> hosts = new List<(string Host, int Port)>();
    /// <summary>
    /// Joined to every path sent and cut from every path received; null when the connect string has
    /// none or has only "/".
    /// </summary>
    private readonly string chroot;
    /// <summary>
    /// Sent in every ConnectRequest; sessionTimeout holds what the server last granted.
    /// </summary>
    private readonly int requestedTimeout;
    private readonly IWatcher defaultWatcher;
    private readonly ZKWatchManager watches = new ZKWatchManager();
    /// <summary>
    /// Guards stream, xid, pending and connected, which Run, Dispose, Ping and callers all touch.
    /// </summary>
    private readonly object sync = new object();
    /// <summary>
    /// Packets written but not yet answered, oldest first; Receive only ever looks at the head.
    /// </summary>
    private readonly Queue<Packet> pending = new Queue<Packet>();
    /// <summary>
    /// Completed by a handshake and replaced after a lost connection, so callers wait for the next
    /// handshake; faulted on expiry or Dispose.
    /// </summary>
    private TaskCompletionSource connected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
    private Stream stream;
    /// <summary>
    /// Raised under sync for each request, so the first xid is 1; pings use -2 instead.
    /// </summary>
    private int xid;
    /// <summary>
    /// The zxid of the latest reply that carried a positive one, sent back in each ConnectRequest.
    /// </summary>
    private long lastZxid;
    private long sessionId;
    /// <summary>
    /// Replaced by the server's password at each handshake and sent with sessionId to resume the
    /// session.
    /// </summary>
    private byte[] password = new byte[16];
    private int sessionTimeout;
    /// <summary>
    /// Set by Dispose and read by the connection thread without the lock.
    /// </summary>
    private volatile bool closing;

    public ZooKeeper(string connectString, TimeSpan sessionTimeout, IWatcher watcher)
    {
        // Everything from the first '/' is the chroot: "h1:2181,h2/app" gives chroot "/app" and
        // the hosts part "h1:2181,h2".
        int slash = connectString.IndexOf('/');
        if (slash >= 0)
        {
            chroot = connectString.Substring(slash);
            PathUtils.ValidatePath(chroot);
            // A chroot of "/" counts as none, so ServerPath and ClientPath leave paths unchanged.
            chroot = chroot == "/" ? null : chroot;
            connectString = connectString.Substring(0, slash);
        }
        foreach (string address in connectString.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            // Only the text after the last ':' is the port, so "h2" gets 2181; a port that is not
            // a number makes int.Parse throw here.
            int colon = address.LastIndexOf(':');
            hosts.Add(colon < 0 ? (address, 2181) : (address.Substring(0, colon), int.Parse(address.Substring(colon + 1))));
        }
        // Whole milliseconds; this value also serves as sessionTimeout until a server grants one.
        requestedTimeout = this.sessionTimeout = (int)sessionTimeout.TotalMilliseconds;
        defaultWatcher = watcher;
        // Calls made before the handshake wait on connected.
        new Thread(Run) { IsBackground = true, Name = "ZooKeeper connection" }.Start();
    }

    public string Create(string path, byte[] data, IEnumerable<ACL> acl, CreateMode createMode, long ttl = 0) =>
        Wait(CreateAsync(path, data, acl, createMode, ttl));

    /// <summary>
    /// Goes as create, createContainer or createTTL by the mode, and returns the created path.
    /// </summary>
    public async Task<string> CreateAsync(string path, byte[] data, IEnumerable<ACL> acl, CreateMode createMode, long ttl = 0)
    {
        Op op = Op.Create(path, data, acl?.ToList(), createMode, ttl);
        // Only a plain create is answered with a path alone; every other type also carries a Stat.
        IRecord response = op.Type == ZooDefs.OpCode.Create ? new CreateResponse() : new Create2Response();
        await RequestAsync(op, response);
        // The server answers with the full path, so with chroot "/app" the reply "/app/x" comes
        // back as "/x".
        return ClientPath(response is CreateResponse created ? created.Path : ((Create2Response)response).Path);
    }

    public void Delete(string path, int version = -1) => Wait(DeleteAsync(path, version));

    public Task DeleteAsync(string path, int version = -1) => RequestAsync(Op.Delete(path, version), null);

    public Stat Exists(string path, IWatcher watcher) => Wait(ExistsAsync(path, watcher));

    /// <summary>Returns the node's Stat, or null when the node is missing.</summary>
    public async Task<Stat> ExistsAsync(string path, IWatcher watcher)
    {
        PathUtils.ValidatePath(path);
        var response = new SetDataResponse();
        // Goes through SendAsync rather than RequestAsync so NoNode can be turned into null before
        // Check. ForExists also registers on NoNode, so a watch is kept on a missing node.
        int err = await SendAsync(ZooDefs.OpCode.Exists, new ExistsRequest(ServerPath(path), watcher != null), response,
            watches.ForExists(path, watcher));
        if (err == (int)KeeperException.Code.NoNode)
        {
            return null;
        }
        Check(err, path);
        return response.Stat;
    }

    public Stat Exists(string path, bool watch) => Wait(ExistsAsync(path, watch));

    public Task<Stat> ExistsAsync(string path, bool watch) => ExistsAsync(path, watch ? defaultWatcher : null);

    public byte[] GetData(string path, IWatcher watcher, Stat stat) => Wait(GetDataAsync(path, watcher, stat));

    public async Task<byte[]> GetDataAsync(string path, IWatcher watcher, Stat stat)
    {
        PathUtils.ValidatePath(path);
        var response = new GetDataResponse();
        await RequestAsync(ZooDefs.OpCode.GetData, new GetDataRequest(ServerPath(path), watcher != null), response, path,
            watches.ForData(path, watcher));
        // The reply's Stat is copied into the caller's instance; with no Stat given, nothing is
        // copied.
        Fill(stat, response.Stat);
        return response.Data;
    }

    public byte[] GetData(string path, bool watch, Stat stat) => Wait(GetDataAsync(path, watch, stat));

    public Task<byte[]> GetDataAsync(string path, bool watch, Stat stat) => GetDataAsync(path, watch ? defaultWatcher : null, stat);

    public Stat SetData(string path, byte[] data, int version) => Wait(SetDataAsync(path, data, version));

    public async Task<Stat> SetDataAsync(string path, byte[] data, int version)
    {
        var response = new SetDataResponse();
        await RequestAsync(Op.SetData(path, data, version), response);
        return response.Stat;
    }

    public IEnumerable<ACL> GetACL(string path, Stat stat) => Wait(GetACLAsync(path, stat));

    public async Task<IEnumerable<ACL>> GetACLAsync(string path, Stat stat)
    {
        PathUtils.ValidatePath(path);
        var response = new GetACLResponse();
        await RequestAsync(ZooDefs.OpCode.GetACL, new GetACLRequest(ServerPath(path)), response, path);
        Fill(stat, response.Stat);
        return response.Acl;
    }

    public Stat SetACL(string path, IEnumerable<ACL> acl, int version) => Wait(SetACLAsync(path, acl, version));

    public async Task<Stat> SetACLAsync(string path, IEnumerable<ACL> acl, int version)
    {
        PathUtils.ValidatePath(path);
        var response = new SetACLResponse();
        await RequestAsync(ZooDefs.OpCode.SetACL, new SetACLRequest(ServerPath(path), acl?.ToList(), version), response, path);
        return response.Stat;
    }

    public IEnumerable<string> GetChildren(string path, IWatcher watcher) => Wait(GetChildrenAsync(path, watcher));

    public Task<IEnumerable<string>> GetChildrenAsync(string path, IWatcher watcher) => GetChildrenAsync(path, watcher, false, null);

    public IEnumerable<string> GetChildren(string path, bool watch) => Wait(GetChildrenAsync(path, watch));

    public Task<IEnumerable<string>> GetChildrenAsync(string path, bool watch) => GetChildrenAsync(path, watch ? defaultWatcher : null);

    public IEnumerable<string> GetChildren(string path, IWatcher watcher, Stat stat) => Wait(GetChildrenAsync(path, watcher, stat));

    public Task<IEnumerable<string>> GetChildrenAsync(string path, IWatcher watcher, Stat stat) => GetChildrenAsync(path, watcher, true, stat);

    public IEnumerable<string> GetChildren(string path, bool watch, Stat stat) => Wait(GetChildrenAsync(path, watch, stat));

    public Task<IEnumerable<string>> GetChildrenAsync(string path, bool watch, Stat stat) =>
        GetChildrenAsync(path, watch ? defaultWatcher : null, stat);

    public async Task SyncAsync(string path)
    {
        PathUtils.ValidatePath(path);
        await RequestAsync(ZooDefs.OpCode.Sync, new SyncRequest(ServerPath(path)), new SyncResponse(), path);
    }

    public IEnumerable<string> GetEphemerals(string prefixPath) => Wait(GetEphemeralsAsync(prefixPath));

    public async Task<IEnumerable<string>> GetEphemeralsAsync(string prefixPath)
    {
        PathUtils.ValidatePath(prefixPath);
        var response = new GetEphemeralsResponse();
        await RequestAsync(ZooDefs.OpCode.GetEphemerals, new GetEphemeralsRequest(ServerPath(prefixPath)), response, prefixPath);
        // Each ephemeral path arrives with the chroot and is turned into the caller's form.
        return response.Ephemerals.Select(ClientPath).ToList();
    }

    public int GetAllChildrenNumber(string path) => Wait(GetAllChildrenNumberAsync(path));

    public async Task<int> GetAllChildrenNumberAsync(string path)
    {
        PathUtils.ValidatePath(path);
        var response = new GetAllChildrenNumberResponse();
        await RequestAsync(ZooDefs.OpCode.GetAllChildrenNumber, new GetAllChildrenNumberRequest(ServerPath(path)), response, path);
        return response.TotalNumber;
    }

    public Transaction BeginTransaction() => new Transaction(this);

    public IEnumerable<OpResult> Multi(IEnumerable<Op> ops) => Wait(MultiAsync(ops));

    /// <summary>
    /// Sends the entries as one batch, multiRead when every entry is a read, and returns one
    /// result an entry; a failed transaction returns its error results rather than throwing.
    /// </summary>
    public async Task<IEnumerable<OpResult>> MultiAsync(IEnumerable<Op> ops)
    {
        // Materialized once, so validation, the chroot mapping and the read-only test all see the
        // same entries.
        List<Op> entries = ops.ToList();
        // Paths are checked as the caller gave them, before the chroot is joined.
        entries.ForEach(op => op.Validate());
        var batch = new MultiRecord(entries.Select(op => op.WithChroot(ServerPath(op.Path))).ToList(), ClientPath);
        // All() is true for an empty list, so an empty batch goes out as MultiRead.
        int type = entries.All(op => op.Kind == Op.OpKind.Read) ? ZooDefs.OpCode.MultiRead : ZooDefs.OpCode.Multi;
        // The same record serves as request and response: Serialize writes the entries and
        // Deserialize fills Results. With a null path, a thrown KeeperException names no path.
        await RequestAsync(type, batch, batch, null);
        return batch.Results;
    }

    public void AddWatch(string basePath, AddWatchMode mode) => Wait(AddWatchAsync(basePath, mode));

    public Task AddWatchAsync(string basePath, AddWatchMode mode) => AddWatchAsync(basePath, defaultWatcher, mode);

    public void AddWatch(string basePath, IWatcher watcher, AddWatchMode mode) => Wait(AddWatchAsync(basePath, watcher, mode));

    public async Task AddWatchAsync(string basePath, IWatcher watcher, AddWatchMode mode)
    {
        PathUtils.ValidatePath(basePath);
        // The watch goes to the persistent or the recursive table by mode, and only when the reply
        // is Ok.
        await RequestAsync(ZooDefs.OpCode.AddWatch, new AddWatchRequest(ServerPath(basePath), (int)mode), new ErrorResponse(), basePath,
            watches.ForAddWatch(basePath, watcher, mode));
    }

    public void RemoveWatches(string path, IWatcher watcher, WatcherType watcherType, bool local) =>
        Wait(RemoveWatchesAsync(path, watcher, watcherType, local));

    public void RemoveAllWatches(string path, WatcherType watcherType, bool local) => Wait(RemoveAllWatchesAsync(path, watcherType, local));

    public Task RemoveWatchesAsync(string path, IWatcher watcher, WatcherType watcherType, bool local) =>
        RemoveWatchesAsync(ZooDefs.OpCode.CheckWatches, path, watcher, watcherType, local);

    /// <summary>
    /// A null watcher makes ZKWatchManager.Remove drop every watcher of that type on the path.
    /// </summary>
    public Task RemoveAllWatchesAsync(string path, WatcherType watcherType, bool local) =>
        RemoveWatchesAsync(ZooDefs.OpCode.RemoveWatches, path, null, watcherType, local);

    public IEnumerable<ClientInfo> WhoAmI() => Wait(WhoAmIAsync());

    public async Task<IEnumerable<ClientInfo>> WhoAmIAsync()
    {
        var response = new WhoAmIResponse();
        await RequestAsync(ZooDefs.OpCode.WhoAmI, null, response, null);
        return response.ClientInfo;
    }

    /// <summary>
    /// Closes the session: the server ends it and drops its ephemeral nodes. A client that is not
    /// connected just stops, and the server lets the session expire.
    /// </summary>
    public void Dispose()
    {
        // A second Dispose returns at once.
        if (closing)
        {
            return;
        }
        closing = true;
        try
        {
            // CloseSession is sent only while connected, and waited for at most the session
            // timeout. A failed send surfaces from Wait as an AggregateException, which is
            // ignored.
            if (Volatile.Read(ref stream) != null)
            {
                SendAsync(ZooDefs.OpCode.CloseSession, null, null).Wait(sessionTimeout);
            }
        }
        catch (AggregateException)
        {
        }
        // Disposing the stream makes the connection thread's read throw, and closing then ends its
        // loop.
        lock (sync)
        {
            stream?.Dispose();
            // An already faulted task, so every later call fails with ConnectionLoss instead of
            // waiting; Run leaves it in place while closing.
            connected = new TaskCompletionSource();
            connected.SetException(new KeeperException(KeeperException.Code.ConnectionLoss));
        }
        // Completing the channel still lets queued events reach their watchers before the delivery
        // thread ends.
        watches.Dispose();
    }

    /// <summary>
    /// withStat picks GetChildren2, whose reply also carries a Stat; both send the same
    /// GetChildrenRequest.
    /// </summary>
    private async Task<IEnumerable<string>> GetChildrenAsync(string path, IWatcher watcher, bool withStat, Stat stat)
    {
        PathUtils.ValidatePath(path);
        var request = new GetChildrenRequest(ServerPath(path), watcher != null);
        Action<int> register = watches.ForChildren(path, watcher);
        if (!withStat)
        {
            var response = new GetChildrenResponse();
            await RequestAsync(ZooDefs.OpCode.GetChildren, request, response, path, register);
            return response.Children;
        }
        var response2 = new GetChildren2Response();
        await RequestAsync(ZooDefs.OpCode.GetChildren2, request, response2, path, register);
        Fill(stat, response2.Stat);
        return response2.Children;
    }

    private async Task RemoveWatchesAsync(int type, string path, IWatcher watcher, WatcherType watcherType, bool local)
    {
        PathUtils.ValidatePath(path);
        bool reachable = Volatile.Read(ref stream) != null;
        // With local set and no connection, the server is skipped and only the client's own tables
        // are changed.
        int err = local && !reachable ? (int)KeeperException.Code.Ok : await SendAsync(type, new CheckWatchesRequest(ServerPath(path), (int)watcherType), null);
        // A local removal also goes ahead after ConnectionLoss; any other error code throws before
        // the client's tables are touched.
        if (!(local && err == (int)KeeperException.Code.ConnectionLoss))
        {
            Check(err, path);
        }
        watches.Remove(path, watcher, watcherType);
    }

    /// <summary>Sends an Op entry on its own, its path checked as Op.Validate checks it.</summary>
    private async Task RequestAsync(Op op, IRecord response)
    {
        op.Validate();
        // The KeeperException names the caller's path, not the chroot-prefixed one sent.
        await RequestAsync(op.Type, op.WithChroot(ServerPath(op.Path)).ToRequestRecord(), response, op.Path);
    }

    /// <summary>Sends a request and throws KeeperException with the caller's path when the server answers an error.</summary>
    private async Task RequestAsync(int type, IRecord request, IRecord response, string path, Action<int> register = null)
    {
        // Receive has already filled the response and run register before this Check throws for
        // any code but Ok.
        Check(await SendAsync(type, request, response, register), path);
    }

    /// <summary>
    /// Sends a request once the session is connected and returns the error code of its reply; the
    /// reader fills the response and calls register with that code before the caller goes on.
    /// </summary>
    private async Task<int> SendAsync(int type, IRecord request, IRecord response, Action<int> register = null)
    {
        Task ready;
        lock (sync)
        {
            // Read under the lock because Run and Dispose replace connected. It is awaited outside
            // the lock so no lock is held while waiting for a handshake.
            ready = connected.Task;
        }
        await ready;
        var packet = new Packet { Response = response, Register = register };
        lock (sync)
        {
            try
            {
                // The xid is assigned, the frame written and the packet queued under one lock, so
                // pending matches the order of frames on the wire.
                var header = new RequestHeader(++xid, type);
                packet.Xid = header.Xid;
                (stream ?? throw new IOException("Not connected")).Write(Frame(header, request));
                // Queued only after a successful write, so a failed write leaves nothing pending.
                pending.Enqueue(packet);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The connection can drop or be disposed between the handshake wait and the write;
                // that is reported as ConnectionLoss rather than thrown.
                return (int)KeeperException.Code.ConnectionLoss;
            }
        }
        // Completed by Receive with the reply's code, or by Run with ConnectionLoss when the
        // connection drops.
        return await packet.Done.Task;
    }

    private static void Check(int err, string path)
    {
        if (err != (int)KeeperException.Code.Ok)
        {
            // The wire code is cast straight to KeeperException.Code, so the enum's numbers must
            // match the server's.
            throw new KeeperException((KeeperException.Code)err, path);
        }
    }

    /// <summary>The connection loop: connect, hand-shake, read replies until the connection is lost, then go on with the next host.</summary>
    private void Run()
    {
        // attempt % hosts.Count goes round the hosts: with two hosts, attempts 0, 1, 2 use the
        // first, second, first.
        for (int attempt = 0; !closing; attempt++)
        {
            (string host, int port) = hosts[attempt % hosts.Count];
            bool wasConnected = false;
            try
            {
                using var client = new TcpClient();
                client.Connect(host, port);
                client.NoDelay = true;
                Stream net = client.GetStream();
                var input = new BinaryInputArchive(net);
                // Resumes with the last sessionId, password and lastZxid; on the first connection
                // these still hold their initial values.
                net.Write(Frame(new ConnectRequest(0, lastZxid, requestedTimeout, sessionId, password, false)));
                var response = new ConnectResponse();
                // The handshake reply is read as one length-prefixed frame, then parsed from
                // memory.
                response.Deserialize(new BinaryInputArchive(new MemoryStream(input.ReadBuffer("frame"))), "connect");
                // A non-positive timeout means the server no longer knows the session; Expire
                // faults connected and the thread ends without reconnecting.
                if (response.TimeOut <= 0)
                {
                    Expire();
                    return;
                }
                sessionTimeout = response.TimeOut;
                sessionId = response.SessionId;
                password = response.Passwd;
                // With a 30000 ms session, pings go every 10000 ms and a read that sees nothing
                // for 20000 ms throws IOException, which counts as a lost connection.
                client.ReceiveTimeout = sessionTimeout * 2 / 3;
                lock (sync)
                {
                    // Dispose may have run during the handshake; returning here leaves the stream
                    // unpublished and lets the using close the socket.
                    if (closing)
                    {
                        return;
                    }
                    stream = net;
                    // Releases every caller waiting in SendAsync. Try, because this task may not
                    // be fresh.
                    connected.TrySetResult();
                }
                wasConnected = true;
                watches.Deliver(defaultWatcher, new WatchedEvent(KeeperState.SyncConnected, EventType.None, null));
                // The first ping goes one third of the session timeout after connecting, then
                // repeats at that interval until the loop leaves.
                using var pinger = new Timer(_ => Ping(net), null, sessionTimeout / 3, sessionTimeout / 3);
                while (true)
                {
                    // Runs until a read or Receive throws one of the caught exceptions, which the
                    // catch below treats as a lost connection.
                    Receive(input.ReadBuffer("frame"));
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            lock (sync)
            {
                // Cleared so SendAsync reports ConnectionLoss and RemoveWatchesAsync sees no
                // connection.
                stream = null;
                // A completed task is replaced, so later calls wait for the next handshake. While
                // closing, the faulted task from Dispose is kept.
                if (!closing && connected.Task.IsCompleted)
                {
                    connected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                }
                // Every unanswered request fails with ConnectionLoss; none is sent again on the
                // next connection.
                foreach (Packet packet in pending)
                {
                    packet.Done.TrySetResult((int)KeeperException.Code.ConnectionLoss);
                }
                pending.Clear();
            }
            // The default watcher hears Disconnected only when a session had been up; a failed
            // attempt waits half a second before the next host.
            if (wasConnected && !closing)
            {
                watches.Deliver(defaultWatcher, new WatchedEvent(KeeperState.Disconnected, EventType.None, null));
            }
            else if (!wasConnected)
            {
                Thread.Sleep(500);
            }
        }
    }

    /// <summary>The server no longer knows the session: calls fail with SessionExpired from now on.</summary>
    private void Expire()
    {
        lock (sync)
        {
            // Waiting and later calls fail with SessionExpired, because Run returns after this and
            // never replaces connected.
            connected.TrySetException(new KeeperException(KeeperException.Code.SessionExpired));
        }
        watches.Deliver(defaultWatcher, new WatchedEvent(KeeperState.Expired, EventType.None, null));
    }

    /// <summary>Takes one frame from the server: a ping's reply, a notification, or the reply to the oldest pending request.</summary>
    private void Receive(byte[] frame)
    {
        var archive = new BinaryInputArchive(new MemoryStream(frame));
        var header = new ReplyHeader();
        header.Deserialize(archive, "header");
        // Xid -2 answers a ping and has no pending packet.
        if (header.Xid == -2)
        {
            return;
        }
        // Xid -1 marks a notification. Its path loses the chroot first, because watches are
        // registered under the caller's paths.
        if (header.Xid == -1)
        {
            var notification = new WatcherEvent();
            notification.Deserialize(archive, "response");
            watches.Process(new WatchedEvent((KeeperState)notification.State, (EventType)notification.Type, ClientPath(notification.Path)));
            return;
        }
        Packet packet;
        lock (sync)
        {
            // A reply that does not match the head of pending ends the connection through this
            // IOException, which fails everything pending.
            if (pending.Count == 0 || pending.Peek().Xid != header.Xid)
            {
                throw new IOException($"Reply xid {header.Xid} does not match the pending request");
            }
            packet = pending.Dequeue();
        }
        // Replies with no positive zxid leave lastZxid as it was.
        if (header.Zxid > 0)
        {
            lastZxid = header.Zxid;
        }
        // On an error the body is not read; the response keeps its old contents and the caller
        // sees only the code.
        if (header.Err == (int)KeeperException.Code.Ok)
        {
            packet.Response?.Deserialize(archive, "response");
        }
        // Registration runs before Done is completed, so the watch is in place before the caller's
        // await resumes.
        packet.Register?.Invoke(header.Err);
        packet.Done.TrySetResult(header.Err);
    }

    private void Ping(Stream net)
    {
        // Under sync so a ping frame cannot land inside a request frame. A stream from an earlier
        // connection throws ObjectDisposedException, which is ignored along with IOException.
        lock (sync)
        {
            try
            {
                net.Write(Frame(new RequestHeader(-2, ZooDefs.OpCode.Ping)));
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>The records, in the binary form behind the int length of a frame.</summary>
    private static byte[] Frame(params IRecord[] records)
    {
        var body = new MemoryStream();
        foreach (IRecord record in records)
        {
            // Records are written in order into one body; a null record adds nothing, so
            // CloseSession and WhoAmI send a header alone.
            record?.Serialize(new BinaryOutputArchive(body), "record");
        }
        var frame = new MemoryStream();
        // WriteBuffer puts the body's length before it: a body of n bytes goes out as the int n
        // followed by those n bytes.
        new BinaryOutputArchive(frame).WriteBuffer(body.ToArray(), "frame");
        return frame.ToArray();
    }

    /// <summary>Copies the fields of a Stat the server sent into the caller's, when the caller gave one.</summary>
    private static void Fill(Stat target, Stat source)
    {
        if (target == null)
        {
            return;
        }
        // A serialization round trip copies every field into the caller's instance without naming
        // each one.
        var buffer = new MemoryStream();
        source.Serialize(new BinaryOutputArchive(buffer), "stat");
        buffer.Position = 0;
        target.Deserialize(new BinaryInputArchive(buffer), "stat");
    }

    /// <summary>
    /// With chroot "/app", "/" becomes "/app" and "/x" becomes "/app/x".
    /// </summary>
    private string ServerPath(string path) => chroot == null ? path : path == "/" ? chroot : chroot + path;

    /// <summary>
    /// Cuts chroot.Length characters from the front without checking the prefix: "/app" gives "/"
    /// and "/app/x" gives "/x".
    /// </summary>
    private string ClientPath(string path) =>
        chroot == null || path == null ? path : path.Length == chroot.Length ? "/" : path.Substring(chroot.Length);

    /// <summary>
    /// GetResult throws the task's own exception, such as KeeperException, not an
    /// AggregateException.
    /// </summary>
    private static T Wait<T>(Task<T> task) => task.GetAwaiter().GetResult();

    private static void Wait(Task task) => task.GetAwaiter().GetResult();

    /// <summary>
    /// One request awaiting its reply. Xid is matched in Receive, which fills Response, runs
    /// Register and completes Done with the error code.
    /// </summary>
    private class Packet
    {
        public int Xid;
        public IRecord Response;
        public Action<int> Register;
        /// <summary>
        /// Continuations run off the connection thread, so a caller's code cannot hold up reading.
        /// </summary>
        public readonly TaskCompletionSource<int> Done = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
    }
}
