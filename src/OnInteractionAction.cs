/*
 * Links a UnityEvent to the Interaction entry with a matching ID and keeps a static list of live
 * instances, removing each one when it is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;



public class OnInteractionAction : MonoBehaviour
{
    /// <summary>
    /// Registry of every action in the scene, filled in Awake.
    /// </summary>
    public static List<OnInteractionAction> allActions = new List<OnInteractionAction>();
    public Interaction.State triggerState;
    public int interactionID;
    [Space(10)]
    public UnityEvent OnEvent;

    private void Awake()
    {
        allActions.Add(this);
    }

    private void OnDestroy()
    {
        allActions.Remove(this);
    }

    void Start()
    {
        // An ID that is missing from Interaction.interactions is skipped without error, so this
        // action is never registered.
        if (Interaction.interactions.ContainsKey(interactionID))
        {
            Interaction.interactions[interactionID].SetInteractionAction(this);
        }
    }

    public void DoAction()
    {
        // Does nothing when OnEvent is null.
        OnEvent?.Invoke();
    }
}
