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
            buffer.Clear();
            Encoding.UTF8.GetBytes(source, buffer);
            return (ushort)count;
        }
        public static string Read(ReadOnlySpan<byte> buffer, ushort length) => Encoding.UTF8.GetString(buffer.Slice(0, length));
    }

    [InlineArray(30)] public struct FixedBytes30 { byte element; }
    [InlineArray(4094)] public struct FixedBytes4094 { byte element; }

    [Serializable]
    public struct FixedString32Bytes : IEquatable<FixedString32Bytes>, IComparable<FixedString32Bytes>
    {
        ushort utf8LengthInBytes;
        FixedBytes30 bytes;

        public FixedString32Bytes(string source) { this = default; utf8LengthInBytes = FixedStringText.Write(bytes, source, nameof(FixedString32Bytes)); }
        public static int UTF8MaxLengthInBytes => 29;
        public int Capacity => UTF8MaxLengthInBytes;
        public int Length => utf8LengthInBytes;
        public bool IsEmpty => utf8LengthInBytes == 0;
        public string Value => ToString();
        public override string ToString() => FixedStringText.Read(bytes, utf8LengthInBytes);
        public static implicit operator FixedString32Bytes(string b) => new FixedString32Bytes(b);
        public bool Equals(FixedString32Bytes other) => utf8LengthInBytes == other.utf8LengthInBytes && ((ReadOnlySpan<byte>)bytes).Slice(0, utf8LengthInBytes).SequenceEqual(((ReadOnlySpan<byte>)other.bytes).Slice(0, utf8LengthInBytes));
        public bool Equals(string other) => ToString() == other;
        public override bool Equals(object obj) => obj is FixedString32Bytes f ? Equals(f) : obj is string s && Equals(s);
        public override int GetHashCode() => ToString().GetHashCode();
        public int CompareTo(FixedString32Bytes other) => string.CompareOrdinal(ToString(), other.ToString());
        public static bool operator ==(in FixedString32Bytes a, in FixedString32Bytes b) => a.Equals(b);
        public static bool operator !=(in FixedString32Bytes a, in FixedString32Bytes b) => !a.Equals(b);
    }

    [Serializable]
    public struct FixedString4096Bytes : IEquatable<FixedString4096Bytes>, IComparable<FixedString4096Bytes>
    {
        ushort utf8LengthInBytes;
        FixedBytes4094 bytes;

        public FixedString4096Bytes(string source) { this = default; utf8LengthInBytes = FixedStringText.Write(bytes, source, nameof(FixedString4096Bytes)); }
        public static int UTF8MaxLengthInBytes => 4093;
        public int Capacity => UTF8MaxLengthInBytes;
        public int Length => utf8LengthInBytes;
        public bool IsEmpty => utf8LengthInBytes == 0;
        public string Value => ToString();
        public override string ToString() => FixedStringText.Read(bytes, utf8LengthInBytes);
        public static implicit operator FixedString4096Bytes(string b) => new FixedString4096Bytes(b);
        public bool Equals(FixedString4096Bytes other) => utf8LengthInBytes == other.utf8LengthInBytes && ((ReadOnlySpan<byte>)bytes).Slice(0, utf8LengthInBytes).SequenceEqual(((ReadOnlySpan<byte>)other.bytes).Slice(0, utf8LengthInBytes));
        public bool Equals(string other) => ToString() == other;
        public override bool Equals(object obj) => obj is FixedString4096Bytes f ? Equals(f) : obj is string s && Equals(s);
        public override int GetHashCode() => ToString().GetHashCode();
        public int CompareTo(FixedString4096Bytes other) => string.CompareOrdinal(ToString(), other.ToString());
        public static bool operator ==(in FixedString4096Bytes a, in FixedString4096Bytes b) => a.Equals(b);
        public static bool operator !=(in FixedString4096Bytes a, in FixedString4096Bytes b) => !a.Equals(b);
    }
}
