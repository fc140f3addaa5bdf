namespace ZooKeeperNet;

/// <summary>
/// What happened to a node, as a watch event tells it; None is a change of the session's state.
/// </summary>
public enum EventType
{
    None = -1,
    NodeCreated = 1,
    NodeDeleted = 2,
    NodeDataChanged = 3,
    NodeChildrenChanged = 4,
}
