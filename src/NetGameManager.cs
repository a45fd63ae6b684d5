/*
 * Sets up a networked game session for the current scene and keeps a host-side table of approved
 * players. SetUp registers the Netcode approval, connect and disconnect callbacks and the lobby
 * leave and kick handlers. It sends the authentication player id as connection payload, switches
 * the VR rig and UI input module, and after half a second starts as host or client. On the host,
 * ApprovalCheck looks the id up in the lobby, rejects unknown players and stores their info in
 * netPlayers with the client's network id. OnClientConnected reads that entry to choose the VR or
 * non-VR prefab. OnDestroy unsubscribes and shuts the network down.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using UnityEngine;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Unity.Services.Authentication;
using Unity.Networking.Transport.Relay;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using HurricaneVR.Framework.Core.UI;

public class NetGameManager : MonoBehaviour
{
    /// <summary>
    /// Static instance set in Awake; other components, such as the role-based material controller,
    /// read netPlayers through it.
    /// </summary>
    public static NetGameManager S;

    public GameObject PlayerPrefabVR;
    public GameObject PlayerPrefabNoVR;

    public GameObject VRRig;

    /// <summary>
    /// Keyed by backend id; each entry carries the Netcode client id in netID, written by
    /// ApprovalCheck before OnClientConnected looks the player up by it.
    /// </summary>
    public Dictionary<ulong, TORVAVOPlayerManager.PlayerInfo> netPlayers = new Dictionary<ulong, TORVAVOPlayerManager.PlayerInfo>();

    private void Awake()
    {
        S = this;
    }

    private void Start()
    {
        SetUp();
    }

    private void SetUp()
    {
        //Add callbacks
        NetworkManager.Singleton.ConnectionApprovalCallback = ApprovalCheck;
        NetworkManager.Singleton.OnClientConnectedCallback += OnClientConnected;
        NetworkManager.Singleton.OnClientDisconnectCallback += OnClientDisconnect;
        SAIM.S.TORVAVOLobby.LeftLobbyEvent += LobbyLeft;
        SAIM.S.TORVAVOLobby.KickedFromLobbyEvent += KickedFromLobby;

        TORVAVOPlayerManager.PlayerInfo info = SAIM.S.TORVAVOPlayer.GetPlayerInfo();

        //Share player info
        NetworkManager.Singleton.NetworkConfig.ConnectionData = Encoding.ASCII.GetBytes(AuthenticationService.Instance.PlayerId);

        // The local player's VR mode decides both the rig and which UI input module is enabled.
        bool modoVR = info.VRMode == TORVAVOPlayerManager.PlayerVRMode.VR;

        VRRig.SetActive(modoVR);

        SetEventSystem(modoVR);

        // The lobby host starts the Netcode host; everyone else joins as a client, each after a
        // 0.5 second Invoke delay.
        if (SAIM.S.TORVAVOLobby.PlayerIsHost())
        {
            Invoke(nameof(StartServer), .5f);
        }
        else
        {
            Invoke(nameof(StartClient), .5f);
        }
    }

    private void StartServer()
    {
        // Offline sessions bind the transport to the local loopback address on port 7000; online
        // ones use the relay data already held by the relay manager.
        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection == TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            NetworkManager.Singleton.GetComponent<UnityTransport>().SetConnectionData("127.0.0.1", 7000);
        }
        else
        {
            NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(SAIM.S.TORVAVORelay.GetRelayServerData());
        }

        NetworkManager.Singleton.StartHost();
    }

    private async void StartClient()
    {
        // The relay join code is read from the joined lobby's data under lobbyGameStartKey, and it
        // is awaited before the transport is configured and the client started.
        RelayServerData relayServerData = await SAIM.S.TORVAVORelay.JoinRelay(SAIM.S.TORVAVOLobby.GetJoinedLobby().Data[SAIM.S.TORVAVOLobby.lobbyGameStartKey].Value);
        NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(relayServerData);
        NetworkManager.Singleton.StartClient();
        
    }

    private void SetEventSystem(bool modoVR)
    {
        // Both input modules must sit on the first EventSystem found; without one the method logs
        // and leaves both modules as they were.
        EventSystem eventSystem = FindFirstObjectByType<EventSystem>();

        if (eventSystem == null)
        {
            Debug.LogError("No EventSystem found in scene!!");
            return;
        }

        // Exactly one module ends up enabled: the standard UI module for non-VR, the HVR module
        // for VR.
        eventSystem.GetComponent<InputSystemUIInputModule>().enabled = !modoVR;
        eventSystem.GetComponent<HVRInputModule>().enabled = modoVR;
    }



    private void OnClientConnected(ulong clientID)
    {
        // Only the server spawns player objects; on clients this callback does nothing.
        if (!NetworkManager.Singleton.IsServer) return;

        // Finds the connecting client's info by network id, so ApprovalCheck must already have
        // stored it in netPlayers.
        if (netPlayers.Values.ToList().Find(x => x.netID == clientID).VRMode == TORVAVOPlayerManager.PlayerVRMode.VR)
        {
            GameObject PlayerInstance = Instantiate(PlayerPrefabVR);
            // SpawnAsPlayerObject makes the spawned object the player object owned by clientID;
            // the NetworkObject is taken from the prefab's children.
            PlayerInstance.GetComponentInChildren<NetworkObject>().SpawnAsPlayerObject(clientID);
        }
        else
        {
            GameObject PlayerInstance = Instantiate(PlayerPrefabNoVR);
            PlayerInstance.GetComponentInChildren<NetworkObject>().SpawnAsPlayerObject(clientID);
        }
    }

    private void OnClientDisconnect(ulong clientID)
    {
        // Entries are removed only on the server, where netPlayers is filled.
        if (!NetworkManager.Singleton.IsServer) return;

        // Entries are keyed by backend id; the disconnected client is found by its network id.
        foreach (var entry in netPlayers.Where(x => x.Value.netID == clientID).ToList())
            netPlayers.Remove(entry.Key);
    }


    private void ApprovalCheck(NetworkManager.ConnectionApprovalRequest request, NetworkManager.ConnectionApprovalResponse response)
    {
        byte[] data = request.Payload;

        // Automatic player creation is off because OnClientConnected spawns the prefab that
        // matches the player's VR mode.
        response.CreatePlayerObject = false;

        // The payload is the ASCII player id that SetUp put in ConnectionData.
        string playerID = Encoding.ASCII.GetString(data);

        TORVAVOPlayerManager.PlayerInfo info = SAIM.S.TORVAVOLobby.GetPlayerLobbyInfo(playerID);

        // An id the lobby does not know is refused, with a reason given, and nothing is added to
        // netPlayers.
        if (info == null)
        {
            response.Reason = "ERROR: Unathorized";
            response.Approved = false;
            response.Pending = false;
            return;
        }

        response.Approved = true;

        // The info object from the lobby is marked connected and given this client's network id
        // before it is stored.
        info.isConnected = true;
        info.netID = request.ClientNetworkId;

        // A player who connects again with the same backend id replaces the older entry, so there
        // is at most one entry per backend id.
        if (netPlayers.ContainsKey(info.backendID))
        {
            netPlayers[info.backendID] = info;
        }
        else
        {
            netPlayers.Add(info.backendID, info);
        }

        // Setting Pending to false completes the approval decision within this call.
        response.Pending = false;
    }

    /// <summary>
    /// Being kicked and leaving the lobby both lead back to the main menu panel.
    /// </summary>
    public void KickedFromLobby(object sender, EventArgs args)
    {
        SAIM.S.TORVAVOScene.LoadSceneAndCanvasPanel(TORVAVOSceneManager.AppScene.MainMenu, TORVAVOSceneManager.MainMenuCanvasPanels.MainMenu);
    }

    public void LobbyLeft(object sender, EventArgs args)
    {
        SAIM.S.TORVAVOScene.LoadSceneAndCanvasPanel(TORVAVOSceneManager.AppScene.MainMenu, TORVAVOSceneManager.MainMenuCanvasPanels.MainMenu);
    }

    private void OnDestroy()
    {
        // Lobby handlers are removed first, because the network part is skipped when the
        // NetworkManager no longer exists.
        SAIM.S.TORVAVOLobby.LeftLobbyEvent -= LobbyLeft;
        SAIM.S.TORVAVOLobby.KickedFromLobbyEvent -= KickedFromLobby;

        if (NetworkManager.Singleton == null) return;

        NetworkManager.Singleton.OnClientConnectedCallback -= OnClientConnected;
        NetworkManager.Singleton.OnClientDisconnectCallback -= OnClientDisconnect;

        // Nos desconectamos de la red
        NetworkManager.Singleton.Shutdown();
    }
}
