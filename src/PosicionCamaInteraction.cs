/*
 * Button panel for a patient position, shared over the network through selectedOption. On init the
 * server presets it to the first correct option. A click on a correct button sends its index to
 * the server, and StateDone applies the value to the PatientController.
 */
using Unity.Netcode;
using UnityEngine;

public partial class PosicionCamaInteraction : ButtonPanelInteraction
{
    
        public override void InitPanel(PanelData data)
        {
            base.InitPanel(data);

            if (IsServer)
            {
                for (int i = 0; i < panelData.options.Count; i++)
                {
                    if (panelData.options[i].isCorrect)
                    {
                        // Option index maps to UT6Data.Posicion by number: the option at index 2
                        // gives the enum value 2, so the option order must follow the enum.
                        selectedOption.Value = (UT6Data.Posicion)i;
                        return;
                    }
                }
            }
            
        }
        
        protected override void OnButtonClick(bool value, int buttonID)
        {
            if (panelData.options[buttonID].isCorrect)
            {
                SetSelectedOptionServerRpc((UT6Data.Posicion)buttonID);
            }
            base.OnButtonClick(value, buttonID);
        }

        public NetworkVariable<UT6Data.Posicion> selectedOption = new NetworkVariable<UT6Data.Posicion>(UT6Data.Posicion.Supino);

        /// <summary>
        /// Any client may call this, not only the object's owner.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        void SetSelectedOptionServerRpc(UT6Data.Posicion posicion)
        {
            selectedOption.Value = posicion;
        }


        public override void StateDone()
        {
            base.StateDone();
            FindAnyObjectByType<PatientController>().ChangePosition(selectedOption.Value);
        }

    
}
