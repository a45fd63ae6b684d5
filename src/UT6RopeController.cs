/*
 * Keeps the object's mesh hidden from Start until ShowRope is called.
 */
using UnityEngine;

public class UT6RopeController : MonoBehaviour
{
    MeshRenderer MR;

    private void Awake()
    {
        MR = GetComponent<MeshRenderer>();
    }
    private void Start()
    {
        MR.enabled = false;
    }

    public void ShowRope(){
        MR.enabled = true;
    }
}
