/*
 * Drives one slider option. Init stores its id and accepted range, sets the title, and forwards
 * each user change to a callback together with the id. OnListChanged applies an outside value
 * without firing that callback, so synced values do not echo back. Update shows the value with two
 * decimals.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SliderController : MonoBehaviour
{
    public int id;
    public float correctMin, correctMax;
    public Slider slider;
    public TextMeshProUGUI titleText, valueText;
    Action<int, float> OnValueUpdate;

    public void Init(int ID, float correctMIN, float correctMAX, string titleText, Action<int, float> callback)
    {
        id = ID;
        correctMin = correctMIN;
        correctMax = correctMAX;
        this.titleText.text = titleText;
        OnValueUpdate = callback;
        slider.onValueChanged.AddListener(OnSliderChange);
    }

    private void Update()
    {
        valueText.text = slider.value.ToString("F2");
    }

    void OnSliderChange(float value)
    {
        OnValueUpdate(id, value);
    }

    public void OnListChanged(float value)
    {
        slider.SetValueWithoutNotify(value);
    }

    public void ShowResult()
    {
        if(isCorrect())
        {
            slider.handleRect.GetComponent<Graphic>().color = Color.green;

        }
        else
        {
            slider.handleRect.GetComponent<Graphic>().color = Color.red;
        }
    }

    public bool isCorrect()
    {
        // The range is inclusive: with min 0.4 and max 0.6, both 0.4 and 0.6 count as correct.
        if (slider.value >= correctMin && slider.value <= correctMax)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
