/*
 * Exercises the Game scene's numbered interactions end to end. Each test starts a session for a
 * role through helpers imported from GameTests, then drives it with typed Host commands (look,
 * click, VR touch, wait) or with direct calls on HurricaneVR components. It then checks each
 * interaction's state and correctness flag. S, IsDone and At wrap lookups by interaction id or
 * scene path, while Panel and Pick reach a panel interaction and click one of its generated
 * options. The assembly disables test parallelization, so tests run one after another, and "wait"
 * commands let the scene advance between a change and the assertion that reads it.
 */
using System.Linq;
using Host;
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.Grabbers;
using MultiplayerKitForHVR.General;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using static GameTests;
using Rol = TORVAVOPlayerManager.PlayerRol;
using State = Interaction.State;

/// <summary>
/// The Game scene's interactions, played from the main menu's Offline panel.
/// </summary>
public class InteractionTests
{
    static State S(int id) => I(id).actualState.Value;
    /// <summary>
    /// Compares state and resolvedCorrectly as one tuple, so a failure shows both; Done with false
    /// is how a wrong answer is recorded, as with interaction 10 below.
    /// </summary>
    static void IsDone(int id, bool correct) => Assert.Equal((State.Done, correct), (S(id), I(id).resolvedCorrectly.Value));
    /// <summary>
    /// World position, used to move objects onto a trigger or socket.
    /// </summary>
    static Vector3 At(string path) => Commands.Find(path).transform.position;

    [Fact]
    public void Hands_on_interactions()
    {
        Offline(Rol.Nurse, vr: true);
        var hand = Get<HVRHandGrabber>("VRRig/LeftHand");
        // The touch must come first: in VR_input_rules a touch alone leaves interaction 1
        // Interactable and only the trigger completes it.
        Play.Do("vr left touch Int1/Trigger", "vr left trigger");
        IsDone(1, true);
        // isDoneOnLocalPlayer tells completion by this player apart from completion by resolving
        // the step, the opposite case checked in Interaction_state_rules.
        Assert.True(((MultiUserDirectInteraction)I(1)).isDoneOnLocalPlayer());
        Play.Do("vr left touch Int2/Trigger", "vr left trigger");
        IsDone(2, true);
        Assert.True(Active("Electrocardiografo/Pegatina"));
        ResolveUntil(3);

        // the pulse oximeter in its socket counts only once nobody holds it
        var oximeter = Get<HVRGrabbable>("Int6/Pulsioximetro");
        // While held the oximeter is marked InUse, so moving it onto the socket leaves interaction
        // 6 Interactable with the gizmo showing.
        hand.TryGrab(oximeter, true);
        Assert.True(oximeter.GetComponent<NetworkChangeOwnership>().InUse.Value);
        oximeter.transform.position = At("Int6/Socket");
        Play.Do("wait 0.2");
        Assert.Equal(State.Interactable, S(6));
        Assert.True(Active("Int6/Socket/Gizmo"));
        // Letting go is what completes it: after 0.2 s the placed model replaces the loose
        // oximeter and the gizmo hides.
        hand.ForceRelease();
        Play.Do("wait 0.2");
        IsDone(6, true);
        Assert.True(Active("Int6/Socket/Placed") && !Active("Int6/Pulsioximetro") && !Active("Int6/Socket/Gizmo"));
        Assert.True(Active("Patient/Mujer/Dedo/PulsiOximetro/Canvas"));

        // the cuff: the wrong size is noted (no points), the right one completes it
        var socket = Get<NetworkedSocketScript>("Int7/Socket");
        // Socket grabs are called directly, with no hand; the wrong size first leaves 7
        // Interactable.
        socket.TryGrab(Get<HVRGrabbable>("Int7/ManguitoPediatrico"));
        Play.Do("wait 0.1");
        Assert.Equal(State.Interactable, S(7));
        socket.TryGrab(Get<HVRGrabbable>("Int7/Manguito"));
        Play.Do("wait 0.1");
        IsDone(7, true);
        // Although IsDone reports correct, the Nurse's points entry at index 7 is 0 because the
        // wrong cuff was tried first.
        Assert.Equal(0, Gc.GetRolCurrentPoints(Rol.Nurse)[7]);
        Assert.False(socket.CanInteract || Get<HVRGrabbable>("Int7/ManguitoPediatrico").enabled);

        // the monitor's button, pushed down
        var button = Get<HVRPhysicsButton>("Int8/Button");
        // Putting the button at EndPosition directly counts as a full press once the scene steps.
        button.transform.localPosition = button.EndPosition;
        Play.Do("wait 0.1");
        IsDone(8, true);
        Assert.True(Active("Electrocardiografo/Papel") && !button.enabled);
        ResolveUntil(9);
        Play.Do("vr left touch Int23/Trigger", "vr left trigger");
        IsDone(23, true);
    }

