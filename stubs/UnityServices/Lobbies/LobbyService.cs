// Stand-in for Unity Lobby (Unity Gaming Services); not the real service.
// Lobbies live in the shared service store: the JSON file named by SAI_LOBBY_STORE (so several running copies of
// the program share them, as devices share the real service), or process memory when it is unset.
// "Who is calling" is AuthenticationService.Instance.PlayerId at the time of the call.
// A host whose copy stops (no heartbeat or event connection for some seconds) hands the host role to a connected member.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;
using Unity.Services.StandIn;

namespace Unity.Services.Lobbies
{
    /// <summary>
    /// Covers part of Unity's ILobbyService: GetJoinedLobbiesAsync, ReconnectToLobbyAsync and
    /// CreateOrJoinLobbyAsync are not offered here.
    /// </summary>
    public interface ILobbyService
    {
        Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options = default);
        Task<Lobby> JoinLobbyByCodeAsync(string lobbyCode, JoinLobbyByCodeOptions options = default);
        Task<Lobby> JoinLobbyByIdAsync(string lobbyId, JoinLobbyByIdOptions options = default);
        /// <summary>
        /// Takes no options, unlike Unity's QuickJoinLobbyAsync(QuickJoinLobbyOptions), so filters
        /// and initial player data cannot be passed; the oldest matching open lobby is taken.
        /// </summary>
        Task<Lobby> QuickJoinLobbyAsync();
        Task<QueryResponse> QueryLobbiesAsync(QueryLobbiesOptions options = default);
        Task<Lobby> GetLobbyAsync(string lobbyId);
        Task<Lobby> UpdateLobbyAsync(string lobbyId, UpdateLobbyOptions options);
        Task<Lobby> UpdatePlayerAsync(string lobbyId, string playerId, UpdatePlayerOptions options);
        Task RemovePlayerAsync(string lobbyId, string playerId);
        Task DeleteLobbyAsync(string lobbyId);
        Task SendHeartbeatPingAsync(string lobbyId);
        Task<ILobbyEvents> SubscribeToLobbyEventsAsync(string lobbyId, LobbyEventCallbacks lobbyEventCallbacks);
    }

    // Older SDK entry point (Lobbies.Instance); same operations as ILobbyService.
    public interface ILobbyServiceSDK : ILobbyService { }

    public static class LobbyService
    {
        public static ILobbyService Instance => StandInLobbyService.Shared;
    }

    public static class Lobbies
    {
        public static ILobbyServiceSDK Instance => StandInLobbyService.Shared;
    }

    internal sealed class StandInLobbyService : ILobbyServiceSDK
    {
        internal static readonly StandInLobbyService Shared = new StandInLobbyService();

        static LobbyServiceException Err(LobbyExceptionReason r, string m) => new LobbyServiceException(r, m);

        static Task<T> Run<T>(Func<string, T> work)
        {
            string caller = AuthenticationService.Instance.PlayerId;
            return Task.Run(() =>
            {
                try
                {
                    if (caller == null) throw Err(LobbyExceptionReason.Unauthorized, "Player is not signed in. Sign in with AuthenticationService before using the Lobby service.");
                    return work(caller);
                }
                catch (LobbyServiceException) { throw; }
                catch (Exception e) { throw new LobbyServiceException(LobbyExceptionReason.ServiceUnavailable, "Lobby service request failed: " + e.Message, e); }
            });
        }

        static Task Run(Action<string> work) => Run<bool>(c => { work(c); return true; });

        // ---------- operations ----------

        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options = default) => Run(caller =>
        {
            // Only the name is validated; maxPlayers is not range-checked here, while the real
            // service rejects values outside its allowed range.
            if (string.IsNullOrWhiteSpace(lobbyName)) throw Err(LobbyExceptionReason.ValidationError, "Lobby name must not be empty.");
            if (lobbyName.Length > 64) throw Err(LobbyExceptionReason.ValidationError, "Lobby name must be at most 64 characters.");
            PlayerRec player = NewPlayerRec(caller, options?.Player);
            return ServiceStore.Transact(d =>
            {
                var rec = new LobbyRec
                {
                    Id = Guid.NewGuid().ToString(), LobbyCode = ServiceStore.NewCode(code => d.Lobbies.Values.Any(l => l.LobbyCode == code)),
                    Name = lobbyName, MaxPlayers = maxPlayers, IsPrivate = options?.IsPrivate ?? false,
                    Password = string.IsNullOrEmpty(options?.Password) ? null : options.Password, HostId = caller, Created = DateTime.UtcNow,
                };
                Merge(rec.Data, options?.Data, o => o.Value, o => (int)o.Visibility);
                rec.Players.Add(player);
                d.Lobbies[rec.Id] = rec;
                return (View(rec, caller), true);
            });
        });

        public Task<Lobby> JoinLobbyByCodeAsync(string lobbyCode, JoinLobbyByCodeOptions options = default) => Run(caller =>
        {
            string code = (lobbyCode ?? "").Trim().ToUpperInvariant();
            if (code.Length == 0 || !code.All(char.IsAsciiLetterOrDigit)) throw Err(LobbyExceptionReason.InvalidJoinCode, "Invalid lobby code.");
            PlayerRec player = NewPlayerRec(caller, options?.Player);
            return ServiceStore.Transact(d => Join(d.Lobbies.Values.FirstOrDefault(l => l.LobbyCode == code), caller, player, options?.Password));
        });

        public Task<Lobby> JoinLobbyByIdAsync(string lobbyId, JoinLobbyByIdOptions options = default) => Run(caller =>
        {
            PlayerRec player = NewPlayerRec(caller, options?.Player);
            return ServiceStore.Transact(d => Join(Find(d, lobbyId), caller, player, options?.Password));
        });

        public Task<Lobby> QuickJoinLobbyAsync() => Run(caller => ServiceStore.Transact(d =>
        {
            LobbyRec rec = d.Lobbies.Values
                .Where(l => !l.IsPrivate && l.Password == null && l.Players.Count < l.MaxPlayers && !IsMember(l, caller))
                .OrderBy(l => l.Created).FirstOrDefault();
            if (rec == null) throw Err(LobbyExceptionReason.NoOpenLobbies, "No open lobbies available for quick join.");
            return Join(rec, caller, NewPlayerRec(caller, null), null);
        }));

        public Task<QueryResponse> QueryLobbiesAsync(QueryLobbiesOptions options = default) => Run(caller =>
        {
            options ??= new QueryLobbiesOptions();
            bool asc = options.Order?.FirstOrDefault()?.Asc ?? false; // Created is the only order field
            return ServiceStore.Read(d =>
            {
                // Name EQ is the only filter.
                var q = d.Lobbies.Values.Where(l => !l.IsPrivate && (options.Filters ?? new List<QueryFilter>()).All(f => f == null || l.Name == f.Value));
                // Each filter is compared with the name whatever its field or operator, so a
                // filter on available slots or a data field matches lobbies whose name equals its
                // value; the real service honours both.
                q = asc ? q.OrderBy(l => l.Created) : q.OrderByDescending(l => l.Created);
                return new QueryResponse(q.Take(options.Count).Select(l => View(l, caller)).ToList());
            });
        });

        public Task<Lobby> GetLobbyAsync(string lobbyId) => Run(caller => ServiceStore.Read(d =>
        {
            LobbyRec rec = Require(d, lobbyId);
            if (rec.IsPrivate && !IsMember(rec, caller)) throw Err(LobbyExceptionReason.Forbidden, "You do not have access to this lobby.");
            return View(rec, caller);
        }));

        public Task<Lobby> UpdateLobbyAsync(string lobbyId, UpdateLobbyOptions options) => Run(caller => ServiceStore.Transact(d =>
        {
            LobbyRec rec = RequireHost(d, lobbyId, caller, "update the lobby");
            if (options == null) throw Err(LobbyExceptionReason.ValidationError, "Update options must not be null.");
            // Only Data is applied; the name, max players, privacy, lock, host and password fields
            // that Unity's UpdateLobbyOptions carries are not changed here.
            Merge(rec.Data, options.Data, o => o.Value, o => (int)o.Visibility);
            return (View(rec, caller), true);
        }));

        public Task<Lobby> UpdatePlayerAsync(string lobbyId, string playerId, UpdatePlayerOptions options) => Run(caller => ServiceStore.Transact(d =>
        {
            LobbyRec rec = Require(d, lobbyId);
            PlayerRec p = rec.Players.FirstOrDefault(x => x.Id == playerId) ?? throw NotIn(playerId, lobbyId);
            if (playerId != caller && rec.HostId != caller) throw Err(LobbyExceptionReason.Forbidden, "You can only update your own player data.");
            Merge(p.Data, options?.Data, o => o.Value, o => (int)o.Visibility);
            return (View(rec, caller), true);
        }));

        public Task RemovePlayerAsync(string lobbyId, string playerId) => Run(caller =>
        {
            bool self = playerId == caller;
            if (self) LobbySubscription.MarkLeaving(lobbyId, playerId, true);
            try
            {
                ServiceStore.Transact(d =>
                {
                    LobbyRec rec = Require(d, lobbyId);
                    int index = rec.Players.FindIndex(x => x.Id == playerId);
                    if (index < 0) throw NotIn(playerId, lobbyId);
                    if (!self && rec.HostId != caller) throw Err(LobbyExceptionReason.Forbidden, "Only the lobby host can remove other players.");
                    rec.Players.RemoveAt(index);
                    if (rec.Players.Count == 0) d.Lobbies.Remove(rec.Id);
                    else if (rec.HostId == playerId) rec.HostId = rec.Players[0].Id; // host migration to the longest-standing member
                    return (true, true);
                });
            }
            catch
            {
                if (self) LobbySubscription.MarkLeaving(lobbyId, playerId, false);
                throw;
            }
        });

        public Task DeleteLobbyAsync(string lobbyId) => Run(caller => ServiceStore.Transact(d =>
        {
            d.Lobbies.Remove(RequireHost(d, lobbyId, caller, "delete the lobby").Id);
            return (true, true);
        }));

        /// <summary>
        /// Only stamps the host's Seen time; lobbies here never go inactive for lack of heartbeats,
        /// whereas the real service hides a lobby from queries after about 30 seconds without one.
        /// </summary>
        public Task SendHeartbeatPingAsync(string lobbyId) => Run(caller => ServiceStore.Transact(d =>
        {
            RequireHost(d, lobbyId, caller, "send heartbeats").Players.First(p => p.Id == caller).Seen = DateTime.UtcNow;
            return (true, true);
        }));

        /// <summary>
        /// Only deletion and kicks ever reach the callbacks here; the real service also reports
        /// lobby changes, player joins and data updates.
        /// </summary>
        public Task<ILobbyEvents> SubscribeToLobbyEventsAsync(string lobbyId, LobbyEventCallbacks lobbyEventCallbacks)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            return Run<ILobbyEvents>(caller =>
            {
                ServiceStore.Read(d => IsMember(Require(d, lobbyId), caller)
                    ? true : throw Err(LobbyExceptionReason.Forbidden, "Only lobby members can subscribe to lobby events."));
                return LobbySubscription.Start(lobbyId, caller, lobbyEventCallbacks, context);
            });
        }

        // A host whose copy has shown itself and then not for this long (stopped) loses the host role.
        static readonly TimeSpan HostGone = TimeSpan.FromSeconds(10);

        // For subscriptions: whether the lobby still exists, and whether the player is still in it. Each poll shows the
        // player's copy alive, and hands it the host role when the host's copy has stopped.
        internal static (bool exists, bool member) Peek(string lobbyId, string playerId) => ServiceStore.Transact(d =>
        {
            LobbyRec rec = Find(d, lobbyId);
            PlayerRec me = rec?.Players.FirstOrDefault(p => p.Id == playerId), host = rec?.Players.FirstOrDefault(p => p.Id == rec.HostId);
            if (me == null) return ((rec != null, false), false);
            DateTime now = DateTime.UtcNow;
            bool stamp = me.Seen == null || now - me.Seen > TimeSpan.FromSeconds(1);
            if (stamp) me.Seen = now;
            bool migrate = host != me && host?.Seen != null && now - host.Seen > HostGone;
            if (migrate) rec.HostId = playerId;
            return ((true, true), stamp || migrate);
        });

        // ---------- internals ----------

        static LobbyRec Find(StoreData d, string id) => id != null && d.Lobbies.TryGetValue(id, out LobbyRec r) ? r : null;

        static LobbyRec Require(StoreData d, string id) =>
            Find(d, id) ?? throw Err(LobbyExceptionReason.LobbyNotFound, $"Lobby {id} was not found.");

        static LobbyRec RequireHost(StoreData d, string id, string caller, string what)
        {
            LobbyRec rec = Require(d, id);
            return rec.HostId == caller ? rec : throw Err(LobbyExceptionReason.Forbidden, $"Only the lobby host can {what}.");
        }

        static LobbyServiceException NotIn(string playerId, string lobbyId) =>
            Err(LobbyExceptionReason.PlayerNotFound, $"Player {playerId} is not in lobby {lobbyId}.");

        static bool IsMember(LobbyRec rec, string playerId) => rec.Players.Any(p => p.Id == playerId);

        static (Lobby, bool) Join(LobbyRec rec, string caller, PlayerRec player, string password)
        {
            if (rec == null) throw Err(LobbyExceptionReason.LobbyNotFound, "Lobby not found.");
            if (IsMember(rec, caller)) return (View(rec, caller), false);
            if (rec.Password != null && rec.Password != password) throw Err(LobbyExceptionReason.IncorrectPassword, "Incorrect lobby password.");
            if (rec.Players.Count >= rec.MaxPlayers) throw Err(LobbyExceptionReason.LobbyFull, "The lobby is full.");
            rec.Players.Add(player);
            return (View(rec, caller), true);
        }

        static PlayerRec NewPlayerRec(string caller, Player p)
        {
            if (p?.Id != null && p.Id != caller) throw Err(LobbyExceptionReason.ValidationError, "Player id does not match the signed-in player.");
            var rec = new PlayerRec { Id = caller };
            Merge(rec.Data, p?.Data, o => o.Value, o => (int)o.Visibility);
            return rec;
        }

        // Lobby data and player data alike: a null value removes the key.
        static void Merge<T>(Dictionary<string, DataRec> target, Dictionary<string, T> changes, Func<T, string> value, Func<T, int> visibility) where T : class
        {
            if (changes == null) return;
            foreach (var kv in changes)
            {
                if (kv.Value == null || value(kv.Value) == null) target.Remove(kv.Key);
                else target[kv.Key] = new DataRec { Value = value(kv.Value), Visibility = visibility(kv.Value) };
            }
        }

        // What `viewer` may see: public data (1) for all, member data (2) and the lobby code for members only.
        static Lobby View(LobbyRec rec, string viewer)
        {
            bool member = IsMember(rec, viewer);
            // Any visibility other than 1 or 2 is shown to no one here, not even the host or the
            // owning player, who can see Private data in the real service.
            bool Visible(DataRec r) => r.Visibility == 1 || (r.Visibility == 2 && member);
            var data = rec.Data.Where(kv => Visible(kv.Value))
                .ToDictionary(kv => kv.Key, kv => new DataObject((DataObject.VisibilityOptions)kv.Value.Visibility, kv.Value.Value));
            var players = rec.Players.Select(p => new Player(p.Id, p.Data.Where(kv => Visible(kv.Value))
                .ToDictionary(kv => kv.Key, kv => new PlayerDataObject((PlayerDataObject.VisibilityOptions)kv.Value.Visibility, kv.Value.Value)))).ToList();
            return new Lobby(rec.Id, member ? rec.LobbyCode : null, rec.Name, rec.MaxPlayers, rec.IsPrivate, rec.Password != null, players, data, rec.HostId);
        }
    }
}
