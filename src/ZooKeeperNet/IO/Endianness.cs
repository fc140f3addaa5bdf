/*
 * Names the two byte orders: least or most significant byte first.
 */
namespace ZooKeeperNet.IO;

public enum Endianness
{
    LittleEndian,
    BigEndian
}
