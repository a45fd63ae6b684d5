using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the behaviour of buttons in order panels.
/// Reacts to the player interacting with the button object and calls the relevant action.
/// </summary>
public class ButtonController : MonoBehaviour
{
    public int id;
    public bool isCorrect;
    public Button button;
    public TMPro.TextMeshProUGUI text;

    Action<bool, int> OnClick;

    /// <summary>
    /// Adds a listener on every call, so initialising the same button twice makes each click invoke
    /// the callback twice.
    /// </summary>
    public void Init(int id, bool isCorrect, string text, Action<bool, int> callback)
    {
        this.id = id;
        this.isCorrect = isCorrect;
        this.text.text = text;
        OnClick = callback;
        button.onClick.AddListener(OnButtonClick);
    }

    void OnButtonClick()
    {
        OnClick?.Invoke(isCorrect, id);
    }

    /// <summary>
    /// Colours by this option's own correctness, not by which option the player picked, so correct
    /// answers always show green.
    /// </summary>
    public void ShowResult()
    {
        if (isCorrect)
            button.targetGraphic.color = Color.green;
        else
            button.targetGraphic.color = Color.red;
    }
}
