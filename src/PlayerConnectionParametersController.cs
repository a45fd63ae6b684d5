/*
 * Fills three localized dropdowns with player VR mode, role and interactor options, shows the
 * player's current choices, and passes user picks on to the player manager. Awake caches each
 * dropdown from its localize component. Start then builds the option keys first and selects the
 * current values after, so each selection lands on a populated list. Selections use
 * SetValueWithoutNotify so that showing the stored value does not call the Set handlers and write
 * it back. The handlers cast the chosen option index straight to the enum, which ties each index
 * to the enum value of the same number.
 */
using UnityEngine;

public class PlayerConnectionParametersController : MonoBehaviour
{
    private TMPro.TMP_Dropdown VRModeDropdown;
    private TMPro.TMP_Dropdown rolDropdown;
    private TMPro.TMP_Dropdown interactorDropdown;

    public I2.Loc.LocalizeDropdown locClientVRModeSelector;
    public I2.Loc.LocalizeDropdown locClientRolSelector;
    public I2.Loc.LocalizeDropdown locClientInteractorSelector;

    public bool offlineModePanel = false;
    void Awake()
    {
        // The TMP_Dropdown must sit on the same GameObject as each LocalizeDropdown, or the later
        // selection calls have nothing to set.
        VRModeDropdown = locClientVRModeSelector.GetComponent<TMPro.TMP_Dropdown>();
        rolDropdown = locClientRolSelector.GetComponent<TMPro.TMP_Dropdown>();
        interactorDropdown = locClientInteractorSelector.GetComponent<TMPro.TMP_Dropdown>();
    }

    void Start()
    {
        SetupConnectionMenuDropDowns();
        SetRolDropdownValue();
        SetVRModeDropdownValue();
        SetInteractorDropdownValue();
    }

    /// <summary>
    /// Each dropdown gets one Global-table term per enum value, keyed by the value's name, in enum
    /// declaration order.
    /// </summary>
    private void SetupConnectionMenuDropDowns()
    {
        //Setup all players VR Modes
        var newTermsDropdown = new System.Collections.Generic.List<TORVAVOLocalizationManager.LocalizeDropdownTerm>();
        foreach (TORVAVOPlayerManager.PlayerVRMode mode in System.Enum.GetValues(typeof(TORVAVOPlayerManager.PlayerVRMode)))
        {
            //No add NoVR mode for Android players
            if (mode == TORVAVOPlayerManager.PlayerVRMode.NoVR && Application.platform == RuntimePlatform.Android)
            {
                continue;
            }
            else
            {
                TORVAVOLocalizationManager.LocalizeDropdownTerm term;

                term.table = TORVAVOLocalizationManager.localizationTables.Global;
                term.key = mode.ToString();

                newTermsDropdown.Add(term);
            }
        }

        SAIM.S.TORVAVOLocalization.SetLocalizeDropdownKeys(locClientVRModeSelector, newTermsDropdown);

        //Setup all players roles
        newTermsDropdown = new System.Collections.Generic.List<TORVAVOLocalizationManager.LocalizeDropdownTerm>();
        foreach (TORVAVOPlayerManager.PlayerRol rol in System.Enum.GetValues(typeof(TORVAVOPlayerManager.PlayerRol)))
        {
            // In the offline panel the Spectator role gets no option; otherwise every role is
            // listed.
            if (offlineModePanel && rol == TORVAVOPlayerManager.PlayerRol.Spectator)
            {
                continue;
            }
            else
            {
                TORVAVOLocalizationManager.LocalizeDropdownTerm term;

                term.table = TORVAVOLocalizationManager.localizationTables.Global;
                term.key = rol.ToString();

                newTermsDropdown.Add(term);
            }

        }

        SAIM.S.TORVAVOLocalization.SetLocalizeDropdownKeys(locClientRolSelector, newTermsDropdown);

        //Setup all players interactor modes
        newTermsDropdown = new System.Collections.Generic.List<TORVAVOLocalizationManager.LocalizeDropdownTerm>();
        // Every interactor mode is listed, with no platform or panel filter.
        foreach (TORVAVOPlayerManager.InteractorMode mode in System.Enum.GetValues(typeof(TORVAVOPlayerManager.InteractorMode)))
        {
            TORVAVOLocalizationManager.LocalizeDropdownTerm term;

            term.table = TORVAVOLocalizationManager.localizationTables.Global;
            term.key = mode.ToString();

            newTermsDropdown.Add(term);
        }

        SAIM.S.TORVAVOLocalization.SetLocalizeDropdownKeys(locClientInteractorSelector, newTermsDropdown);
    }

    public void SetPlayerVRMode(int newValue)
    {
        // For example, picking the option at index 1 sends the PlayerVRMode whose underlying value
        // is 1.
        SAIM.S.TORVAVOPlayer.SetPlayerVRMode((TORVAVOPlayerManager.PlayerVRMode)newValue);
    }

    public void SetPlayerRol(int newValue)
    {
        SAIM.S.TORVAVOPlayer.SetPlayerRol((TORVAVOPlayerManager.PlayerRol)newValue);
    }


    public void SetPlayerInteractor(int newValue)
    {
        SAIM.S.TORVAVOPlayer.SetPlayerInteractorMode((TORVAVOPlayerManager.InteractorMode)newValue);
    }

    private void SetRolDropdownValue()
    {
        // The enum value is used as the option index, the reverse of the cast in the Set handlers.
        rolDropdown.SetValueWithoutNotify((int)SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol);
    }

    private void SetVRModeDropdownValue()
    {
        VRModeDropdown.SetValueWithoutNotify((int)SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode);
    }

    private void SetInteractorDropdownValue()
    {
        interactorDropdown.SetValueWithoutNotify((int)SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode);
    }
}
