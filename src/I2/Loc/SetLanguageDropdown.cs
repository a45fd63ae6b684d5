/*
 * Fills the Dropdown on this GameObject with translated language names on enable, selects the
 * current language, and sets the language when an entry is picked. Option positions follow
 * GetAllLanguages order, which both methods rely on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour {

		void OnEnable()
		{
			var comp = GetComponent<Dropdown>();
			if (comp == null)
				return;

			var currLanguage = LocalizationManager.CurrentLanguage;

			// Sources are loaded first when none exist, so the language list can be filled.
			if (LocalizationManager.Sources.Count == 0)
			{
				LocalizationManager.UpdateSources();
			}

			var ValidLanguages = LocalizationManager.GetAllLanguages();
			List<string> LocTranslationNames = new List<string>();
			
			
			foreach (var Language in ValidLanguages)
			{
				LocTranslationNames.Add(LocalizationManager.GetTranslation($"MainMenu/{Language}"));
			}

			//Once translations are available set them to the options
			comp.ClearOptions();
			comp.AddOptions(LocTranslationNames);

			// IndexOf yields -1 if the current language isn't listed.
			comp.value = ValidLanguages.IndexOf(currLanguage);
			// Removing first keeps repeated enables from adding the handler twice.
			comp.onValueChanged.RemoveListener ( OnValueChanged );
			comp.onValueChanged.AddListener( OnValueChanged );
		}
		
		void OnValueChanged( int index )
		{
			var comp = GetComponent<Dropdown>();
			// A negative index falls back to the first language.
			if (index < 0)
			{
				index = 0;
				comp.value = index;
			}
			LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[ index ];
		}
	}
}
