/*
 * Wraps I2 Localization so callers name a term by a table enum plus a key. Every method builds the
 * term as "Table/key": for example, Lobby plus "Ready" gives "Lobby/Ready". On Start it imports
 * translations from the Google spreadsheet of the first localization source.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using TMPro;
public class TORVAVOLocalizationManager : MonoBehaviour
{
    private void Start()
    {
        ImportFromGoogle();
    }
    public void ImportFromGoogle()
    {
        LocalizationManager.Sources[0].Import_Google(true);

    }

    public string GetLocalizedString(localizationTables table, string keyName)
    {
        // Casting the term to LocalizedString and returning it as a string yields the translated
        // text for that term.
        return (LocalizedString)string.Format("{0}/{1}", table, keyName);
    }
    public void SetLocalizeKey(Localize l, localizationTables table, string key)
    {
        string fKey = string.Format("{0}/{1}", table, key);
        l.SetTerm(fKey);
    }
    public void SetLocalizeDropdownKeys(LocalizeDropdown ld, List<LocalizeDropdownTerm> terms)
    {
        // Requires a TMP_Dropdown on the same GameObject. Its options are cleared, and
        // UpdateLocalizationTMPro then rebuilds them from the new terms in the order given, so the
        // terms must be filled in first.
        ld.gameObject.GetComponent<TMP_Dropdown>().options = new List<TMP_Dropdown.OptionData>();

        ld._Terms = new List<string>();


        foreach (LocalizeDropdownTerm term in terms)
        {
            string key = string.Format("{0}/{1}", term.table, term.key);
            ld._Terms.Add(key);
        }

        ld.UpdateLocalizationTMPro();



    }

    public struct LocalizeDropdownTerm
    {
        public localizationTables table;
        public string key;
    }


    public enum localizationTables
    {
        MainMenu,
        Lobby,
        Game,
        PopUpMessages,
        Global,
        Ejercicios,
        Interacciones,
        Paneles
    }

    /// <summary>
    /// Pop-up message keys (PopUpMessages table); each value is its own name.
    /// </summary>
    public static class MessageLocalization
    {
        public const string SureCloseLobby = nameof(SureCloseLobby), SureLeaveLobby = nameof(SureLeaveLobby),
            AllPlayersMustReady = nameof(AllPlayersMustReady), SpectatorPlayerCantAlone = nameof(SpectatorPlayerCantAlone),
            InitializatingGame = nameof(InitializatingGame), LobbyConnectionFailed = nameof(LobbyConnectionFailed),
            GettingPlayerReady = nameof(GettingPlayerReady), ChangingPlayerRol = nameof(ChangingPlayerRol),
            ChangingLobbyExercise = nameof(ChangingLobbyExercise);
    }
}
