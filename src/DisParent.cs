/*
 * On Start, detaches each listed transform to the scene root, keeping its world position, so it
 * stops following this object.
 */
using UnityEngine;

public class DisParent : MonoBehaviour
{
    public Transform[] transformToDisparent;

    private void Start()
    {
        foreach (Transform tr in transformToDisparent)
        {
            tr.parent = null;
           
        }
    }
}
