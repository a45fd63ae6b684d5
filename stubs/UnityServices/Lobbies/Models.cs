// Stand-in for Unity Lobby (Unity Gaming Services) models and options; not the real service.
using System;
using System.Collections.Generic;
using Unity.Services.Lobbies.Models;

namespace Unity.Services.Lobbies.Models
{
    public class Lobby
    {
        public Lobby(string id = default, string lobbyCode = default, string upid = default, string environmentId = default,
            string name = default, int maxPlayers = default, int availableSlots = default, bool isPrivate = default,
            bool isLocked = default, bool hasPassword = default, List<Player> players = default,
            Dictionary<string, DataObject> data = default, string hostId = default, DateTime created = default,
            DateTime lastUpdated = default, int version = default)
        {
            Id = id; LobbyCode = lobbyCode; Upid = upid; EnvironmentId = environmentId; Name = name; MaxPlayers = maxPlayers;
            AvailableSlots = availableSlots; IsPrivate = isPrivate; IsLocked = isLocked; HasPassword = hasPassword;
            Players = players; Data = data; HostId = hostId; Created = created; LastUpdated = lastUpdated; Version = version;
        }
        public string Id { get; internal set; }
        public string LobbyCode { get; internal set; }
        public string Upid { get; internal set; }
        public string EnvironmentId { get; internal set; }
        public string Name { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public int AvailableSlots { get; internal set; }
        public bool IsPrivate { get; internal set; }
        public bool IsLocked { get; internal set; }
        public bool HasPassword { get; internal set; }
        public List<Player> Players { get; internal set; }
        public Dictionary<string, DataObject> Data { get; internal set; }
        public string HostId { get; internal set; }
        public DateTime Created { get; internal set; }
        public DateTime LastUpdated { get; internal set; }
        public int Version { get; internal set; }
    }

