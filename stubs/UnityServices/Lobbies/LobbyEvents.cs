// Stand-in for Unity Lobby (Unity Gaming Services) lobby event subscriptions; not the real service.
// A subscription polls the shared lobby store every 0.25 s and raises the callbacks on the SynchronizationContext
// that was current when SubscribeToLobbyEventsAsync was called (directly on a pool thread when there was none).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;

public class LobbyEventCallbacks
{
    public event Action<ILobbyChanges> LobbyChanged;
    public event Action KickedFromLobby;
    public event Action LobbyDeleted;
    public event Action<LobbyEventConnectionState> LobbyEventConnectionStateChanged;
    public event Action<Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>>> DataAdded;
    public event Action<Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>>> DataChanged;
    public event Action<Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>>> DataRemoved;
    public event Action<List<LobbyPlayerJoined>> PlayerJoined;
    public event Action<List<int>> PlayerLeft;

    internal void OnLobbyChanged(ILobbyChanges c) => LobbyChanged?.Invoke(c);
    internal void OnKickedFromLobby() => KickedFromLobby?.Invoke();
    internal void OnLobbyDeleted() => LobbyDeleted?.Invoke();
    internal void OnConnectionState(LobbyEventConnectionState s) => LobbyEventConnectionStateChanged?.Invoke(s);
    internal void OnDataAdded(Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>> d) => DataAdded?.Invoke(d);
    internal void OnDataChanged(Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>> d) => DataChanged?.Invoke(d);
    internal void OnDataRemoved(Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>> d) => DataRemoved?.Invoke(d);
    internal void OnPlayerJoined(List<LobbyPlayerJoined> p) => PlayerJoined?.Invoke(p);
    internal void OnPlayerLeft(List<int> p) => PlayerLeft?.Invoke(p);
}

namespace Unity.Services.Lobbies
{
    public enum LobbyEventConnectionState { Unknown, Unsubscribed, Subscribing, Subscribed, Unsynced, Error }

    public enum LobbyValueChangeType { Unchanged, Changed, Removed, Added }

    public struct ChangedLobbyValue<T>
    {
        public ChangedLobbyValue(T value, bool changed, bool added = false) { Value = value; Changed = changed; Added = added; }
        public T Value { get; }
        public bool Changed { get; }
        public bool Added { get; }
    }

    public struct ChangedOrRemovedLobbyValue<T>
    {
        public ChangedOrRemovedLobbyValue(T value, LobbyValueChangeType changeType) { Value = value; ChangeType = changeType; }
        public T Value { get; }
        public LobbyValueChangeType ChangeType { get; }
        public bool Changed => ChangeType == LobbyValueChangeType.Changed || ChangeType == LobbyValueChangeType.Added;
        public bool Removed => ChangeType == LobbyValueChangeType.Removed;
        public bool Added => ChangeType == LobbyValueChangeType.Added;
    }

    public class LobbyPlayerJoined
    {
        public LobbyPlayerJoined(int playerIndex, Player player) { PlayerIndex = playerIndex; Player = player; }
        public int PlayerIndex { get; }
        public Player Player { get; }
    }

    public interface ILobbyChanges
    {
        bool LobbyDeleted { get; }
        ChangedLobbyValue<int> Version { get; }
        ChangedLobbyValue<string> Name { get; }
        ChangedLobbyValue<bool> IsPrivate { get; }
        ChangedLobbyValue<bool> IsLocked { get; }
        ChangedLobbyValue<bool> HasPassword { get; }
        ChangedLobbyValue<int> AvailableSlots { get; }
        ChangedLobbyValue<int> MaxPlayers { get; }
        ChangedLobbyValue<string> HostId { get; }
        ChangedLobbyValue<DateTime> LastUpdated { get; }
        ChangedOrRemovedLobbyValue<Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>>> Data { get; }
        ChangedLobbyValue<List<LobbyPlayerJoined>> PlayerJoined { get; }
        ChangedLobbyValue<List<int>> PlayerLeft { get; }
        void ApplyToLobby(Lobby lobby);
    }

