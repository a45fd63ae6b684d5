// Stand-in for Unity's Netcode for GameObjects (Unity.Netcode RPC attributes and parameters,
// INetworkSerializable, BufferSerializer); not the real package. With one process there is no code
// generation: calling an RPC method runs its body here, so the attributes only mark the methods.
// BufferSerializer reads and writes values in memory (little-endian, strings as UTF-8 with a length).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Unity.Netcode
{
    public enum RpcDelivery { Reliable, Unreliable }

    public enum SendTo { Owner, NotOwner, Server, NotServer, Me, NotMe, Everyone, ClientsAndHost, Authority, NotAuthority, SpecifiedInParams }

    [AttributeUsage(AttributeTargets.Method)]
    public class RpcAttribute : Attribute
    {
        public RpcDelivery Delivery = RpcDelivery.Reliable;
        public bool RequireOwnership;
        public bool DeferLocal;
        public bool AllowTargetOverride;
        public SendTo Target { get; }
        public RpcAttribute(SendTo target) => Target = target;
        protected RpcAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : RpcAttribute
    {
        public new bool RequireOwnership = true;
        public ServerRpcAttribute() : base(SendTo.Server) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : RpcAttribute
    {
        public ClientRpcAttribute() : base(SendTo.NotServer) { }
    }

    public struct ServerRpcSendParams { }
    public struct ServerRpcReceiveParams { public ulong SenderClientId; }
    public struct ServerRpcParams
    {
        public ServerRpcSendParams Send;
        public ServerRpcReceiveParams Receive;
    }

    public struct ClientRpcSendParams { public IReadOnlyList<ulong> TargetClientIds; }
    public struct ClientRpcReceiveParams { }
    public struct ClientRpcParams
    {
        public ClientRpcSendParams Send;
        public ClientRpcReceiveParams Receive;
    }

    public interface IReaderWriter
    {
        bool IsReader { get; }
        bool IsWriter { get; }
    }

    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    public readonly struct BufferSerializerReader : IReaderWriter
    {
        internal readonly BinaryReader Reader;
        internal BufferSerializerReader(BinaryReader reader) => Reader = reader;
        public bool IsReader => true;
        public bool IsWriter => false;
    }

    public readonly struct BufferSerializerWriter : IReaderWriter
    {
        internal readonly BinaryWriter Writer;
        internal BufferSerializerWriter(BinaryWriter writer) => Writer = writer;
        public bool IsReader => false;
        public bool IsWriter => true;
    }

    public readonly struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        readonly TReaderWriter implementation;
        readonly BinaryReader reader;
        readonly BinaryWriter writer;

        internal BufferSerializer(TReaderWriter implementation)
        {
            this.implementation = implementation;
            reader = (implementation as object as BufferSerializerReader?)?.Reader;
            writer = (implementation as object as BufferSerializerWriter?)?.Writer;
        }

        public bool IsReader => implementation.IsReader;
        public bool IsWriter => implementation.IsWriter;

        public void SerializeValue(ref int value) { if (IsReader) value = reader.ReadInt32(); else writer.Write(value); }
        public void SerializeValue(ref uint value) { if (IsReader) value = reader.ReadUInt32(); else writer.Write(value); }
        public void SerializeValue(ref long value) { if (IsReader) value = reader.ReadInt64(); else writer.Write(value); }
        public void SerializeValue(ref ulong value) { if (IsReader) value = reader.ReadUInt64(); else writer.Write(value); }
        public void SerializeValue(ref short value) { if (IsReader) value = reader.ReadInt16(); else writer.Write(value); }
        public void SerializeValue(ref ushort value) { if (IsReader) value = reader.ReadUInt16(); else writer.Write(value); }
        public void SerializeValue(ref byte value) { if (IsReader) value = reader.ReadByte(); else writer.Write(value); }
        public void SerializeValue(ref sbyte value) { if (IsReader) value = reader.ReadSByte(); else writer.Write(value); }
        public void SerializeValue(ref bool value) { if (IsReader) value = reader.ReadBoolean(); else writer.Write(value); }
        public void SerializeValue(ref float value) { if (IsReader) value = reader.ReadSingle(); else writer.Write(value); }
        public void SerializeValue(ref double value) { if (IsReader) value = reader.ReadDouble(); else writer.Write(value); }
        public void SerializeValue(ref char value) { if (IsReader) value = reader.ReadChar(); else writer.Write(value); }
        public void SerializeValue(ref string value, bool oneByteChars = false)
        {
            if (IsReader) { int n = reader.ReadInt32(); value = n < 0 ? null : Encoding.UTF8.GetString(reader.ReadBytes(n)); }
            else if (value == null) writer.Write(-1);
            else { var b = Encoding.UTF8.GetBytes(value); writer.Write(b.Length); writer.Write(b); }
        }
        public void SerializeValue(ref Vector3 value) { SerializeValue(ref value.x); SerializeValue(ref value.y); SerializeValue(ref value.z); }
        public void SerializeValue(ref Quaternion value) { SerializeValue(ref value.x); SerializeValue(ref value.y); SerializeValue(ref value.z); SerializeValue(ref value.w); }
        public void SerializeValue<T>(ref T value) where T : INetworkSerializable, new()
        {
            if (IsReader) value = new T();
            value.NetworkSerialize(this);
        }
        public void SerializeValue<T>(ref T[] value) where T : INetworkSerializable, new()
        {
            int n = value?.Length ?? -1;
            SerializeValue(ref n);
            if (IsReader) value = n < 0 ? null : new T[n];
            for (int i = 0; i < n; i++) SerializeValue(ref value[i]);
        }
        public void SerializeNetworkSerializable<T>(ref T value) where T : INetworkSerializable, new() => SerializeValue(ref value);
    }

    // In-memory round trip of INetworkSerializable values (what sending them would do).
    internal static class NetworkSerialization
    {
        public static byte[] Write<T>(T value) where T : INetworkSerializable, new()
        {
            using var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                new BufferSerializer<BufferSerializerWriter>(new BufferSerializerWriter(writer)).SerializeValue(ref value);
            return stream.ToArray();
        }

        public static T Read<T>(byte[] data) where T : INetworkSerializable, new()
        {
            using var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            T value = default;
            new BufferSerializer<BufferSerializerReader>(new BufferSerializerReader(reader)).SerializeValue(ref value);
            return value;
        }
    }
}
