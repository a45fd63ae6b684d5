/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using Unity.Netcode;

public class TestNetManager : MonoBehaviour
{
}
