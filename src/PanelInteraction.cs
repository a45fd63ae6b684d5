/*
 * Defines serializable panel content (a title plus options with a correct flag and a value range)
 * and a networked base panel. On network spawn each client asks the server for an option order.
 * The server shuffles the option indices once, runs the AditionalServerProcess hook, and answers
 * only that client through SetOrderClientRpc, which subclasses override to build their UI. The
 * state methods here are empty hooks except StateHide, which fires OnHide.
 */
using HurricaneVR.Framework.Core.UI;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;


[System.Serializable]
public class PanelData
{
    [System.Serializable]
    public class Option
    {
        public string optionText;
        public bool isCorrect;
        public float minCorrect;
        public float maxCorrect;
    }
    public string title;
    public List<Option> options = new List<Option>();
}

public class PanelInteraction : Interaction
{
    public Canvas panel;
    public GameObject optionPrefab;
    public GameObject contentPanel;
    public TextMeshProUGUI titleText;

    public PanelData panelData;

    /// <summary>
    /// Shuffled option indices shared by all clients; empty until the first server request fills
    /// it.
    /// </summary>
    protected List<int> optionOrder = new List<int>();
    /// <summary>
    /// When customPanel is true, the options are children already placed under contentPanel, and
    /// panelData is neither set nor used for counting.
    /// </summary>
    public bool customPanel = false, autoColorButton = true;
    public float hideWaitTime = 4f;

    [Space(10)]
    public UnityEvent OnShow;
    public UnityEvent OnHide;
    public UnityEvent<bool> OnPanelResolved;

    protected override void Awake()
    {
        base.Awake();
        // Fires OnHide once on wake, so whatever is bound to it starts in its hidden form.
        OnHide.Invoke();
        // Registers the canvas with the HVR input module so it receives UI input;
        // FindObjectsInactive.Include also finds an inactive module.
        FindFirstObjectByType<HVRInputModule>(FindObjectsInactive.Include).UICanvases.Add(panel);
    }

    public virtual void InitPanel(PanelData data)
    {
        if (customPanel)
            return;
        panelData = data;
        titleText.text = data.title;
    }

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        // Every client, the host included, requests the order with its own id.
        GetOptionOrderServerRpc(NetworkManager.Singleton.LocalClientId);
    }


    [ServerRpc(RequireOwnership = false)]
    protected virtual void GetOptionOrderServerRpc(ulong clientID)
    {
        // Only the first request builds the order; later requests reuse it, so all clients see one
        // layout.
        if (optionOrder.Count == 0)
        {
            System.Random rng = new System.Random();
            if (!customPanel)
            {
                for (int i = 0; i < panelData.options.Count; i++)
                {
                    optionOrder.Add(i);
                }
            }
            else
            {
                for (int i = 0; i < contentPanel.transform.childCount; i++)
                {
                    optionOrder.Add(i);
                }
            }
            optionOrder = optionOrder.OrderBy((int _) => rng.Next()).ToList();

        }
        // The hook runs on every request, always after the order exists.
        AditionalServerProcess();

        SetOrderClientRpc(optionOrder.ToArray(), RpcHelper.OnlyOnClient(clientID));
    }

    protected virtual void AditionalServerProcess()
    {
    }

    [ClientRpc]
    protected virtual void SetOrderClientRpc(int[] order, ClientRpcParams clientRpcParams = default(ClientRpcParams))
    {
    }

    public override void StateHide()
    {
        OnHide.Invoke();
    }

    protected override void SetInteractionType()
    {
        intType = InteractableType.Panel;
        // Tags the panel with its interaction type only if it is not tagged already, so repeated
        // calls add no duplicate component.
        if (panel.GetComponent<SetInteractableType>() == null)
        {
            panel.gameObject.AddComponent<SetInteractableType>().type = intType;
        }
    }

    public override void StateVisible()
    {
    }

    public override void StateInteractable()
    {
    }

    public override void StateDone()
    {
    }
}
