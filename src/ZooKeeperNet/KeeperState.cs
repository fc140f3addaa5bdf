namespace ZooKeeperNet;

/// <summary>
/// Represents the connection state for the ZooKeeper client session.
/// </summary>
public enum KeeperState
{
    /// <summary>
    /// Unknown error state or state not defined in this client implementation.
    /// </summary>
    Unknown = -1,
    /// <summary>
    ///  Waiting for the Zookeeper server to connect.
    /// </summary>
    Disconnected = 0,
    /// <summary>
    /// The ZooKeeper server is not SyncConnected.
    /// </summary>
    NoSyncConnected = 1,
    /// <summary>
    /// Client is in connected state.
    /// </summary>
    SyncConnected = 3,
    /// <summary>
    /// AuthFailed:
    /// you had provided wrong authentication credentials for some schemes in
    /// addAuthInfo In this case the Zookeeper server will automatically end the
    /// session.
    /// </summary>
    AuthFailed = 4,
    /// <summary>
    /// SaslAuthenticated: used to notify clients that they are SASL-authenticated,
    /// so that they can perform Zookeeper actions with their SASL-authorized
    /// permissions.
    /// </summary>
    SaslAuthenticated = 6,
    /// <summary>
    /// Expired is negative and far from the other values, so code that maps raw integers to this
    /// enum must not assume the values are contiguous.
    /// </summary>
    Expired = -112
}
