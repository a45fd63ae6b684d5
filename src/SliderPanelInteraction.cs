/*
 * Runs a panel of sliders already placed under contentPanel. The server keeps one float per slider
 * in a NetworkList, filled with zeros once the order exists. Clients reorder the sliders by the
 * shuffled order, bind them, and send user changes to the server; list updates come back to each
 * slider through SlidersListChanged. Validation reports whether every slider is in range. Done
 * locks the sliders, colours the results and hides after hideWaitTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class SliderPanelInteraction : PanelInteraction
{
    public Dictionary<int, SliderController> options = new Dictionary<int, SliderController>();

    public Button validateButton;

    protected NetworkList<float> panelSlidersValues;


    protected override void Awake()
    {
        // Set before base.Awake so the server counts contentPanel children instead of panelData
        // options when building the order.
        customPanel = true;
        base.Awake();
        // Created in Awake because network variables must exist before the object spawns.
        panelSlidersValues = new NetworkList<float>();
        panelSlidersValues.OnListChanged += SlidersListChanged;
    }

    protected override void AditionalServerProcess()
    {
        base.AditionalServerProcess();
        // Filled only once, with one zero per order entry, so the list length equals the slider
        // count.
        if (panelSlidersValues.Count != 0)
            return;

        foreach (int order in optionOrder)
        {
            panelSlidersValues.Add(0);
        }
    }

    [ClientRpc]
    protected override void SetOrderClientRpc(int[] order, ClientRpcParams clientRpcParams = default)
    {
        SliderController[] controllerList = contentPanel.GetComponentsInChildren<SliderController>();
        for (int i = 0; i < order.Length; i++)
        {
            // The controller at index order[i] moves to sibling position i, so on-screen order
            // follows the server shuffle. It is re-initialized with its own values only to attach
            // the value callback, then takes its starting value from the synced list.
            SliderController contr = controllerList[order[i]];
            contr.transform.SetSiblingIndex(i);
            contr.Init(contr.id, contr.correctMin, contr.correctMax, contr.titleText.text, OnOptionValueChanged);
            options.Add(contr.id, contr);
            contr.OnListChanged(panelSlidersValues[order[i]]);
        }
    }

    protected void OnOptionValueChanged(int id, float value)
    {
        ChangeOptionValueServerRPC(id, value);
    }

    
    void SlidersListChanged(NetworkListEvent<float> changeEvent)
    {
        // List changes that arrive before the sliders are bound are ignored.
        if (options.Count == 0)
            return;

        options[changeEvent.Index].OnListChanged(changeEvent.Value);
    }

    [ServerRpc(RequireOwnership = false)]
    public void ChangeOptionValueServerRPC(int id, float value)
    {
        // Out-of-range ids are dropped, so the list never changes length.
        if (id < 0 || id >= panelSlidersValues.Count)
            return;
        panelSlidersValues[id] = value;
    }

    public void ButtonValidate()
    {
        if (actualState.Value == State.Interactable)
        {
            // The result is computed by the pressing client from its synced values, and only its
            // own button is disabled.
            InteractionDoneServerRpc(IsPanelCorrect());
            validateButton.interactable = false;
        }
    }

    public override void StateDone()
    {
        validateButton.interactable = false;
        foreach (var opt in options)
        {
            opt.Value.slider.interactable = false;
        }
        StartCoroutine(ShowResolvedPanel());
    }

    IEnumerator ShowResolvedPanel()
    {
        // Each client evaluates the result from its own synced slider values.
        OnPanelResolved.Invoke(IsPanelCorrect());
        if (autoColorButton)
        {
            if (IsPanelCorrect())
            {
                validateButton.targetGraphic.color = Color.green;
            }
            else
            {
                validateButton.targetGraphic.color = Color.red;
            }
        }

        foreach (var opt in options)
        {
            opt.Value.ShowResult();
        }
        // Results stay visible for hideWaitTime seconds before OnHide fires.
        yield return new WaitForSeconds(hideWaitTime);
        OnHide.Invoke();
    }

    bool IsPanelCorrect()
    {
        // Returns false at the first slider out of range, and true when all are in range or when
        // there are no sliders.
        foreach (var opt in options)
        {
            if (!opt.Value.isCorrect())
            {
                return false;
            }
        }
        return true;
    }

    public override void StateInteractable()
    {
        OnShow.Invoke();
        validateButton.interactable = true;
        foreach (var opt in options)
        {
            opt.Value.slider.interactable = true;
        }
        validateButton.interactable = true;
    }
    public override void StateVisible()
    {
        OnShow.Invoke();
        foreach (var opt in options)
        {
            opt.Value.slider.interactable = false;
        }

        validateButton.interactable = false;
    }
}
