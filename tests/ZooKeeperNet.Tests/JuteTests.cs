/*
 * Checks the binary record encoding. Write sends a record through BinaryOutputArchive into a
 * MemoryStream, and Read rebuilds it with BinaryInputArchive, both under the same tag. The
 * round-trip check compares bytes, so it needs nothing from a record's Equals. The equal-copy
 * check instead requires value equality and matching hash codes. The last tests pin down the exact
 * byte layout and what happens when input ends early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Org.Apache.Jute;
using Org.Apache.Zookeeper.Data;
using Org.Apache.Zookeeper.Proto;
using Org.Apache.Zookeeper.Txn;
using Xunit;

namespace ZooKeeperNet.Tests;

public class JuteTests
{
    private static byte[] Write(IRecord record)
    {
        var stream = new MemoryStream();
        new BinaryOutputArchive(stream).WriteRecord(record, "record");
        return stream.ToArray();
    }

    private static T Read<T>(byte[] bytes) where T : IRecord, new()
    {
        var record = new T();
        new BinaryInputArchive(new MemoryStream(bytes)).ReadRecord(record, "record");
        return record;
    }

    /// <summary>
    /// Writing the read-back record again and comparing bytes shows that no field is lost or
    /// reordered, whatever the record's equality does.
    /// </summary>
    private static void AssertRoundTrip<T>(T record) where T : IRecord, new()
    {
        byte[] bytes = Write(record);
        Assert.Equal(bytes, Write(Read<T>(bytes)));
    }

    /// <summary>
    /// The copy must equal the original and hash alike. Byte arrays inside must therefore compare
    /// by content, which the final assertion of the next test confirms.
    /// </summary>
    private static void AssertEqualCopy<T>(T record) where T : IRecord, new()
    {
        T copy = Read<T>(Write(record));
        Assert.Equal(record, copy);
        Assert.Equal(record.GetHashCode(), copy.GetHashCode());
    }

    [Fact]
    public void EachRecordFamilyReadsBackWhatItWrote()
    {
        // Every Stat field gets a distinct value, so two swapped fields would show up as a
        // mismatch.
        var stat = new Stat(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
        var acl = new List<ACL> { new ACL(31, new Id("world", "anyone")), new ACL(1, new Id("ip", "127.0.0.1")) };
        Assert.Equal(stat, Read<Stat>(Write(stat)));
        Assert.Equal(acl[1], Read<ACL>(Write(acl[1])));
        // Values such as 1L << 40 need more than 32 bits, so they check that long fields keep
        // their high bits, and -5 checks a negative int.
        AssertRoundTrip(new ConnectRequest(0, 1L << 40, 4000, -5, new byte[16], true));
        AssertRoundTrip(new ConnectResponse(0, 4000, 1L << 50, new byte[] { 1, 2 }, false));
        AssertRoundTrip(new CreateRequest("/a", new byte[] { 9 }, acl, 3));
        AssertRoundTrip(new CreateTTLRequest("/a", new byte[0], acl, 5, 1000));
        AssertRoundTrip(new Create2Response("/a0000000001", stat));
        AssertRoundTrip(new GetACLResponse(acl, stat));
        AssertRoundTrip(new GetChildren2Response(new List<string> { "a", "b" }, stat));
        AssertRoundTrip(new WhoAmIResponse(new List<ClientInfo> { new ClientInfo("ip", "127.0.0.1") }));
        AssertRoundTrip(new SetACLRequest("/a", acl, 2));
        AssertRoundTrip(new ReplyHeader(7, 1L << 33, -101));
        AssertRoundTrip(new MultiHeader(-1, true, -1));
        AssertRoundTrip(new WatcherEvent(4, 3, "/a"));
        AssertRoundTrip(new SetACLTxn("/a", acl, 1));
        AssertRoundTrip(new TxnDigest(2, long.MaxValue));
    }

    [Fact]
    public void ARecordReadBackEqualsTheOneWrittenAndHashesAlike()
    {
        var stat = new Stat(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
        var acl = new List<ACL> { new ACL(31, new Id("world", "anyone")) };
        var names = new List<string> { "a", "b" };
        AssertEqualCopy(new ConnectResponse(0, 4000, 1L << 50, new byte[] { 1, 2 }, false));
        AssertEqualCopy(new CreateRequest("/a", new byte[] { 9 }, acl, 3));
        AssertEqualCopy(new CreateTTLRequest("/a", new byte[] { 9 }, acl, 5, 1000));
        AssertEqualCopy(new GetACLResponse(acl, stat));
        AssertEqualCopy(new GetDataResponse(new byte[] { 9 }, stat));
        AssertEqualCopy(new GetChildrenResponse(names));
        AssertEqualCopy(new GetChildren2Response(names, stat));
        AssertEqualCopy(new GetEphemeralsResponse(names));
        AssertEqualCopy(new Txn(1, new byte[] { 9 }));
        AssertEqualCopy(new SetDataTxn("/a", new byte[] { 9 }, 2));
        AssertEqualCopy(new SetACLTxn("/a", acl, 1));
        // Records that differ only in the content of a byte array must compare unequal.
        Assert.NotEqual(new GetDataResponse(new byte[] { 8 }, stat), new GetDataResponse(new byte[] { 9 }, stat));
    }

    [Fact]
    public void FieldsAreBigEndianAndNullsAreMinusOne()
    {
        // The path is written as a four-byte big-endian length followed by its bytes. The null
        // data and the null ACL list are each written as a length of -1, and the flags come last.
        Assert.Equal(Convert.FromHexString("000000022F61" + "FFFFFFFF" + "FFFFFFFF" + "00000001"),
            Write(new CreateRequest("/a", null, null, 1)));
        Assert.Equal(Convert.FromHexString("00000001" + "00000003" + "FFFFFFFF"), Write(new WatcherEvent(1, 3, null)));
        // Ints take four bytes and longs eight, the buffer is a length prefix followed by its
        // byte, and the bool is a single byte.
        Assert.Equal(Convert.FromHexString("00000001" + "0000000000000002" + "00000003" + "0000000000000004" + "0000000105" + "01"),
            Write(new ConnectRequest(1, 2, 3, 4, new byte[] { 5 }, true)));
        // A length of -1 reads back as a null list, not an empty one.
        var read = Read<GetChildrenResponse>(Convert.FromHexString("FFFFFFFF"));
        Assert.Null(read.Children);
    }

    [Fact]
    public void AStreamThatEndsInsideAFieldThrows()
    {
        // Six bytes fill the first int but stop partway through the next field.
        Assert.Throws<EndOfStreamException>(() => Read<ReplyHeader>(new byte[] { 0, 0, 0, 1, 0, 0 }));
        // The string claims 5 bytes but only one follows.
        Assert.Throws<EndOfStreamException>(() => Read<SyncResponse>(Convert.FromHexString("000000052F")));
    }
}
