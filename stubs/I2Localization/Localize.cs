// Stand-in for I2 Localization's Localize and LocalizeDropdown components (I2.Loc); not the real
// package. Localize writes its term's translation into the TMP_Text on its object; LocalizeDropdown
// fills the TMP_Dropdown's options with its terms' translations. Both follow language changes.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    [AddComponentMenu("I2/Localization/I2 Localize")]
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        public string mTermSecondary = string.Empty;
        [NonSerialized] public string FinalTerm, FinalSecondaryTerm;
        [NonSerialized] public string LastLocalizedLanguage;

        public string Term { get => mTerm; set => SetTerm(value); }
        public string SecondaryTerm { get => mTermSecondary; set => SetTerm(null, value); }

        void OnEnable() => OnLocalize();

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) FinalTerm = mTerm = primary;
            OnLocalize(true);
        }

        public void SetTerm(string primary, string secondary)
        {
            if (!string.IsNullOrEmpty(primary)) FinalTerm = mTerm = primary;
            FinalSecondaryTerm = mTermSecondary = secondary;
            OnLocalize(true);
        }

        /// <summary>Writes the translation into the text; a term with no translation leaves the text as it is.</summary>
        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!enabled || gameObject == null || !gameObject.activeInHierarchy)) return;
            string language = LocalizationManager.CurrentLanguage;
            if (!Force && LastLocalizedLanguage == language) return;
            LastLocalizedLanguage = language;
            if (string.IsNullOrEmpty(mTerm)) return;
            string translation = LocalizationManager.GetTranslation(mTerm);
            if (translation == null) return;
            var target = GetComponent<TMP_Text>();
            if (target != null) target.text = translation;
        }
    }

    [AddComponentMenu("I2/Localization/Localize Dropdown")]
    public class LocalizeDropdown : MonoBehaviour
    {
        public List<string> _Terms = new List<string>();

        void OnEnable() { if (_Terms.Count > 0) OnLocalize(); }

        public void OnLocalize()
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
            if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage)) return;
            UpdateLocalization();
        }

        public void UpdateLocalization() => UpdateLocalizationTMPro();

        /// <summary>Replaces the TMP_Dropdown's options with the translations of _Terms, in order.</summary>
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
