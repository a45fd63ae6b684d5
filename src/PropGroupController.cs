/*
 * Mirrors this component's enabled state onto relatedProps: each prop is activated when it is
 * enabled and deactivated when it is disabled, which also happens when its object is deactivated
 * or destroyed.
 */
using UnityEngine;
public class PropGroupController : MonoBehaviour
{
    public GameObject[] relatedProps;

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
        foreach (GameObject prop in relatedProps)
        {
            prop.gameObject.SetActive(newStatus);
        }
    }
}
