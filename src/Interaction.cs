/*
 * Provides the base for networked interaction steps. A server-written NetworkVariable holds the
 * state. On each peer, every change calls the subclass's matching State method and then the
 * actions registered for the new state. Each instance takes an integer id from the digits in its
 * GameObject name and registers itself in a static lookup. The server applies the initial state
 * one fixed update after spawn, while a client applies the value it has already received. Any
 * client may call InteractionDoneServerRpc, which acts only from Interactable, records the result
 * and raises OnInteractionDone on the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MultiplayerKitForHVR;
using Unity.Netcode;
using UnityEngine;
using WebSocketSharp;

public abstract class Interaction : NetworkBehaviour
{

    public enum State
    {
        /// <summary>
        /// Serves only as the prior value when a state is first applied, and has no handler.
        /// </summary>
        None,
        Hidden,
        Visible,
        Interactable,
        Done
    }

    public delegate void OnInteractionDoneHandler(Interaction interact, bool resolvedCorrectly);
    /// <summary>
    /// Each action fires on every peer when its triggerState is entered.
    /// </summary>
    protected List<OnInteractionAction> onInteractionActions = new List<OnInteractionAction>();

    public State initState = State.Visible;
    public NetworkVariable<State> actualState = new NetworkVariable<State>(State.Visible);
    public NetworkVariable<bool> resolvedCorrectly = new NetworkVariable<bool>(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    [HideInInspector] public string interactionRole;
    /// <summary>
    /// When set together with interactionRole, it decides on each peer whether Interactable is
    /// shown as interactable or only as visible.
    /// </summary>
    protected System.Func<string, bool> interactionCheck;

    /// <summary>
    /// Static, so all interactions share it. Entries are removed in OnDestroy.
    /// </summary>
    public static Dictionary<int, Interaction> interactions = new Dictionary<int, Interaction>();

    public static event OnInteractionDoneHandler OnInteractionDone;
    [HideInInspector]
    public int id;
    protected InteractableType intType;

    protected abstract void SetInteractionType();

    #region States

    public abstract void StateHide();

    public abstract void StateVisible();

    public abstract void StateInteractable();

    public abstract void StateDone();

    public virtual void SetInteractionAction(OnInteractionAction action)
    {
        onInteractionActions.Add(action);
    }

    public virtual void SetState(State newState)
    {
        // Calls from clients have no effect. The server's write syncs and triggers OnStateChanged
        // on each peer.
        if (!NetworkManager.Singleton.IsServer)
            return;

        actualState.Value = newState;
    }
    #endregion
    protected virtual void Awake()
    {
        // Keeps only digits and dots, so a name such as "Step 12" gives 12. If the kept characters
        // don't form an integer, Int32.Parse throws.
        id = Int32.Parse(Regex.Replace(this.gameObject.name, "[^.0-9]", ""));
        if (interactions.ContainsKey(id))
        {
            Debug.LogError("Interaction with ID: " + id + "already exists!!");
            // A duplicate id skips both registration and SetInteractionType.
            return;
        }

        interactions.Add(id, this);
        SetInteractionType();

    }
    protected virtual void Start()
    {

    }

    public virtual void SetInteractionRole(string role, Func<string, bool> check)
    {
        this.interactionRole = role;
        this.interactionCheck = check;
    }
    public virtual void ResetInteraction()
    {
        if (!NetworkManager.Singleton.IsServer)
            return;

        SetState(initState);
    }

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        actualState.OnValueChanged += OnStateChanged;
        if (NetworkManager.Singleton.IsServer)
        {
            StartCoroutine(SetInitialState());

        }
        else
        {
            // OnValueChanged only reports later changes, so the already received value is applied
            // by hand.
            OnStateChanged(State.None, actualState.Value);
        }
    }
    private IEnumerator SetInitialState()
    {
        yield return new WaitForFixedUpdate();
        var prevState = actualState.Value;
        SetState(initState);
        // Writing an equal value raises no change callback. The state is therefore applied by hand
        // with None as the prior value, which also runs its actions.
        if (prevState == initState)
        {
            OnStateChanged(State.None, initState);
        }
    }

    protected virtual void OnStateChanged(State previousValue, State newValue)
    {
        switch (newValue)
        {
            case State.Hidden:
                StateHide();
                break;
            case State.Visible:
                StateVisible();
                break;
            case State.Interactable:
                if (!interactionRole.IsNullOrEmpty() && interactionCheck != null)
                {
                    if (interactionCheck(interactionRole))
                    {
                        StateInteractable();
                    }
                    else
                    {
                        StateVisible();
                    }
                }
                else
                {
                    StateInteractable();
                }

                break;
            case State.Done:
                StateDone();
                break;
            case State.None:
                break;
        }

        // Actions run only on an actual change, so reapplying the same state reruns the State
        // method but not the actions.
        if (previousValue != newValue)
        {

            onInteractionActions.FindAll(x => x.triggerState == newValue).ForEach(x =>
            {
                x.DoAction();
            });
        }

    }

    [ServerRpc(RequireOwnership = false)]
    public virtual void InteractionDoneServerRpc(bool _resolvedCorrectly, bool force = false, ServerRpcParams rpcParams = default)
    {
        // Only an Interactable step can complete, so early or repeated calls are ignored. The
        // event is raised on the server, where this runs.
        if (actualState.Value != State.Interactable)
            return;

        SetState(State.Done);
        resolvedCorrectly.Value = _resolvedCorrectly;
        OnInteractionDone?.Invoke(this, _resolvedCorrectly);
    }
    /// <summary>
    /// Performs the same completion as the RPC, for code that is already running on the server.
    /// </summary>
    protected virtual void InteractionDoneWithoutRpc(bool _resolvedCorrectly)
    {
        if (actualState.Value != State.Interactable)
            return;

        SetState(State.Done);
        resolvedCorrectly.Value = _resolvedCorrectly;
        OnInteractionDone?.Invoke(this, _resolvedCorrectly);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // A duplicate id was never registered: only the registered interaction removes it.
        if (interactions.TryGetValue(id, out Interaction registered) && registered == this)
            interactions.Remove(id);
    }
}
