namespace ZooKeeperNet;

/// <summary>
/// The kinds of watch that AddWatch leaves; the values are the mode sent in AddWatchRequest.
/// </summary>
public enum AddWatchMode
{
    /// <summary>
    /// Stays after it fires and gets every event of its path.
    /// </summary>
    Persistent = 0,
    /// <summary>
    /// Stays after it fires and gets the created, deleted and data events of its path and every
    /// path below it.
    /// </summary>
    PersistentRecursive = 1,
}
