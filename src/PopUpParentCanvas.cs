/*
 * Start and Update are empty, so the component adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopUpParentCanvas : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

}
