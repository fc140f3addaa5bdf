namespace Org.Apache.Jute;

/// <summary>Reads the fields of records in the order they were written.</summary>
public interface IInputArchive
{
    bool ReadBool(string tag);

    int ReadInt(string tag);

    long ReadLong(string tag);

    string ReadString(string tag);

    byte[] ReadBuffer(string tag);

    void ReadRecord(IRecord r, string tag);

    void StartRecord(string tag);

    void EndRecord(string tag);

    /// <summary>Returns the index over the vector's elements, or null for a null vector.</summary>
    IIndex StartVector(string tag);

    void EndVector(string tag);
}
