namespace ZooKeeperNet;

/// <summary>
/// Manage watchers &amp; default watcher.
/// </summary>
public enum WatcherType
{
    /// <summary>
    /// Default watcher.
    /// </summary>
    Any = 3,
    /// <summary>
    /// Children watcher.
    /// </summary>
    Children = 1,
    /// <summary>
    /// Data watcher.
    /// </summary>
    Data = 2,
    /// <summary>
    /// Persistent watcher.
    /// </summary>
    Persistent = 4,
    /// <summary>
    /// Persistent recursive watcher.
    /// </summary>
    PersistentRecursive = 5,
}
