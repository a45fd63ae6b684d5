/*
 * Flips a bool and shows or hides an icon object to match it.
 */
using UnityEngine;

public class SIToggle : MonoBehaviour
{
    public bool isOn;
    public GameObject isOnIcon;

    private void Start()
    {
        isOnIcon.SetActive(isOn);
    }

    public void ChangeToogleIsOnValue()
    {
        isOn = !isOn;

        isOnIcon.SetActive(isOn);
    }
}