    public interface ILobbyEvents
    {
        LobbyEventCallbacks Callbacks { get; }
        Task SubscribeAsync();
        Task UnsubscribeAsync();
    }

    internal sealed class LobbyChanges : ILobbyChanges
    {
        readonly Lobby after;
        public bool LobbyDeleted { get; private set; }
        public ChangedLobbyValue<int> Version { get; private set; }
        public ChangedLobbyValue<string> Name { get; private set; }
        public ChangedLobbyValue<bool> IsPrivate { get; private set; }
        public ChangedLobbyValue<bool> IsLocked { get; private set; }
        public ChangedLobbyValue<bool> HasPassword { get; private set; }
        public ChangedLobbyValue<int> AvailableSlots { get; private set; }
        public ChangedLobbyValue<int> MaxPlayers { get; private set; }
        public ChangedLobbyValue<string> HostId { get; private set; }
        public ChangedLobbyValue<DateTime> LastUpdated { get; private set; }
        public ChangedOrRemovedLobbyValue<Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>>> Data { get; private set; }
        public ChangedLobbyValue<List<LobbyPlayerJoined>> PlayerJoined { get; private set; }
        public ChangedLobbyValue<List<int>> PlayerLeft { get; private set; }

        LobbyChanges(Lobby after) { this.after = after; }

        internal static LobbyChanges Deleted() => new LobbyChanges(null) { LobbyDeleted = true };

        internal static LobbyChanges Between(Lobby before, Lobby after)
        {
            static ChangedLobbyValue<T> C<T>(T a, T b) => new ChangedLobbyValue<T>(b, !EqualityComparer<T>.Default.Equals(a, b));
            var c = new LobbyChanges(after)
            {
                Version = C(before.Version, after.Version), Name = C(before.Name, after.Name), IsPrivate = C(before.IsPrivate, after.IsPrivate),
                IsLocked = C(before.IsLocked, after.IsLocked), HasPassword = C(before.HasPassword, after.HasPassword),
                AvailableSlots = C(before.AvailableSlots, after.AvailableSlots), MaxPlayers = C(before.MaxPlayers, after.MaxPlayers),
                HostId = C(before.HostId, after.HostId), LastUpdated = C(before.LastUpdated, after.LastUpdated),
            };
            var data = new Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>>();
            var oldData = before.Data ?? new Dictionary<string, DataObject>();
            var newData = after.Data ?? new Dictionary<string, DataObject>();
            foreach (var kv in newData)
            {
                if (!oldData.TryGetValue(kv.Key, out DataObject o)) data[kv.Key] = new ChangedOrRemovedLobbyValue<DataObject>(kv.Value, LobbyValueChangeType.Added);
                else if (o.Value != kv.Value.Value || o.Visibility != kv.Value.Visibility || o.Index != kv.Value.Index)
                    data[kv.Key] = new ChangedOrRemovedLobbyValue<DataObject>(kv.Value, LobbyValueChangeType.Changed);
            }
            foreach (var kv in oldData)
                if (!newData.ContainsKey(kv.Key)) data[kv.Key] = new ChangedOrRemovedLobbyValue<DataObject>(null, LobbyValueChangeType.Removed);
            c.Data = new ChangedOrRemovedLobbyValue<Dictionary<string, ChangedOrRemovedLobbyValue<DataObject>>>(data,
                data.Count > 0 ? LobbyValueChangeType.Changed : LobbyValueChangeType.Unchanged);
            var oldIds = (before.Players ?? new List<Player>()).Select(p => p.Id).ToList();
            var newPlayers = after.Players ?? new List<Player>();
            var joined = new List<LobbyPlayerJoined>();
            for (int i = 0; i < newPlayers.Count; i++)
                if (!oldIds.Contains(newPlayers[i].Id)) joined.Add(new LobbyPlayerJoined(i, newPlayers[i]));
            var left = new List<int>();
            for (int i = 0; i < oldIds.Count; i++)
                if (!newPlayers.Any(p => p.Id == oldIds[i])) left.Add(i);
            c.PlayerJoined = new ChangedLobbyValue<List<LobbyPlayerJoined>>(joined, joined.Count > 0);
            c.PlayerLeft = new ChangedLobbyValue<List<int>>(left, left.Count > 0);
            return c;
        }

