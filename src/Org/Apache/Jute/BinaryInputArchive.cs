/*
 * Decodes fields in exactly the order a record's Deserialize asks for them: primitives read fixed
 * big-endian byte counts, strings and buffers read an int length first, and vectors return an
 * IIndex that counts the elements down. Tags are ignored, and record and vector bounds read
 * nothing.
 */
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace Org.Apache.Jute;

/// <summary>
/// Reads records in the binary form that BinaryOutputArchive writes; a stream that ends inside a
/// field throws EndOfStreamException.
/// </summary>
public class BinaryInputArchive : IInputArchive
{
    private readonly Stream stream;

    public BinaryInputArchive(Stream stream)
    {
        this.stream = stream;
    }

    public bool ReadBool(string tag) => Read(1)[0] != 0;

    public int ReadInt(string tag) => BinaryPrimitives.ReadInt32BigEndian(Read(4));

    public long ReadLong(string tag) => BinaryPrimitives.ReadInt64BigEndian(Read(8));

    public string ReadString(string tag)
    {
        byte[] buf = ReadBuffer(tag);
        return buf == null ? null : Encoding.UTF8.GetString(buf);
    }

    public byte[] ReadBuffer(string tag)
    {
        int len = ReadInt(tag);
        // A negative length, which is how -1 for null arrives, gives null; a length of 0 gives an
        // empty array, not null.
        return len < 0 ? null : Read(len);
    }

    public void ReadRecord(IRecord r, string tag) => r.Deserialize(this, tag);

    public void StartRecord(string tag) { }

    public void EndRecord(string tag) { }

    public IIndex StartVector(string tag)
    {
        int len = ReadInt(tag);
        return len < 0 ? null : new Index(len);
    }

    public void EndVector(string tag) { }

    private byte[] Read(int count)
    {
        var buf = new byte[count];
        stream.ReadExactly(buf);
        return buf;
    }

    private class Index : IIndex
    {
        private int remaining;

        public Index(int count)
        {
            remaining = count;
        }

        /// <summary>
        /// A count of 0 is done at once, so an empty vector's loop reads no element.
        /// </summary>
        public bool Done() => remaining <= 0;

        public void Incr() => remaining--;
    }
}
