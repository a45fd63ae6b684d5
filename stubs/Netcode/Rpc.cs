// Stand-in for Unity's Netcode for GameObjects (Unity.Netcode RPC attributes and parameters,
// INetworkSerializable, BufferSerializer); not the real package. With one process there is no code
// generation: calling an RPC method runs its body here, so the attributes only mark the methods and
// no value is ever serialized.
using System;
using System.Collections.Generic;

namespace Unity.Netcode
{
    public enum RpcDelivery { Reliable }

    public enum SendTo { Server = 2, NotServer = 3 }

    [AttributeUsage(AttributeTargets.Method)]
    public class RpcAttribute : Attribute
    {
        public RpcDelivery Delivery = RpcDelivery.Reliable;
        public SendTo Target { get; }
        public RpcAttribute(SendTo target) => Target = target;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : RpcAttribute
    {
        public bool RequireOwnership = true;
        public ServerRpcAttribute() : base(SendTo.Server) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : RpcAttribute
    {
        public ClientRpcAttribute() : base(SendTo.NotServer) { }
    }

    public struct ServerRpcReceiveParams { public ulong SenderClientId; }
    public struct ServerRpcParams { public ServerRpcReceiveParams Receive; }

    public struct ClientRpcSendParams { public IReadOnlyList<ulong> TargetClientIds; }
    public struct ClientRpcParams { public ClientRpcSendParams Send; }

    public interface IReaderWriter { }

    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    public readonly struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        public void SerializeValue(ref int value) { }
        public void SerializeValue(ref bool value) { }
        public void SerializeValue(ref float value) { }
    }
}
