/*
 * Base for pop-ups: Init sets the message text's localization key in the PopUpMessages table, and
 * subclasses reuse it through base.Init.
 */
using Unity.Services.Authentication;
using UnityEngine;
using TMPro;

public class PopUpPanel : MonoBehaviour
{
    public TextMeshProUGUI messageText;

    public virtual void Init(string messageKey)
    {
        SAIM.S.TORVAVOLocalization.SetLocalizeKey(messageText.GetComponent<I2.Loc.Localize>(), TORVAVOLocalizationManager.localizationTables.PopUpMessages, messageKey);
    }


}
