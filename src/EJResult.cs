/*
 * Carries one exercise result across the network, with the three fields written and read in a
 * fixed order.
 */
using UnityEngine;
using Unity.Netcode;


public struct EJResult :INetworkSerializable{
    public int id;
    public float points;
    public bool correct;

    public void NetworkSerialize<T> (BufferSerializer<T> serializer) where T:IReaderWriter
    {
        serializer.SerializeValue(ref id);
        serializer.SerializeValue(ref points);
        serializer.SerializeValue(ref correct);
    }
}
