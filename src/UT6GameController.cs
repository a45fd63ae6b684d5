/*
 * Drives a networked exercise step by step. On spawn it loads the selected exercise, sets up the
 * patient, panel, monitor and fake-nurse controllers with it, and gives every registered
 * interaction its role check. After a one-second delay the server only fills pendingInteractions
 * with the current step's interactions, makes them interactable and auto-resolves those whose
 * roles no connected player holds. Each OnInteractionDone removes one, and an empty list advances
 * currentStep and starts the next step. Per-interaction scores come from the grade weights, and
 * final results go to the backend and are gathered on the server for the spectator.
 */
using System.Collections.Generic;
using System.Linq;
using static BackEndDataStructures.Parser;
using Unity.Collections;
using Unity.Mathematics;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Video;
using static UT6Data;
using UnityEngine.AI;
using TMPro;

//Es el principal gamecontroller que se encarga de procesar todos los pasos de los ejercicios
public class UT6GameController : NetworkBehaviour
{
    /// <summary>
    /// Index into currentEJ.pasos, written only on the server. A value equal to the step count
    /// means the exercise is finished.
    /// </summary>
    public NetworkVariable<int> currentStep = new NetworkVariable<int>();
    //Lista de interacciones del paso actual
    public List<Interaction> pendingInteractions = new List<Interaction>();
    public Ejercicio currentEJ = new Ejercicio();
    PatientController patientController;
    PanelInformativoController pizarraController;
    MonitorController monitorController;
    EnfermeraFakeController enfermeraFakeController;
    /// <summary>
    /// Set only on the server in OnNetworkSpawn; StartPaso reads it, so steps must be started on
    /// the server.
    /// </summary>
    List<TORVAVOPlayerManager.PlayerRol> currentRoles;
    Dictionary<int, UT6Data.Interaccion> interactionData;

    System.Action<TORVAVOPlayerManager.PlayerRol, float> pointsAction;
    /// <summary>
    /// Created in Start; the server appends one JSON result per player.
    /// </summary>
    List<FixedString4096Bytes> UserExercisePuntuations;
    /// <summary>
    /// Ids whose solution was shown or which were marked wrong; GetRolCurrentPoints scores these as
    /// zero.
    /// </summary>
    List<int> showedInteractions = new List<int>();
    private void Start()
    {
        InitPanels();
    }

