/*
 * Wires three buttons to start the Netcode server, host or client, going through the relay first
 * when it is enabled. The host awaits relay setup and shows the returned join code before it
 * starts hosting. The client joins the relay only when relay is enabled and a code was typed, then
 * starts.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

namespace MultiplayerKitForHVR.Manager
{
    public class NetworkManagerUI : MonoBehaviour
    {
        [SerializeField] private Button serverBtn;
        [SerializeField] private Button hostBtn;
        [SerializeField] private Button clientBtn;
        [SerializeField] private TMP_InputField joinCodeInput;
        [SerializeField] private TMP_Text joinCode;
        [SerializeField] private RelayManager relayManager;

        private void Awake()
        {
            serverBtn.onClick.AddListener(() => { NetworkManager.Singleton.StartServer(); });
            hostBtn.onClick.AddListener(async () =>
            {
                if (relayManager.IsRelayEnabled)
                {
                    RelayHostData relayHostData = await relayManager.SetupRelay();
                    joinCode.text = relayHostData.JoinCode;
                }

                NetworkManager.Singleton.StartHost();
            });
            clientBtn.onClick.AddListener(async () =>
            {
                // An empty code skips the relay join, but StartClient below still runs.
                if (relayManager.IsRelayEnabled && !string.IsNullOrEmpty(joinCodeInput.text))
                {
                    await relayManager.JoinRelay(joinCodeInput.text);
                }

                NetworkManager.Singleton.StartClient();
            });
        }
    }
}
