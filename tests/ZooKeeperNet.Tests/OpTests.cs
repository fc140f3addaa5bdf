/*
 * Unit tests of Op, PathUtils and CreateMode that need no server. They cover how each Op builds
 * its request record and how WithChroot swaps in a full path. They also check how a create's mode
 * or raw flag selects the opcode and record class, and which paths Validate and ValidatePath
 * accept. Finally they check the CreateMode table that maps flags to modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Org.Apache.Zookeeper.Data;
using Org.Apache.Zookeeper.Proto;
using Xunit;

namespace ZooKeeperNet.Tests;

public class OpTests
{
    private static readonly List<ACL> Acl = new List<ACL> { new ACL(31, new Id("world", "anyone")) };
    private static readonly byte[] Data = { 1, 2 };

    [Fact]
    public void EachEntryBuildsItsRequestRecordAndKeepsItUnderAChroot()
    {
        foreach (Op op in new[]
        {
            Op.Check("/a", 3), Op.Delete("/a", 3), Op.SetData("/a", Data, 3), Op.GetData("/a"), Op.GetChildren("/a"),
            Op.Create("/a", Data, Acl, CreateMode.EphemeralSequential), Op.Create("/a", Data, Acl, CreateMode.PersistentWithTTL, 500),
        })
        {
            // WithChroot replaces the path with the one given and leaves the type, kind and record
            // class unchanged.
            Op moved = op.WithChroot("/root/a");
            Assert.Equal(op.Type, moved.Type);
            Assert.Equal(op.Kind, moved.Kind);
            Assert.Equal("/root/a", moved.Path);
            Assert.Equal(op.ToRequestRecord().GetType(), moved.ToRequestRecord().GetType());
        }
        var check = (CheckVersionRequest)Op.Check("/a", 3).WithChroot("/r/a").ToRequestRecord();
        Assert.Equal(("/r/a", 3), (check.Path, check.Version));
        var delete = (DeleteRequest)Op.Delete("/a", 4).ToRequestRecord();
        Assert.Equal(("/a", 4), (delete.Path, delete.Version));
        var set = (SetDataRequest)Op.SetData("/a", Data, 5).WithChroot("/r/a").ToRequestRecord();
        Assert.Equal(("/r/a", Data, 5), (set.Path, set.Data, set.Version));
        var get = (GetDataRequest)Op.GetData("/a").ToRequestRecord();
        // Read ops built for a batch ask for no watch.
        Assert.Equal(("/a", false), (get.Path, get.Watch));
        var children = (GetChildrenRequest)Op.GetChildren("/a").ToRequestRecord();
        Assert.Equal(("/a", false), (children.Path, children.Watch));
    }

    [Fact]
    public void ACreateGoesAsTheOpcodeOfItsMode()
    {
        Assert.Equal(ZooDefs.OpCode.Create, Op.Create("/a", Data, Acl, CreateMode.Ephemeral).Type);
        Assert.Equal(ZooDefs.OpCode.CreateContainer, Op.Create("/a", Data, Acl, CreateMode.Container).Type);
        // Raw flag 6 is a TTL mode in the flag table below, so it goes as CreateTTL with both the
        // flags and the TTL of 700 in the record.
        Op ttl = Op.Create("/a", Data, Acl, 6, 700).WithChroot("/r/a");
        Assert.Equal(ZooDefs.OpCode.CreateTTL, ttl.Type);
        var ttlRequest = (CreateTTLRequest)ttl.ToRequestRecord();
        Assert.Equal(("/r/a", 6, 700L), (ttlRequest.Path, ttlRequest.Flags, ttlRequest.Ttl));
        // Flag 3 is not a TTL mode, so even with a TTL argument it builds a plain CreateRequest,
        // which has no TTL field.
        var plain = (CreateRequest)Op.Create("/a", Data, Acl, 3, 700).ToRequestRecord();
        Assert.Equal(("/a", Data, Acl, 3), (plain.Path, plain.Data, plain.Acl, plain.Flags));
    }

    [Fact]
    public void ValidateAllowsTheCounterOfASequentialCreate()
    {
        // A trailing slash passes for sequential modes, where a counter is appended after it. It
        // is rejected for a persistent create and for a delete.
        Op.Create("/a/", Data, Acl, CreateMode.PersistentSequential).Validate();
        Op.Create("/a/", Data, Acl, CreateMode.PersistentSequentialWithTTL, 5).Validate();
        Assert.Throws<ArgumentException>(() => Op.Create("/a/", Data, Acl, CreateMode.Persistent).Validate());
        Assert.Throws<ArgumentException>(() => Op.Delete("/a/", 1).Validate());
    }

    /// <summary>
    /// The rejected cases are null, empty, relative, a trailing slash, an empty segment, "." and
    /// ".." segments, and several control or otherwise disallowed code points.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("a/b")]
    [InlineData("/a/")]
    [InlineData("/a//b")]
    [InlineData("/a/./b")]
    [InlineData("/a/..")]
    [InlineData("/a\u0000")]
    [InlineData("/a\u001f")]
    [InlineData("/a\u0085")]
    [InlineData("/a\ue000")]
    [InlineData("/a\ufff5")]
    public void PathUtilsRejectsBadPaths(string? path)
    {
        Assert.Throws<ArgumentException>(() => PathUtils.ValidatePath(path));
    }

    [Fact]
    public void PathUtilsTakesGoodPaths()
    {
        PathUtils.ValidatePath("/");
        // A dot only counts when it is a whole segment, so "..d" passes, and non-ASCII letters are
        // allowed.
        PathUtils.ValidatePath("/a/b.c/..d/\u00e9");
        // The root path also passes with the second argument set to true.
        PathUtils.ValidatePath("/", true);
    }

    [Fact]
    public void CreateModeFromFlag()
    {
        CreateMode[] modes =
        {
            CreateMode.Persistent, CreateMode.Ephemeral, CreateMode.PersistentSequential, CreateMode.EphemeralSequential,
            CreateMode.Container, CreateMode.PersistentWithTTL, CreateMode.PersistentSequentialWithTTL,
        };
        // Each mode's flag equals its index here, and FromFlag returns the very same instance
        // rather than a new one.
        for (int flag = 0; flag < modes.Length; flag++)
        {
            Assert.Same(modes[flag], CreateMode.FromFlag(flag));
            Assert.Equal(flag, modes[flag].Flag);
        }
        // Sequential modes have flags 2, 3 and 6, TTL modes 5 and 6, and the container mode 4.
        Assert.Equal(new[] { 2, 3, 6 }, Array.FindAll(modes, m => m.IsSequential).Select(m => m.Flag));
        Assert.Equal(new[] { 5, 6 }, Array.FindAll(modes, m => m.IsTTL).Select(m => m.Flag));
        Assert.Equal(new[] { 4 }, Array.FindAll(modes, m => m.IsContainer).Select(m => m.Flag));
        // Flag 7 is past the table and throws. With a fallback given, an unknown flag such as -1
        // returns the fallback instead.
        Assert.Throws<ArgumentException>(() => CreateMode.FromFlag(7));
        Assert.Same(CreateMode.Ephemeral, CreateMode.FromFlag(-1, CreateMode.Ephemeral));
    }
}
