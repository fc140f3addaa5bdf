namespace ZooKeeperNet;

/// <summary>
/// Receives the events of the watches it was registered for, and the session's state changes when
/// it is the client's default watcher.
/// </summary>
public interface IWatcher
{
    void Process(WatchedEvent @event);
}

/// <summary>
/// An event as a watcher receives it: the session's state, what happened, and the node's path
/// (null for a state change).
/// </summary>
public record WatchedEvent(KeeperState State, EventType Type, string Path);