    [Fact]
    public void Doors_and_drawers()
    {
        Offline(Rol.Assistant);
        ResolveUntil(1);
        // the door starts open; pushed to 5 degrees ajar it doesn't count (that's nearer shut: a click opens it, another shuts it)
        var door = Get<HVRPhysicsDoor>("Int3/Door");
        // Waits until the door is open and driven by physics (not kinematic) before rotating it by
        // hand.
        Play.Until(() => door.Opened && !door.GetComponent<Rigidbody>().isKinematic);
        door.transform.localEulerAngles = new Vector3(0, 5, 0);
        Play.Do("wait 0.1");
        Assert.Equal(State.Interactable, S(3));
        Play.Do("look Int3/Door", "mouse left");
        // The first click opens it (Opened true); the second shuts it, to angle 0 within two
        // decimals.
        Assert.True(door.Opened);
        Play.Do("mouse left");
        IsDone(3, true);
        Assert.Equal(0, door.CurrentAngle, 2);
        // Once completed the door body turns kinematic and the component is disabled, so it no
        // longer moves.
        Assert.True(door.GetComponent<Rigidbody>().isKinematic && !door.enabled);
        ResolveUntil(3);
        var drawer = Get<HVRPhysicsDrawer>("Int5/Int5 - Drawer");
        Assert.Equal(drawer.StartPosition, drawer.transform.localPosition);
        Play.Do("look Int5/Aim", "mouse left");
        IsDone(5, true);
        Assert.Equal(drawer.EndPosition, drawer.transform.localPosition);
        Assert.False(drawer.enabled || drawer.GetComponent<HVRGrabbable>().enabled);
    }

    [Fact]
    public void A_door_under_a_turned_parent_moves_on_its_own_hinge()
    {
        Offline(Rol.Assistant);
        var door = Get<HVRPhysicsDoor>("Int3/Door");
        // The parent is turned 90 degrees about Y; CurrentAngle is then compared to MaxAngle and
        // MinAngle, so it must be measured on the door's own hinge.
        Commands.Find("Int3").transform.rotation = Quaternion.Euler(0, 90, 0);
        // shown again, it stands at its starting end, open
        I(3).SetState(State.Hidden);
        I(3).SetState(State.Visible);
        Play.Do("wait 0.1");
        Assert.Equal(door.MaxAngle, door.CurrentAngle, 2);
        // a click shuts it on its hinge, which completes it
        ResolveUntil(1);
        Play.Until(() => !door.GetComponent<Rigidbody>().isKinematic);
        Play.Do("look Int3/Door", "mouse left");
        IsDone(3, true);
        Assert.Equal(door.MinAngle, door.CurrentAngle, 2);
    }

