using System.Collections;

namespace Org.Apache.Jute;

/// <summary>Writes the fields of records; the tags name the fields and need not be written.</summary>
public interface IOutputArchive
{
    void WriteBool(bool b, string tag);

    void WriteInt(int i, string tag);

    void WriteLong(long l, string tag);

    void WriteString(string s, string tag);

    void WriteBuffer(byte[] buf, string tag);

    void WriteRecord(IRecord r, string tag);

    void StartRecord(IRecord r, string tag);

    void EndRecord(IRecord r, string tag);

    /// <summary>Starts a vector of the list's elements; a null list is a vector of its own kind.</summary>
    void StartVector(ICollection v, string tag);

    void EndVector(ICollection v, string tag);
}
