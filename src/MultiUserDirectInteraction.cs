/*
 * Extends DirectInteraction so that every client who passes the role check must finish before the
 * step completes. The server keeps a synced list of "clientId_flag" strings. Qualifying clients
 * register by RPC, deferred until spawn if the role arrives earlier, and each non-forced
 * completion marks the caller's entry. Once every entry is done, the shared state becomes Done.
 * Until then, a client whose own entry is done sees Done locally.
 */
using System;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public class MultiUserDirectInteraction : DirectInteraction
{
    // ID_bool
    NetworkList<FixedString32Bytes> userInteractions;

    /// <summary>
    /// Set when the role arrives before spawn, so that OnNetworkSpawn performs the registration.
    /// </summary>
    bool isPending;

    public bool triggerEventsOnEachUserDone;

    protected override void Awake()
    {
        base.Awake();
        userInteractions = new NetworkList<FixedString32Bytes>();

    }
    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        if(isPending)
        {
            if (interactionCheck(interactionRole))
          {
 AddMeToListServerRpc(NetworkManager.Singleton.LocalClientId);
          }
        
        isPending = false;
        }

       

    }
    [Rpc(SendTo.Server)]
    private void AddMeToListServerRpc(ulong ID)
    {

        // A client already in the list, done or not, is not added again.
        if (!DidUserCompletedInteraction(ID).HasValue)
        {
            AddUserInteractions(ID);
        }


    }
    private bool? DidUserCompletedInteraction(ulong netID)
    {
        foreach (var item in userInteractions)
        {
            // Each entry splits on the underscore, so "7_True" gives 7 and true. Null means the
            // client isn't listed.
            string[] values = item.ToString().Split("_");

            if (ulong.Parse(values[0]) == netID)
            {
                return Boolean.Parse(values[1]);
            }
        }
        return null;
    }

    public bool isDoneOnLocalPlayer()
    {
        var isDone=DidUserCompletedInteraction(NetworkManager.Singleton.LocalClientId);
        if(isDone.HasValue)
        {
            return isDone.Value;
        }
        return false;
    }


    public override void SetInteractionRole(string role, Func<string, bool> check)
    {


         base.SetInteractionRole(role, check);

        if(IsSpawned)
        {
             if (interactionCheck(interactionRole))
            {
                AddMeToListServerRpc(NetworkManager.Singleton.LocalClientId);
           }
        }
        else
        {
            isPending = true;
        }
    }

    private void AddUserInteractions(ulong ID)
    {
        // Produces entries such as "3_False". Even the largest ulong gives 26 characters, which
        // fits in FixedString32Bytes.
        userInteractions.Add(ID + "_" + false);
    }
    protected override void OnStateChanged(State previousValue, State newValue)
    {
        // A finished client sees Done while the shared state is still Interactable. The base then
        // runs Done's actions locally if the prior value differs.
        if (newValue == State.Interactable)
            if (isDoneOnLocalPlayer())
            {
                newValue = State.Done;
            }
        base.OnStateChanged(previousValue, newValue);
    }

    private bool CheckIfAllInteractionsDone()
    {
        for (int i = 0; i < userInteractions.Count; i++)
        {
            var item = userInteractions[i];
            string[] values = item.ToString().Split("_");

            // An empty list counts as all done, so with nobody registered the first call completes
            // the step.
            if (!bool.Parse(values[1]))
            {

                return false;
            }
        }

        return true;
    }


    [ServerRpc(RequireOwnership = false)]
    override public void InteractionDoneServerRpc(bool _resolvedCorrectly, bool force = false, ServerRpcParams rpcParams = default)
    {

        if (!force)
        {
            // Marks the sender's entry, and an unlisted sender changes nothing. For example, with
            // "1_False" and "2_False", client 1 makes it "1_True" and the step is not yet done;
            // client 2 then completes it.
            var id = rpcParams.Receive.SenderClientId;


            // update the list
            for (int i = 0; i < userInteractions.Count; i++)
            {
                var item = userInteractions[i];
                string[] values = item.ToString().Split("_");
                ulong userId = ulong.Parse(values[0]);
                if (userId == id)
                {
                    userInteractions[i] = userId.ToString() + "_" + true.ToString();
                    break;
                }
            }
            // if the interaction is completed
            if (CheckIfAllInteractionsDone())
            {
                InteractionDoneWithoutRpc(_resolvedCorrectly);
            }
            else if (triggerEventsOnEachUserDone)
            {
                TriggerActionsClientRpc();
            }
        }
        else
        {
            // force skips per-client tracking and completes the step directly.
            InteractionDoneWithoutRpc(_resolvedCorrectly);
        }
    }

    [ClientRpc]
    private void TriggerActionsClientRpc()
    {

        // Runs Done's actions on every client without changing the state.
        onInteractionActions.FindAll(x => x.triggerState == State.Done).ForEach(x =>
        {
            x.DoAction();
        });
    }
}
