// Stand-in for Unity Lobby (Unity Gaming Services); not the real service.
// Lobbies live in the shared service store: the JSON file named by SAI_LOBBY_STORE (so several running copies of
// the program share them, as devices share the real service), or process memory when it is unset.
// "Who is calling" is AuthenticationService.Instance.PlayerId at the time of the call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;
using Unity.Services.StandIn;

namespace Unity.Services.Lobbies
{
    public interface ILobbyService
    {
        Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options = default);
        Task<Lobby> JoinLobbyByCodeAsync(string lobbyCode, JoinLobbyByCodeOptions options = default);
        Task<Lobby> JoinLobbyByIdAsync(string lobbyId, JoinLobbyByIdOptions options = default);
        Task<Lobby> QuickJoinLobbyAsync(QuickJoinLobbyOptions options = default);
        Task<QueryResponse> QueryLobbiesAsync(QueryLobbiesOptions options = default);
        Task<Lobby> GetLobbyAsync(string lobbyId);
        Task<List<string>> GetJoinedLobbiesAsync();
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
            if (string.IsNullOrWhiteSpace(lobbyName)) throw Err(LobbyExceptionReason.ValidationError, "Lobby name must not be empty.");
            if (lobbyName.Length > 64) throw Err(LobbyExceptionReason.ValidationError, "Lobby name must be at most 64 characters.");
            if (maxPlayers < 1 || maxPlayers > 100) throw Err(LobbyExceptionReason.ValidationError, "maxPlayers must be between 1 and 100.");
            string password = string.IsNullOrEmpty(options?.Password) ? null : options.Password;
            if (password != null && (password.Length < 8 || password.Length > 64)) throw Err(LobbyExceptionReason.ValidationError, "Password must be between 8 and 64 characters.");
            PlayerRec player = NewPlayerRec(caller, options?.Player);
            DateTime now = DateTime.UtcNow;
            return ServiceStore.Transact(d =>
            {
                var rec = new LobbyRec
                {
                    Id = Guid.NewGuid().ToString(), LobbyCode = ServiceStore.NewCode(code => d.Lobbies.Values.Any(l => l.LobbyCode == code)),
                    Name = lobbyName, MaxPlayers = maxPlayers, IsPrivate = options?.IsPrivate ?? false, IsLocked = options?.IsLocked ?? false,
                    Password = password, HostId = caller, EnvironmentId = Core.UnityServices.EnvironmentName,
                    Created = now, LastUpdated = now, LastHeartbeat = now, Version = 1,
                };
                MergeData(rec.Data, options?.Data);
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

        public Task<Lobby> QuickJoinLobbyAsync(QuickJoinLobbyOptions options = default) => Run(caller =>
        {
            PlayerRec player = NewPlayerRec(caller, options?.Player);
            return ServiceStore.Transact(d =>
            {
                LobbyRec rec = d.Lobbies.Values
                    .Where(l => !l.IsPrivate && !l.IsLocked && l.Password == null && l.Players.Count < l.MaxPlayers && !l.Players.Any(p => p.Id == caller))
                    .Where(l => Matches(l, options?.Filter))
                    .OrderBy(l => l.Created).FirstOrDefault();
                if (rec == null) throw Err(LobbyExceptionReason.NoOpenLobbies, "No open lobbies available for quick join.");
                return Join(rec, caller, player, null);
            });
        });

        public Task<QueryResponse> QueryLobbiesAsync(QueryLobbiesOptions options = default) => Run(caller =>
        {
            options ??= new QueryLobbiesOptions();
            if (options.Count < 1 || options.Count > 100) throw Err(LobbyExceptionReason.ValidationError, "Count must be between 1 and 100.");
            if (options.Skip < 0) throw Err(LobbyExceptionReason.ValidationError, "Skip must not be negative.");
            return ServiceStore.Read(d =>
            {
                IEnumerable<LobbyRec> q = d.Lobbies.Values.Where(l => !l.IsPrivate && !l.IsLocked && Matches(l, options.Filters));
                IOrderedEnumerable<LobbyRec> ordered = null;
                foreach (QueryOrder o in options.Order ?? new List<QueryOrder>())
                {
                    Func<LobbyRec, IComparable> key = l => OrderKey(l, o.Field);
                    ordered = ordered == null
                        ? (o.Asc ? q.OrderBy(key) : q.OrderByDescending(key))
                        : (o.Asc ? ordered.ThenBy(key) : ordered.ThenByDescending(key));
                }
                q = ordered ?? q.OrderByDescending(l => l.Created);
                var results = q.Skip(options.Skip).Take(options.Count).Select(l => View(l, caller)).ToList();
                return new QueryResponse(results, null);
            });
        });

        public Task<Lobby> GetLobbyAsync(string lobbyId) => Run(caller => ServiceStore.Read(d =>
        {
            LobbyRec rec = Require(d, lobbyId);
            if (rec.IsPrivate && !IsMember(rec, caller)) throw Err(LobbyExceptionReason.Forbidden, "You do not have access to this lobby.");
            return View(rec, caller);
        }));

        public Task<List<string>> GetJoinedLobbiesAsync() => Run(caller => ServiceStore.Read(d =>
            d.Lobbies.Values.Where(l => IsMember(l, caller)).Select(l => l.Id).ToList()));

        public Task<Lobby> UpdateLobbyAsync(string lobbyId, UpdateLobbyOptions options) => Run(caller => ServiceStore.Transact(d =>
        {
            LobbyRec rec = Require(d, lobbyId);
            if (rec.HostId != caller) throw Err(LobbyExceptionReason.Forbidden, "Only the lobby host can update the lobby.");
            if (options == null) throw Err(LobbyExceptionReason.ValidationError, "Update options must not be null.");
            if (options.Name != null)
            {
                if (string.IsNullOrWhiteSpace(options.Name) || options.Name.Length > 64) throw Err(LobbyExceptionReason.ValidationError, "Invalid lobby name.");
                rec.Name = options.Name;
            }
            if (options.MaxPlayers.HasValue)
            {
                int m = options.MaxPlayers.Value;
                if (m < 1 || m > 100 || m < rec.Players.Count) throw Err(LobbyExceptionReason.ValidationError, "MaxPlayers must be between 1 and 100 and not below the current player count.");
                rec.MaxPlayers = m;
            }
            if (options.IsPrivate.HasValue) rec.IsPrivate = options.IsPrivate.Value;
            if (options.IsLocked.HasValue) rec.IsLocked = options.IsLocked.Value;
            if (options.Password != null)
            {
                if (options.Password.Length == 0) rec.Password = null;
                else if (options.Password.Length < 8 || options.Password.Length > 64) throw Err(LobbyExceptionReason.ValidationError, "Password must be between 8 and 64 characters.");
                else rec.Password = options.Password;
            }
            if (options.HostId != null)
            {
                if (!IsMember(rec, options.HostId)) throw Err(LobbyExceptionReason.PlayerNotFound, "The new host is not a member of the lobby.");
                rec.HostId = options.HostId;
            }
            MergeData(rec.Data, options.Data);
            Touch(rec);
            return (View(rec, caller), true);
        }));

        public Task<Lobby> UpdatePlayerAsync(string lobbyId, string playerId, UpdatePlayerOptions options) => Run(caller => ServiceStore.Transact(d =>
        {
            LobbyRec rec = Require(d, lobbyId);
            PlayerRec p = rec.Players.FirstOrDefault(x => x.Id == playerId);
            if (p == null) throw Err(LobbyExceptionReason.PlayerNotFound, $"Player {playerId} is not in lobby {lobbyId}.");
            if (playerId != caller && rec.HostId != caller) throw Err(LobbyExceptionReason.Forbidden, "You can only update your own player data.");
            if (options != null)
            {
                if (options.ConnectionInfo != null) p.ConnectionInfo = options.ConnectionInfo;
                if (options.AllocationId != null) p.AllocationId = options.AllocationId;
                MergePlayerData(p.Data, options.Data);
            }
            p.LastUpdated = DateTime.UtcNow;
            Touch(rec);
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
                    if (index < 0) throw Err(LobbyExceptionReason.PlayerNotFound, $"Player {playerId} is not in lobby {lobbyId}.");
                    if (!self && rec.HostId != caller) throw Err(LobbyExceptionReason.Forbidden, "Only the lobby host can remove other players.");
                    rec.Players.RemoveAt(index);
                    if (rec.Players.Count == 0) { d.Lobbies.Remove(rec.Id); return (true, true); }
                    if (rec.HostId == playerId) rec.HostId = rec.Players[0].Id; // host migration to the longest-standing member
                    Touch(rec);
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
            LobbyRec rec = Require(d, lobbyId);
            if (rec.HostId != caller) throw Err(LobbyExceptionReason.Forbidden, "Only the lobby host can delete the lobby.");
            d.Lobbies.Remove(rec.Id);
            return (true, true);
        }));

        public Task SendHeartbeatPingAsync(string lobbyId) => Run(caller => ServiceStore.Transact(d =>
        {
            LobbyRec rec = Require(d, lobbyId);
            if (rec.HostId != caller) throw Err(LobbyExceptionReason.Forbidden, "Only the lobby host can send heartbeats.");
            rec.LastHeartbeat = DateTime.UtcNow;
            return (true, true);
        }));

        public Task<ILobbyEvents> SubscribeToLobbyEventsAsync(string lobbyId, LobbyEventCallbacks lobbyEventCallbacks)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            return Run<ILobbyEvents>(caller =>
            {
                Lobby current = ReadForSubscription(lobbyId, caller);
                return LobbySubscription.Start(lobbyId, caller, lobbyEventCallbacks, context, current);
            });
        }

        // ---------- helpers used by subscriptions ----------

        internal static Lobby ReadForSubscription(string lobbyId, string playerId) => ServiceStore.Read(d =>
        {
            LobbyRec rec = Require(d, lobbyId);
            if (!IsMember(rec, playerId)) throw Err(LobbyExceptionReason.Forbidden, "Only lobby members can subscribe to lobby events.");
            return View(rec, playerId);
        });

        internal static (bool exists, bool member, Lobby view) Peek(string lobbyId, string playerId) => ServiceStore.Read(d =>
        {
            LobbyRec rec = Find(d, lobbyId);
            if (rec == null) return (false, false, (Lobby)null);
            return (true, IsMember(rec, playerId), View(rec, playerId));
        });

        // ---------- internals ----------

        static LobbyRec Find(StoreData d, string id) => id != null && d.Lobbies.TryGetValue(id, out LobbyRec r) ? r : null;

        static LobbyRec Require(StoreData d, string id) =>
            Find(d, id) ?? throw Err(LobbyExceptionReason.LobbyNotFound, $"Lobby {id} was not found.");

        static bool IsMember(LobbyRec rec, string playerId) => rec.Players.Any(p => p.Id == playerId);

        static void Touch(LobbyRec rec) { rec.Version++; rec.LastUpdated = DateTime.UtcNow; }

        static (Lobby, bool) Join(LobbyRec rec, string caller, PlayerRec player, string password)
        {
            if (rec == null) throw Err(LobbyExceptionReason.LobbyNotFound, "Lobby not found.");
            if (IsMember(rec, caller)) return (View(rec, caller), false);
            if (rec.IsLocked) throw Err(LobbyExceptionReason.LobbyLocked, "The lobby is locked.");
            if (rec.Password != null && rec.Password != password) throw Err(LobbyExceptionReason.IncorrectPassword, "Incorrect lobby password.");
            if (rec.Players.Count >= rec.MaxPlayers) throw Err(LobbyExceptionReason.LobbyFull, "The lobby is full.");
            rec.Players.Add(player);
            Touch(rec);
            return (View(rec, caller), true);
        }

        static PlayerRec NewPlayerRec(string caller, Player p)
        {
            if (p?.Id != null && p.Id != caller) throw Err(LobbyExceptionReason.ValidationError, "Player id does not match the signed-in player.");
            DateTime now = DateTime.UtcNow;
            var rec = new PlayerRec { Id = caller, ConnectionInfo = p?.ConnectionInfo, AllocationId = p?.AllocationId, Joined = now, LastUpdated = now };
            MergePlayerData(rec.Data, p?.Data);
            return rec;
        }

        static void MergeData(Dictionary<string, DataRec> target, Dictionary<string, DataObject> changes)
        {
            if (changes == null) return;
            foreach (var kv in changes)
            {
                if (kv.Value == null || kv.Value.Value == null) target.Remove(kv.Key);
                else target[kv.Key] = new DataRec { Value = kv.Value.Value, Visibility = (int)kv.Value.Visibility, Index = (int)kv.Value.Index };
            }
        }

        static void MergePlayerData(Dictionary<string, DataRec> target, Dictionary<string, PlayerDataObject> changes)
        {
            if (changes == null) return;
            foreach (var kv in changes)
            {
                if (kv.Value == null || kv.Value.Value == null) target.Remove(kv.Key);
                else target[kv.Key] = new DataRec { Value = kv.Value.Value, Visibility = (int)kv.Value.Visibility };
            }
        }

        // What `viewer` may see: non-members get public data only and no lobby code; private data only for its owner (host for lobby data).
        static Lobby View(LobbyRec rec, string viewer)
        {
            bool member = IsMember(rec, viewer);
            bool Visible(int visibility, string owner) => visibility == 1 || (visibility == 2 && member) || (visibility == 3 && owner == viewer);
            var data = rec.Data.Where(kv => Visible(kv.Value.Visibility, rec.HostId))
                .ToDictionary(kv => kv.Key, kv => new DataObject((DataObject.VisibilityOptions)kv.Value.Visibility, kv.Value.Value, (DataObject.IndexOptions)kv.Value.Index));
            var players = rec.Players.Select(p => new Player(p.Id, member ? p.ConnectionInfo : null,
                p.Data.Where(kv => Visible(kv.Value.Visibility, p.Id)).ToDictionary(kv => kv.Key, kv => new PlayerDataObject((PlayerDataObject.VisibilityOptions)kv.Value.Visibility, kv.Value.Value)),
                member ? p.AllocationId : null, p.Joined, p.LastUpdated)).ToList();
            return new Lobby(rec.Id, member ? rec.LobbyCode : null, null, rec.EnvironmentId, rec.Name, rec.MaxPlayers, rec.MaxPlayers - rec.Players.Count,
                rec.IsPrivate, rec.IsLocked, rec.Password != null, players, data, rec.HostId, rec.Created, rec.LastUpdated, rec.Version);
        }

        static bool Matches(LobbyRec l, List<QueryFilter> filters)
        {
            if (filters == null) return true;
            foreach (QueryFilter f in filters)
            {
                if (f == null) continue;
                if (!FilterMatches(l, f)) return false;
            }
            return true;
        }

        static bool FilterMatches(LobbyRec l, QueryFilter f)
        {
            object actual; bool numeric = false, date = false;
            switch (f.Field)
            {
                case QueryFilter.FieldOptions.Name: actual = l.Name; break;
                case QueryFilter.FieldOptions.MaxPlayers: actual = (double)l.MaxPlayers; numeric = true; break;
                case QueryFilter.FieldOptions.AvailableSlots: actual = (double)(l.MaxPlayers - l.Players.Count); numeric = true; break;
                case QueryFilter.FieldOptions.Created: actual = l.Created; date = true; break;
                case QueryFilter.FieldOptions.LastUpdated: actual = l.LastUpdated; date = true; break;
                default:
                {
                    string name = f.Field.ToString(); // S1..S5, N1..N5: indexed lobby data
                    numeric = name[0] == 'N';
                    var idx = (DataObject.IndexOptions)Enum.Parse(typeof(DataObject.IndexOptions), name);
                    DataRec rec = l.Data.Values.FirstOrDefault(x => x.Index == (int)idx);
                    if (rec == null) return false;
                    if (numeric)
                    {
                        if (!double.TryParse(rec.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double n)) return false;
                        actual = n;
                    }
                    else actual = rec.Value;
                    break;
                }
            }
            if (f.Op == QueryFilter.OpOptions.CONTAINS)
            {
                if (numeric || date) throw Err(LobbyExceptionReason.ValidationError, $"CONTAINS is not valid for field {f.Field}.");
                return ((string)actual ?? "").IndexOf(f.Value ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
            }
            int cmp;
            if (numeric)
            {
                if (!double.TryParse(f.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) throw Err(LobbyExceptionReason.ValidationError, $"Filter value '{f.Value}' is not a number.");
                cmp = ((double)actual).CompareTo(v);
            }
            else if (date)
            {
                if (!DateTime.TryParse(f.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime v))
                    throw Err(LobbyExceptionReason.ValidationError, $"Filter value '{f.Value}' is not a date.");
                cmp = ((DateTime)actual).CompareTo(v);
            }
            else cmp = string.CompareOrdinal((string)actual, f.Value);
            switch (f.Op)
            {
                case QueryFilter.OpOptions.EQ: return cmp == 0;
                case QueryFilter.OpOptions.NE: return cmp != 0;
                case QueryFilter.OpOptions.LT: return cmp < 0;
                case QueryFilter.OpOptions.LE: return cmp <= 0;
                case QueryFilter.OpOptions.GT: return cmp > 0;
                case QueryFilter.OpOptions.GE: return cmp >= 0;
                default: throw Err(LobbyExceptionReason.ValidationError, $"Unknown filter operator {f.Op}.");
            }
        }

        static IComparable OrderKey(LobbyRec l, QueryOrder.FieldOptions field)
        {
            switch (field)
            {
                case QueryOrder.FieldOptions.Name: return l.Name;
                case QueryOrder.FieldOptions.MaxPlayers: return l.MaxPlayers;
                case QueryOrder.FieldOptions.AvailableSlots: return l.MaxPlayers - l.Players.Count;
                case QueryOrder.FieldOptions.Created: return l.Created;
                case QueryOrder.FieldOptions.LastUpdated: return l.LastUpdated;
                case QueryOrder.FieldOptions.ID: return l.Id;
                default:
                {
                    string name = field.ToString();
                    var idx = (DataObject.IndexOptions)Enum.Parse(typeof(DataObject.IndexOptions), name);
                    string v = l.Data.Values.FirstOrDefault(x => x.Index == (int)idx)?.Value;
                    if (name[0] == 'N') return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double n) ? n : double.MinValue;
                    return v ?? "";
                }
            }
        }
    }
}
