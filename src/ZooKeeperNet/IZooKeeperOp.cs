/*
 * Declares the client operations on ZooKeeper nodes: creating, deleting, checking existence,
 * reading and writing data and ACLs, listing children, sync, ephemeral lookup, multi-op
 * transactions, watches and identity queries. Most operations come in a blocking form and a
 * Task-returning form with the same parameters. Watch-capable reads take either an IWatcher or a
 * bool flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZooKeeperNet;

public interface IZooKeeperOp
{
    /// <summary>
    /// ttl defaults to 0, so callers creating nodes without a time-to-live can omit it.
    /// </summary>
    string Create(string path, byte[] data, IEnumerable<Org.Apache.Zookeeper.Data.ACL> acl, CreateMode createMode, long ttl = 0);
    Task<string> CreateAsync(string path, byte[] data, IEnumerable<Org.Apache.Zookeeper.Data.ACL> acl, CreateMode createMode, long ttl = 0);

    /// <summary>
    /// Omitting version passes -1, ZooKeeper's convention for matching any node version.
    /// </summary>
    void Delete(string path, int version = -1);
    Task DeleteAsync(string path, int version = -1);

    /// <summary>
    /// This overload and the bool one below differ only in how a watch is requested: an explicit
    /// IWatcher or a flag.
    /// </summary>
    Org.Apache.Zookeeper.Data.Stat Exists(string path, IWatcher watcher);
    Task<Org.Apache.Zookeeper.Data.Stat> ExistsAsync(string path, IWatcher watcher);

    Org.Apache.Zookeeper.Data.Stat Exists(string path, bool watch);
    Task<Org.Apache.Zookeeper.Data.Stat> ExistsAsync(string path, bool watch);

    byte[] GetData(string path, IWatcher watcher, Org.Apache.Zookeeper.Data.Stat stat);
    Task<byte[]> GetDataAsync(string path, IWatcher watcher, Org.Apache.Zookeeper.Data.Stat stat);

    byte[] GetData(string path, bool watch, Org.Apache.Zookeeper.Data.Stat stat);
    Task<byte[]> GetDataAsync(string path, bool watch, Org.Apache.Zookeeper.Data.Stat stat);

    /// <summary>
    /// version has no default here, so every caller must state which version it expects.
    /// </summary>
    Org.Apache.Zookeeper.Data.Stat SetData(string path, byte[] data, int version);
    Task<Org.Apache.Zookeeper.Data.Stat> SetDataAsync(string path, byte[] data, int version);

    IEnumerable<Org.Apache.Zookeeper.Data.ACL> GetACL(string path, Org.Apache.Zookeeper.Data.Stat stat);
    Task<IEnumerable<Org.Apache.Zookeeper.Data.ACL>> GetACLAsync(string path, Org.Apache.Zookeeper.Data.Stat stat);

    Org.Apache.Zookeeper.Data.Stat SetACL(string path, IEnumerable<Org.Apache.Zookeeper.Data.ACL> acl, int version);
    Task<Org.Apache.Zookeeper.Data.Stat> SetACLAsync(string path, IEnumerable<Org.Apache.Zookeeper.Data.ACL> acl, int version);

    IEnumerable<string> GetChildren(string path, IWatcher watcher);
    Task<IEnumerable<string>> GetChildrenAsync(string path, IWatcher watcher);

    IEnumerable<string> GetChildren(string path, bool watch);
    Task<IEnumerable<string>> GetChildrenAsync(string path, bool watch);

    /// <summary>
    /// Four GetChildren overloads cover each combination of watch style (IWatcher or bool), with
    /// and without a Stat argument.
    /// </summary>
    IEnumerable<string> GetChildren(string path, IWatcher watcher, Org.Apache.Zookeeper.Data.Stat stat);
    Task<IEnumerable<string>> GetChildrenAsync(string path, IWatcher watcher, Org.Apache.Zookeeper.Data.Stat stat);

    IEnumerable<string> GetChildren(string path, bool watch, Org.Apache.Zookeeper.Data.Stat stat);
    Task<IEnumerable<string>> GetChildrenAsync(string path, bool watch, Org.Apache.Zookeeper.Data.Stat stat);

    /// <summary>
    /// Sync has only an asynchronous form, with no blocking counterpart.
    /// </summary>
    Task SyncAsync(string path);

    IEnumerable<string> GetEphemerals(string prefixPath);
    Task<IEnumerable<string>> GetEphemeralsAsync(string prefixPath);

    int GetAllChildrenNumber(string path);
    Task<int> GetAllChildrenNumberAsync(string path);

    /// <summary>
    /// BeginTransaction has no async form, while Multi takes a prepared sequence of Op values.
    /// </summary>
    Transaction BeginTransaction();
    IEnumerable<OpResult> Multi(IEnumerable<Op> ops);
    Task<IEnumerable<OpResult>> MultiAsync(IEnumerable<Op> ops);

    /// <summary>
    /// AddWatch comes with and without an IWatcher, and the mode argument is required in both.
    /// </summary>
    void AddWatch(string basePath, AddWatchMode mode);
    Task AddWatchAsync(string basePath, AddWatchMode mode);

    void AddWatch(string basePath, IWatcher watcher, AddWatchMode mode);
    Task AddWatchAsync(string basePath, IWatcher watcher, AddWatchMode mode);

    /// <summary>
    /// RemoveWatches targets one given watcher, while RemoveAllWatches takes none.
    /// </summary>
    void RemoveWatches(string path, IWatcher watcher, WatcherType watcherType, bool local);
    void RemoveAllWatches(string path, WatcherType watcherType, bool local);

    Task RemoveWatchesAsync(string path, IWatcher watcher, WatcherType watcherType, bool local);
    Task RemoveAllWatchesAsync(string path, WatcherType watcherType, bool local);

    /// <summary>
    /// WhoAmI takes no arguments and returns its ClientInfo entries as a sequence.
    /// </summary>
    IEnumerable<Org.Apache.Zookeeper.Data.ClientInfo> WhoAmI();
    Task<IEnumerable<Org.Apache.Zookeeper.Data.ClientInfo>> WhoAmIAsync();
}
