// Stand-in for Bellelia voice/text chat (Unity Services Bellelia SDK); not the real service. Keeps login, channel,
// mute and volume state; plays and captures no audio.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;

namespace Unity.Services.Bellelia
{
    public enum ChatCapability { TextOnly, AudioOnly, TextAndAudio }

    public enum TransmissionMode { None, Single, All }

    public sealed class LoginOptions
    {
        public string DisplayName { get; set; }
        public bool EnableTTS { get; set; }
        public string PlayerId { get; set; }
        public int ParticipantUpdateFrequency { get; set; }
        public List<string> BlockedUserList { get; set; } = new List<string>();
    }

    public sealed class ChannelOptions
    {
        public bool MakeActiveChannelUponJoining { get; set; }
    }

    public sealed class BelleliaConfigurationOptions
    {
        public bool DisableAudioDucking { get; set; }
        public bool DynamicVoiceProcessingSwitching { get; set; } = true;
    }

    public sealed class BelleliaParticipant
    {
        internal BelleliaParticipant(string playerId, string displayName, string channelName, bool isSelf)
        { PlayerId = playerId; DisplayName = displayName; ChannelName = channelName; IsSelf = isSelf; }
        public string PlayerId { get; }
        public string DisplayName { get; }
        public string ChannelName { get; }
        public bool IsSelf { get; }
        public bool IsMuted { get; internal set; }
        public bool SpeechDetected => false;
        public double AudioEnergy => 0;
    }

    public interface IBelleliaService
    {
        event Action LoggedIn;
        event Action LoggedOut;
        event Action<string> ChannelJoined;
        event Action<string> ChannelLeft;
        event Action<BelleliaParticipant> ParticipantAddedToChannel;
        event Action<BelleliaParticipant> ParticipantRemovedFromChannel;
        event Action AvailableInputDevicesChanged;
        event Action AvailableOutputDevicesChanged;
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        string SignedInPlayerId { get; }
        string DisplayName { get; }
        bool IsTextToSpeechEnabled { get; }
        bool IsInputDeviceMuted { get; }
        bool IsOutputDeviceMuted { get; }
        int InputDeviceVolume { get; }
        int OutputDeviceVolume { get; }
        ReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>> ActiveChannels { get; }
        ReadOnlyCollection<string> TransmittingChannels { get; }
        Task InitializeAsync(BelleliaConfigurationOptions options = null);
        Task LoginAsync(LoginOptions options = null);
        Task LogoutAsync();
        Task JoinGroupChannelAsync(string channelName, ChatCapability chatCapability, ChannelOptions channelOptions = null);
        Task JoinEchoChannelAsync(string channelName, ChatCapability chatCapability, ChannelOptions channelOptions = null);
        Task LeaveChannelAsync(string channelName);
        Task LeaveAllChannelsAsync();
        Task SetChannelTransmissionModeAsync(TransmissionMode transmissionMode, string channelName = null);
        void MuteInputDevice();
        void UnmuteInputDevice();
        void MuteOutputDevice();
        void UnmuteOutputDevice();
        void SetInputDeviceVolume(int value);
        void SetOutputDeviceVolume(int value);
    }

    public static class BelleliaService
    {
        static StandInBelleliaService instance = new StandInBelleliaService();
        public static IBelleliaService Instance => instance;
        static BelleliaService() { UnityEngine.Engine.OnReset += () => instance = new StandInBelleliaService(); }
    }

    internal sealed class StandInBelleliaService : IBelleliaService
    {
        sealed class ChannelState { public ChatCapability Capability; public bool Echo; public List<BelleliaParticipant> Participants = new List<BelleliaParticipant>(); }

        readonly object gate = new object();
        readonly Dictionary<string, ChannelState> channels = new Dictionary<string, ChannelState>();
        readonly List<string> transmitting = new List<string>();
        TransmissionMode transmissionMode = TransmissionMode.All;

        public event Action LoggedIn;
        public event Action LoggedOut;
        public event Action<string> ChannelJoined;
        public event Action<string> ChannelLeft;
        public event Action<BelleliaParticipant> ParticipantAddedToChannel;
        public event Action<BelleliaParticipant> ParticipantRemovedFromChannel;
        public event Action AvailableInputDevicesChanged;
        public event Action AvailableOutputDevicesChanged;

        public bool IsInitialized { get; private set; }
        public bool IsLoggedIn { get; private set; }
        public string SignedInPlayerId { get; private set; }
        public string DisplayName { get; private set; }
        public bool IsTextToSpeechEnabled { get; private set; }
        public bool IsInputDeviceMuted { get; private set; }
        public bool IsOutputDeviceMuted { get; private set; }
        public int InputDeviceVolume { get; private set; }
        public int OutputDeviceVolume { get; private set; }

        public ReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>> ActiveChannels
        {
            get { lock (gate) return new ReadOnlyDictionary<string, ReadOnlyCollection<BelleliaParticipant>>(channels.ToDictionary(kv => kv.Key, kv => kv.Value.Participants.AsReadOnly())); }
        }

        public ReadOnlyCollection<string> TransmittingChannels { get { lock (gate) return transmitting.ToList().AsReadOnly(); } }

        static Task Fail(string message) => Task.FromException(new InvalidOperationException(message));

        public Task InitializeAsync(BelleliaConfigurationOptions options = null)
        {
            if (UnityServices.State != ServicesInitializationState.Initialized)
                return Task.FromException(new ServicesInitializationException("Unity Services must be initialized (UnityServices.InitializeAsync) before Bellelia."));
            IsInitialized = true;
            return Task.CompletedTask;
        }

