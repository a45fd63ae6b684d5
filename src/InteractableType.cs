/// <summary>
/// What an interactable object is, read by the no-VR interaction to decide how a click acts on it.
/// </summary>
public enum InteractableType
{
    Direct, Panel, Grabable, Socket, HVRSocket, Door, Drawer, Button
}