    [Fact]
    public void Interaction_state_rules()
    {
        Offline(Rol.Nurse);
        // only an Interactable interaction can be done
        I(2).InteractionDoneServerRpc(true);
        Assert.Equal((State.Visible, false), (S(2), I(2).resolvedCorrectly.Value));
        // Interactable shows as Visible to a player without its role
        I(12).SetState(State.Interactable);
        I(9).SetState(State.Interactable);
        Play.Do("wait 0.1");
        // For the Nurse, 12's Validate stays disabled while 9's is enabled.
        Assert.False(Get<Button>("Int12/Panel/Validate").interactable);
        Assert.True(Get<Button>("Int9/Panel/Validate").interactable);

        // with an input bound, a hand in reach completes it only when the input triggers
        ((DirectInteraction)I(2)).InputToActivate = new InputAction("Usar", binding: "<Keyboard>/e");
        var trigger = Get<DirectInteractionTrigger>("Int2/Trigger");
        // a resolved step's hand wash is done, but not by this player
        Play.Do("click Pizarra/ResolveStepButton");
        Assert.Equal(State.Done, S(1));
        Assert.False(((MultiUserDirectInteraction)I(1)).isDoneOnLocalPlayer());
        // A plain object tagged Hand with a 0.1 box collider is enough to be counted in
        // handsOnReach.
        var hand = new GameObject("Mano") { tag = "Hand" };
        var col = hand.AddComponent<BoxCollider>();
        col.size = Vector3.one * 0.1f;
        hand.transform.position = At("Int2/Trigger");
        Play.Do("wait 0.1");
        Assert.Single(trigger.handsOnReach);
        Assert.Equal(State.Interactable, S(2));
        // the hand switched off inside the trigger still leaves it
        col.enabled = false;
        Play.Do("wait 0.1", "key E");
        Assert.Empty(trigger.handsOnReach);
        Assert.Equal(State.Interactable, S(2));
        col.enabled = true;
        Play.Do("wait 0.1", "key E");
        IsDone(2, true);
    }

    /// <summary>
    /// Unchecked cast: an id whose interaction is another panel type throws InvalidCastException.
    /// </summary>
    static T Panel<T>(int id) where T : PanelInteraction => (T)I(id);
    // Clicks a panel's option by its path: the Nth of the options' repeated name.
    static void Pick(int id, Component option)
    {
        var content = option.transform.parent;
        // The index is the option's place among content's children plus one, so the third child is
        // clicked as [3].
        Play.Do($"click Int{id}/Panel/Content/{option.name}[{Enumerable.Range(0, content.childCount).First(i => content.GetChild(i) == option.transform) + 1}]");
    }

    [Fact]
    public void Panel_interactions()
    {
        Offline(Rol.Medic);
        ResolveUntil(7);
        // one click answers a button quiz: the options show their correctness, lock, and hide after a while
        var quiz = Panel<ButtonPanelInteraction>(10);
        // Sorted first because dictionary keys have no guaranteed order; the quiz has options 0 to
        // 3.
        Assert.Equal(Enumerable.Range(0, 4), quiz.options.Keys.OrderBy(k => k));
        Assert.Equal(new[] { T("Paneles/Opcion10_1") }, quiz.options.Values.Where(o => o.isCorrect).Select(o => o.text.text));
        // Any incorrect option resolves 10 as wrong with a single click.
        Pick(10, quiz.options.Values.First(o => !o.isCorrect).button);
        IsDone(10, false);
        Assert.All(quiz.options.Values, o => Assert.Equal((false, o.isCorrect ? Color.green : Color.red), (o.button.interactable, o.button.targetGraphic.color)));
        // Alpha is still 1 right after answering and reaches 0 within 4 s.
        Assert.Equal(1f, Get<CanvasGroup>("Int10/Panel").alpha);
        Play.Do("wait 4");
        Assert.Equal(0f, Get<CanvasGroup>("Int10/Panel").alpha);

        // a tick quiz is right only with exactly the right options ticked
        var ticks = Panel<TogglePanelInteraction>(11);
        // Ticks every correct option plus option id 3; the wrong result then shows id 3 is
        // incorrect, and one extra tick spoils an otherwise full set.
        foreach (var o in ticks.options.Values.Where(o => o.isCorrect || o.id == 3)) Pick(11, o.toogle);
        var validate = Get<Button>("Int11/Panel/Validate");
        var colour = validate.targetGraphic.color;
        Play.Do("click Int11/Panel/Validate");
        IsDone(11, false);
        Assert.Equal(Color.red, validate.targetGraphic.color);
        Assert.NotEqual(colour, Color.red);
        // The red comes with no ColoredGraphicUI component on the button.
        Assert.Null(validate.GetComponent<ColoredGraphicUI>());
        // Answering 11 leaves the step value at 9.
        Assert.Equal(9, Gc.currentStep.Value);
    }