        public void ApplyToLobby(Lobby lobby)
        {
            if (lobby == null || after == null) return;
            lobby.Id = after.Id; lobby.LobbyCode = after.LobbyCode ?? lobby.LobbyCode; lobby.Name = after.Name; lobby.MaxPlayers = after.MaxPlayers;
            lobby.AvailableSlots = after.AvailableSlots; lobby.IsPrivate = after.IsPrivate; lobby.IsLocked = after.IsLocked;
            lobby.HasPassword = after.HasPassword; lobby.HostId = after.HostId; lobby.Created = after.Created;
            lobby.LastUpdated = after.LastUpdated; lobby.Version = after.Version; lobby.EnvironmentId = after.EnvironmentId;
            lobby.Data = after.Data == null ? null : new Dictionary<string, DataObject>(after.Data);
            lobby.Players = after.Players == null ? null : after.Players.Select(p => new Player(p.Id, p.ConnectionInfo,
                p.Data == null ? null : new Dictionary<string, PlayerDataObject>(p.Data), p.AllocationId, p.Joined, p.LastUpdated)).ToList();
        }
    }

    internal sealed class LobbySubscription : ILobbyEvents
    {
        const int PollMs = 250;
        static readonly object Registry = new object();
        static readonly List<LobbySubscription> Active = new List<LobbySubscription>();
        // A fresh start of the program (Engine.Reset) holds no subscriptions.
        static LobbySubscription() { UnityEngine.Engine.OnReset += () => { foreach (var s in Active.ToList()) s.Stop(); }; }

        readonly string lobbyId, playerId;
        readonly SynchronizationContext context;
        readonly object gate = new object();
        Timer timer;
        Lobby last;
        bool running;
        internal volatile bool LeavingOnPurpose;

        public LobbyEventCallbacks Callbacks { get; }

        LobbySubscription(string lobbyId, string playerId, LobbyEventCallbacks callbacks, SynchronizationContext context)
        {
            this.lobbyId = lobbyId; this.playerId = playerId; Callbacks = callbacks ?? new LobbyEventCallbacks(); this.context = context;
        }

        internal static LobbySubscription Start(string lobbyId, string playerId, LobbyEventCallbacks callbacks, SynchronizationContext context, Lobby current)
        {
            var s = new LobbySubscription(lobbyId, playerId, callbacks, context);
            s.Begin(current);
            return s;
        }

        // Marks this process's subscriptions for (lobby, player) as leaving on purpose, so the removal is not reported as a kick.
        internal static List<LobbySubscription> MarkLeaving(string lobbyId, string playerId, bool leaving)
        {
            lock (Registry)
            {
                var list = Active.Where(s => s.lobbyId == lobbyId && s.playerId == playerId).ToList();
                foreach (var s in list) s.LeavingOnPurpose = leaving;
                return list;
            }
        }

        void Begin(Lobby current)
        {
            lock (Registry)
            {
                if (Active.Any(s => s.lobbyId == lobbyId && s.playerId == playerId))
                    throw new LobbyServiceException(LobbyExceptionReason.AlreadySubscribedToLobby, "You are already subscribed to this lobby.");
                Active.Add(this);
            }
            lock (gate)
            {
                last = current; running = true; LeavingOnPurpose = false;
                timer = new Timer(_ => Tick(), null, PollMs, Timeout.Infinite);
            }
            Post(() => { Callbacks.OnConnectionState(LobbyEventConnectionState.Subscribing); Callbacks.OnConnectionState(LobbyEventConnectionState.Subscribed); });
        }

