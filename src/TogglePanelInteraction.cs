/*
 * Runs a networked panel of toggle options. The server fills a shared NetworkList with one false
 * per entry in optionOrder. SetOrderClientRpc then builds or reorders ToggleControllers in the
 * order it receives. A toggle click goes through ChangeOptionValueServerRPC to set its list entry,
 * and the list's change event updates the matching toggle. The state methods enable or lock the
 * controls. Once done, the panel shows results and hides after hideWaitTime.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class TogglePanelInteraction : PanelInteraction
{
    public Button validateButton;
    protected NetworkList<bool> panelOptionIsOn;

    public Dictionary<int, ToggleController> options = new Dictionary<int, ToggleController>();

    protected override void Awake()
    {
        base.Awake();
        panelOptionIsOn = new NetworkList<bool>();
        panelOptionIsOn.OnListChanged+= ToogleListChanged;
    }

    protected override void AditionalServerProcess()
    {
        base.AditionalServerProcess();

        // A non-empty list means the entries already exist, so a repeat call does not append a
        // second set.
        if (panelOptionIsOn.Count > 0)
        {
            return;
        }
       
        foreach (var order in optionOrder)
        {
            panelOptionIsOn.Add(false);
        }
    }

    [ClientRpc(Delivery = RpcDelivery.Reliable)]
    protected override void SetOrderClientRpc(int[] order, ClientRpcParams clientRpcParams = default)
    {
        if (customPanel)
        {
            // Custom panels reuse the toggles already under contentPanel. order[i] picks which
            // child moves to position i, so order {2,0,1} puts the third child first. Init keeps
            // each toggle's own id, correctness and text.
            ToggleController[] prefabOptions = contentPanel.GetComponentsInChildren<ToggleController>();

            for (int i = 0; i < order.Length; i++)
            {
                var toogle = prefabOptions[order[i]];
                toogle.transform.SetSiblingIndex(i);
                toogle.Init(toogle.id, toogle.isCorrect, toogle.text.text, OnOptionValueChanged);
                options.Add(toogle.id, toogle);
                // Each toggle's starting state comes from the shared list at its original index
                // order[i].
                toogle.OnListChanged(panelOptionIsOn[order[i]]);
            }
        }
        else
        {
            for (int i = 0; i < order.Length; i++)
            {
                var toogle = Instantiate(optionPrefab, contentPanel.transform).GetComponent<ToggleController>();
                toogle.Init(order[i], panelData.options[order[i]].isCorrect, panelData.options[order[i]].optionText,
                    OnOptionValueChanged);
                options.Add(order[i], toogle);
                toogle.OnListChanged(panelOptionIsOn[order[i]]);
            }
        }
    }

    protected void OnOptionValueChanged(int id, bool value)
    {
        ChangeOptionValueServerRPC(id, value);
    }

    private void ToogleListChanged(NetworkListEvent<bool> changeEvent)
    {
        if (options.Count == 0)
        {
            return;
        }

        // The list index is used as the key into options, which is keyed by option id. Changes are
        // ignored until the toggles are built.
        options[changeEvent.Index].OnListChanged(changeEvent.Value);
    }

    [ServerRpc(RequireOwnership = false)]
    public void ChangeOptionValueServerRPC(int id, bool value)
    {
        // Because RequireOwnership is false, any client may call this, so out-of-range ids are
        // dropped.
        if (id < 0 || id >= panelOptionIsOn.Count)
        {
            return;
        }

        panelOptionIsOn[id] = value;
    }

    public void ButtonValidate()
    {
        // Validation is sent only while the shared state is Interactable, and the button is
        // disabled right away on this client.
        if (actualState.Value == Interaction.State.Interactable)
        {
            InteractionDoneServerRpc(IsPanelCorrect());
            validateButton.interactable = false;
        }
    }

    public override void StateDone()
    {
        validateButton.interactable = false;

        foreach (var option in options)
        {
            option.Value.toogle.interactable = false;
        }

        StartCoroutine(ShowResolvedPanel());
    }

    IEnumerator ShowResolvedPanel()
    {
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

        foreach (var option in options)
        {
            option.Value.ShowResult();
        }

        yield return new WaitForSeconds(hideWaitTime);
        OnHide.Invoke();
    }

    private bool IsPanelCorrect()
    {
        foreach (var option in options)
        {
            // The panel is correct only if every correct option is on and every incorrect one is
            // off. An empty options dictionary counts as correct.
            if (option.Value.isCorrect && !panelOptionIsOn[option.Value.id])
            {
                return false;
            }

            if (!option.Value.isCorrect && panelOptionIsOn[option.Value.id])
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

        foreach (var option in options)
        {
            option.Value.toogle.interactable = true;
        }

        validateButton.interactable = true;
    }

    public override void StateVisible()
    {
        OnShow.Invoke();

        foreach (var option in options)
        {
            option.Value.toogle.interactable = false;
        }

        validateButton.interactable = false;
    }
}
