/*
 * Runs a multiple-choice panel in which each option is paired by index with a scene object that is
 * shown or hidden according to whether that option counts as correct. The server builds, once, a
 * random correct flag per option and a shuffled display order. It sends both to the requesting
 * client, which instantiates one toggle per option in that order. The Interactable, Visible and
 * Done states set each object active from its option's flag, inverted when selectMissing is on.
 * The Hide state can deactivate all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public class ObjectsQuestionaryInteraction : TogglePanelInteraction
{
    /// <summary>
    /// Entry i belongs to panelData.options[i]; null entries are skipped by every state method.
    /// </summary>
    public List<GameObject> quizObjects;
    public bool selectMissing = false;

    public bool hideObjectsOnHideState = false;
    /// <summary>
    /// When true, correctness comes from correctRandomList; when false, from each option's own
    /// isCorrect.
    /// </summary>
    public bool randomCorrect = true;
    /// <summary>
    /// Holds one flag per option, indexed by option (not by display slot); the server fills it and
    /// each client gets a copy from SetOrderAndCorrectClientRpc.
    /// </summary>
    private List<bool> correctRandomList = new List<bool>();

    public override void InitPanel(PanelData data)
    {
        // Object i is matched to option i by index, so mismatched counts stop initialization
        // before base.InitPanel sets panelData and the title.
        if (quizObjects.Count != data.options.Count)
        {
            Debug.LogError("Missing objects count is not equal to options count!!");
            return;
        }
        base.InitPanel(data);
    }

    [ServerRpc(RequireOwnership = false)]
    protected override void GetOptionOrderServerRpc(ulong clientID)
    {
        // The empty-list check makes generation happen once, so later clients get the same flags.
        // One random index is forced true and every other option is a coin flip (Range(0, 2)
        // yields 0 or 1), so at least one option is correct; e.g. 4 options with index 2 might
        // give [false, true, true, false].
        if (randomCorrect && correctRandomList.Count == 0)
        {
            int index = UnityEngine.Random.Range(0, panelData.options.Count);
            for (int i = 0; i < panelData.options.Count; i++)
            {
                if (index == i)
                {
                    correctRandomList.Add(true);
                }
                else
                {
                    correctRandomList.Add(UnityEngine.Random.Range(0, 2) == 1);
                }
            }
        }

        // Built once on the first request; the same pass gives panelOptionIsOn one false entry per
        // option, and sorting by random keys shuffles the indices, e.g. [0,1,2] may become
        // [2,0,1].
        if (optionOrder.Count == 0)
        {
            System.Random rng = new System.Random();

            for (int i = 0; i < panelData.options.Count; i++)
            {
                optionOrder.Add(i);
                panelOptionIsOn.Add(false);
            }
            optionOrder = optionOrder.OrderBy((int _) => rng.Next()).ToList();

        }

        // Replies only to the client that asked; the flag array is sent even when randomCorrect is
        // false, in which case it is empty.
        SetOrderAndCorrectClientRpc(optionOrder.ToArray(), correctRandomList.ToArray(), RpcHelper.OnlyOnClient(clientID));
    }

    [ClientRpc]
    protected void SetOrderAndCorrectClientRpc(int[] order, bool[] correctOpt, ClientRpcParams clientRpcParams = default(ClientRpcParams))
    {
        // Replaces the client's flags with the server's so every client shows the same objects.
        correctRandomList = correctOpt.ToList();
        // Slot i displays option order[i]; with order [2,0,1] the first toggle shows option 2 and
        // takes its correctness from correctOpt[2].
        for (int i = 0; i < order.Length; i++)
        {
            ToggleController component = Instantiate(optionPrefab, contentPanel.transform).GetComponent<ToggleController>();
            if (randomCorrect)
            {
                component.Init(order[i], correctOpt[order[i]], panelData.options[order[i]].optionText, OnOptionValueChanged);
            }
            else
            {
                component.Init(order[i], panelData.options[order[i]].isCorrect, panelData.options[order[i]].optionText, OnOptionValueChanged);
            }
            // Keyed by option index, so lookups by option id work regardless of display position.
            options.Add(order[i], component);
            // Applies the option's current stored on/off value to the new toggle.
            component.OnListChanged(panelOptionIsOn[order[i]]);
        }
        // Replays the current state now that toggles exist, so a state reached before this reply
        // is applied.
        OnStateChanged(State.None, actualState.Value);
    }

    public override void StateInteractable()
    {
        // Without instantiated toggles the state is skipped; the replay at the end of
        // SetOrderAndCorrectClientRpc applies it once they exist.
        if (contentPanel.transform.childCount == 0)
            return;
        base.StateInteractable();

        // An object is active when its option is correct, or when it is incorrect if selectMissing
        // is set.
        for (int i = 0; i < quizObjects.Count; i++)
        {
            if (quizObjects[i] != null)
            {
                if (randomCorrect)
                {
                    if (!selectMissing)
                    {
                        quizObjects[i].SetActive(correctRandomList[i]);
                    }
                    else
                    {
                        quizObjects[i].SetActive(!correctRandomList[i]);
                    }
                }
                else
                {
                    if (!selectMissing)
                    {
                        quizObjects[i].SetActive(panelData.options[i].isCorrect);
                    }
                    else
                    {
                        quizObjects[i].SetActive(!panelData.options[i].isCorrect);
                    }
                }
            }
        }
    }

    public override void StateVisible()
    {
        // Same guard and the same visibility rule as StateInteractable.
        if (contentPanel.transform.childCount == 0)
            return;
        base.StateVisible();
        for (int i = 0; i < quizObjects.Count; i++)
        {
            if (quizObjects[i] != null)
            {
                if (randomCorrect)
                {
                    if (!selectMissing)
                    {
                        quizObjects[i].SetActive(correctRandomList[i]);
                    }
                    else
                    {
                        quizObjects[i].SetActive(!correctRandomList[i]);
                    }
                }
                else
                {
                    if (!selectMissing)
                    {
                        quizObjects[i].SetActive(panelData.options[i].isCorrect);
                    }
                    else
                    {
                        quizObjects[i].SetActive(!panelData.options[i].isCorrect);
                    }
                }
            }
        }
    }

    public override void StateDone()
    {
        // Same guard and the same visibility rule as StateInteractable.
        if (contentPanel.transform.childCount == 0)
            return;
        base.StateDone();
        for (int i = 0; i < quizObjects.Count; i++)
        {
            if (quizObjects[i] != null)
            {
                if (randomCorrect)
                {
                    if (!selectMissing)
                    {
                        quizObjects[i].SetActive(correctRandomList[i]);
                    }
                    else
                    {
                        quizObjects[i].SetActive(!correctRandomList[i]);
                    }
                }
                else
                {
                    if (!selectMissing)
                    {
                        quizObjects[i].SetActive(panelData.options[i].isCorrect);
                    }
                    else
                    {
                        quizObjects[i].SetActive(!panelData.options[i].isCorrect);
                    }
                }
            }
        }
    }
    public override void StateHide()
    {
        // Runs even with no toggles; objects are deactivated only when hideObjectsOnHideState is
        // set, and otherwise keep the visibility the last state gave them.
        base.StateHide();
        if (hideObjectsOnHideState)
        {
            for (int i = 0; i < quizObjects.Count; i++)
            {
                if (quizObjects[i] != null)
                {
                    quizObjects[i].SetActive(false);
                }
            }
        }
    }
}
