/*
 * Shows either a search or a refresh button, depending on whether the input field holds
 * non-whitespace text, and raises a parameterless UnityEvent when Search is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class GenericSearchFilterAreaController : MonoBehaviour
{
    public GameObject searchButton;
    public GameObject refreshButton;

    public TMP_InputField inputField;

    public SearchFilterOnSearchEvent onSearch = new SearchFilterOnSearchEvent();

    void Start()
    {
        CheckInputField();
    }
    public void Search()
    {
        onSearch.Invoke();
    }
    public void CheckInputField()
    {
        // Empty, null or whitespace-only text shows refresh instead of search.
        bool isNull = string.IsNullOrWhiteSpace(inputField.text);
        searchButton.SetActive(!isNull);
        refreshButton.SetActive(isNull);
    }
}
[System.Serializable]
public class SearchFilterOnSearchEvent : UnityEvent
{
}
