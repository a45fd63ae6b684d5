/*
 * Keeps one Unity Lobby session for the local player: it creates, joins, updates, leaves or
 * deletes a lobby, and turns the lobby's shared data into scene changes and events. All of this
 * hangs on the joinedLobby field. Public entry points set the local connection mode and call
 * private async workers, which store the lobby the service returns there. Update then reads that
 * field every frame: it sends heartbeats while this player is host and polls the service every 1.5
 * seconds. A non-"0" value under the game-start key makes every member load the game scene, and a
 * return to "0" sends them back to the lobby scene. On quit, the player first leaves or deletes
 * the lobby and only then exits.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core.Environments;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using Unity.Services.Relay;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SAILobbyManager : MonoBehaviour
{
    /// <summary>
    /// The lobby last returned by the service, or null when not in one. Heartbeats, polling, quit
    /// handling and most lookups depend on it, and they stop as soon as it is cleared.
    /// </summary>
    private Lobby joinedLobby;

    /// <summary>
    /// Seconds left until the next heartbeat. CreateLobby resets it to lobbyHeartBeatTime, so the
    /// first ping goes out about 20 seconds after creation.
    /// </summary>
    private float lobbyHeartBeatTimeLeft;
    private float lobbyHeartBeatTime = 20f;

    /// <summary>
    /// Starts at 0, so the first poll runs on the first frame after joinedLobby is set. After that,
    /// polls are spaced lobbyUpdateTime (1.5 s) apart.
    /// </summary>
    private float lobbyUpdateTimeLeft;
    private float lobbyUpdateTime = 1.5f;

    private string lobbyName;
    private string lobbyCode;
    private string lobbyID;

    /// <summary>
    /// Public fields are serialized by Unity, so values set in the Inspector replace these
    /// defaults, including the data keys below.
    /// </summary>
    public int maxNewLobbyPlayers = 4;

    /// <summary>
    /// Keys for per-player lobby data. Every member must use identical strings, because other
    /// players' entries are read back through these same keys.
    /// </summary>
    public string playerVRModeKey = "VRMODE_KEY";
    public string playerRolKey = "ROL_KEY";
    public string playerInteractorKey = "INTERACTOR_KEY";
    public string playerConnectionKey = "CONNECTION_KEY";
    public string playerIsReadyKey = "IS_READY_KEY";
    public string loggedUserKey = "LOGGED_USER_KEY";

    /// <summary>
    /// Keys for lobby-wide data. The game-start key holds "0" while waiting and the relay code once
    /// the game has started.
    /// </summary>
    public string lobbyGameStartKey = "GAMESTART_KEY";
    public string usersListOnStartKey = "ONSTARTPLAYERS_KEY";
    public string lobbyExerciseIDKey = "EXERSCISE_KEY";
    public string lobbyBackendIDKey = "BACKEND_KEY";

    /// <summary>
    /// Tracks whether this client has already reacted to a started game, so each start or reset
    /// loads its scene only once.
    /// </summary>
    public bool gameStartedForLocalPlayer;

    public class LobbyEventArgs : EventArgs
    {
        public Lobby lobby;
    }

    public event EventHandler LeftLobbyEvent;
    public event EventHandler LobbyClosedEvent;

    public event EventHandler GameStartedEvent;
    public event EventHandler KickedFromLobbyEvent;

    public event EventHandler<LobbyEventArgs> JoinedLobbyEvent;
    public event EventHandler<LobbyEventArgs> JoinedLobbyUpdateEvent;
    public event EventHandler<LobbyEventArgs> PlayerIsMissingEvent;
    
    /// <summary>
    /// Lets Application_wantsToQuit hold back the quit until the player has left the lobby.
    /// </summary>
    private void Awake()
    {
        Application.wantsToQuit += Application_wantsToQuit;
    }

    /// <summary>
    /// Both triggers are async void and are called every frame. Each one resets its timer before
    /// awaiting, so no second request starts until that interval has run out again.
    /// </summary>
    void Update()
    {
        TriggerlobbyHeartBeat();
        TriggerPullLobbyUpdates();
    }

    /// <summary>
    /// Runs only while this player is host of a joined lobby. A failed ping is logged, and the next
    /// one is tried a full interval later.
    /// </summary>
    private async void TriggerlobbyHeartBeat()
    {
        if (PlayerIsHost() && joinedLobby != null)
        {
            lobbyHeartBeatTimeLeft -= Time.deltaTime;
            if (lobbyHeartBeatTimeLeft < 0)
            {
                lobbyHeartBeatTimeLeft = lobbyHeartBeatTime;

                try
                {
                    await LobbyService.Instance.SendHeartbeatPingAsync(joinedLobby.Id);
                    print("Lobby revivido");
                }
                catch (LobbyServiceException e)
                {
                    Debug.Log(e);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes joinedLobby from the service, then turns the game-start key into scene changes.
    /// For example, if the host writes relay code "ABC", the next poll sees a value that is not
    /// "0", loads the Game scene once and raises GameStartedEvent.
    /// </summary>
    private async void TriggerPullLobbyUpdates()
    {
        if (joinedLobby != null)
        {
            lobbyUpdateTimeLeft -= Time.deltaTime;
            if (lobbyUpdateTimeLeft < 0)
            {
                lobbyUpdateTimeLeft = lobbyUpdateTime;

                try
                {
                    // Replaces the cached lobby with the service's current copy, so player data
                    // and keys read later come from this snapshot.
                    joinedLobby = await LobbyService.Instance.GetLobbyAsync(joinedLobby.Id);

                    // A client that the service has now made host deletes the lobby, instead of
                    // carrying on as host.
                    bool hostHasMigrated = CheckIfHostHasMigrated();
                    if (hostHasMigrated)
                    {
                        CloseLobby();
                    }
                }
                catch (LobbyServiceException e) when (e.Reason == LobbyExceptionReason.LobbyNotFound && joinedLobby != null)
                {
                    // The lobby was deleted: closed as when the LobbyDeleted event arrives.
                    OnLobbyClosed();
                }
                catch (Exception e)
                {
                    print("Catch!: Lobby pull failed - " + e.Message);
                }

                // Raised after every poll, even when it failed or the lobby was just cleared, so
                // listeners can get a null lobby.
                JoinedLobbyUpdateEvent?.Invoke(this, new LobbyEventArgs { lobby = joinedLobby });

                // A kick, a deletion or a host-migration close can empty joinedLobby while this
                // poll is still running.
                if (joinedLobby == null)
                    return;

                // Any value other than "0" counts as started; it is the relay code written by
                // StartGame.
                if (joinedLobby.Data[lobbyGameStartKey].Value != ("0"))
                {
                    if (!gameStartedForLocalPlayer)
                    {
                        SAIM.S.TORVAVOScene.LoadScene(TORVAVOSceneManager.AppScene.Game);
                        gameStartedForLocalPlayer = true;
                        GameStartedEvent?.Invoke(this, EventArgs.Empty);
                    }
                }
                else if (gameStartedForLocalPlayer)
                {
                    // The host has reset the key to "0" during a game, so everyone goes back to
                    // the lobby scene.
                    SAIM.S.TORVAVOScene.LoadScene(TORVAVOSceneManager.AppScene.Lobby);
                    gameStartedForLocalPlayer = false;

                    // Only non-hosts clear their ready flag; the host keeps its ready state.
                    if (PlayerIsHost())
                        return;

                    // The value written is "False"; the success handler parses it back and copies
                    // it into the local player info.
                    UpdateThisPlayerLobbyData(false, SAIM.S.TORVAVOLobby.playerIsReadyKey, false.ToString(), OnChangePlayerReadyValueSuccess, OnChangePlayerReadyValueError);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the local player info in line with the value just written to the lobby. bool.Parse
    /// accepts the "True"/"False" strings that bool.ToString produces.
    /// </summary>
    private void OnChangePlayerReadyValueSuccess(string newValue)
    {
        print("Player ready value reset");
        SAIM.S.TORVAVOPlayer.SetPlayerReadyValue(bool.Parse(newValue));
    }

    private void OnChangePlayerReadyValueError(LobbyServiceException e)
    {
        Debug.Log(e);
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, TORVAVOLocalizationManager.MessageLocalization.LobbyConnectionFailed, null);
    }

    /// <summary>
    /// Returns true only when this player joined as Client but the lobby's HostId is now this
    /// player's ID. A player who joined as Host never counts as migrated.
    /// </summary>
    private bool CheckIfHostHasMigrated()
    {
        bool hostMigrated = false;

        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection == TORVAVOPlayerManager.PlayerConnection.Client)
        {
            if (AuthenticationService.Instance.PlayerId == joinedLobby.HostId)
            {
                hostMigrated = true;
            }
        }

        return hostMigrated;
    }

    /// <summary>
    /// Offline play always counts as host. Online, the player is host only while a lobby is joined
    /// and its HostId equals this player's authentication ID.
    /// </summary>
    public bool PlayerIsHost()
    {
        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection == TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            return true;
        }
        else
        {
            if (joinedLobby == null)
                return false;

            bool isHost = false;
            if (joinedLobby.HostId == AuthenticationService.Instance.PlayerId)
                isHost = true;

            return isHost;
        }
    }

    /// <summary>
    /// The creator joins its own lobby as host and as ready.
    /// </summary>
    private async void CreateLobby(bool isPrivate, Action onSuccess, Action<LobbyServiceException> onError)
    {
        try {
            // The local ready flag is set to false before the raw player data is built from it.
            // The lobby entry is then forced to "True" below, while the local value stays false.
            SAIM.S.TORVAVOPlayer.SetPlayerReadyValue(false);

            // The password is "SAIVer-" plus Application.version, and both join paths send the
            // same string, so only builds with an equal version produce a matching password. The
            // game-start key starts at "0", meaning not started.
            CreateLobbyOptions options = new CreateLobbyOptions
            {
                IsPrivate = isPrivate,
                Player = GetCertainPlayerLobbyRawData(AuthenticationService.Instance.PlayerId),

                Password = "SAIVer-"+Application.version,

                Data = new Dictionary<string, DataObject>
                {
                    { lobbyGameStartKey, new DataObject(DataObject.VisibilityOptions.Public, "0") },
                    { lobbyExerciseIDKey, new DataObject(DataObject.VisibilityOptions.Public, SAIM.S.TORVAVOPlayer.GetOfflineExercise().ToString()) },
                }
            };

            // Overwrites the ready entry that GetCertainPlayerLobbyRawData filled from the local
            // flag.
            options.Player.Data[playerIsReadyKey] = new PlayerDataObject(
                visibility: PlayerDataObject.VisibilityOptions.Member,
                value: true.ToString()
                );

            // If creation throws, the outer catch reports it through onError, and joinedLobby
            // keeps its previous value.
            Lobby lobby = await LobbyService.Instance.CreateLobbyAsync(lobbyName, maxNewLobbyPlayers, options);

            var callbacks = new LobbyEventCallbacks();
            callbacks.KickedFromLobby += OnKickedFromLobby;
            callbacks.LobbyDeleted += OnLobbyClosed;

            // The heartbeat countdown starts now, so the first ping is sent one interval after
            // creation.
            lobbyHeartBeatTimeLeft = lobbyHeartBeatTime;
            try
            {
                // A failed subscription is only logged: the lobby is still kept, and polling will
                // still notice a deletion through LobbyNotFound.
                await Lobbies.Instance.SubscribeToLobbyEventsAsync(lobby.Id, callbacks);
            }
            catch (LobbyServiceException ex)
            {
                Debug.Log(ex);
            }

            // Assigned only after subscribing, so Update starts heartbeats and polling only once
            // setup has finished.
            joinedLobby = lobby;

            print($"Lobby created: {lobby.Name} / Max players: {lobby.MaxPlayers} / ID: {lobby.Id} / Code: {lobby.LobbyCode}");

            gameStartedForLocalPlayer = false;

            JoinedLobbyEvent?.Invoke(this, new LobbyEventArgs { lobby = lobby });

            onSuccess?.Invoke();
        }
        catch (LobbyServiceException ex)
        {
            Debug.Log(ex);
            onError?.Invoke(ex);
        }
    }

    /// <summary>
    /// Clearing joinedLobby stops polling and heartbeats. Unlike LeaveLobbyAsClient, it does not
    /// shut down Netcode here.
    /// </summary>
    private void OnKickedFromLobby()
    {
        joinedLobby = null;
        print("KICKED FROM LOBBY");
        KickedFromLobbyEvent?.Invoke(this, EventArgs.Empty);
    }

    private void OnLobbyClosed()
    {
        // As after a kick, clearing the lobby stops both timers.
        joinedLobby = null;
        print("LOBBY CLOSED");
        LobbyClosedEvent?.Invoke(this, new EventArgs());
    }

    public void SearchForLobbies(string filter, Action<List<Lobby>> onSucces, Action<LobbyServiceException> onError) {
        ListLobbies(filter, onSucces, onError);
    }

    /// <summary>
    /// Returns at most 10 lobbies, newest first; QueryOrder with asc false sorts by creation time
    /// descending. A non-blank filter must match the lobby name exactly.
    /// </summary>
    private async void ListLobbies(string filter, Action<List<Lobby>> onSucces, Action<LobbyServiceException> onError)
    {
        try
        {
            QueryLobbiesOptions queryLobbiesOptions = new QueryLobbiesOptions
            {
                Count = 10,
                Order = new List<QueryOrder>
                {
                    new QueryOrder(false, QueryOrder.FieldOptions.Created)
                }
            };

            // A null, empty or whitespace filter queries without a name filter.
            if (!string.IsNullOrWhiteSpace(filter))
            {
                queryLobbiesOptions.Filters = new List<QueryFilter>
                {
                    new QueryFilter(QueryFilter.FieldOptions.Name, filter, QueryFilter.OpOptions.EQ)
                };
            }

            QueryResponse queryResponse = await Lobbies.Instance.QueryLobbiesAsync(queryLobbiesOptions);
            print($"Total lobbies found: {queryResponse.Results.Count}");
            foreach (Lobby lobby in queryResponse.Results)
            {
                print($"Lobby name: {lobby.Name} / Max players: {lobby.MaxPlayers}");
            }

            // The results are copied into a new list before they are handed to the caller.
            List<Lobby> lobbies = new List<Lobby>(queryResponse.Results);
            onSucces?.Invoke(lobbies);
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
            onError?.Invoke(e);
        }
    }

    /// <summary>
    /// Joins using the code stored by the public JoinLobbyByCode overload. It sends the same
    /// version-based password as CreateLobby and the player's current data, with the ready flag
    /// reset to false.
    /// </summary>
    private async void JoinLobbyByCode(Action onSuccess, Action<LobbyServiceException> onError)
    {
        try {
            SAIM.S.TORVAVOPlayer.SetPlayerReadyValue(false);

            JoinLobbyByCodeOptions options = new JoinLobbyByCodeOptions
            {
                Player = GetCertainPlayerLobbyRawData(AuthenticationService.Instance.PlayerId),

                Password = "SAIVer-" + Application.version,
            };

            // If the code is wrong, the lobby is full or the password differs, the exception
            // reaches onError and the other fields stay as they were.
            Lobby lobby = await Lobbies.Instance.JoinLobbyByCodeAsync(lobbyCode, options);

            var callbacks = new LobbyEventCallbacks();
            callbacks.KickedFromLobby += OnKickedFromLobby;
            callbacks.LobbyDeleted += OnLobbyClosed;
            try
            {
                await Lobbies.Instance.SubscribeToLobbyEventsAsync(lobby.Id, callbacks);
            }
            catch (LobbyServiceException ex)
            {
                Debug.Log(ex);
            }

            joinedLobby = lobby;

            print("Joined to lobby with code " + lobbyCode);
            gameStartedForLocalPlayer = false;
            JoinedLobbyEvent?.Invoke(this, new LobbyEventArgs { lobby = lobby });

            onSuccess?.Invoke();
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
            onError?.Invoke(e);
        }
    }

    /// <summary>
    /// Same steps as the join by code, but uses the ID stored by the public overload.
    /// </summary>
    private async void JoinLobbyByID(Action onSuccess, Action<LobbyServiceException> onError)
    {
        try {
            SAIM.S.TORVAVOPlayer.SetPlayerReadyValue(false);

            JoinLobbyByIdOptions options = new JoinLobbyByIdOptions
            {
                Player = GetCertainPlayerLobbyRawData(AuthenticationService.Instance.PlayerId),

                Password = "SAIVer-" + Application.version,
            };

            Lobby lobby = await Lobbies.Instance.JoinLobbyByIdAsync(lobbyID, options);

            var callbacks = new LobbyEventCallbacks();
            callbacks.KickedFromLobby += OnKickedFromLobby;
            callbacks.LobbyDeleted += OnLobbyClosed;
            try
            {
                await Lobbies.Instance.SubscribeToLobbyEventsAsync(lobby.Id, callbacks);
            }
            catch (LobbyServiceException ex)
            {
                Debug.Log(ex);
            }

            joinedLobby = lobby;

            print("Joined to lobby with ID " + lobbyID);
            gameStartedForLocalPlayer = false;
            // Here onSuccess runs before JoinedLobbyEvent, the reverse of the other join paths.
            onSuccess?.Invoke();
            JoinedLobbyEvent?.Invoke(this, new LobbyEventArgs { lobby = lobby });
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
            onError?.Invoke(e);
        }
    }

    public Lobby GetJoinedLobby() {
        return joinedLobby;
    }

    public void SetThisLobbyExercise(string ID, Action onSuccess, Action<LobbyServiceException> onError) {
        SetThisLobbyExerciseAsync(ID, onSuccess, onError);
    }

    /// <summary>
    /// Writes the exercise ID as public lobby data. Like other lobby-wide updates, this only works
    /// for the host.
    /// </summary>
    private async void SetThisLobbyExerciseAsync(string exerciseID, Action onSuccess, Action<LobbyServiceException> onError) {
        try
        {
            Lobby lobby = await Lobbies.Instance.UpdateLobbyAsync(joinedLobby.Id, new UpdateLobbyOptions
            {
                Data = new Dictionary<string, DataObject> {
                    {
                        lobbyExerciseIDKey, new DataObject(DataObject.VisibilityOptions.Public, exerciseID)
                    },
                }
            });

            // Keeps the updated copy, so later reads see the new exercise ID without waiting for a
            // poll.
            joinedLobby = lobby;
            onSuccess?.Invoke();
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
            onError?.Invoke(e);
        }
    }

    public void UpdateThisPlayerLobbyData(bool isNewDataObject, string dataKey, string dataObjectValue, Action<string> onSuccess, Action<LobbyServiceException> onError)
    {
        UpdateCertainPlayerData(AuthenticationService.Instance.PlayerId, isNewDataObject, dataKey, dataObjectValue, onSuccess, onError);
    }

    /// <summary>
    /// Sets one Member-visible entry on the given player's lobby data and keeps the returned lobby.
    /// When isNewDataObject is true, the method returns without a request and without calling
    /// either callback.
    /// </summary>
    public async void UpdateCertainPlayerData(string userAuthId, bool isNewDataObject, string dataKey, string dataObjectValue, Action<string> onSuccess, Action<LobbyServiceException> onError)
    {
        if(!isNewDataObject)
        {
            try
            {
                Lobby lobby = await LobbyService.Instance.UpdatePlayerAsync(joinedLobby.Id, userAuthId, new UpdatePlayerOptions
                {
                    Data = new Dictionary<string, PlayerDataObject>
                    {
                         {
                            dataKey, new PlayerDataObject(
                                visibility: PlayerDataObject.VisibilityOptions.Member,
                                value: dataObjectValue)
                         },
                    }
                });

                joinedLobby = lobby;
                // The success callback gets the value that was sent, not one read back from the
                // lobby.
                onSuccess?.Invoke(dataObjectValue);
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
                onError?.Invoke(e);
            }
        }
    }

    public void CloseLobby()
    {
        DeleteLobby();
    }

    public void LeaveLobby()
    {
        LeaveLobbyAsClient();
    }

    /// <summary>
    /// Removes the local player from the lobby on the service first. Local state is cleared only
    /// after that succeeds, so on failure joinedLobby stays set and polling keeps going.
    /// </summary>
    private async Task LeaveLobbyAsClient()
    {
        try
        {
            await LobbyService.Instance.RemovePlayerAsync(joinedLobby.Id, AuthenticationService.Instance.PlayerId);

            // Netcode is shut down only when a game has started and the local client owns
            // networked objects.
            if (gameStartedForLocalPlayer && Unity.Netcode.NetworkManager.Singleton.LocalClient.OwnedObjects.Count > 0)
            {
                Unity.Netcode.NetworkManager.Singleton.Shutdown();
            }

            // Clearing the lobby stops heartbeats and polling before LeftLobbyEvent is raised.
            joinedLobby = null;

            LeftLobbyEvent?.Invoke(this, new EventArgs());
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public async void KickPlayerFromLobby(string playerId)
    {
        try
        {
            await LobbyService.Instance.RemovePlayerAsync(joinedLobby.Id, playerId);
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Deletes the lobby on the service, clears it locally, then shuts down Netcode if a
    /// NetworkManager exists. On a service error the cached lobby is kept.
    /// </summary>
    private async Task DeleteLobby()
    {
        try
        {
            await LobbyService.Instance.DeleteLobbyAsync(joinedLobby.Id);
            // Cleared before the shutdown, so the next Update no longer polls a lobby that is
            // gone.
            joinedLobby = null;
            if (Unity.Netcode.NetworkManager.Singleton != null) {
                Unity.Netcode.NetworkManager.Singleton.Shutdown();
            }
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// For the local ID, builds fresh data from the local player info, with enums stored as their
    /// integer strings. For any other ID, returns that player's entry from the cached lobby, or
    /// null if no player matches.
    /// </summary>
    public Player GetCertainPlayerLobbyRawData(string ID) {
        Player response = null;

        if (ID == AuthenticationService.Instance.PlayerId){
            response = new Player {
                Data = new Dictionary<string, PlayerDataObject> {
                    {
                        playerVRModeKey, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, ((int) SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode).ToString())
                    },
                    {
                        lobbyBackendIDKey, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, ((int) SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID).ToString())
                    },
                    {
                        playerRolKey, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, ((int) SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol).ToString())
                    },
                    {
                        playerInteractorKey, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, ((int) SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode).ToString())
                    },
                    {
                        playerConnectionKey, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, ((int) SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection).ToString())
                    },
                    {
                        playerIsReadyKey, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady.ToString())
                    },
                    {
                        loggedUserKey, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName)
                    },
                },
            };
        }
        else {
            // If there are duplicate IDs, the last matching player is the one returned.
            foreach (Player player in joinedLobby.Players) {
                if (player.Id == ID) {
                    response = player;
                }
            }
        }

        return response;
    }

    /// <summary>
    /// Builds one PlayerInfo per lobby player, in lobby order. It needs a joined lobby.
    /// </summary>
    public List<TORVAVOPlayerManager.PlayerInfo> GetAllLobbyPlayersInfo() {
        List<TORVAVOPlayerManager.PlayerInfo> response = new List<TORVAVOPlayerManager.PlayerInfo>();

        foreach (Player player in joinedLobby.Players)
        {
            // The local player's info comes from the local player manager, not from the cached
            // lobby data.
            response.Add(GetPlayerLobbyInfo(player.Id));
        }

        return response;
    }

    /// <summary>
    ///Get the different players roles on the current session exercise.
    /// </summary>
    public List<TORVAVOPlayerManager.PlayerRol> GetCurrentPlayerRoles() {
        // Keeps each role once, in the order first seen: roles 2, 1, 2 give [2, 1]. Offline, the
        // list holds only the local role.
        List<TORVAVOPlayerManager.PlayerRol> response = new List<TORVAVOPlayerManager.PlayerRol>();

        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection != TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            foreach (TORVAVOPlayerManager.PlayerInfo player in GetAllLobbyPlayersInfo())
            {
                if (!response.Contains(player.rol))
                {
                    response.Add(player.rol);
                }
            }
        }
        else { 
            response.Add(SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol);
        }

        return response;
    }

    /// <summary>
    /// Parses a remote player's lobby strings back into typed values. It expects every key to be
    /// present and well formed: a missing key or unparsable value throws. It returns null when the
    /// ID is not in the lobby.
    /// </summary>
    public TORVAVOPlayerManager.PlayerInfo GetPlayerLobbyInfo(string ID) {
        if (ID == AuthenticationService.Instance.PlayerId)
        {
            return SAIM.S.TORVAVOPlayer.GetPlayerInfo();
        }
        else
        {
            foreach (Player player in joinedLobby.Players)
            {
                if (player.Id == ID)
                {
                    // The keys are read from SAIM.S.TORVAVOLobby rather than from this instance's
                    // fields, so the two need to hold the same strings.
                    return new TORVAVOPlayerManager.PlayerInfo
                    {
                        VRMode = (TORVAVOPlayerManager.PlayerVRMode)int.Parse(player.Data[SAIM.S.TORVAVOLobby.playerVRModeKey].Value),
                        rol = (TORVAVOPlayerManager.PlayerRol)int.Parse(player.Data[SAIM.S.TORVAVOLobby.playerRolKey].Value),
                        InteractorMode = (TORVAVOPlayerManager.InteractorMode)int.Parse(player.Data[SAIM.S.TORVAVOLobby.playerInteractorKey].Value),
                        connection = (TORVAVOPlayerManager.PlayerConnection)int.Parse(player.Data[SAIM.S.TORVAVOLobby.playerConnectionKey].Value),
                        isReady = bool.Parse(player.Data[SAIM.S.TORVAVOLobby.playerIsReadyKey].Value),
                        loggedUserName = player.Data[SAIM.S.TORVAVOLobby.loggedUserKey].Value,
                        authID = player.Id,
                        backendID = ulong.Parse(player.Data[SAIM.S.TORVAVOLobby.lobbyBackendIDKey].Value),
                    };
                }
            }
        }

        return null;
    }

    private void PrintPlayersData(Lobby lobby)
    {
        print("Lobby exercise: " + lobby.Data[lobbyExerciseIDKey].Value);
        print("Players in this lobby:");
        foreach (Player player in lobby.Players)
        {
            print("Player Name: " + player.Data[loggedUserKey].Value + " / Player ID: " + player.Id);
        }
    }

    /// <summary>
    /// The connection is set to Host before creation, because building the player data reads the
    /// connection from the local player info.
    /// </summary>
    public void StarHostingLobby(string lobbyName, bool isPrivate, Action onSuccess, Action<LobbyServiceException> onError)
    {
        SAIM.S.TORVAVOPlayer.SetPlayerConnection(TORVAVOPlayerManager.PlayerConnection.Host);

        this.lobbyName = lobbyName;
        CreateLobby(isPrivate, onSuccess, onError);
    }

    /// <summary>
    /// onSuccess is invoked directly, so a null callback throws.
    /// </summary>
    public void StarOffline(Action onSuccess) {
        SAIM.S.TORVAVOPlayer.SetPlayerConnection(TORVAVOPlayerManager.PlayerConnection.Offline);
        onSuccess();
    }

    /// <summary>
    /// Sets the connection to Client and stores the code, then calls the private overload that
    /// takes only callbacks.
    /// </summary>
    public void JoinLobbyByCode(string lobbyCode, Action onSuccess, Action<LobbyServiceException> onError)
    {
        SAIM.S.TORVAVOPlayer.SetPlayerConnection(TORVAVOPlayerManager.PlayerConnection.Client);

        this.lobbyCode = lobbyCode;
        JoinLobbyByCode(onSuccess, onError);
    }

    public void JoinLobbyByID(string lobbyID, Action onSuccess, Action<LobbyServiceException> onError)
    {
        SAIM.S.TORVAVOPlayer.SetPlayerConnection(TORVAVOPlayerManager.PlayerConnection.Client);

        this.lobbyID = lobbyID;
        JoinLobbyByID(onSuccess, onError);
    }

    /// <summary>
    /// A non-host returns without calling either callback. The host first creates a relay, then
    /// publishes its code under the game-start key, and every member's next poll turns that into a
    /// Game scene load.
    /// </summary>
    public async void StartGame(Action onSuccess, Action<string> onError)
    {
        string relayCode = "";

        if (!PlayerIsHost())
            return;

        try
        {
            print("Start game");
            // A relay failure stops here, before the lobby is changed, so members never see a
            // start.
            relayCode = await SAIM.S.TORVAVORelay.CreateRelay();
        }
        catch (RelayServiceException e)
        {
            Debug.Log(e);
            onError?.Invoke(e.Message);
            return;
        }

        // Also stores the names of the players in the lobby at start time, taken from the cached
        // lobby.
        UpdateLobbyOptions lobbyOptions = SetOnStartGameUpdateLobbyOptions(relayCode);

        try
        {
            // Keeping the returned lobby means the host's own poll sees the started value too.
            joinedLobby = await Lobbies.Instance.UpdateLobbyAsync(joinedLobby.Id, lobbyOptions);
            onSuccess?.Invoke();
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e.Message);
            onError?.Invoke(e.Message);
        }
    }

    /// <summary>
    /// Writes "0" back to the game-start key. Each member's next poll then moves it back to the
    /// lobby scene, and non-hosts also clear their ready flags.
    /// </summary>
    public async void ResetLobyGameStartedKey(Action onSuccess, Action<string> onError)
    {
        if (!PlayerIsHost())
            return;

        print("Start game");

        UpdateLobbyOptions lobbyOptions = UpdateLobbyOptionsOnReset("0");

        try
        {
            await Lobbies.Instance.UpdateLobbyAsync(joinedLobby.Id, lobbyOptions);
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e.Message);
            onError?.Invoke(e.Message);
        }
    }

    /// <summary>
    /// Joins the logged-user names with "/", with no trailing slash: users u1, u2, u3 become
    /// "u1/u2/u3", and a single user gives "u1".
    /// </summary>
    UpdateLobbyOptions SetOnStartGameUpdateLobbyOptions(string relayCode)
    {
        string usersNamesRawText = "";

        for(int i = 0; i < joinedLobby.Players.Count; i++)
        {
            usersNamesRawText += joinedLobby.Players[i].Data[loggedUserKey].Value;

            if(i < joinedLobby.Players.Count - 1)
            {
                usersNamesRawText += "/";
            }
        }

        UpdateLobbyOptions lobbyOptions = new UpdateLobbyOptions();
        lobbyOptions.Data = new Dictionary<string, DataObject>() {
                        {
                            lobbyGameStartKey, new DataObject(
                                visibility: DataObject.VisibilityOptions.Public,
                                value: relayCode)
                        },
                        {
                            usersListOnStartKey, new DataObject(
                                visibility: DataObject.VisibilityOptions.Public,
                                value: usersNamesRawText)
                        },
                    };

        return lobbyOptions;
    }

    /// <summary>
    /// Builds an update that changes only the game-start key and leaves the other lobby data
    /// unchanged.
    /// </summary>
    UpdateLobbyOptions UpdateLobbyOptionsOnReset(string relayCode)
    {
        UpdateLobbyOptions lobbyOptions = new UpdateLobbyOptions();
        lobbyOptions.Data = new Dictionary<string, DataObject>() {
                        {
                            lobbyGameStartKey, new DataObject(
                                visibility: DataObject.VisibilityOptions.Public,
                                value: relayCode)
                        },
                    };

        return lobbyOptions;
    }

    /// <summary>
    /// Returning false cancels this quit. While a lobby is joined, the coroutine leaves it and then
    /// calls Application.Quit again, which passes this time because joinedLobby is then null.
    /// </summary>
    private bool Application_wantsToQuit()
    {
        var safeToQuit = joinedLobby == null;

        if (!safeToQuit)
        {
            // The ID values are captured now, so the coroutine uses them even if joinedLobby
            // changes during the wait.
            StartCoroutine(LeaveBeforeQuit(joinedLobby.Id, AuthenticationService.Instance.PlayerId));
        }

        return safeToQuit;
    }

    /// <summary>
    /// Runs as a coroutine, checking each frame until the removal task finishes.
    /// </summary>
    private IEnumerator<WaitUntil> LeaveBeforeQuit(string lobbyId, string playerId)
    {
        Task task = RemovePlayerAsync(lobbyId, playerId);

        // If the removal task never completed, the application would never quit.
        yield return new WaitUntil(() => task.IsCompleted);

        // Quits whether or not the service took the removal, so the quit is not held back again.
        joinedLobby = null;
        Application.Quit();
    }

    /// <summary>
    /// Deletes the lobby when this player is host, otherwise leaves it. Offline, the task completes
    /// at once and nothing is sent.
    /// </summary>
    private async Task RemovePlayerAsync(string lobbyId, string playerId)
    {
        //Necesitamos saber si hay un lobby activo. Cuando estamos offline no lo hay
        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection != TORVAVOPlayerManager.PlayerConnection.Offline)
            try
            {
                // The inner methods log their own LobbyServiceExceptions; any other exception is
                // caught and logged here, so the quit still goes ahead.
                if (PlayerIsHost())
                {
                    await DeleteLobby();
                }
                else
                {
                    await LeaveLobbyAsClient();
                }
            }
            catch
            {
                Debug.Log("Failed to remove player");
            }
    }
}
