// Stand-in for Bellelia voice/text chat (Unity Services Bellelia SDK); not the real service. Keeps login, channel
// and mute state; plays and captures no audio.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;

namespace Unity.Services.Bellelia
{
    public enum ChatCapability { AudioOnly = 1 }

    public sealed class LoginOptions
    {
        public string DisplayName { get; set; }
        public bool EnableTTS { get; set; }
    }

    public sealed class ChannelOptions
    {
        public bool MakeActiveChannelUponJoining { get; set; }
    }

    public sealed class BelleliaParticipant { }

    public interface IBelleliaService
    {
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        string DisplayName { get; }
        bool IsInputDeviceMuted { get; }
        bool IsOutputDeviceMuted { get; }
        ReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>> ActiveChannels { get; }
        Task InitializeAsync();
        Task LoginAsync(LoginOptions options = null);
        Task LogoutAsync();
        Task JoinGroupChannelAsync(string channelName, ChatCapability chatCapability, ChannelOptions channelOptions = null);
        void MuteInputDevice();
        void UnmuteInputDevice();
        void MuteOutputDevice();
        void UnmuteOutputDevice();
    }

    public static class BelleliaService
    {
        static StandInBelleliaService instance = new StandInBelleliaService();
        public static IBelleliaService Instance => instance;
        static BelleliaService() { UnityEngine.Engine.OnReset += () => instance = new StandInBelleliaService(); }
    }

    internal sealed class StandInBelleliaService : IBelleliaService
    {
        readonly object gate = new object();
        // Channel name -> its participants (here only this player).
        readonly Dictionary<string, List<BelleliaParticipant>> channels = new Dictionary<string, List<BelleliaParticipant>>();

        public bool IsInitialized { get; private set; }
        public bool IsLoggedIn { get; private set; }
        public string DisplayName { get; private set; }
        public bool IsInputDeviceMuted { get; private set; }
        public bool IsOutputDeviceMuted { get; private set; }

        public ReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>> ActiveChannels
        {
            get { lock (gate) return new ReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>>(channels.ToDictionary(kv => kv.Key, kv => kv.Value.AsReadOnly())); }
        }

        public Task InitializeAsync()
        {
            if (UnityServices.State != ServicesInitializationState.Initialized)
                return Task.FromException(new ServicesInitializationException("Unity Services must be initialized (UnityServices.InitializeAsync) before Bellelia."));
            IsInitialized = true;
            return Task.CompletedTask;
        }

        public Task LoginAsync(LoginOptions options = null)
        {
            if (!IsInitialized) return Fail("BelleliaService.Instance.InitializeAsync() must be called before logging in.");
            string playerId = AuthenticationService.Instance.PlayerId;
            if (string.IsNullOrEmpty(playerId)) return Fail("A signed-in player (Unity Authentication) is required to log in.");
            lock (gate)
            {
                DisplayName = string.IsNullOrEmpty(options?.DisplayName) ? playerId : options.DisplayName;
                IsLoggedIn = true;
            }
            return Task.CompletedTask;
        }

        static Task Fail(string message) => Task.FromException(new InvalidOperationException(message));

        public Task LogoutAsync()
        {
            lock (gate) { channels.Clear(); IsLoggedIn = false; DisplayName = null; }
            return Task.CompletedTask;
        }

        public Task JoinGroupChannelAsync(string channelName, ChatCapability chatCapability, ChannelOptions channelOptions = null)
        {
            lock (gate) channels.TryAdd(channelName, new List<BelleliaParticipant> { new BelleliaParticipant() });
            return Task.CompletedTask;
        }

        public void MuteInputDevice() => IsInputDeviceMuted = true;
        public void UnmuteInputDevice() => IsInputDeviceMuted = false;
        public void MuteOutputDevice() => IsOutputDeviceMuted = true;
        public void UnmuteOutputDevice() => IsOutputDeviceMuted = false;
    }
}