    public class Player
    {
        public Player(string id = default, string connectionInfo = default, Dictionary<string, PlayerDataObject> data = default,
            string allocationId = default, DateTime joined = default, DateTime lastUpdated = default)
        {
            Id = id; ConnectionInfo = connectionInfo; Data = data; AllocationId = allocationId; Joined = joined; LastUpdated = lastUpdated;
        }
        public string Id { get; set; }
        public string ConnectionInfo { get; set; }
        public Dictionary<string, PlayerDataObject> Data { get; set; }
        public string AllocationId { get; set; }
        public DateTime Joined { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    public class PlayerDataObject
    {
        public enum VisibilityOptions { Public = 1, Member = 2, Private = 3 }
        public PlayerDataObject(VisibilityOptions visibility, string value = default) { Visibility = visibility; Value = value; }
        public VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class DataObject
    {
        public enum VisibilityOptions { Public = 1, Member = 2, Private = 3 }
        public enum IndexOptions { S1 = 1, S2 = 2, S3 = 3, S4 = 4, S5 = 5, N1 = 6, N2 = 7, N3 = 8, N4 = 9, N5 = 10 }
        public DataObject(VisibilityOptions visibility, string value = default, IndexOptions index = default) { Visibility = visibility; Value = value; Index = index; }
        public VisibilityOptions Visibility { get; }
        public string Value { get; }
        public IndexOptions Index { get; }
    }

    public class QueryFilter
    {
        public enum FieldOptions { MaxPlayers = 1, AvailableSlots = 2, Name = 3, Created = 4, LastUpdated = 5, S1 = 6, S2 = 7, S3 = 8, S4 = 9, S5 = 10, N1 = 11, N2 = 12, N3 = 13, N4 = 14, N5 = 15 }
        public enum OpOptions { CONTAINS = 1, EQ = 2, NE = 3, LT = 4, LE = 5, GT = 6, GE = 7 }
        public QueryFilter(FieldOptions field, string value, OpOptions op) { Field = field; Value = value; Op = op; }
        public FieldOptions Field { get; }
        public string Value { get; }
        public OpOptions Op { get; }
    }

    public class QueryOrder
    {
        public enum FieldOptions { Name = 1, MaxPlayers = 2, AvailableSlots = 3, Created = 4, LastUpdated = 5, ID = 6, S1 = 7, S2 = 8, S3 = 9, S4 = 10, S5 = 11, N1 = 12, N2 = 13, N3 = 14, N4 = 15, N5 = 16 }
        public QueryOrder(bool asc = default, FieldOptions field = default) { Asc = asc; Field = field; }
        public bool Asc { get; }
        public FieldOptions Field { get; }
    }

    public class QueryResponse
    {
        public QueryResponse(List<Lobby> results = default, string continuationToken = default) { Results = results; ContinuationToken = continuationToken; }
        public List<Lobby> Results { get; }
        public string ContinuationToken { get; }
    }
}

namespace Unity.Services.Lobbies
{
    public class CreateLobbyOptions
    {
        public bool? IsPrivate { get; set; }
        public bool? IsLocked { get; set; }
        public Player Player { get; set; }
        public Dictionary<string, DataObject> Data { get; set; }
        public string Password { get; set; }
    }

    public class JoinLobbyByCodeOptions
    {
        public Player Player { get; set; }
        public string Password { get; set; }
    }

    public class JoinLobbyByIdOptions
    {
        public Player Player { get; set; }
        public string Password { get; set; }
    }

    public class QuickJoinLobbyOptions
    {
        public List<QueryFilter> Filter { get; set; }
        public Player Player { get; set; }
    }

    public class QueryLobbiesOptions
    {
        public int Count { get; set; } = 10;
        public int Skip { get; set; }
        public bool SampleResults { get; set; }
        public List<QueryFilter> Filters { get; set; }
        public List<QueryOrder> Order { get; set; }
        public string ContinuationToken { get; set; }
    }

    public class UpdateLobbyOptions
    {
        public string Name { get; set; }
        public int? MaxPlayers { get; set; }
        public bool? IsPrivate { get; set; }
        public bool? IsLocked { get; set; }
        public Dictionary<string, DataObject> Data { get; set; }
        public string HostId { get; set; }
        public string Password { get; set; }
    }

    public class UpdatePlayerOptions
    {
        public string ConnectionInfo { get; set; }
        public Dictionary<string, PlayerDataObject> Data { get; set; }
        public string AllocationId { get; set; }
    }

    public enum LobbyExceptionReason
    {
        UnknownErrorCode = 0,
        ValidationError = 16000,
        LobbyNotFound = 16001,
        PlayerNotFound = 16002,
        LobbyConflict = 16003,
        LobbyFull = 16004,
        LobbyLocked = 16005,
        NoOpenLobbies = 16006,
        LobbyAlreadyExists = 16007,
        IncorrectPassword = 16009,
        InvalidJoinCode = 16010,
        BadRequest = 16400,
        Unauthorized = 16401,
        Forbidden = 16403,
        EntityNotFound = 16404,
        Conflict = 16409,
        RateLimited = 16429,
        InternalServerError = 16500,
        ServiceUnavailable = 16503,
        AlreadySubscribedToLobby = 16601,
        AlreadyUnsubscribedFromLobby = 16602,
        SubscriptionToLobbyLostWhileBusy = 16603,
        LobbyEventServiceConnectionError = 16604,
        NetworkError = 16998,
        Unknown = 16999,
    }

    public class LobbyServiceException : Unity.Services.Core.RequestFailedException
    {
        public LobbyExceptionReason Reason { get; }
        public LobbyServiceException(Exception innerException) : this(LobbyExceptionReason.UnknownErrorCode, innerException?.Message ?? "Unknown error", innerException) { }
        public LobbyServiceException(long errorCode, string message) : this(Enum.IsDefined(typeof(LobbyExceptionReason), (int)errorCode) ? (LobbyExceptionReason)(int)errorCode : LobbyExceptionReason.UnknownErrorCode, message, null) { }
        public LobbyServiceException(LobbyExceptionReason reason, string message) : this(reason, message, null) { }
        public LobbyServiceException(LobbyExceptionReason reason, string message, Exception innerException) : base((int)reason, message, innerException) { Reason = reason; }
        public override string ToString() => $"{GetType().FullName}: {Reason} ({(int)Reason}): {Message}";
    }
}
