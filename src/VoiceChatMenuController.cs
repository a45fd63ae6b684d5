using TMPro;
using UnityEngine;

/// <summary>
/// The lobby's voice chat window; Init shows SAIChatManager's current state.
/// </summary>
public class VoiceChatMenuController : MonoBehaviour
{
    public GameObject voiceChatMutedIcon;
    public TextMeshProUGUI voiceChatVolumeText;

    public void Init()
    {
        voiceChatMutedIcon.SetActive(!SAIM.S.TORVAVOChat.voiceChatEnabled);
        voiceChatVolumeText.text = SAIM.S.TORVAVOChat.voiceChatVolume.ToString();
    }
}
