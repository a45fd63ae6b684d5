/*
 * Syncs keypad input across clients. A key press goes to the server, which broadcasts it so each
 * client applies the same edit to its DemoKeypad entry and refreshes the display. The Unlock pair
 * broadcasts an unconditional unlock to the Keypad on each client.
 */
using HurricaneVR.TechDemo.Scripts;
using TMPro;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Assets
{
    public class NetworkedKeyPad : NetworkBehaviour
    {
        [ServerRpc(RequireOwnership = false)]
        public void OnButtonDownServerRpc(char c)
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            OnButtonDownClientRpc(c);
        }

        [ClientRpc]
        public void OnButtonDownClientRpc(char c)
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            // Backspace drops the last character. On an empty entry it returns early, so the
            // display is not redrawn.
            if (c == '<')
            {
                if (GetComponent<DemoKeypad>().Entry.Length > 0)
                    GetComponent<DemoKeypad>().Entry = GetComponent<DemoKeypad>().Entry.Substring(0, GetComponent<DemoKeypad>().Entry.Length - 1);
                else
                    return;
            }
            else if (c == '+')
            {
                // Each client compares its own entry to Code, so entries must stay in step for all
                // clients to unlock together.
                if (GetComponent<DemoKeypad>().Code == GetComponent<DemoKeypad>().Entry)
                    GetComponent<Keypad>().NetworkUnlock();
            }
            else
            {
                // Any other character is appended only while Index is in [0, MaxLength).
                if (GetComponent<DemoKeypad>().Index >= 0 && GetComponent<DemoKeypad>().Index < GetComponent<DemoKeypad>().MaxLength)
                    GetComponent<DemoKeypad>().Entry += c.ToString();
            }

            //Update the display
            if (GetComponent<DemoKeypad>().Display)
            {
                // Left-pads with '*' to MaxLength, so with MaxLength 4 the entry "12" shows as
                // "**12".
                GetComponent<DemoKeypad>().Display.text = GetComponent<DemoKeypad>().Entry.PadLeft(GetComponent<DemoKeypad>().MaxLength, '*');
            }
        }

        /// <summary>
        /// Unlocks without checking any code.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        public void UnlockServerRpc()
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            UnlockClientRpc();
        }

        [ClientRpc]
        public void UnlockClientRpc()
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            GetComponent<Keypad>().NetworkUnlock();
        }
    }
}
