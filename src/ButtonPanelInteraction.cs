/*
 * Builds an answer panel's option buttons in the order the server sends, then gates clicks by
 * state. For a custom panel, the ButtonController children already in contentPanel are reordered
 * and rewired. Otherwise one button per entry is instantiated from optionPrefab and filled from
 * panelData. While the panel is interactable, a click forwards that option's correctness to
 * InteractionDoneServerRpc. StateDone locks the buttons, colours each one green or red, waits
 * hideWaitTime seconds and then raises OnHide.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Controls the behaviour of a button panel.
/// </summary>
public class ButtonPanelInteraction : PanelInteraction
{
    /// <summary>
    /// The dictionary is keyed by option id, so Add throws if an id repeats, including when the
    /// order is applied twice without clearing.
    /// </summary>
    public Dictionary<int, ButtonController> options = new Dictionary<int, ButtonController>();

    [ClientRpc]
    protected override void SetOrderClientRpc(int[] order, ClientRpcParams clientRpcParams = default)
    {
        if (customPanel)
        {
            // The children are captured once, before any reordering, so order[i] always indexes
            // their original sequence.
            ButtonController[] contentOptions = contentPanel.GetComponentsInChildren<ButtonController>();
            for (int i = 0; i < order.Length; i++)
            {
                // For example, order {2,0,1} moves original child 2 to sibling index 0, child 0 to
                // index 1 and child 1 to index 2.
                ButtonController option = contentOptions[order[i]];
                option.transform.SetSiblingIndex(i);
                // Init is called again with the button's own id, correctness and text, so only the
                // click callback and listener are added.
                option.Init(option.id, option.isCorrect, option.text.text, OnButtonClick);
                options.Add(option.id, option);
            }
        }
        else
        {
            for (int i = 0; i < order.Length; i++)
            {
                ButtonController option = Instantiate(optionPrefab, contentPanel.transform).GetComponent<ButtonController>();
                // order[i] serves both as the option's id and as its index into panelData.options.
                option.Init(order[i], panelData.options[order[i]].isCorrect, panelData.options[order[i]].optionText, OnButtonClick);
                options.Add(order[i], option);
            }
        }
    }

    /// <summary>
    /// value carries the clicked option's isCorrect flag, and buttonID is not used. Clicks outside
    /// the Interactable state are dropped.
    /// </summary>
    protected virtual void OnButtonClick(bool value, int buttonID)
    {
        if (actualState.Value == State.Interactable)
        {
            InteractionDoneServerRpc(value);
        }
    }

    public override void StateDone()
    {
        foreach (var option in options)
        {
            option.Value.button.interactable = false;
        }
        StartCoroutine(ShowResolvedPanel());
    }

    IEnumerator ShowResolvedPanel()
    {
        // Listeners receive the networked resolvedCorrectly value, not the correctness of any
        // single button.
        OnPanelResolved.Invoke(resolvedCorrectly.Value);

        foreach (var option in options)
        {
            option.Value.ShowResult();
        }
        yield return new WaitForSeconds(hideWaitTime);

        OnHide.Invoke();
    }

    public override void StateInteractable()
    {
        OnShow.Invoke();
        foreach (var option in options)
        {
            option.Value.button.interactable = true;
        }
    }

    public override void StateVisible()
    {
        OnShow.Invoke();
        foreach (var option in options)
        {
            option.Value.button.interactable = false;
        }
    }
}
