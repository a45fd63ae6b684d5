/*
 * Keeps a grabbable's Rigidbody kinematic and without interpolation on peers that lack authority.
 * On the peer that has authority, it is simulated with its original interpolation. Authority goes
 * to the server when the NetworkTransform is server-authoritative, and to the owner otherwise. It
 * is recomputed on spawn and on every ownership gain or loss. Despawn restores the original
 * interpolation and makes the body kinematic again.
 */
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;
using HurricaneVR.Framework.Core;
using MultiplayerKitForHVR.General;

/// <summary>
/// Alters a grabbable's rigidbody depending on network authority
/// </summary>
public class NetGrababbleRigidbody : NetworkBehaviour
{
    private bool m_IsServerAuthoritative;
    private Rigidbody m_Rigidbody;
    private NetworkTransform m_NetworkTransform;

    private HVRGrabbable grabbable;

    private RigidbodyInterpolation m_OriginalInterpolation;

    private bool m_IsAuthority;

    private void Awake()
    {
        m_NetworkTransform = GetComponent<NetworkTransform>();

        m_IsServerAuthoritative = m_NetworkTransform.IsServerAuthoritative();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_OriginalInterpolation = m_Rigidbody.interpolation;
        // Rigidbody interpolation starts off whenever the NetworkTransform interpolates. The
        // original setting is kept so it can be restored for the authority and on despawn.
        m_Rigidbody.interpolation = m_NetworkTransform.Interpolate ? RigidbodyInterpolation.None : m_OriginalInterpolation;
        grabbable = GetComponent<HVRGrabbable>();

        m_Rigidbody.isKinematic = true;
    }

    public override void OnGainedOwnership()
    {
        UpdateOwnershipAuthority();
    }

    public override void OnLostOwnership()
    {
        UpdateOwnershipAuthority();
    }

    private void UpdateOwnershipAuthority()
    {
        if (m_IsServerAuthoritative)
        {
            m_IsAuthority = NetworkManager.IsServer;
        }
        else
        {
            m_IsAuthority = IsOwner;
        }

        // While NetworkChangeOwnership's InUse flag is set, the kinematic state is left as it is
        // and only interpolation changes.
        if (!GetComponent<NetworkChangeOwnership>().InUse.Value)
        {
            m_Rigidbody.isKinematic = !m_IsAuthority;
        }

        m_Rigidbody.interpolation = m_IsAuthority ? m_OriginalInterpolation : RigidbodyInterpolation.None;
    }

    public override void OnNetworkSpawn()
    {
        UpdateOwnershipAuthority();
    }

    public override void OnNetworkDespawn()
    {
        m_Rigidbody.interpolation = m_OriginalInterpolation;
        m_Rigidbody.isKinematic = true;
    }
}
