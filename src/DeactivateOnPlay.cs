using UnityEngine;

public class DeactivateOnPlay : MonoBehaviour
{
    /// <summary>
    /// Awake runs even if this component is disabled, before any Start.
    /// </summary>
    void Awake()
    {
        // Deactivate this GameObject as soon as this component runs
        gameObject.SetActive(false);
    }
}
