// Stand-in for Unity Lobby (Unity Gaming Services) models and options; not the real service.
using System;
using System.Collections.Generic;
using Unity.Services.Lobbies.Models;

namespace Unity.Services.Lobbies.Models
{
    public class Lobby
    {
        public Lobby(string id = default, string lobbyCode = default, string name = default, int maxPlayers = default,
            bool isPrivate = default, bool hasPassword = default, List<Player> players = default, Dictionary<string, DataObject> data = default, string hostId = default)
        {
            Id = id; LobbyCode = lobbyCode; Name = name; MaxPlayers = maxPlayers;
            IsPrivate = isPrivate; HasPassword = hasPassword; Players = players; Data = data; HostId = hostId;
        }
        public string Id { get; }
        public string LobbyCode { get; }
        public string Name { get; }
        public int MaxPlayers { get; }
        public bool IsPrivate { get; }
        public bool HasPassword { get; }
        public List<Player> Players { get; }
        public Dictionary<string, DataObject> Data { get; }
        public string HostId { get; }
    }

    public class Player
    {
        public Player(string id = default, Dictionary<string, PlayerDataObject> data = default) { Id = id; Data = data; }
        public string Id { get; set; }
        public Dictionary<string, PlayerDataObject> Data { get; set; }
    }

    public class PlayerDataObject
    {
        /// <summary>
        /// Only Member is defined here; the real Lobby enum also has Public and Private.
        /// </summary>
        public enum VisibilityOptions { Member = 2 }
        public PlayerDataObject(VisibilityOptions visibility, string value = default) { Visibility = visibility; Value = value; }
        public VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class DataObject
    {
        /// <summary>
        /// Only Public is defined here; the real Lobby enum also has Member and Private.
        /// </summary>
        public enum VisibilityOptions { Public = 1 }
        public DataObject(VisibilityOptions visibility, string value = default) { Visibility = visibility; Value = value; }
        public VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class QueryFilter
    {
        public enum FieldOptions { Name = 3 }
        public enum OpOptions { EQ = 2 }
        // Name EQ is the only filter, so only the value is kept.
        public QueryFilter(FieldOptions field, string value, OpOptions op) { Value = value; }
        public string Value { get; }
    }

    public class QueryOrder
    {
        public enum FieldOptions { Created = 4 }
        // Created is the only order field, so only the direction is kept.
        public QueryOrder(bool asc = default, FieldOptions field = default) { Asc = asc; }
        public bool Asc { get; }
    }

    public class QueryResponse
    {
        public QueryResponse(List<Lobby> results = default) { Results = results; }
        public List<Lobby> Results { get; }
    }
}

namespace Unity.Services.Lobbies
{
    public class CreateLobbyOptions
    {
        public bool? IsPrivate { get; set; }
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

    public class QueryLobbiesOptions
    {
        public int Count { get; set; } = 10;
        public List<QueryFilter> Filters { get; set; }
        public List<QueryOrder> Order { get; set; }
    }

    public class UpdateLobbyOptions
    {
        public Dictionary<string, DataObject> Data { get; set; }
    }

    public class UpdatePlayerOptions
    {
        public Dictionary<string, PlayerDataObject> Data { get; set; }
    }

    public enum LobbyExceptionReason
    {
        ValidationError = 16000,
        LobbyNotFound = 16001,
        PlayerNotFound = 16002,
        LobbyFull = 16004,
        NoOpenLobbies = 16006,
        IncorrectPassword = 16009,
        InvalidJoinCode = 16010,
        Unauthorized = 16401,
        Forbidden = 16403,
        ServiceUnavailable = 16503,
        AlreadySubscribedToLobby = 16601,
    }

    public class LobbyServiceException : Unity.Services.Core.RequestFailedException
    {
        public LobbyServiceException(LobbyExceptionReason reason, string message, Exception innerException = null) : base((int)reason, message, innerException) { }
        public LobbyExceptionReason Reason => (LobbyExceptionReason)ErrorCode;
    }
}
