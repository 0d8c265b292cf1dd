// Part of the stand-in for FastSerializer, written from the game's callers: the tag before each value that
// WriteObject writes, so that ReadObject knows what follows.
namespace FastSerializer
{
    internal enum ValueTag : byte
    {
        Null, Bool, Byte, SByte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Char, Single, Double, Decimal,
        String, DateTime, ByteArray, Enum, Array, Serializable, Fields
    }

    internal static class Formats
    {
        internal const string InfoKey = "FastSerializer.Data";
    }
}
