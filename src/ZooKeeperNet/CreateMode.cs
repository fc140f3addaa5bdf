using System;

namespace ZooKeeperNet;

/// <summary>
/// How a node is created, with the flag value that goes on the wire.
/// </summary>
public sealed class CreateMode
{
    public static readonly CreateMode Persistent = new CreateMode(0, false, false, false);
    public static readonly CreateMode Ephemeral = new CreateMode(1, false, false, false);
    public static readonly CreateMode PersistentSequential = new CreateMode(2, true, false, false);
    public static readonly CreateMode EphemeralSequential = new CreateMode(3, true, false, false);
    public static readonly CreateMode Container = new CreateMode(4, false, true, false);
    public static readonly CreateMode PersistentWithTTL = new CreateMode(5, false, false, true);
    public static readonly CreateMode PersistentSequentialWithTTL = new CreateMode(6, true, false, true);

    private static readonly CreateMode[] ByFlag =
    {
        Persistent, Ephemeral, PersistentSequential, EphemeralSequential, Container, PersistentWithTTL, PersistentSequentialWithTTL,
    };

    private CreateMode(int flag, bool sequential, bool container, bool ttl)
    {
        Flag = flag;
        IsSequential = sequential;
        IsContainer = container;
        IsTTL = ttl;
    }

    public int Flag { get; }

    public bool IsSequential { get; }

    public bool IsContainer { get; }

    public bool IsTTL { get; }

    /// <summary>The mode of a flag value; an unknown flag throws ArgumentException.</summary>
    public static CreateMode FromFlag(int flag) =>
        FromFlag(flag, null) ?? throw new ArgumentException($"No create mode has flag {flag}", nameof(flag));

    /// <summary>The mode of a flag value, or the given default for an unknown flag.</summary>
    public static CreateMode FromFlag(int flag, CreateMode defaultMode) =>
        flag >= 0 && flag < ByFlag.Length ? ByFlag[flag] : defaultMode;
}