    [Fact]
    public void Bed_position_and_vital_signs_panels()
    {
        Offline(Rol.Nurse);
        ResolveUntil(2);
        var bed = Panel<PosicionCamaInteraction>(4);
        Pick(4, bed.options.Values.Single(o => o.isCorrect).button);
        IsDone(4, true);
        // The single correct option sets every character animator's PositionIndex to Fowler's
        // integer.
        Assert.All(Object.FindAnyObjectByType<PatientController>().characterAnimators, a => Assert.Equal((int)UT6Data.Posicion.Fowler, a.GetInteger("PositionIndex")));
        ResolveUntil(6);
        // FR 30 is the value judged wrong: its handle turns red while FC 78 and SPO2 97 turn
        // green, and the panel resolves incorrectly.
        Play.Do("slide Int9/Panel/Content/FC 78", "slide Int9/Panel/Content/FR 30", "slide Int9/Panel/Content/SPO2 97");
        // Slider values appear on screen with two decimals.
        Assert.Contains("Int9/Panel/Content/FR/Value: 30.00", Play.Screen);
        Play.Do("click Int9/Panel/Validate");
        IsDone(9, false);
        Assert.Equal(Color.red, Get<Button>("Int9/Panel/Validate").targetGraphic.color);
        Assert.Equal(new[] { Color.green, Color.red, Color.green }, new[] { "FC", "FR", "SPO2" }.Select(s => Get<Slider>("Int9/Panel/Content/" + s).handleRect.GetComponent<Graphic>().color));
        Assert.False(Get<Slider>("Int9/Panel/Content/FC").interactable);
    }

    [Fact]
    public void Objects_quiz_and_the_resolved_label()
    {
        Offline(Rol.Assistant);
        ResolveUntil(8);
        var quiz = Panel<ObjectsQuestionaryInteraction>(12);
        Assert.Equal(State.Interactable, S(12));
        // the tray shows the objects of the correct options (at least one); ticking those is right
        Assert.Contains(quiz.quizObjects, o => o.activeSelf);
        // quizObjects is indexed by option id; each object is active exactly when its option is
        // correct.
        Assert.All(quiz.options.Values, o => Assert.Equal(o.isCorrect, quiz.quizObjects[o.id].activeSelf));
        foreach (var o in quiz.options.Values.Where(o => o.isCorrect)) Pick(12, o.toogle);
        Play.Do("click Int12/Panel/Validate");
        IsDone(12, true);
        Assert.Equal(Color.green, Get<Button>("Int12/Panel/Validate").targetGraphic.color);
        // With selectMissing set, calling StateDone again flips visibility: objects of incorrect
        // options show and correct ones hide.
        quiz.selectMissing = true;
        quiz.StateDone();
        Assert.All(quiz.options.Values, o => Assert.NotEqual(o.isCorrect, quiz.quizObjects[o.id].activeSelf));

        var label = Get<ResolvedPanelController>("ResolvedPanel");
        label.Activate("12", Rol.Assistant);
        Play.Do("wait 1");
        Assert.Contains("ResolvedPanel/Resolved: " + T("Interacciones/12"), Play.Screen);
        Assert.Contains("ResolvedPanel/Rol: " + T("Global/Assistant"), Play.Screen);
        // The label faces 180 degrees about Y and is fully opaque one second after Activate.
        Assert.Equal(180, label.transform.eulerAngles.y, 1);
        Assert.Equal(1f, label.cnvGroup.alpha);
        // After a further 4.5 s it is partway through fading, then deactivates within 3 s.
        Play.Do("wait 4.5");
        Assert.InRange(label.cnvGroup.alpha, 0.02f, 0.99f);
        Play.Until(() => !Active("ResolvedPanel"), 3);
    }
}
