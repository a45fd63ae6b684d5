/*
 * Tracks which colliders carrying handTag are inside this trigger. DirectInteraction reads
 * handsOnReach to decide whether activation is allowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectInteractionTrigger : MonoBehaviour
{
    public DirectInteraction directInteraction;
    public string handTag;
    public List<Collider> handsOnReach = new List<Collider>();

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag(handTag))
        {
            // A collider that enters twice without exiting is listed twice, and each exit removes
            // only one entry.
            handsOnReach.Add(col);
            // This object and its own OnTriggerExit are handed to the collider's
            // NotifyTriggerEnter extension.
            col.NotifyTriggerEnter(gameObject, OnTriggerExit);
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag(handTag))
        {
            if (handsOnReach.Contains(col))
            {
                handsOnReach.Remove(col);
            }

            col.NotifyTriggerExit(gameObject);
        }
    }

    /// <summary>
    /// Does nothing when no DirectInteraction has been assigned.
    /// </summary>
    public void NoVRActivateInteraction()
    {
        if (directInteraction != null)
        {
            directInteraction.NoVRDirectInteraction();
        }
    }
}
