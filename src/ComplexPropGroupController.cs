/*
 * Mirrors this object's enabled state onto a set of related props whenever it is enabled or
 * disabled.
 */
using System;
using UnityEngine;

public class ComplexPropGroupController : MonoBehaviour
{
    [Serializable]
    public struct ActiveSelefGameobject
    {
        public bool activeSelf;
        public GameObject gameObject;
    }

    public ActiveSelefGameobject[] relatedProps;
    public void OnEnable()
    {
        ActivateRelatedProps();
    }
    public void OnDisable()
    {
        DeactivateRelatedProps();
    }

    private void ActivateRelatedProps()
    {
        ChangeRelatedPropsActiveselfStatus(true);
    }

    private void DeactivateRelatedProps()
    {
        ChangeRelatedPropsActiveselfStatus(false);
    }


    private void ChangeRelatedPropsActiveselfStatus(bool newStatus)
    {
        foreach (ActiveSelefGameobject activeSelfGameobject in relatedProps)
        {
            // An entry with activeSelf true is on while this object is enabled and off while it is
            // disabled; an entry with false does the opposite.
            activeSelfGameobject.gameObject.SetActive(activeSelfGameobject.activeSelf == newStatus);
        }
    }
}
