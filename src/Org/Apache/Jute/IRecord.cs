namespace Org.Apache.Jute;

/// <summary>A record that writes its fields to an output archive and reads them back in the same order.</summary>
public interface IRecord
{
    void Serialize(IOutputArchive a_, string tag);

    void Deserialize(IInputArchive a_, string tag);
}
