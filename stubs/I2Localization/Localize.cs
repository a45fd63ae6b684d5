// Stand-in for I2 Localization's Localize and LocalizeDropdown components (I2.Loc); not the real
// package. Localize writes its term's translation into the TMP_Text on its object; LocalizeDropdown
// fills the TMP_Dropdown's options with its terms' translations. Both follow language changes.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        [NonSerialized] public string LastLocalizedLanguage;

        void OnEnable() => OnLocalize();

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            OnLocalize(true);
        }

        // Writes the translation into the text; a term with no translation leaves the text as it is.
        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!enabled || gameObject == null || !gameObject.activeInHierarchy)) return;
            string language = LocalizationManager.CurrentLanguage;
            if (!Force && LastLocalizedLanguage == language) return;
            LastLocalizedLanguage = language;
            string translation = LocalizationManager.GetTranslation(mTerm);
            var target = GetComponent<TMP_Text>();
            if (translation != null && target != null) target.text = translation;
        }
    }

    public class LocalizeDropdown : MonoBehaviour
    {
        public List<string> _Terms = new List<string>();

        void OnEnable() { if (_Terms.Count > 0) OnLocalize(); }

        public void OnLocalize()
        {
            if (enabled && gameObject != null && gameObject.activeInHierarchy && !string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
                UpdateLocalizationTMPro();
        }

        // Replaces the TMP_Dropdown's options with the translations of _Terms, in order.
        public void UpdateLocalizationTMPro()
        {
            var dropdown = GetComponent<TMP_Dropdown>();
            if (dropdown == null) return;
            dropdown.options.Clear();
            foreach (var term in _Terms) dropdown.options.Add(new TMP_Dropdown.OptionData(LocalizationManager.GetTranslation(term)));
            dropdown.RefreshShownValue();
        }
    }
}
