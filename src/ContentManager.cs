/*
 * A component whose Start is empty, so attaching it has no effect.
 */
using UnityEngine;

public class ContentManager : MonoBehaviour
{
    void Start()
    {
        
    }

}
