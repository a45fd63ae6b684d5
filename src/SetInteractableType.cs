/*
 * Holds the InteractableType that interactions attach to their objects.
 */
using UnityEngine;

public class SetInteractableType : MonoBehaviour
{
    public InteractableType type;
}
