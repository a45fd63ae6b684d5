using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets a trigger hear a collider's exit even when the collider is switched off, deactivated or
/// destroyed while inside it, which the engine itself does not report.
/// </summary>
public static class TriggerExitNotifierExtensions
{
    public static void NotifyTriggerEnter(this Collider col, GameObject trigger, Action<Collider> onExit)
    {
        TriggerExitNotifier notifier = col.GetComponent<TriggerExitNotifier>();
        if (!notifier)
        {
            notifier = col.gameObject.AddComponent<TriggerExitNotifier>();
            notifier.col = col;
        }
        notifier.triggers[trigger] = onExit;
    }

    public static void NotifyTriggerExit(this Collider col, GameObject trigger)
    {
        TriggerExitNotifier notifier = col.GetComponent<TriggerExitNotifier>();
        if (notifier) notifier.triggers.Remove(trigger);
    }
}

public class TriggerExitNotifier : MonoBehaviour
{
    public Collider col;
    public Dictionary<GameObject, Action<Collider>> triggers = new Dictionary<GameObject, Action<Collider>>();

    private void FixedUpdate()
    {
        if (!col.enabled) NotifyExits();
    }

    private void OnDisable()
    {
        NotifyExits();
    }

    /// <summary>
    /// Each trigger still alive gets its exit callback once; the callback removes it from the list.
    /// </summary>
    private void NotifyExits()
    {
        foreach (var trigger in new List<GameObject>(triggers.Keys))
        {
            if (trigger && triggers.TryGetValue(trigger, out Action<Collider> onExit)) onExit(col);
            triggers.Remove(trigger);
        }
    }
}
