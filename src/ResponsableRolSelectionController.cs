/*
 * Holds the role that this selection option stands for, set per instance in the inspector.
 */
using UnityEngine;

public class ResponsableRolSelectionController : MonoBehaviour
{
    public TORVAVOPlayerManager.PlayerRol thisOptionRol;

    private void Start() {  }

    public void RolSelected() 
    {
    }
}
