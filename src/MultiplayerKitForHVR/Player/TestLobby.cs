/*
 * Exercises the Unity Lobby service. Start initializes Unity Services and signs in anonymously,
 * and private helpers create, list, join and leave lobbies. Update drives two countdowns: a
 * heartbeat every 15 seconds for a lobby this instance created, and a refresh of the joined lobby
 * every 5 seconds. The create and join helpers store the resulting Lobby in hostLobby or
 * joinedLobby, and a non-null value is what switches those timers on.
 */
using System.Collections;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;

namespace MultiplayerKitForHVR.Player
{
    public class TestLobby : MonoBehaviour
    {
        /// <summary>
        /// Set only by CreateLobby; while non-null, heartbeats are sent.
        /// </summary>
        private Lobby hostLobby;
        /// <summary>
        /// Set by CreateLobby and both join helpers, and replaced by each poll. QuickJoinLobby does
        /// not store its result, so polling stays off after a quick join.
        /// </summary>
        private Lobby joinedLobby;
        private float heartbeatTimer;
        private float lobbyUpdateTimer;

        private async void Start()
        {
            heartbeatTimer = 15f;
            lobbyUpdateTimer = 5f;

            await UnityServices.InitializeAsync();

            // Subscribed before signing in, so the handler runs and logs the new player id.
            AuthenticationService.Instance.SignedIn += () =>
            {
                Debug.Log("Signed in " + AuthenticationService.Instance.PlayerId);
            };

            await AuthenticationService.Instance.SignInAnonymouslyAsync();
        }

        private async void CreateLobby(string lobbyName)
        {
            try
            {
                // Capacity for each created lobby; the lobby is public, so QueryLobbiesAsync can
                // find it.
                int maxPlayers = 10;
                CreateLobbyOptions options = new CreateLobbyOptions
                {
                    IsPrivate = false,
                };

                hostLobby = await LobbyService.Instance.CreateLobbyAsync(lobbyName, maxPlayers, options);
                joinedLobby = hostLobby;
                Debug.Log("Created Lobby! " + lobbyName);
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }

        private async void ListLobbies()
        {
            try
            {
                QueryResponse queryResponse = await Lobbies.Instance.QueryLobbiesAsync();
                Debug.Log("Lobbies found: " + queryResponse.Results.Count);
                foreach (Lobby lobby in queryResponse.Results)
                {
                    Debug.Log(lobby.Name + " " + lobby.MaxPlayers);
                }
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }
        
        private void Update()
        {
            // Both run every frame but return at once while their lobby field is null.
            HandleLobbyHeartbeat();
            HandleLobbyPollForUpdates();
        }

        private async void HandleLobbyHeartbeat()
        {
            if (hostLobby != null)
            {
                heartbeatTimer -= Time.deltaTime;
                // The timer is reset to 15 before awaiting, so a slow ping does not trigger
                // another one on the next frame.
                if (heartbeatTimer < 0f)
                {
                    heartbeatTimer = 15f;

                    await LobbyService.Instance.SendHeartbeatPingAsync(hostLobby.Id);
                }
            }
        }

        private async void JoinLobby()
        {
            try
            {
                QueryResponse queryResponse = await Lobbies.Instance.QueryLobbiesAsync();

                // Joins the first result of an unfiltered query.
                joinedLobby = await Lobbies.Instance.JoinLobbyByIdAsync(queryResponse.Results[0].Id);
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }

        private async void JoinLobbyByCode(string lobbyCode)
        {
            try
            {
                await Lobbies.Instance.QueryLobbiesAsync();

                joinedLobby = await Lobbies.Instance.JoinLobbyByCodeAsync(lobbyCode);
                Debug.Log("Joined lobby with code " + lobbyCode);
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }

        private async void QuickJoinLobby()
        {
            try
            {
                await LobbyService.Instance.QuickJoinLobbyAsync();
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }

        private async void HandleLobbyPollForUpdates()
        {
            if (joinedLobby != null)
            {
                lobbyUpdateTimer -= Time.deltaTime;
                if (lobbyUpdateTimer < 0f)
                {
                    lobbyUpdateTimer = 5f;
                    // Replaces the stored lobby with a fresh copy from the service, so later reads
                    // see current players and data.
                    joinedLobby = await LobbyService.Instance.GetLobbyAsync(joinedLobby.Id);
                }
            }
        }

        private async void LeaveLobby()
        {
            try
            {
                // Removes the signed-in player from the joined lobby by player id.
                await LobbyService.Instance.RemovePlayerAsync(joinedLobby.Id, AuthenticationService.Instance.PlayerId);
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Lists lobbies, waits 10 seconds, and starts two creates without awaiting either. It then
        /// waits 10 more seconds and lists again. Whichever create finishes last sets hostLobby, so
        /// only that lobby gets heartbeats.
        /// </summary>
        IEnumerator CreateLobbyCoroutine() 
        {
            ListLobbies();

            yield return new WaitForSeconds(10f);
            CreateLobby("Lobby 1");
            CreateLobby("Lobby 2");
            yield return new WaitForSeconds(10f);
            ListLobbies();
        }
    }
}
