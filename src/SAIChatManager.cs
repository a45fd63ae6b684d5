/*
 * voiceChatEnabled is the single source of the mute state: Login applies it once the channel is
 * joined, and SwitchVoiceChat flips it and applies it again. The join and kick handlers are
 * attached in Start, so lobby events raised before Start runs are not seen.
 */
using UnityEngine;
using Unity.Services.Bellelia;

/// <summary>
/// Joins the Bellelia group channel named by the lobby code when a lobby is joined, and logs out of
/// Bellelia on being kicked.
/// </summary>
public class SAIChatManager : MonoBehaviour
{
    public string lobbyName;
    
    [Range(0, 100)] public int voiceChatVolume;
    public bool voiceChatEnabled = false;

    public void Start()
    {
        SAIM.S.TORVAVOLobby.JoinedLobbyEvent += OnJoinedLobby;
        SAIM.S.TORVAVOLobby.KickedFromLobbyEvent += OnKickedFromLobby;
    }

    private void OnKickedFromLobby(object sender, System.EventArgs e)
    {
        LogOut();
    }

    private void OnJoinedLobby(object sender, SAILobbyManager.LobbyEventArgs e)
    {
        // Goes through SAIM.S.TORVAVOChat rather than calling Login directly, using the logged
        // user's name as the display name.
        SAIM.S.TORVAVOChat.Login(SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName, e.lobby.LobbyCode);
    }

    public async void Login(string displayName = null, string channelName = "TEST")
    {
        var options = new LoginOptions();
        options.DisplayName = displayName;
        options.EnableTTS = true;
        // Login is awaited before the channel join, so the join runs only after Bellelia login
        // completes; text-to-speech is enabled on every login.
        await BelleliaService.Instance.LoginAsync(options);
        var channelOptions = new ChannelOptions();
        channelOptions.MakeActiveChannelUponJoining = true;
        await BelleliaService.Instance.JoinGroupChannelAsync(channelName, ChatCapability.AudioOnly, channelOptions);
        // With the default voiceChatEnabled of false, a fresh login ends with both input and
        // output muted.
        MuteMicrophone(!voiceChatEnabled);
    }

    private void SwitchOnVoiceChat()
    {
        voiceChatEnabled = true;
        MuteMicrophone(!voiceChatEnabled);
    }
    private void SwitchOffVoiceChat()
    {
        voiceChatEnabled = false;
        MuteMicrophone(!voiceChatEnabled);
    }

    /// <summary>
    /// Despite the name, mute=true silences the output device as well as the input device, and
    /// false unmutes both.
    /// </summary>
    public void MuteMicrophone(bool mute)
    {
        if (mute)
        {
            BelleliaService.Instance.MuteInputDevice();
            BelleliaService.Instance.MuteOutputDevice();
        } else
        {
            BelleliaService.Instance.UnmuteInputDevice();
            BelleliaService.Instance.UnmuteOutputDevice();
        }
        
    }

    public void SwitchVoiceChat()
    {
        if (voiceChatEnabled)
        {
            SwitchOffVoiceChat();
        }
        else
        {
            SwitchOnVoiceChat();
        }
    }

    public void LogOut()
    {
        // The logout task is not awaited, so this returns before logout finishes.
        BelleliaService.Instance.LogoutAsync();
    }

}
