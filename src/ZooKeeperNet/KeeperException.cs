using System;

namespace ZooKeeperNet;

/// <summary>
/// An error the server answered to a request, or the loss of the connection or session under it.
/// </summary>
public class KeeperException : Exception
{
    public KeeperException(Code code, string path = null)
        : base(path == null ? $"Error {code}" : $"Error {code} on {path}")
    {
        ErrorCode = code;
        Path = path;
    }

    public Code ErrorCode { get; }

    /// <summary>The path of the request, as the caller gave it; null where the request had none.</summary>
    public string Path { get; }

    /// <summary>The error codes of the wire protocol.</summary>
    public enum Code
    {
        Ok = 0,
        SystemError = -1,
        RuntimeInconsistency = -2,
        DataInconsistency = -3,
        ConnectionLoss = -4,
        MarshallingError = -5,
        Unimplemented = -6,
        OperationTimeout = -7,
        BadArguments = -8,
        UnknownSession = -12,
        NewConfigNoQuorum = -13,
        ReconfigInProgress = -14,
        APIError = -100,
        NoNode = -101,
        NoAuth = -102,
        BadVersion = -103,
        NoChildrenForEphemerals = -108,
        NodeExists = -110,
        NotEmpty = -111,
        SessionExpired = -112,
        InvalidCallback = -113,
        InvalidACL = -114,
        AuthFailed = -115,
        SessionMoved = -118,
        NotReadOnly = -119,
        EphemeralOnLocalSession = -120,
        NoWatcher = -121,
        RequestTimeout = -122,
        ReconfigDisabled = -123,
        SessionClosedRequireSaslAuth = -124,
        QuotaExceeded = -125,
        Throttled = -127,
    }
}
