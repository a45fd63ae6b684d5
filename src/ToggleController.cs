/*
 * Drives one answer option shown as a UI Toggle. Init stores the option's id, correctness, label
 * and a callback. The toggle reports each user change as (id, value), ShowResult colours it green
 * or red, and OnListChanged applies outside changes silently.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

    public class ToggleController : MonoBehaviour
    {
        public int id;
        public bool isCorrect;

        public Toggle toogle;
        public TextMeshProUGUI text;
   
        private System.Action<int, bool> OnOptionValueChanged;

        /// <summary>
        /// The callback is only set here, so changes made before Init reach no listener.
        /// </summary>
        public void Init(int id, bool isCorrect, string text, System.Action<int, bool> callback)
        {
            this.id = id;
            this.isCorrect = isCorrect;
            this.text.text = text;
            OnOptionValueChanged = callback;
        }
        /// <summary>
        /// The listener is added in Awake so that it exists before Init and before any user input.
        /// </summary>
        void Awake()
        {
            toogle.onValueChanged.AddListener(OnToggleValueChanged);
        }
        public void ShowResult()
        {
            if (isCorrect)
            {
                toogle.targetGraphic.color = Color.green;
            }
            else
            {
                toogle.targetGraphic.color = Color.red;
            }
        }
        private void OnToggleValueChanged(bool value)
        {
            OnOptionValueChanged?.Invoke(id, value);         
        }

        /// <summary>
        /// Uses SetIsOnWithoutNotify so that applying a shared change does not fire the callback
        /// and send the same change out again.
        /// </summary>
        public void OnListChanged(bool changedValue)
        {
            if (changedValue != toogle.isOn)
            {
                toogle.SetIsOnWithoutNotify(changedValue);
            }
        }
       
    }
