// Stand-in for Unity's Collections package (Unity.Collections FixedString32Bytes and
// FixedString4096Bytes); not the real package. Each is an unmanaged value holding UTF-8 bytes, with
// the real sizes (2 bytes of length + buffer, one byte kept for the terminator).
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Unity.Collections
{
    static class FixedStringText
    {
        public static ushort Write(Span<byte> buffer, string source, string typeName)
        {
            source ??= "";
            int count = Encoding.UTF8.GetByteCount(source);
            if (count > buffer.Length - 1)
                throw new ArgumentException(typeName + ": Truncation while copying \"" + source + "\" (" + count + " bytes, capacity " + (buffer.Length - 1) + ")");
            Encoding.UTF8.GetBytes(source, buffer);
            return (ushort)count;
        }
        public static string Read(ReadOnlySpan<byte> buffer, ushort length) => Encoding.UTF8.GetString(buffer.Slice(0, length));
    }

    [InlineArray(30)] public struct FixedBytes30 { byte element; }
    [InlineArray(4094)] public struct FixedBytes4094 { byte element; }

    /// <summary>
    /// Unlike Unity's FixedString32Bytes, this stub defines no == or != operator, so comparing two
    /// values takes Equals.
    /// </summary>
    [Serializable]
    public struct FixedString32Bytes : IEquatable<FixedString32Bytes>
    {
        ushort utf8LengthInBytes;
        FixedBytes30 bytes;

        public FixedString32Bytes(string source) { this = default; utf8LengthInBytes = FixedStringText.Write(bytes, source, nameof(FixedString32Bytes)); }
        public override string ToString() => FixedStringText.Read(bytes, utf8LengthInBytes);
        public static implicit operator FixedString32Bytes(string b) => new FixedString32Bytes(b);
        public bool Equals(FixedString32Bytes other) => ToString() == other.ToString();
        public override bool Equals(object obj) => obj is FixedString32Bytes f && Equals(f);
        public override int GetHashCode() => ToString().GetHashCode();
    }

    /// <summary>
    /// Unlike Unity's FixedString4096Bytes, which implements IEquatable and equality operators,
    /// this stub has neither.
    /// </summary>
    [Serializable]
    public struct FixedString4096Bytes
    {
        ushort utf8LengthInBytes;
        FixedBytes4094 bytes;

        public FixedString4096Bytes(string source) { this = default; utf8LengthInBytes = FixedStringText.Write(bytes, source, nameof(FixedString4096Bytes)); }
        public override string ToString() => FixedStringText.Read(bytes, utf8LengthInBytes);
        public static implicit operator FixedString4096Bytes(string b) => new FixedString4096Bytes(b);
    }
}
