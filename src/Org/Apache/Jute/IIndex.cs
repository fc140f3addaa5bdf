namespace Org.Apache.Jute;

/// <summary>Walks the elements of a vector being read from an input archive.</summary>
public interface IIndex
{
    bool Done();

    void Incr();
}
