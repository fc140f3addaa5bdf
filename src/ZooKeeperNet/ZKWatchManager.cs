using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Channels;

namespace ZooKeeperNet;

/// <summary>
/// Keeps the watches the client has registered and hands each event to the watchers the watch
/// rules name, in the order the events arrive, on a thread of its own so that a watcher may call
/// the client.
/// </summary>
internal class ZKWatchManager : IDisposable
{
    private readonly Dictionary<string, HashSet<IWatcher>> dataWatches = new Dictionary<string, HashSet<IWatcher>>();
    private readonly Dictionary<string, HashSet<IWatcher>> existWatches = new Dictionary<string, HashSet<IWatcher>>();
    private readonly Dictionary<string, HashSet<IWatcher>> childWatches = new Dictionary<string, HashSet<IWatcher>>();
    private readonly Dictionary<string, HashSet<IWatcher>> persistentWatches = new Dictionary<string, HashSet<IWatcher>>();
    private readonly Dictionary<string, HashSet<IWatcher>> recursiveWatches = new Dictionary<string, HashSet<IWatcher>>();
    private readonly Channel<(IWatcher Watcher, WatchedEvent Event)> events =
        Channel.CreateUnbounded<(IWatcher Watcher, WatchedEvent Event)>(new UnboundedChannelOptions { SingleReader = true });

    public ZKWatchManager()
    {
        new Thread(DeliverEvents) { IsBackground = true, Name = "ZooKeeper events" }.Start();
    }

    /// <summary>Queues one event for one watcher; a null watcher gets nothing.</summary>
    public void Deliver(IWatcher watcher, WatchedEvent @event)
    {
        if (watcher != null)
        {
            events.Writer.TryWrite((watcher, @event));
        }
    }

    /// <summary>What registers a data watch once getData has succeeded.</summary>
    public Action<int> ForData(string path, IWatcher watcher) => Register(watcher, err => err == (int)KeeperException.Code.Ok ? dataWatches : null, path);

    /// <summary>What registers an exists call's watch: a data watch on a node that is there, an exists watch on a missing one.</summary>
    public Action<int> ForExists(string path, IWatcher watcher) => Register(watcher,
        err => err == (int)KeeperException.Code.Ok ? dataWatches : err == (int)KeeperException.Code.NoNode ? existWatches : null, path);

    public Action<int> ForChildren(string path, IWatcher watcher) => Register(watcher, err => err == (int)KeeperException.Code.Ok ? childWatches : null, path);

    public Action<int> ForAddWatch(string path, IWatcher watcher, AddWatchMode mode) => Register(watcher,
        err => err != (int)KeeperException.Code.Ok ? null : mode == AddWatchMode.Persistent ? persistentWatches : recursiveWatches, path);

    /// <summary>Hands a notification to its watchers; one-time watches are dropped as they fire.</summary>
    public void Process(WatchedEvent @event)
    {
        var targets = new HashSet<IWatcher>();
        lock (this)
        {
            bool childEvent = @event.Type == EventType.NodeChildrenChanged;
            if (!childEvent)
            {
                Take(dataWatches, @event.Path, targets);
                Take(existWatches, @event.Path, targets);
            }
            if (childEvent || @event.Type == EventType.NodeDeleted)
            {
                Take(childWatches, @event.Path, targets);
            }
            if (persistentWatches.TryGetValue(@event.Path, out var persistent))
            {
                targets.UnionWith(persistent);
            }
            for (string path = @event.Path; !childEvent && path != null; path = Parent(path))
            {
                if (recursiveWatches.TryGetValue(path, out var recursive))
                {
                    targets.UnionWith(recursive);
                }
            }
        }
        foreach (IWatcher watcher in targets)
        {
            Deliver(watcher, @event);
        }
    }

    /// <summary>Drops the watcher's (a null watcher: every watcher's) watches of the type on the path.</summary>
    public void Remove(string path, IWatcher watcher, WatcherType watcherType)
    {
        var kinds = watcherType switch
        {
            WatcherType.Children => new[] { childWatches },
            WatcherType.Data => new[] { dataWatches, existWatches },
            WatcherType.Persistent => new[] { persistentWatches },
            WatcherType.PersistentRecursive => new[] { recursiveWatches },
            _ => new[] { dataWatches, existWatches, childWatches, persistentWatches, recursiveWatches },
        };
        lock (this)
        {
            foreach (var watches in kinds)
            {
                if (watches.TryGetValue(path, out var watchers) && (watcher == null || (watchers.Remove(watcher) && watchers.Count == 0)))
                {
                    watches.Remove(path);
                }
            }
        }
    }

    public void Dispose() => events.Writer.TryComplete();

    private Action<int> Register(IWatcher watcher, Func<int, Dictionary<string, HashSet<IWatcher>>> kind, string path)
    {
        if (watcher == null)
        {
            return null;
        }
        return err =>
        {
            var watches = kind(err);
            lock (this)
            {
                if (watches != null && !watches.TryAdd(path, new HashSet<IWatcher> { watcher }))
                {
                    watches[path].Add(watcher);
                }
            }
        };
    }

    private static void Take(Dictionary<string, HashSet<IWatcher>> watches, string path, HashSet<IWatcher> targets)
    {
        if (watches.Remove(path, out var watchers))
        {
            targets.UnionWith(watchers);
        }
    }

    /// <summary>The parent of a path, "/" for a top node and null for the root.</summary>
    private static string Parent(string path) =>
        path == "/" ? null : path.LastIndexOf('/') == 0 ? "/" : path.Substring(0, path.LastIndexOf('/'));

    private void DeliverEvents()
    {
        var reader = events.Reader;
        while (reader.WaitToReadAsync().AsTask().GetAwaiter().GetResult())
        {
            while (reader.TryRead(out var item))
            {
                item.Watcher.Process(item.Event);
            }
        }
    }
}