        void Stop()
        {
            lock (gate) { running = false; timer?.Dispose(); timer = null; }
            lock (Registry) Active.Remove(this);
        }

        public Task SubscribeAsync()
        {
            lock (gate) if (running) return Task.FromException(new LobbyServiceException(LobbyExceptionReason.AlreadySubscribedToLobby, "You are already subscribed to this lobby."));
            return Task.Run(() =>
            {
                Lobby current = StandInLobbyService.ReadForSubscription(lobbyId, playerId);
                Begin(current);
            });
        }

        public Task UnsubscribeAsync()
        {
            lock (gate) if (!running) return Task.FromException(new LobbyServiceException(LobbyExceptionReason.AlreadyUnsubscribedFromLobby, "You are already unsubscribed from this lobby."));
            Stop();
            Post(() => Callbacks.OnConnectionState(LobbyEventConnectionState.Unsubscribed));
            return Task.CompletedTask;
        }

        void Tick()
        {
            lock (gate) if (!running) return;
            try
            {
                var (exists, member, view) = StandInLobbyService.Peek(lobbyId, playerId);
                lock (gate) if (!running) return;
                if (!exists)
                {
                    Stop();
                    Post(() => { Callbacks.OnLobbyChanged(LobbyChanges.Deleted()); Callbacks.OnLobbyDeleted(); Callbacks.OnConnectionState(LobbyEventConnectionState.Unsubscribed); });
                    return;
                }
                if (!member)
                {
                    bool onPurpose = LeavingOnPurpose;
                    Stop();
                    Post(() => { if (!onPurpose) Callbacks.OnKickedFromLobby(); Callbacks.OnConnectionState(LobbyEventConnectionState.Unsubscribed); });
                    return;
                }
                Lobby before;
                lock (gate) { before = last; last = view; }
                if (before == null || before.Version != view.Version)
                {
                    LobbyChanges changes = before == null ? null : LobbyChanges.Between(before, view);
                    if (changes != null) Post(() => Raise(changes));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Lobby stand-in] event poll failed: " + e.Message);
            }
            lock (gate) if (running) timer?.Change(PollMs, Timeout.Infinite);
        }

        void Raise(LobbyChanges c)
        {
            Callbacks.OnLobbyChanged(c);
            var d = c.Data.Value;
            if (d != null && d.Count > 0)
            {
                var added = d.Where(kv => kv.Value.ChangeType == LobbyValueChangeType.Added).ToDictionary(kv => kv.Key, kv => kv.Value);
                var changed = d.Where(kv => kv.Value.ChangeType == LobbyValueChangeType.Changed || kv.Value.ChangeType == LobbyValueChangeType.Added).ToDictionary(kv => kv.Key, kv => kv.Value);
                var removed = d.Where(kv => kv.Value.ChangeType == LobbyValueChangeType.Removed).ToDictionary(kv => kv.Key, kv => kv.Value);
                if (added.Count > 0) Callbacks.OnDataAdded(added);
                if (changed.Count > 0) Callbacks.OnDataChanged(changed);
                if (removed.Count > 0) Callbacks.OnDataRemoved(removed);
            }
            if (c.PlayerJoined.Changed) Callbacks.OnPlayerJoined(c.PlayerJoined.Value);
            if (c.PlayerLeft.Changed) Callbacks.OnPlayerLeft(c.PlayerLeft.Value);
        }

        void Post(Action a)
        {
            void Safe() { try { a(); } catch (Exception e) { Console.Error.WriteLine("[Lobby stand-in] lobby event callback threw: " + e); } }
            if (context != null) context.Post(_ => a(), null);
            else Safe();
        }
    }
}
