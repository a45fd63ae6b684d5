/*
 * Tests for voice chat and the in-game lobby overlay, built on the LobbyPlay helpers: each test
 * logs in, hosts or joins a lobby, then drives the UI with Play.Do and polls with Play.Until until
 * the service or scene reaches the expected state. Voice state is read through V, and the mute
 * properties combine its input and output flags. The removal tests issue RemovePlayerAsync for the
 * local player through As and then wait for the main menu.
 */
using System.Linq;
using Host;
using Unity.Services.Authentication;
using Unity.Services.Bellelia;
using Xunit;

public class VoiceChatTests : LobbyPlay
{
    static IBelleliaService V => BelleliaService.Instance;
    /// <summary>
    /// Muted and Open each need both device flags to agree, so a state with only one device muted
    /// satisfies neither.
    /// </summary>
    static bool Muted => V.IsInputDeviceMuted && V.IsOutputDeviceMuted;
    static bool Open => !V.IsInputDeviceMuted && !V.IsOutputDeviceMuted;

    [Fact]
    public void Voice_chat()
    {
        LogIn();
        // Both devices start unmuted here, so the Muted check after hosting shows that the hosting
        // steps muted them.
        V.UnmuteInputDevice(); V.UnmuteOutputDevice();
        Host(Id("Sala"));
        // Voice channels are keyed by lobby code, so this waits until the lobby's channel has been
        // joined.
        Play.Until(() => V.ActiveChannels.ContainsKey(Joined.LobbyCode));
        Assert.Equal("enfermera01", V.DisplayName);
        Assert.True(Active("Canvas/Lobby/VoiceMutedIcon") && Muted);
        Assert.Contains($"Voice: logged in, channels {Joined.LobbyCode}, microphone muted, speakers muted", Play.Screen);
        Play.Do("click Canvas/Lobby/VoiceButton");
        Assert.True(!Active("Canvas/Lobby/VoiceMutedIcon") && Open);
        Play.Do("click Canvas/Lobby/VoiceMenuButton");
        Assert.False(Active("Canvas/Lobby/VoiceChat/MutedIcon"));
        Assert.Contains("Canvas/Lobby/VoiceChat/Volume: 0", Play.Screen);
        // The menu is closed first, and the second VoiceButton click toggles both devices back to
        // muted.
        Play.Do("click Canvas/Lobby/VoiceChat/CloseButton", "click Canvas/Lobby/VoiceButton");
        Assert.True(Active("Canvas/Lobby/VoiceMutedIcon") && Muted);

        StartGame();
        Play.Until(() => Active("Pizarra/VoiceChatButton"));
        Play.Do("click Pizarra/VoiceChatButton");
        Assert.True(!Active("Pizarra/VoiceChatButton/Muted") && Open);
        Play.Do("click Pizarra/VoiceChatButton");
        Assert.True(Active("Pizarra/VoiceChatButton/Muted") && Muted);
    }

    [Fact]
    public void Member_joins_the_channel_of_the_lobby_code_and_leaves_voice_chat_when_kicked()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        Play.Until(() => V.ActiveChannels.ContainsKey(lobby.LobbyCode) && V.IsLoggedIn);
        string me = AuthenticationService.Instance.PlayerId;
        // Waiting on the task ensures the removal has finished before the test polls for the main
        // menu.
        As(s => s.RemovePlayerAsync(lobby.Id, me).Wait());
        Until("MainMenu", "Canvas/ConnectionOptions");
        // Leaving the lobby also logs out of voice and empties the channel list.
        Play.Until(() => !V.IsLoggedIn && V.ActiveChannels.Count == 0);
    }

    /// <summary>
    /// An empty array is returned when the panel is not found, so Members.Length can be polled
    /// before the panel exists.
    /// </summary>
    static InGameLobbyMemberLabelController[] Members => Commands.Find("Canvas/LobbyPanel/Members")?.GetComponentsInChildren<InGameLobbyMemberLabelController>() ?? new InGameLobbyMemberLabelController[0];

    [Fact]
    public void In_game_lobby_overlay()
    {
        LogIn();
        string name = Id("Sala");
        Host(name);
        StartGame();
        Assert.False(Active("Canvas/LobbyPanel"));
        Play.Do("click Canvas/LobbyButton");
        foreach (string shown in new[] { "LobbyPanel/Name: " + name, "LobbyPanel/Code: " + Joined.LobbyCode, "LobbyPanel/Visibility: " + T("Lobby/Public") })
            Assert.Contains(shown, Play.Screen);
        OtherJoins();
        Play.Until(() => Members.Length == 2);
        Assert.Equal(new[] { "enfermera01", "invitado" }, Members.Select(m => m.MemberName.text));
        // Only the guest's label shows a kick button; the host's own label does not.
        Assert.Equal(new[] { false, true }, Members.Select(m => m.kickPlayerButton.activeSelf));
        Play.Do("click Canvas/LobbyPanel/Members/MemberLabel(Clone)[2]/KickButton");
        Play.Until(() => Members.Length == 1 && Joined.Players.Count == 1);
        Play.Do("click Canvas/LobbyButton");
        Assert.False(Active("Canvas/LobbyPanel"));

        string id = Joined.Id;
        Play.Do("click Canvas/LobbyButton", "click Canvas/LobbyPanel/LeaveButton");
        // Leaving asks for confirmation first; the lobby is gone only after confirming, checked
        // through its saved id.
        Assert.True(Says("SureCloseLobby"));
        Play.Do("click Canvas/ConfirmationPanel(Clone)/ConfirmButton");
        Play.Until(() => !Exists(id));
        Until("MainMenu", "Canvas/ConnectionOptions");
    }

    [Fact]
    public void Kicked_in_game_goes_to_the_main_menu()
    {
        LogIn();
        var lobby = JoinOthersLobby();
        OtherStarts(lobby.Id, "JOIN01");
        Play.Until(() => Scene == "Game");
        string me = AuthenticationService.Instance.PlayerId;
        As(s => s.RemovePlayerAsync(lobby.Id, me).Wait());
        Until("MainMenu", "Canvas/ConnectionOptions");
    }
}
