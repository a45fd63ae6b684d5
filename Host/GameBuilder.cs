/*
 * Builds the Game scene in code. Build first makes a static, inactive holder. Player, Board,
 * Overlay and the option templates all place their templates in it, so it must exist before they
 * run. It then creates the network manager, the VR rig and both player templates, the event system
 * and the game controller. Next come the patient, monitor, pulse oximeter and ECG, then the board
 * and lobby overlay. Numbered interaction objects are placed on a 3 m circle by P, and Act
 * listeners react when those interactions reach Done. Interaction numbers passed to Int also
 * appear in Act calls and in IdElement, so they must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DTT.UI.ProceduralUI;
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.ControllerInput;
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.Grabbers;
using HurricaneVR.Framework.Core.UI;
using HurricaneVR.Framework.Shared;
using I2.Loc;
using MultiplayerKitForHVR.General;
using MultiplayerKitForHVR.Manager;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using G = UT6Data.Genero;
using Rol = TORVAVOPlayerManager.PlayerRol;
using S = Interaction.State;

namespace Host
{
    // The Game scene: network, players, patient and devices, the information board, the lobby overlay and one object per interaction
    public static class GameBuilder
    {
        /// <summary>
        /// Reset at the start of each Build; every template made in this class is parented here.
        /// </summary>
        static Transform prefabs;

        public static void Build()
        {
            // A root-level holder, made first because all later template builders put their
            // objects under it.
            prefabs = B.Holder(null);
            // Network, players, input
            B.Add<NetworkManager>("NetworkManager", null, n => n.NetworkConfig.ConnectionApproval = true).gameObject.AddComponent<UnityTransport>();
            // The VR rig: headset camera, the hands with their controllers and UI pointers, the input manager and the player's inputs
            var rig = B.Go("VRRig", null, false);
            // The headset camera sits 1.6 m above the rig's origin, tagged MainCamera; the rig
            // itself was created inactive.
            B.Go("Camera", rig.transform, new Vector3(0, 1.6f, 0)).AddComponent<Camera>().tag = "MainCamera";
            var manager = rig.AddComponent<HVRInputManager>();
            var inputs = rig.AddComponent<TORVAVOPlayerInputs>();
            // One pass per hand: Left at x -0.3 and Right at x 0.3, both 1.2 m up and 0.4 m
            // forward. Side's name gives "LeftHand" and "RightHand".
            foreach (var (side, x) in new[] { (HVRHandSide.Left, -0.3f), (HVRHandSide.Right, 0.3f) })
            {
                var hand = Box(side + "Hand", rig.transform, new Vector3(x, 1.2f, 0.4f), 0.1f);
                hand.tag = "Hand";
                hand.AddComponent<HVRHandGrabber>();
                var controller = B.Add<HVRController>(hand, c => c.Side = side);
                // Each hand carries its own UI pointer child, told its side.
                var pointer = B.Add<SAIUIPointer>("UIPointer", hand.transform, p => p.HandSide = side);
                // Controller and pointer go to the fields of the matching side; the loop sets all
                // four.
                if (side == HVRHandSide.Left) { manager.LeftController = controller; inputs.UiPointerLeft = pointer; }
                else { manager.RightController = controller; inputs.UiPointerRight = pointer; }
            }
            // One Standard-shader material per PlayerRol, named after the role. The same array is
            // shared by both player templates.
            var materials = Enum.GetValues<Rol>().Select(r => new SAIPlayerRolBasedMaterialController.RolAndMaterial { rol = r, material = new Material(Shader.Find("Standard")) { name = r.ToString() } }).ToArray();
            // Both player templates are built into the holder here, so prefabs must already be
            // set.
            B.Add<NetGameManager>("NetGameManager", null, g => { g.VRRig = rig; g.PlayerPrefabVR = Player(true, materials); g.PlayerPrefabNoVR = Player(false, materials); });
            var es = B.Add<EventSystem>("EventSystem", null).gameObject;
            es.AddComponent<InputSystemUIInputModule>();
            // Two input modules on one event system: the Input System's module and the VR one.
            es.AddComponent<HVRInputModule>();
            var gc = B.Go("GameController");
            gc.AddComponent<NetworkObject>();
            // This controller reference is handed on to the sticker's gender data, the board, and
            // the cuff's wrong-grab listener.
            var ut6 = gc.AddComponent<UT6GameController>();
            // The floor's box is centred 0.1 m down with a 30 × 0.2 × 30 size, so its top lies at
            // y 0.
            Box("Floor", null, new Vector3(0, -0.1f, 0), 1f).GetComponent<BoxCollider>().size = new Vector3(30, 0.2f, 30);

            // Patient: one model per genero, each with a finger the pulse oximeter follows
            var patient = B.Add<PatientController>("Patient", null);
            patient.transform.localPosition = new Vector3(-1.2f, 0.8f, 1.6f);
            // One Animator child per Genero value, keyed by that value; the six assignments below
            // each index this dictionary.
            var models = Enum.GetValues<G>().ToDictionary(g => g, g => B.Add<Animator>(g.ToString(), patient.transform));
            patient.MalePatient = models[G.Hombre].gameObject; patient.FemalePatient = models[G.Mujer].gameObject;
            patient.BoyPatient = models[G.Chico].gameObject; patient.GirlPatient = models[G.Chica].gameObject;
            patient.LittleBoyPatient = models[G.ChicoInfante].gameObject; patient.LittleGirlPatient = models[G.ChicaInfante].gameObject;
            // The animators in the dictionary's order, one per Genero value.
            patient.characterAnimators = models.Values.ToArray();
            patient.camillaAnimator = B.Add<Animator>("Camilla", patient.transform);
            // Torso clothing: "Ropa" is listed with activeSelf true and "TorsoDescubierto" with
            // false.
            patient.prendasTorso = new[]
            {
                new PatientController.PrendaTorsoActiveself { activeSelf = true, prenda = B.Go("Ropa", patient.transform) },
                new PatientController.PrendaTorsoActiveself { activeSelf = false, prenda = B.Go("TorsoDescubierto", patient.transform) },
            };

            // Monitor with its four traces, pulse oximeter, electrocardiograph, stand-in nurse
            var mon = B.Add<MonitorController>("Monitor", null);
            mon.transform.localPosition = new Vector3(-2.5f, 1.5f, 2f);
            // The monitor's display canvas sits at the monitor's origin and carries
            // DeactivateOnPlay.
            var ui = WC("UI", mon.transform, Vector3.zero);
            ui.gameObject.AddComponent<DeactivateOnPlay>();
            mon.UI = ui.gameObject;
            // Each vital sign pairs a trace with a value text; TC below gets only a value.
            mon.FCC = Cardio("FC", ui.transform); mon.FCValue = T("FCValue", ui.transform);
            mon.BPC = Cardio("BP", ui.transform); mon.BPValue = T("BPValue", ui.transform);
            mon.SPO2C = Cardio("SPO2", ui.transform); mon.SPO2Value = T("SPO2Value", ui.transform);
            mon.FRC = Cardio("FR", ui.transform); mon.FRValue = T("FRValue", ui.transform);
            mon.TCValue = T("TCValue", ui.transform);
            var led = B.Go("PulsioximetroLed", mon.transform);
            mon.pulsioximetroGP = B.Add<PropGroupController>("PulsioximetroProp", mon.transform, p => p.relatedProps = new[] { led });
            mon.cablePulsioximetro = B.Go("CablePulsioximetro", mon.transform);

            var pulsi = B.Add<PulsiOximetroController>("PulsiOximetro", null);
            var pc = WC("Canvas", pulsi.transform, Vector3.zero);
            pc.gameObject.SetActive(false);
            // The oximeter's canvas starts inactive, with an HR and an SPO2 text.
            pulsi.canvas = pc.gameObject; pulsi.HRText = T("HR", pc.transform); pulsi.SPO2Text = T("SPO2", pc.transform);
            // For each patient model, a "Dedo" child is made and mapped to that model's Genero, so
            // the oximeter has one parent per character type.
            B.Add<CharacterBasedParent>(pulsi.gameObject, c => c.characterTypesAndParentTransforms = models.Select(m =>
                new CharacterBasedParent.CharacterTypeAndParentTransform { type = m.Key, parentTransform = B.Go("Dedo", m.Value.transform).transform }).ToList());

            var ecg = WC("Electrocardiografo", null, new Vector3(-2.5f, 1f, 0.5f)).gameObject.AddComponent<ElectrocardiografoController>();
            ecg.papelImpresoElectro = B.Text("Papel", ecg.transform, "ECG").gameObject;
            // The sticker starts inactive, and the three texts below live under it.
            var sticker = B.Go("Pegatina", ecg.transform, false);
            ecg.pegatinaPaciente = sticker;
            ecg.dolorPrecordialText = B.Text("DolorPrecordial", sticker.transform, "Dolor precordial").gameObject;
            ecg.marcapasosText = B.Text("Marcapasos", sticker.transform, "Marcapasos").gameObject;
            B.Add<GenderBasedPatientData>(T("Genero", sticker.transform).gameObject, g =>
            {
                g.UT6GC = ut6;
                // One entry per Genero value, with the value's own name as its localized key.
                g.gendersValues = Enum.GetValues<G>().Select(x => new GenderBasedPatientData.GenderValue { gender = x, localizedKey = x.ToString() }).ToArray();
            });
            B.Add<EnfermeraFakeController>("EnfermeraFake", null, e => e.enfermera = B.Go("Enfermera", e.transform));

            Board(ut6);
            Overlay();
            var rp = WC("ResolvedPanel", null, new Vector3(0, 2.2f, 2f));
            B.Add<ResolvedPanelController>(rp.gameObject, r =>
            {
                r.cnvGroup = r.gameObject.AddComponent<CanvasGroup>();
                // The two texts are stored by their Localize components rather than their
                // TextMeshPro ones.
                r.resolvedTxt = T("Resolved", rp.transform).GetComponent<Localize>();
                r.rolTxt = T("Rol", rp.transform).GetComponent<Localize>();
            });

            // Interactions, around the player (who starts at the origin looking along +z)
            var buttonOption = B.Button("ButtonOption", prefabs, null);
            // The button template gets no click listener; ButtonController holds the button and
            // its text.
            B.Add<ButtonController>(buttonOption.gameObject, c => { c.button = buttonOption; c.text = T("Text", buttonOption.transform); });
            var toggleOption = B.Toggle("ToggleOption", prefabs);
            // B.Toggle adds no graphic, so an Image is added here as the toggle's target.
            toggleOption.targetGraphic = toggleOption.gameObject.AddComponent<Image>();
            B.Add<ToggleController>(toggleOption.gameObject, c => { c.toogle = toggleOption; c.text = T("Text", toggleOption.transform); });

            // Angles follow P: id 1 at -100° lands at about (-2.95, 0.9, -0.52) for its object,
            // left of and slightly behind the start. Ids 1, 2 and 23 sit at -100°, -80° and -120°.
            Direct<MultiUserDirectInteraction>(1, -100);
            Direct<DirectInteraction>(2, -80);
            Direct<MultiUserDirectInteraction>(23, -120);
            // The door sits at -60° on the circle and is set to start open.
            Int<DoorInteraction>(3, (d, t) => { d.door = Grab("Door", t, P(-60)).gameObject.AddComponent<HVRPhysicsDoor>(); d.startOpen = true; });
            Int<PosicionCamaInteraction>(4, (p, t) => Panel(p, t, -40, buttonOption.gameObject));
            Int<DrawerInteraction>(5, (d, t) =>
            {
                // Closed at P(-20, 0.8) on the 3 m circle and open at radius 2.6, so the drawer
                // travels 0.4 m towards the player's start.
                var closed = P(-20, 0.8f);
                d.drawer = B.Add<HVRPhysicsDrawer>(Grab("Drawer", t, closed).gameObject, w => { w.StartPosition = closed; w.EndPosition = P(-20, 0.8f, 2.6f); });
                B.Go("Aim", t, closed);
            });
            // The oximeter is placed straight ahead at (0, 1, 3), with its socket at 15°. The
            // socket's "Placed" marker starts inactive.
            var oximeter = Int<GrabInteraction>(6, (g, t) =>
            {
                g.grabbable = Grab("Pulsioximetro", t, P(0, 1f));
                var s = Box("Socket", t, P(15), 0.3f, true);
                g.socket = B.Add<InteractSocket>(s, k =>
                {
                    k.grabbed = B.Go("Placed", s.transform, false);
                    k.gizmoMaterial = new Material(Shader.Find("Standard"));
                    k.gizmoMaterial.SetColor("_EmissionColor", Color.cyan);
                    k.onInteractionDone = new UnityEvent();
                });
            });
            // Socket at 30°, the right cuff at 45° and the wrong pediatric one at 60°. Putting the
            // wrong one in calls the game controller's SetInteractionAsWrong with the event's int.
            var cuff = Int<HVRGrabSocketInteraction>(7, (h, t) =>
            {
                h.socket = Box("Socket", t, P(30), 0.3f, true).AddComponent<NetworkedSocketScript>();
                h.correctGrabbable = Grab("Manguito", t, P(45, 1f));
                h.wrongGrabbables = new List<HVRGrabbable> { Grab("ManguitoPediatrico", t, P(60, 1f)) };
                h.onServerWrongGrababble = new UnityEvent<int>();
                UnityEventTools.AddPersistentListener(h.onServerWrongGrababble, ut6.SetInteractionAsWrong);
            });
            Int<ButtonInteraction>(8, (b, t) =>
            {
                var at = P(75, 1f);
                // The physics button travels 5 cm straight down from its start at 75°.
                b.button = B.Add<HVRPhysicsButton>(Box("Button", t, at, 0.15f), k => { k.StartPosition = at; k.EndPosition = at + Vector3.down * 0.05f; });
            });
            var vitals = Int<SliderPanelInteraction>(9, (s, t) =>
            {
                var panel = Panel(s, t, 95, null);
                // Accepted ranges: the monitor's readings at this step in either exercise (78/16/97, 112/26/89)
                var ranges = new[] { ("FC", 200f, 70f, 115f), ("FR", 40f, 14f, 28f), ("SPO2", 100f, 85f, 100f) };
                // Each tuple is name, slider max, and accepted low and high. For example, FC gets
                // a 0–200 slider that accepts 70–115.
                for (int i = 0; i < ranges.Length; i++)
                {
                    var (name, max, lo, hi) = ranges[i];
                    var sl = B.Slider(name, s.contentPanel.transform, 0, max);
                    var handle = B.Add<Image>("Handle", sl.transform);
                    sl.handleRect = handle.rectTransform; sl.targetGraphic = handle;
                    int id = i;
                    B.Add<SliderController>(sl.gameObject, c =>
                    {
                        c.id = id; c.correctMin = lo; c.correctMax = hi; c.slider = sl;
                        // The title term comes from the slider's position: FC (index 0) uses
                        // "Paneles/Opcion9_1", and SPO2 uses "Paneles/Opcion9_3".
                        c.titleText = T("Title", sl.transform, "Paneles/Opcion9_" + (id + 1)); c.valueText = T("Value", sl.transform);
                    });
                }
                // The slider panel's validate button is built without the colour feedback that
                // panels 11 and 12 get.
                s.validateButton = Validate(panel, s.ButtonValidate, s, false);
            });
            Int<ButtonPanelInteraction>(10, (p, t) => Panel(p, t, 115, buttonOption.gameObject));
            Int<TogglePanelInteraction>(11, (p, t) => p.validateButton = Validate(Panel(p, t, 135, toggleOption.gameObject), p.ButtonValidate, p, true));
            Int<ObjectsQuestionaryInteraction>(12, (p, t) =>
            {
                p.validateButton = Validate(Panel(p, t, 155, toggleOption.gameObject), p.ButtonValidate, p, true);
                // The tray is at 175°, almost behind the start, around (0.26, 0.9, -2.99), holding
                // four plain objects used as the quiz choices.
                var tray = B.Go("Bandeja", t, P(175, 0.9f));
                p.quizObjects = new[] { "Pulsioximetro", "Termometro", "Fonendoscopio", "Esfigmomanometro" }.Select(n => B.Go(n, tray.transform)).ToList();
            });

            // What the interactions set off in the room
            var actions = B.Go("Actions").transform;
            // Each call adds an OnInteractionAction under "Actions" whose persistent listener
            // fires when interaction id reaches Done. Ids may repeat, as 8 does below.
            void Act(int id, UnityAction a) => B.Add<OnInteractionAction>("On" + id + "Done", actions, o =>
            {
                o.interactionID = id; o.triggerState = S.Done; o.OnEvent = new UnityEvent();
                UnityEventTools.AddPersistentListener(o.OnEvent, a);
            });
            // When interaction 2 is done, the sticker is placed with argument 1.
            Act(2, () => ecg.ColocarPegatinaPaciente(1));
            Act(6, pulsi.EncenderPulsioximetro);
            Act(8, mon.EncenderMonitor);
            // Interaction 8 has two actions: turning on the monitor and printing the ECG.
            Act(8, ecg.ImprimirElectro);
            Act(12, mon.SetFinalVitalConstantsValue);

            // Props: the cuff's tube (shown once the cuff is on), the pulse oximeter's display (on from the start when the
            // exercise starts with it on), the print-out's date, the electrodes' labels (left on the chest, facing the viewer)
            var rope = B.Add<UT6RopeController>(B.Add<MeshRenderer>("CableManguito", mon.transform).gameObject);
            Act(7, rope.ShowRope);
            // Added to the same object as the oximeter's prop group, this lists the oximeter's
            // canvas with activeSelf false.
            B.Add<ComplexPropGroupController>(mon.pulsioximetroGP.gameObject, c => c.relatedProps = new[] { new ComplexPropGroupController.ActiveSelefGameobject { activeSelf = false, gameObject = pulsi.canvas } });
            T("Fecha", ecg.papelImpresoElectro.transform).gameObject.AddComponent<PrintFecha>();
            // Six electrode labels V1–V6, spaced 5 cm apart along x: V1 at local x 1.25 and V6 at
            // 1.5, all at z 1.1. Their transforms go to DisParent.
            ecg.gameObject.AddComponent<DisParent>().transformToDisparent = Enumerable.Range(1, 6).Select(v =>
            {
                var label = WC("ElectrodoV" + v, ecg.transform, new Vector3(1.2f + 0.05f * v, 0, 1.1f));
                label.gameObject.AddComponent<TextMeshProUGUI>().text = "V" + v;
                return label.gameObject.AddComponent<ElectrodoVCanvas>().transform;
            }).ToArray();

            // The loose grabbables: physics where the network gives authority, back in place 5 s after being left away
            foreach (var g in new[] { oximeter.grabbable, cuff.correctGrabbable, cuff.wrongGrabbables[0] })
            {
                // Only these three grabbables get the network transform, rigidbody sync and
                // reposition behaviour.
                g.gameObject.AddComponent<ClientNetworkTransform>();
                g.gameObject.AddComponent<NetGrababbleRigidbody>();
                g.gameObject.AddComponent<GrabableReposition>();
            }

            // The vital signs panel: each slider with its typed value, and the title from the Paneles table by the panel's id, as it shows
            foreach (var sl in vitals.contentPanel.GetComponentsInChildren<Slider>())
            {
                // Each slider gets a FormSlider with an input field made as its child.
                var form = B.Add<FormSlider>(sl.gameObject, f => { f.slider = sl; f.sliderValueInputField = B.Input("Field", sl.transform); });
                // The two listeners keep the slider and the field in step: moving the slider calls
                // ChangeSliderValue, and ending an edit calls SetSliderValue.
                UnityEventTools.AddPersistentListener(sl.onValueChanged, form.ChangeSliderValue);
                UnityEventTools.AddPersistentListener(form.sliderValueInputField.onEndEdit, (UnityAction<string>)form.SetSliderValue);
            }
            // The 9 here must match the panel's interaction id given to Int above.
            B.Add<IdElement>(vitals.panel.gameObject, e => e.id = 9);
            var auto = B.Add<AutoLocalizationI2>(vitals.panel.gameObject, a =>
            {
                a.autoId = true;
                // The panel title's Localize reads key "Titulo" from table "Paneles", with useId
                // set.
                a.localizedTexts = new List<AutoLocalizationI2.LocalizedText> { new() { localize = vitals.titleText.GetComponent<Localize>(), table = "Paneles", key = "Titulo", useId = true } };
            });
            // The title is refreshed each time the panel's OnShow fires.
            UnityEventTools.AddPersistentListener(vitals.OnShow, auto.TextRefresh);
        }

        /// <summary>
        /// Builds a player template in the holder. Both versions get the parts shared by every
        /// player, and the VR one returns early with its "VR" and "NoVR" children inactive. Only
        /// the no-VR one gets a body collider, movement, jumping, a first-person look, a camera and
        /// a HUD with touch controls.
        /// </summary>
        static GameObject Player(bool vr, SAIPlayerRolBasedMaterialController.RolAndMaterial[] materials)
        {
            var root = B.Go(vr ? "PlayerVR" : "PlayerNoVR", prefabs);
            root.AddComponent<NetworkObject>();
            var vrPart = B.Go("VR", root.transform, false);
            var noVr = B.Go("NoVR", root.transform, false);
            // The body is the only renderer dyed by role, and it carries InvisibleIfOwnPlayer.
            var body = B.Add<MeshRenderer>("Body", root.transform, r => r.gameObject.AddComponent<InvisibleIfOwnPlayer>());
            var label = WC("NameLabel", root.transform, new Vector3(0, 2.1f, 0));
            label.gameObject.AddComponent<PlayerNameLabel>();
            // isNoVRPlayer is the reverse of vr, so each template says which child it uses.
            B.Add<PlayerController>(root, c => { c.vrPlayer = vrPart; c.noVrPlayer = noVr; c.isNoVRPlayer = !vr; });
            var net = B.Add<PlayerNet>(root, n => n.isVRPlayer = vr);
            B.Add<SetPlayerName>(root, s => s.playerNameLabel = T("Name", label.transform));
            B.Add<SAIPlayerRolBasedMaterialController>(root, m => { m.rolsAndMaterials = materials; m.playerDyeableRenderers = new Renderer[] { body }; });
            if (vr) return root;

            noVr.AddComponent<Rigidbody>();
            var capsule = B.Add<CapsuleCollider>(noVr, c => { c.center = new Vector3(0, 1, 0); c.radius = 0.3f; });
            var move = noVr.AddComponent<FirstPersonMovement>();
            // Jump's groundCheck is a private field, so it is set through B.Field by name.
            B.Field(noVr.AddComponent<Jump>(), "groundCheck", B.Add<GroundCheck>("GroundCheck", noVr.transform));
            var head = B.Go("Head", noVr.transform, new Vector3(0, 1.6f, 0));
            var look = head.AddComponent<FirstPersonLook>();
            // FirstPersonLook's "character" is private too; it is given the NoVR body's transform.
            B.Field(look, "character", noVr.transform);
            var cam = B.Go("Camera", head.transform);
            // The no-VR camera is also tagged MainCamera, nested under Head, under NoVR.
            cam.tag = "MainCamera";
            var camera = cam.AddComponent<Camera>();
            cam.AddComponent<Zoom>();
            var hud = B.Canvas("HUD", noVr.transform);
            // Each icon is an Image child of the HUD with its starting state: Dot on, Take and
            // Drop off.
            GameObject Icon(string n, bool on) { var i = B.Add<Image>(n, hud.transform).gameObject; i.SetActive(on); return i; }
            var interactor = B.Go("Interactor", noVr.transform);
            interactor.AddComponent<DisableIfSpectator>();
            var click = B.Add<NoVRInteraction>(interactor, n =>
            {
                n.cam = cam.transform; n.grabPivot = B.Go("GrabPivot", cam.transform, new Vector3(0, -0.3f, 0.8f)).transform;
                n.dot = Icon("Dot", true); n.take = Icon("Take", false); n.drop = Icon("Drop", false);
                // An interaction mask of -1 has all bits set, so no layer is excluded.
                n.canvasRaycaster = hud.GetComponent<GraphicRaycaster>(); n.interactionsLayerMask = -1;
            });
            // The touch controls: a tap button, a move stick and a look area
            var touch = B.Add<UiTouchConroller>("Touch", hud.transform, u => { u.fpsLook = look; u.fpsMove = move; u.fpsClick = click; });
            B.Button("TapButton", touch.transform, touch.ClickInput, "Tap");
            UnityEventTools.AddPersistentListener(B.Add<VirtualStick>("MoveStick", touch.transform).onDrag, touch.VirtualMoveInput);
            UnityEventTools.AddPersistentListener(B.Add<VirtualStick>("LookArea", touch.transform).onDrag, touch.VirtualLookInput);
            // The camera and the click interactor are listed with the player's components, and the
            // capsule with its colliders.
            net.playerComponents = new List<Behaviour> { camera, click };
            net.playerColliders = new List<Collider> { capsule };
            return root;
        }

        // The information board (PanelInformativoController) with its solution label prefab
        static void Board(UT6GameController ut6)
        {
            // The board is a world canvas at (0, 1.5, -3), behind the player's start.
            var board = WC("Pizarra", null, new Vector3(0, 1.5f, -3f));
            var t = board.transform;
            var pi = board.gameObject.AddComponent<PanelInformativoController>();
            pi.UT6GC = ut6;
            // Label texts get only a term; the numbers and statement are left for the controller
            // to fill.
            T("ExerciseLabel", t, "Game/Exercise");
            pi.ejNumberText = T("ExerciseNumber", t);
            pi.enunciateText = T("Statement", t);
            T("StepLabel", t, "Game/Step");
            pi.stepNumberText = T("StepNumber", t);
            pi.showSolutionsButton = Btn("ShowSolutionsButton", t, pi.ShowStepSolutions, "Game/ShowSolutions");
            pi.resolveStepButton = Btn("ResolveStepButton", t, pi.ResoStepButtonClicked, "Game/ResolveStep");
            pi.solutionsText = T("SolutionsTitle", t, "Game/Solutions").gameObject;
            pi.puntuationsText = T("PuntuationsTitle", t, "Game/Puntuations").gameObject;
            pi.totalPuntuationNumber = T("Total", t);
            pi.solutionsListPanel = B.Go("Solutions", t);
            pi.scrollPanel = B.Add<ScrollRect>("Scroll", pi.solutionsListPanel.transform);
            pi.solutionListContent = B.Go("Content", pi.scrollPanel.transform).transform;
            // The two scroll buttons call SolutionsScroll with +0.2 and -0.2.
            B.Button("ScrollUp", pi.solutionsListPanel.transform, () => pi.SolutionsScroll(0.2f), "^");
            B.Button("ScrollDown", pi.solutionsListPanel.transform, () => pi.SolutionsScroll(-0.2f), "v");
            pi.endEjButton = Btn("EndExerciseButton", t, pi.FinalizeExerciseButtonClicked, "Game/EndExercise");
            // The end-exercise button starts hidden.
            pi.endEjButton.SetActive(false);
            pi.backToLobbyButton = Btn("BackToLobbyButton", t, pi.GoBackToLobbyButtonClicked, "Game/BackToLobby");
            Btn("ExitButton", t, pi.GoBackToMainMenuButtonClicked, "Game/ExitGame");
            // The muted icon is an "(X)" text inside the voice chat button.
            pi.voiceChatMutedIcon = B.Text("Muted", B.Button("VoiceChatButton", t, pi.SwitchVoiceChat, "Voz").transform, "(X)").gameObject;

            var s = B.Add<SolutionPrefabControl>("SolutionLabel", prefabs);
            s.descriptionTxt = T("Description", s.transform).GetComponent<Localize>();
            // All three role texts and the OK/KO marks start hidden through Off.
            s.rol1Txt = Off(T("Rol1", s.transform, "Global/Assistant"));
            s.rol2Txt = Off(T("Rol2", s.transform, "Global/Nurse"));
            s.rol3Txt = Off(T("Rol3", s.transform, "Global/Medic"));
            s.puntuationTxt = T("Points", s.transform);
            s.okGo = Off(B.Text("Ok", s.transform, "OK"));
            s.koGo = Off(B.Text("Ko", s.transform, "KO"));
            pi.solutionLabelPrefab = s.gameObject;
        }

        // The screen canvas: pop-up parent and the in-game lobby overlay with its member label prefab
        static void Overlay()
        {
            // The overlay canvas is also the pop-up parent.
            var canvas = B.Canvas("Canvas", null, true);
            var lc = canvas.gameObject.AddComponent<InGameLobbyCanvasController>();
            B.Button("LobbyButton", canvas.transform, lc.ShowHideInGameLobbyBtn, "Lobby");
            lc.llpc = B.Add<InGameLobbyPanelController>("LobbyPanel", canvas.transform, p =>
            {
                p.llcc = lc;
                p.lobbyNameText = T("Name", p.transform); p.lobbyCodeText = T("Code", p.transform); p.lobbyVisibilityText = T("Visibility", p.transform);
                p.lobbyMembersParent = B.Go("Members", p.transform).transform;
                B.Button("LeaveButton", p.transform, p.LeaveLobby, "Salir");
                p.lobbyMemberLabelPrefab = B.Add<InGameLobbyMemberLabelController>("MemberLabel", prefabs, l =>
                {
                    l.MemberName = T("Name", l.transform); l.MemberConnectionMode = T("Connection", l.transform); l.MemberRol = T("Rol", l.transform);
                    l.MemberVRMode = T("VRMode", l.transform); l.MemberInteractor = T("Interactor", l.transform);
                    // The kick button starts hidden in each member label template.
                    l.kickPlayerButton = Off(B.Button("KickButton", l.transform, l.KickPlayerFromLobbyBtn, "X"));
                }).gameObject;
            });
        }

        /// <summary>
        /// Each interaction gets a root named "Int" plus its id, with a NetworkObject added before
        /// the interaction. set then fills the interaction's fields and builds its parts under that
        /// root.
        /// </summary>
        static T Int<T>(int id, Action<T, Transform> set) where T : Interaction
        {
            var go = B.Go("Int" + id);
            go.AddComponent<NetworkObject>();
            var i = go.AddComponent<T>();
            set(i, go.transform);
            return i;
        }

        /// <summary>
        /// The object sits at P(deg, 0.9), and a 0.4 m trigger box sits at P(deg) 1.2 m up.
        /// Activation is bound to the XR controller's trigger.
        /// </summary>
        static void Direct<T>(int id, float deg) where T : DirectInteraction => Int<T>(id, (d, t) =>
        {
            d.interactionObj = B.Go("Object", t, P(deg, 0.9f));
            d.triggerCollider = Box("Trigger", t, P(deg), 0.4f, true).GetComponent<Collider>();
            d.InputToActivate = new InputAction(binding: "<XRController>/triggerPressed");
        });

        // A quiz panel; hidden through its CanvasGroup so the content stays active (SliderPanelInteraction reads its active sliders at spawn)
        static Transform Panel(PanelInteraction p, Transform t, float deg, GameObject option)
        {
            // A world canvas 1.5 m up at deg on the circle, with title, content and option
            // template set, and fresh OnShow, OnHide and OnPanelResolved events.
            var c = WC("Panel", t, P(deg, 1.5f));
            p.panel = c; p.titleText = T("Title", c.transform); p.contentPanel = B.Go("Content", c.transform); p.optionPrefab = option;
            p.OnShow = new UnityEvent(); p.OnHide = new UnityEvent(); p.OnPanelResolved = new UnityEvent<bool>();
            var cg = c.gameObject.AddComponent<CanvasGroup>();
            // Hiding sets alpha 0 and turns off interaction and raycast blocking; Commands.Screen
            // skips texts under a group at alpha 0.
            void Show(bool on) { cg.alpha = on ? 1 : 0; cg.interactable = cg.blocksRaycasts = on; }
            // These are run-time listeners, not persistent ones like the others in this class.
            p.OnShow.AddListener(() => Show(true));
            p.OnHide.AddListener(() => Show(false));
            return c.transform;
        }

        /// <summary>
        /// The validate button is a RoundedImage button calling validate, labelled with
        /// "Paneles/Validate". With feedback, it also colours itself from the panel's resolved
        /// event, and the panel's own auto colouring is turned off.
        /// </summary>
        static Button Validate(Transform panel, UnityAction validate, PanelInteraction p, bool feedback)
        {
            var b = B.Add<Button>("Validate", panel);
            var ri = b.gameObject.AddComponent<RoundedImage>();
            b.targetGraphic = ri;
            UnityEventTools.AddPersistentListener(b.onClick, validate);
            T("Text", b.transform, "Paneles/Validate");
            if (feedback)
            {
                ri.gameObject.AddComponent<ColoredGraphicUI>();
                var f = B.Add<PanelValidateButtonFeedback>(b.gameObject, x => x.RI = ri);
                UnityEventTools.AddPersistentListener(p.OnPanelResolved, f.SetFeedbackImageColor);
                p.autoColorButton = false;
            }
            return b;
        }

        /// <summary>
        /// A trace drawn by a LineRenderer with 50 points and two curve shapes. Each curve start
        /// calls NextCurva.
        /// </summary>
        static CardiogramaController Cardio(string name, Transform parent)
        {
            var go = B.Go(name, parent);
            go.AddComponent<LineRenderer>();
            return B.Add<CardiogramaController>(go, c =>
            {
                c.puntosLinea = 50; c.canvasSize = 100; c.tiempoLinea = 2; c.multiplicadorCurva = 10; c.randomize = 0.1f;
                c.curvaCardio = new[]
                {
                    new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(0.3f, -0.3f), new Keyframe(1, 0)),
                    new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 0.8f), new Keyframe(0.35f, -0.2f), new Keyframe(1, 0)),
                };
                UnityEventTools.AddPersistentListener(c.inicioCurva, c.NextCurva);
            });
        }

        // A networked grabbable (kept in place: no gravity) that players take and hand over
        static HVRGrabbable Grab(string name, Transform parent, Vector3 at)
        {
            // A 0.3 m box with a gravity-free rigidbody, a network object, the grabbable, and
            // ownership change.
            var go = Box(name, parent, at, 0.3f);
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<NetworkObject>();
            var g = go.AddComponent<HVRGrabbable>();
            go.AddComponent<NetworkChangeOwnership>();
            return g;
        }

        /// <summary>
        /// A cube collider of side size at a local position; trigger true makes it a trigger
        /// volume.
        /// </summary>
        static GameObject Box(string name, Transform parent, Vector3 at, float size, bool trigger = false)
        {
            var go = B.Go(name, parent, at);
            B.Add<BoxCollider>(go, c => { c.size = Vector3.one * size; c.isTrigger = trigger; });
            return go;
        }

        // A point on the circle of radius r around the player's start, deg clockwise from ahead (+z)
        static Vector3 P(float deg, float y = 1.2f, float r = 3f) => new Vector3(r * Mathf.Sin(deg * Mathf.Deg2Rad), y, r * Mathf.Cos(deg * Mathf.Deg2Rad));

        /// <summary>
        /// A canvas switched to world space and placed at a local position.
        /// </summary>
        static Canvas WC(string name, Transform parent, Vector3 at)
        {
            var c = B.Canvas(name, parent);
            c.renderMode = RenderMode.WorldSpace;
            c.transform.localPosition = at;
            return c;
        }

        /// <summary>
        /// A null term leaves the Localize component without a term.
        /// </summary>
        static TextMeshProUGUI T(string name, Transform parent, string term = null)
        {
            var t = B.Text(name, parent);
            if (term != null) t.GetComponent<Localize>().mTerm = term;
            return t;
        }

        /// <summary>
        /// The button is made with no label, then a "Text" child carries the localized term.
        /// </summary>
        static GameObject Btn(string name, Transform parent, UnityAction onClick, string term)
        {
            var b = B.Button(name, parent, onClick);
            T("Text", b.transform, term);
            return b.gameObject;
        }

        /// <summary>
        /// Deactivates the component's object and returns that object, so fields holding
        /// GameObjects can take it directly.
        /// </summary>
        static GameObject Off(Component c) { c.gameObject.SetActive(false); return c.gameObject; }
    }
}