    private void Update()
    {
        // Editor-only shortcut: pressing T resolves the first pending interaction with the same
        // arguments ResolveStepServerRpc uses.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.T))
            {
                if (pendingInteractions.Count > 0)
                {
                    pendingInteractions[0].InteractionDoneServerRpc(false, true);
                }
            }
        }
    }

    public void ResolveNextPendingInteraction()
    {
        // Assumes at least one pending interaction; on an empty list the index throws.
        pendingInteractions[0].InteractionDoneServerRpc(false, false);
    }

    /// <summary>
    /// Se resuelve el paso directamente cuando se solicita volver a un paso anterior
    /// </summary>
    public void ResolveCurrentStep()
    {
        ResolveStepServerRpc();
    }

    [ServerRpc(RequireOwnership = false)]
    void ResolveStepServerRpc()
    {
        // Iterates a copy because resolving interactions can change pendingInteractions, since
        // OnInteractionDone removes entries and StepDone refills the list.
        foreach (Interaction interact in new List<Interaction>(pendingInteractions))
        {
            interact.InteractionDoneServerRpc(false, true);

        }

    }

    public override void OnNetworkSpawn()
    {
        // Must run first, because every setup call below receives currentEJ.
        SetEjercicio();

        patientController = FindAnyObjectByType<PatientController>();
        patientController.SetUpPatient(currentEJ);


        pizarraController = FindAnyObjectByType<PanelInformativoController>();
        pizarraController.InitialSetup(currentEJ);

        monitorController = FindAnyObjectByType<MonitorController>();
        monitorController.InitialSetup(currentEJ);

        enfermeraFakeController = FindAnyObjectByType<EnfermeraFakeController>();
        enfermeraFakeController.InitialSetup(currentEJ);

        interactionData = SAIM.S.UT6DataM.GetInteracciones();

        foreach (var item in Interaction.interactions)
        {
            // Looks up the role string by the interaction's own key, so any registered interaction
            // without data throws KeyNotFoundException.
            item.Value.SetInteractionRole(interactionData[item.Key].rol, LocalPlayerRolCheck);
        }

        if (NetworkManager.Singleton.IsServer) //Solamente el server es quien le va diciendo a los clientes los pasos que tienen que resolver
        {
            // Only the server subscribes; OnDestroy's unsubscribe is a no-op elsewhere.
            Interaction.OnInteractionDone += OnInteractionDone;
            currentRoles = SAIM.S.TORVAVOLobby.GetCurrentPlayerRoles();
            // Calls StartTaskSystem by name after one second.
            Invoke("StartTaskSystem", 1);
        }
    }

    void StartTaskSystem()
    {
        currentStep.Value = 0;
        StartPaso();
    }

    void SetEjercicio()
    {
        int selectedEJ;

        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().connection == TORVAVOPlayerManager.PlayerConnection.Offline)
        {
            selectedEJ = SAIM.S.TORVAVOPlayer.GetOfflineExercise();
        }
        else
        {
            // The lobby stores the exercise id; an "ej" prefix, if any, is stripped before parsing.
            selectedEJ = int.Parse(SAIM.S.TORVAVOLobby.GetJoinedLobby().Data[SAIM.S.TORVAVOLobby.lobbyExerciseIDKey].Value.Replace("ej", ""));
        }

        // The parsed id is a dictionary key; an unknown id throws.
        currentEJ = SAIM.S.UT6DataM.GetEjercicios()[selectedEJ];
    }

    /// <summary>
    /// Matches panel data to interactions by shared key. Only button and toggle panel interactions
    /// receive data; any other id is skipped.
    /// </summary>
    void InitPanels()
    {
        UserExercisePuntuations = new List<FixedString4096Bytes>();

        foreach (var item in SAIM.S.UT6DataM.GetPanelData())
        {
            if (Interaction.interactions.ContainsKey(item.Key))
            {
                if (Interaction.interactions[item.Key] is ButtonPanelInteraction)
                {
                    ((ButtonPanelInteraction)Interaction.interactions[item.Key]).InitPanel(item.Value);
                }
                else if (Interaction.interactions[item.Key] is TogglePanelInteraction)
                {
                    ((TogglePanelInteraction)Interaction.interactions[item.Key]).InitPanel(item.Value);
                }
            }
        }
    }

    public void StartPaso()
    {
        // When the index passes the last step, the method logs and returns, leaving no pending
        // interactions.
        if (currentStep.Value >= currentEJ.pasos.Count)
        {
            Debug.Log("EJ done");
            return;
        }

        foreach (var item in currentEJ.pasos[currentStep.Value].idsInteracciones)
        {
            // The list is not cleared here; it is empty because StepDone only runs after the last
            // pending interaction is removed.
            pendingInteractions.Add(Interaction.interactions[item]);
        }

        List<Interaction> autoResolveInteracts = new List<Interaction>();

        foreach (Interaction interact in pendingInteractions)
        {
            interact.SetState(Interaction.State.Interactable);

            // For example, "1_3" gives ["1","3"], so the interaction waits if any connected player
            // has role 1 or 3.
            string[] roles = interact.interactionRole.Split('_');
            bool theresPlayerForRole = false;

            foreach (string role in roles)
            {
                if (currentRoles.Contains((TORVAVOPlayerManager.PlayerRol)int.Parse(role)))
                    theresPlayerForRole = true;
            }

            //Si no hay jugador con el rol disponible de la interaccion, damos por buena la interaccion
            if (!theresPlayerForRole)
                autoResolveInteracts.Add(interact);
        }

        // Resolved after the loop so pendingInteractions is not changed while it is being
        // enumerated.
        foreach (Interaction interact in autoResolveInteracts)
        {
            interact.InteractionDoneServerRpc(false, false);
        }
    }

    /// <summary>
    /// Returns true when the local player's role number equals any '_' part. For example, role 2
    /// against "1_2" returns true and against "1_3" returns false.
    /// </summary>
    bool LocalPlayerRolCheck(string rol)
    {
        string[] roles = rol.Split('_');
        

        foreach (string role in roles)
        {
            if (((int)SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol) == int.Parse(role))
                return true;
        }

        return false;

    }

    void OnInteractionDone(Interaction interact, bool correct)
    {
        // The correct flag is not used here; scoring later reads each interaction's
        // resolvedCorrectly.
        if (pendingInteractions.Contains(interact))
        {
            pendingInteractions.Remove(interact);

            Debug.Log("Interaction done: " + interact.id);

            if (pendingInteractions.Count == 0)
            {
                //Paso funciona
                StepDone();
            }
        }
        else
        {
            Debug.LogError("Interaction done not in pending list!!!");
        }
    }

    /// <summary>
    /// Makes two passes over every step. The first sums the grades of the interactions whose role
    /// string contains the role's number. The second maps each such id to its share scaled to 10.
    /// For example, with grades 2, 3 and 5 and only the 3 resolved correctly, that id scores
    /// 3*10/10 = 3 and the others score 0. An id repeated across steps makes Add throw.
    /// </summary>
    public Dictionary<int, float> GetRolCurrentPoints(TORVAVOPlayerManager.PlayerRol rol)
    {
        Dictionary<int, float> pointsDictionary = new Dictionary<int, float>();

        float totalEJpoints = 0;

        //Se recorren todas las interacciones y se calcula el porcentaje de la nota del paso y de la interaccion dentro del paso
        foreach (var paso in currentEJ.pasos)
        {
            //Calculamos cuanto es el porcentaje de cada paso
            foreach (int interactID in paso.idsInteracciones)
            {
                if (interactionData.ContainsKey(interactID))
                {
                    //Se scogen las interacciones para las que corresponde el rol
                    int role = (int)rol;

                    // Substring test: role 1 matches "1_3" and any string containing the digit 1.
                    if (interactionData[interactID].rol.Contains(role.ToString()))
                    {
                        //Hacemos la suma de todas las notas
                        totalEJpoints += interactionData[interactID].nota;

                    }
                }
                else
                {
                    Debug.LogError("No interaction data for ID: " + interactID);
                }
            }
        }

        foreach (var paso in currentEJ.pasos)
        {
            //Calculamos cuanto es el porcentaje de cada paso
            foreach (int interactID in paso.idsInteracciones)
            {
                if (interactionData.ContainsKey(interactID))
                {

                    int role = (int)rol;

                    if (interactionData[interactID].rol.Contains(role.ToString()))
                    {
                        float currentInteractionResolvedPoints = 0;

                        //Si la interaccion fue resuelta y no se ha mostrado cuando el jugador ha estado bloqueado
                        if (Interaction.interactions[interactID].resolvedCorrectly.Value && !showedInteractions.Contains(interactID))
                        {
                            currentInteractionResolvedPoints = interactionData[interactID].nota;
                        }
                        pointsDictionary.Add(interactID, RuleOf3(currentInteractionResolvedPoints, totalEJpoints, 10));


                    }
                }
                else
                {
                    Debug.LogError("No interaction data for ID: " + interactID);
                }
            }
        }


        return pointsDictionary;
    }

    /// <summary>
    /// Returns valor1*valor3/valor2; for example, (3, 20, 10) gives 1.5. Returning 0 early when
    /// valor1 is 0 also avoids 0/0 when a role's grades total zero.
    /// </summary>
    public static float RuleOf3(float valor1, float valor2, float valor3)
    {
        if (valor1 == 0)
        {
            return 0;
        }

        return (valor1 * valor3) / valor2;
    }

    /// <summary>
    /// Se marca como mal hecha una interacción pre resuelta en el server para quitarle puntuación
    /// </summary>
    /// <param name="interactableID"></param>
    public void SetInteractionAsWrong(int interactableID)
    {
        // Keeps the list free of duplicates; the id then scores zero.
        if (!showedInteractions.Contains(interactableID))
            showedInteractions.Add(interactableID);
    }

    void StepDone()
    {
        Debug.Log("Step done: " + currentStep);
        // Advancing before StartPaso makes it load the next step or finish.
        currentStep.Value++;
        StartPaso();
    }

    public override void OnDestroy()
    {
        Interaction.OnInteractionDone -= OnInteractionDone;
        //Se destruye el network manager para que se lvaue toda la escena (los network objects)
        if (NetworkManager.Singleton)
            Destroy(NetworkManager.Singleton.gameObject);
    }

    [ServerRpc(RequireOwnership = false)]
    public void ShowStepSolutionsServerRpc()
    {
        // Every interaction still pending in the step is marked as shown, so it scores zero,
        // before all clients are told to display the solutions.
        foreach (Interaction interaccion in pendingInteractions)
        {
            if (!showedInteractions.Contains(interaccion.id))
            {
                showedInteractions.Add(interaccion.id);
            }
        }
        ShowStepsClientRpc();
    }

    [ClientRpc]
    void ShowStepsClientRpc()
    {
        FindFirstObjectByType<PanelInformativoController>().ShowStepSolutionsFromServer();
    }

    /// <summary>
    /// Takes item 1 as the initial hand-wash entry and item 23 as the final one, using the first
    /// match of each. A missing item leaves a default ExerciseItem. The JSON copy goes to the
    /// server for the spectator, while the backend call receives the raw values.
    /// </summary>
    public void SendUserPuntuation(float finalNote, List<ExerciseItem> items)
    {

        int backendUserID = (int)SAIM.S.TORVAVOPlayer.GetPlayerInfo().backendID;
        int exerciseID = currentEJ.id;

        string rol = SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol.ToString();
        // Local time in day-month-year order with a 24-hour clock.
        string currentTime = System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");

        // Extraer los ítems relevantes
        ExerciseItem itemInit = new ExerciseItem();
        itemInit.correct = false;
        foreach (var item in items)
        {
            if (item.itemId == 1)
            {
                itemInit.correct = item.correct;
                itemInit.grade = item.grade;
                itemInit.itemId = item.itemId;
                break;
            }
        }

        ExerciseItem itemEnd = new ExerciseItem();
        foreach (var item in items)
        {
            if (item.itemId == 23)
            {
                itemEnd.correct = item.correct;
                itemEnd.grade = item.grade;
                itemEnd.itemId = 23;
                break;
            }
        }

        FixedString4096Bytes json = JsonUtility.ToJson(new SenderUserExercisePuntuation
        {
            userId = backendUserID,
            exerciseId = exerciseID,
            UT = SAIM.S.TORVAVOBackend.UT_number,
            role = rol,
            submittedTime = currentTime,
            finalGrade = finalNote,
            items = SAIM.S.TORVAVOBackend.RemoveHandWashingInteractionsFromItemList(items).ToArray(),
            handWashInit = itemInit,
            handWashEnd = itemEnd
        });

        AddUserExercisePuntuations(json);

        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Processing, "SendingPuntuation");
        SAIM.S.TORVAVOBackend.SendCurrentUserPuntuation(backendUserID, exerciseID, rol, currentTime, finalNote, items, itemInit, itemEnd, OnSendPuntuationSuccess, OnSendPuntuationError);
    }

    public void AddUserExercisePuntuations(FixedString4096Bytes str)
    {
        AddUserExerciseServerRpc(str);

    }

    [ServerRpc(RequireOwnership = false)]
    public void AddUserExerciseServerRpc(FixedString4096Bytes str)
    {
        Debug.Log("AddUserExerciseServerRpc -> " + str.ToString());
        UserExercisePuntuations.Add(str);
        Debug.Log("Current puntuations: " + UserExercisePuntuations.Count);

        // Broadcasts the whole list once it holds at least one entry fewer than the lobby's player
        // count. For example, with 4 players it fires after the 3rd entry and again on every later
        // one.
        if (SAIM.S.TORVAVOLobby.GetJoinedLobby().Players.Count - 1 <= UserExercisePuntuations.Count)
        {
            GetUsersExerciseClientRpc(UserExercisePuntuations.ToArray());
        }

    }

    [ClientRpc]
    void GetUsersExerciseClientRpc(FixedString4096Bytes[] puntuations)
    {
        Debug.Log("GetUsersExerciseClientRpc -> " + SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol);


        // Every client receives the list, but only a spectator shows it.
        if (SAIM.S.TORVAVOPlayer.GetPlayerInfo().rol == TORVAVOPlayerManager.PlayerRol.Spectator)
        {
            //Panel informativo es solo para el Spectator
            pizarraController.NotasEvaluador(puntuations);
        }
    }

    void OnSendPuntuationSuccess(string sendedJson)
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.FeedBack, "PuntuationsSended");
        print("Puntuation sended");
        print(sendedJson);
    }

    void OnSendPuntuationError(long errorCode)
    {
        SAIM.S.TORVAVOPopUp.CloseCurrentPopUpPanel();
        string popUpString = "ErrorSendingPuntuation";

        // 403 and 503 get specific messages; any other code keeps the generic one.
        switch (errorCode)
        {
            case 403:
                popUpString = "ExerciseNotAssignedToUser";
                break;
            case 503:
                popUpString = "PuntuationConnectionError";
                break;
            default:
                break;
        }

        SAIM.S.TORVAVOPopUp.ShowPopUpPanel(TORVAVOPopUpManager.PopUpType.Error, popUpString);
    }

    public void HideCertainInteraction(int id)
    {
        // Interaction state changes only on the server.
        if (!IsServer)
            return;

        Interaction.interactions[id].SetState(Interaction.State.Hidden);
    }

}