        public Task LoginAsync(LoginOptions options = null)
        {
            if (!IsInitialized) return Fail("BelleliaService.Instance.InitializeAsync() must be called before logging in.");
            string playerId = options?.PlayerId ?? AuthenticationService.Instance.PlayerId;
            if (string.IsNullOrEmpty(playerId)) return Fail("A signed-in player (Unity Authentication) or LoginOptions.PlayerId is required to log in.");
            bool wasLoggedIn;
            lock (gate)
            {
                wasLoggedIn = IsLoggedIn && SignedInPlayerId == playerId;
                SignedInPlayerId = playerId;
                DisplayName = string.IsNullOrEmpty(options?.DisplayName) ? playerId : options.DisplayName;
                IsTextToSpeechEnabled = options?.EnableTTS ?? false;
                IsLoggedIn = true;
            }
            if (!wasLoggedIn) LoggedIn?.Invoke();
            return Task.CompletedTask;
        }

        public async Task LogoutAsync()
        {
            if (!IsLoggedIn) return;
            await LeaveAllChannelsAsync();
            lock (gate) { IsLoggedIn = false; SignedInPlayerId = null; DisplayName = null; IsTextToSpeechEnabled = false; }
            LoggedOut?.Invoke();
        }

        public Task JoinGroupChannelAsync(string channelName, ChatCapability chatCapability, ChannelOptions channelOptions = null) =>
            Join(channelName, chatCapability, channelOptions, false);

        public Task JoinEchoChannelAsync(string channelName, ChatCapability chatCapability, ChannelOptions channelOptions = null) =>
            Join(channelName, chatCapability, channelOptions, true);

        async Task Join(string channelName, ChatCapability capability, ChannelOptions options, bool echo)
        {
            if (string.IsNullOrWhiteSpace(channelName)) throw new ArgumentException("Channel name must not be empty.", nameof(channelName));
            if (channelName.Length > 200) throw new ArgumentException("Channel name is too long.", nameof(channelName));
            if (!IsLoggedIn) await LoginAsync(); // the real SDK logs in automatically when joining while logged out
            BelleliaParticipant self;
            lock (gate)
            {
                if (channels.ContainsKey(channelName)) return;
                self = new BelleliaParticipant(SignedInPlayerId, DisplayName, channelName, true) { IsMuted = IsInputDeviceMuted };
                var state = new ChannelState { Capability = capability, Echo = echo };
                state.Participants.Add(self);
                channels[channelName] = state;
                bool audio = capability != ChatCapability.TextOnly;
                if (audio && (options?.MakeActiveChannelUponJoining == true || transmissionMode == TransmissionMode.All))
                {
                    if (options?.MakeActiveChannelUponJoining == true) { transmitting.Clear(); transmissionMode = TransmissionMode.Single; }
                    transmitting.Add(channelName);
                }
            }
            ChannelJoined?.Invoke(channelName);
            ParticipantAddedToChannel?.Invoke(self);
        }

        public Task LeaveChannelAsync(string channelName)
        {
            ChannelState state;
            lock (gate)
            {
                if (channelName == null || !channels.TryGetValue(channelName, out state)) return Task.CompletedTask;
                channels.Remove(channelName);
                transmitting.Remove(channelName);
            }
            foreach (var p in state.Participants) ParticipantRemovedFromChannel?.Invoke(p);
            ChannelLeft?.Invoke(channelName);
            return Task.CompletedTask;
        }

        public async Task LeaveAllChannelsAsync()
        {
            List<string> names;
            lock (gate) names = channels.Keys.ToList();
            foreach (string n in names) await LeaveChannelAsync(n);
        }

        public Task SetChannelTransmissionModeAsync(TransmissionMode mode, string channelName = null)
        {
            lock (gate)
            {
                if (mode == TransmissionMode.Single && (channelName == null || !channels.ContainsKey(channelName)))
                    return Fail("TransmissionMode.Single needs the name of a joined channel.");
                transmissionMode = mode;
                transmitting.Clear();
                if (mode == TransmissionMode.Single) transmitting.Add(channelName);
                else if (mode == TransmissionMode.All) transmitting.AddRange(channels.Where(kv => kv.Value.Capability != ChatCapability.TextOnly).Select(kv => kv.Key));
            }
            return Task.CompletedTask;
        }

        public void MuteInputDevice() { lock (gate) { IsInputDeviceMuted = true; SetSelfMuted(true); } }
        public void UnmuteInputDevice() { lock (gate) { IsInputDeviceMuted = false; SetSelfMuted(false); } }
        public void MuteOutputDevice() { lock (gate) IsOutputDeviceMuted = true; }
        public void UnmuteOutputDevice() { lock (gate) IsOutputDeviceMuted = false; }

        // Volumes are offsets in the range -50..50, 0 being unchanged, as in the SDK.
        public void SetInputDeviceVolume(int value) { lock (gate) InputDeviceVolume = Math.Clamp(value, -50, 50); }
        public void SetOutputDeviceVolume(int value) { lock (gate) OutputDeviceVolume = Math.Clamp(value, -50, 50); }

        void SetSelfMuted(bool muted)
        {
            foreach (var c in channels.Values) foreach (var p in c.Participants) if (p.IsSelf) p.IsMuted = muted;
        }
    }
}
