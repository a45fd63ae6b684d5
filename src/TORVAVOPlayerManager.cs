/*
 * Keeps the local player's session data in one PlayerInfo object and replaces the whole object
 * whenever a field changes. Every setter builds a new PlayerInfo, copies the other fields from the
 * instance registered as SAIM.S.TORVAVOPlayer, overrides one field, and swaps the new object in.
 * The copied values come from this component only when it is that registered instance. An offline
 * exercise ID is kept apart from PlayerInfo.
 */
using System;
using UnityEngine;

public class TORVAVOPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Created in Awake, so GetPlayerInfo returns null if called earlier.
    /// </summary>
    PlayerInfo playerInfo;
    
    /// <summary>
    /// Stays 0 until SetOfflineExercise stores a task ID.
    /// </summary>
    int offlineTaskID;

    private void Awake()
    {
        playerInfo = new PlayerInfo();
    }
    /// <summary>
    /// Returns the live object, not a copy. Fields written on it change the player's state
    /// directly, and a reference a caller keeps goes stale once any setter replaces playerInfo.
    /// </summary>
    public PlayerInfo GetPlayerInfo()
    {
        return playerInfo;
    }
    

    public int GetOfflineExercise()
    {
        return offlineTaskID;
    }
    public void SetOfflineExercise(int taskID)
    {
        offlineTaskID = taskID;
    }
    public void SetPlayerVRMode(PlayerVRMode playerVRMode)
    {
        // Eight fields are carried over and one is set. netID and isConnected are not listed, so
        // after this or any other setter the new object holds 0 and false for them. Every
        // GetPlayerInfo call in the initializer reads the same old object, because playerInfo is
        // reassigned only after the initializer finishes.
        PlayerInfo newInfo = new PlayerInfo
        {   
            VRMode = playerVRMode,
            InteractorMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode,
            rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection,
            isReady = SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady,
            loggedUserName = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName,
            loggedUserAccessToken = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken,
            backendID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID,

        };

        playerInfo = newInfo;
    }
    public void SetPlayerInteractorMode(InteractorMode interactorMode)
    {
        // Uses the same copy-and-replace as SetPlayerVRMode, changing only InteractorMode; netID
        // and isConnected again fall back to their defaults.
        PlayerInfo newInfo = new PlayerInfo
        {
            VRMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode,
            InteractorMode =  interactorMode,
            rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection,
            isReady = SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady,
            loggedUserName = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName,
            loggedUserAccessToken = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken,
            backendID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID,

        };

        playerInfo = newInfo;
    }
    public void SetPlayerRol(PlayerRol rol)
    {
        // Changes only the role; every other copied field keeps the value from the registered
        // player's current info.
        PlayerInfo newInfo = new PlayerInfo
        {
            VRMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode,
            InteractorMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode,
            rol = rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection,
            isReady = SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady,
            loggedUserName = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName,
            loggedUserAccessToken = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken,
            backendID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID,

        };

        playerInfo = newInfo;
    }
    public void SetPlayerConnection(PlayerConnection connection)
    {
        // Changes only whether the player is host, client or offline, using the same
        // copy-and-replace.
        PlayerInfo newInfo = new PlayerInfo
        {
            VRMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode,
            InteractorMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode,
            rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = connection,
            
            isReady = SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady,
            loggedUserName = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName,
            loggedUserAccessToken = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken,
            backendID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID,
        };

        playerInfo = newInfo;
    }

    
    public void SetPlayerReadyValue(bool isReady)
    {
        // Sets the ready flag on a new PlayerInfo, so code holding the previous object still sees
        // the old value.
        PlayerInfo newInfo = new PlayerInfo
        {
            VRMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode,
            InteractorMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode,
            rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection,

            isReady = isReady,
            loggedUserName = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName,
            loggedUserAccessToken = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken,
            backendID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID,

        };

        playerInfo = newInfo;
    }
    public void SetLoggedUserName(string logedUser)
    {
        // Replaces the stored user name; the token and backend ID carry over unchanged.
        PlayerInfo newInfo = new PlayerInfo
        {
            VRMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode,
            InteractorMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode,
            rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection,
            isReady = SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady,

            loggedUserName = logedUser,
            loggedUserAccessToken = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken,
            backendID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID,

        };

        playerInfo = newInfo;
    }
    public void SetLoggedUserAccessToken(string logedUserAccess)
    {
        // Replaces the access token alone; the user name, role and connection carry over.
        PlayerInfo newInfo = new PlayerInfo
        {
            VRMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode,
            InteractorMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode,
            rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection,
            isReady = SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady,
            loggedUserName = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName,

            loggedUserAccessToken = logedUserAccess,
            backendID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID,

        };

        playerInfo = newInfo;
    }

    public void SetLoggedUserBackendID(UInt64 backendID)
    {

        // Stores the backend ID as an unsigned 64-bit value on a new PlayerInfo.
        PlayerInfo newInfo = new PlayerInfo
        {
            VRMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().VRMode,
            InteractorMode = SAIM.S.TORVAVOPlayer.GetPlayerInfo().InteractorMode,
            rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol,
            authID = SAIM.S.TORVAVOPlayer.GetPlayerInfo().authID,
            connection = SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection,
            isReady = SAIM.S.TORVAVOPlayer.GetPlayerInfo().isReady,
            loggedUserName = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserName,
            loggedUserAccessToken = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken,

            backendID = backendID,
        };

        playerInfo = newInfo;
    }

    

    /// <summary>
    /// String fields start as empty strings rather than null, so a fresh object can be read without
    /// null checks.
    /// </summary>
    public class PlayerInfo
    {
        public PlayerVRMode VRMode;
        public InteractorMode InteractorMode;
        public PlayerRol rol;
        public PlayerConnection connection;
        public string authID = "";
        public bool isReady;
        public string loggedUserName = "";
        public string loggedUserAccessToken = "";
        public UInt64 backendID;
        public UInt64 netID;
        public bool isConnected;   
    }

    public enum PlayerRol
    {
        Assistant, Nurse, Medic, Spectator
    }
    public enum PlayerConnection
    {
        Host, Client, Offline
    }
    public enum PlayerVRMode
    {
        VR, NoVR
    }
    public enum InteractorMode
    {
        Interactor, Spectator
    }
}
