using System;
using System.Collections;

namespace InstanceHolders
{
    // The obfuscator's string and number tables are not in the repository: every lookup finds nothing.
    internal static class EmbeddedStringReader
    {
        internal static string ReadString(int index)
        {
            return null;
        }
    }

    internal static class EmbeddedBinaryReader
    {
        internal static int ReadInt32(int index)
        {
            return 0;
        }
    }

    internal static class SentinelBx
    {
        internal static bool AreEqual(string a, string b)
        {
            return string.Equals(a, b, StringComparison.Ordinal);
        }
    }

    internal static class Marker112
    {
        internal static bool AreEqual(string a, string b)
        {
            return string.Equals(a, b, StringComparison.Ordinal);
        }
    }

    internal static class SharedHolder123
    {
        internal static string TicksToDateTimeString(ref long ticks)
        {
            return new DateTime(ticks).ToString();
        }
    }

    internal static class Holder073
    {
        internal static Exception CreateException(string message)
        {
            return new InvalidOperationException(message);
        }
    }

    internal static class Singleton143
    {
        internal static object GetValue(Hashtable values, string key)
        {
            return key == null ? null : values[key];
        }
    }

    internal static class InstanceHolder0414
    {
        internal static bool TryParse(string text, ref int value)
        {
            return int.TryParse(text, out value);
        }
    }
}
