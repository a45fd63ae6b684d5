/*
 * Acts as a trigger zone for a GrabInteraction. While the assigned grabbable stays inside, a
 * pulsing ghost is shown and the server completes the interaction. The ghost is either customGizmo
 * or a copy of grabbed built in Awake. Update hides it 0.1 seconds after the last
 * ShowGizmoThisFrame call. grabbable and myInteraction are set from outside, and the trigger does
 * nothing until both are set. InteractionDone and ResetSocket switch between the placed object
 * with the collider off and the empty socket with the collider on.
 */
using DTT.SkipTheBeat;
using HurricaneVR.Framework.Core;
using MultiplayerKitForHVR.General;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Events;

public class InteractSocket : MonoBehaviour
{

    public bool showGuizmo = true;
    public GameObject customGizmo;
    GameObject gizmo;
    public GameObject grabbed;
    /// <summary>
    /// Starts at infinity so that Update never hides an active gizmo that was not shown through
    /// ShowGizmoThisFrame.
    /// </summary>
    float lastTimeShow = Mathf.Infinity;
    public Material gizmoMaterial;

    public UnityEvent onInteractionDone;
    [HideInInspector] public HVRGrabbable grabbable;
    [HideInInspector] public GrabInteraction myInteraction;

    Material gizmoTempMat;
    float baseEmissionIntensity;
    Color emissionColor;

    private void Awake()
    {
        if (!customGizmo)
        {
            CreateGizmo();
        }
        else
        {
            gizmo = customGizmo;
        }

    }
    public void InteractionDone()
    {
        grabbed.SetActive(true);
        gizmo.SetActive(false);
        onInteractionDone.Invoke();
        // With the collider off, OnTriggerStay stops, so no more ghost or completion calls happen.
        // A Collider on this object is required.
        GetComponent<Collider>().enabled = false;

    }

    public void ResetSocket()
    {
        if (grabbed)
        {
            grabbed.SetActive(false);
        }

        if (gizmo)
        {

            gizmo.SetActive(false);
        }

        GetComponent<Collider>().enabled = true;
    }



    private void CreateGizmo()
    {
        gizmo = new GameObject("Gizmo");
        gizmo.transform.SetParent(transform);
        gizmo.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
        gizmo.transform.localScale = Vector3.one;
        // grabbed must be set before Awake. The copy sits at the socket's local origin.
        var copiedGrabbed = Instantiate(grabbed, gizmo.transform);
        copiedGrabbed.SetActive(true);

        MeshRenderer[] renderers = copiedGrabbed.GetComponentsInChildren<MeshRenderer>();

        // One new material instance fills every slot of every renderer in the copy, so changing
        // its emission pulses the whole ghost and leaves gizmoMaterial untouched.
        gizmoTempMat = new Material(gizmoMaterial);
        baseEmissionIntensity = gizmoTempMat.GetColor("_EmissionColor").maxColorComponent;
        emissionColor = gizmoTempMat.GetColor("_EmissionColor");
        foreach (MeshRenderer r in renderers)
        {
            Material[] materials = r.sharedMaterials;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = gizmoTempMat;
            }
            r.sharedMaterials = materials;
        }

        gizmo.SetActive(false);
    }

    public void ShowGizmoThisFrame()
    {
        if (!showGuizmo)
            return;

        gizmo.SetActive(true);
        lastTimeShow = Time.time;
    }




    public bool CanIGrabThis(HVRGrabbable grabbable)
    {
        if (grabbable == null)
            return false;

        if (this.grabbable.GetInstanceID() == grabbable.GetInstanceID())
        {
            return true;
        }
        return false;
    }

    private void Update()
    {
        if (gizmo.activeSelf)
        {

            if (lastTimeShow + 0.1f < Time.time)
            {
                gizmo.SetActive(false);
                return;
            }
            float fadeSpeed = 4f;

            // Maps the sine into 0 to 1, with one cycle every 2π/4 ≈ 1.57 seconds. The emission is
            // the base color times its brightest channel times this value. For example, (0.5,
            // 0.25, 0, 1) at the peak becomes (0.25, 0.125, 0, 0.5), alpha included.
            float nPingPongValue = (Mathf.Sin(Time.time * fadeSpeed) + 1f) / 2;



            Color newEmission = emissionColor * (baseEmissionIntensity * nPingPongValue);
            // A custom gizmo keeps its own materials: only the created copy pulses.
            if (gizmoTempMat != null)
                gizmoTempMat.SetColor("_EmissionColor", newEmission);
        }
    }




    private void OnTriggerStay(Collider other)
    {

        if (myInteraction == null || grabbable == null)
            return;

        // Any child collider of the grabbable counts, and identity is compared by instance ID.
        var otherGrabbable = other.GetComponentInParent<HVRGrabbable>();
        if (otherGrabbable)
        {
            if (otherGrabbable.GetInstanceID() == grabbable.GetInstanceID())
            {
                ShowGizmoThisFrame();

                // The ghost shows on every peer, but only the server sends completion, and only
                // while the interaction reports it is grabbable.
                if (myInteraction.IsGrababble() && NetworkManager.Singleton.IsServer)
                {

                    myInteraction.InteractionDoneServerRpc(true);

                }

            }
        }
    }


}
