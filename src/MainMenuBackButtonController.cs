/*
 * A back button that switches the main-menu canvas to the panel set in its targetPanel field.
 */
using Unity.Services.Authentication;
using UnityEngine;

public class MainMenuBackButtonController : MonoBehaviour
{
    public MainMenuCanvasController mmcc;

    public MainMenuCanvasController.PanelName targetPanel;

    public void GoBack() 
    {
        mmcc.ChangePanel(targetPanel);
    }
}
