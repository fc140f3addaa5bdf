using System;
using System.Buffers.Binary;
using System.Collections;
using System.IO;
using System.Text;

namespace Org.Apache.Jute;

/// <summary>
/// Writes records in the binary form on a stream: ints and longs big-endian, a bool as one byte,
/// strings (UTF-8), buffers and vectors behind an int length that is -1 for null. Record and vector
/// ends write nothing.
/// </summary>
public class BinaryOutputArchive : IOutputArchive
{
    private readonly Stream stream;

    public BinaryOutputArchive(Stream stream)
    {
        this.stream = stream;
    }

    public void WriteBool(bool b, string tag) => stream.WriteByte(b ? (byte)1 : (byte)0);

    public void WriteInt(int i, string tag)
    {
        Span<byte> buf = stackalloc byte[4];
        BinaryPrimitives.WriteInt32BigEndian(buf, i);
        stream.Write(buf);
    }

    public void WriteLong(long l, string tag)
    {
        Span<byte> buf = stackalloc byte[8];
        BinaryPrimitives.WriteInt64BigEndian(buf, l);
        stream.Write(buf);
    }

    public void WriteString(string s, string tag) => WriteBuffer(s == null ? null : Encoding.UTF8.GetBytes(s), tag);

    public void WriteBuffer(byte[] buf, string tag)
    {
        WriteInt(buf == null ? -1 : buf.Length, tag);
        if (buf != null)
        {
            stream.Write(buf);
        }
    }

    public void WriteRecord(IRecord r, string tag) => r.Serialize(this, tag);

    public void StartRecord(IRecord r, string tag) { }

    public void EndRecord(IRecord r, string tag) { }

    public void StartVector(ICollection v, string tag) => WriteInt(v == null ? -1 : v.Count, tag);

    public void EndVector(ICollection v, string tag) { }
}
