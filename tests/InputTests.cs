using System;
using System.Diagnostics;
using Host;
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.ControllerInput;
using HurricaneVR.Framework.Core.UI;
using HurricaneVR.Framework.Shared;
using MultiplayerKitForHVR.General;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Made;
using S = Interaction.State;

/// <summary>Jobs 20 (no-VR and touch controls, on the Game scene) and 21 (VR input rules, on a made rig).</summary>
public class InputTests
{
    // The Game scene, offline, in a role (on a platform).
    sealed class Game : IDisposable
    {
        readonly Process portal;
        public Game(int role, RuntimePlatform? platform = null)
        {
            Application.SetPlatform(platform);
            Play.Boot();
            portal = Play.Portal();
            Play.Do("type Canvas/Login/UserCode ENF001", "click Canvas/Login/LogInButton");
            Play.Until(() => Commands.Find("Canvas/ConnectionOptions") != null);
            Play.Do("click Canvas/ConnectionOptions/OfflineModeButton", "choose Canvas/OfflineMode/Parameters/Role " + role, "click Canvas/OfflineMode/StartButton");
            Play.Until(() => NoVr != null && State(1) == S.Interactable);
        }
        public void Dispose() { portal.Kill(); Application.SetPlatform(null); }
    }

    static NoVRInteraction NoVr => UnityEngine.Object.FindAnyObjectByType<NoVRInteraction>();
    static S State(int id) => Interaction.interactions[id].actualState.Value;
    static string Icon => NoVr.take.activeSelf ? "take" : NoVr.drop.activeSelf ? "drop" : "dot";
    static Transform Find(string path) => Commands.Find(path).transform;
    static void Click(string path) => Play.Do("look " + path, "mouse left");

    [Fact]
    public void No_VR_and_touch_controls()
    {
        using var game = new Game(0);
        Assert.Null(Commands.Find("PlayerNoVR(Clone)/NoVR/HUD/Touch"));
        Play.Do("look Int1/Trigger");
        Assert.Equal("take", Icon);
        Play.Do("mouse left");
        Assert.Equal((S.Done, "dot"), (State(1), Icon));

        // The door (open) closes; the drawer (closed) opens.
        Click("Int3/Door");
        Assert.Equal((S.Done, 0f), (State(3), ((DoorInteraction)Interaction.interactions[3]).door.CurrentAngle));
        Play.Do("click Int4/Panel/Content/ButtonOption(Clone)");
        Click("Int5/Aim");
        var drawer = ((DrawerInteraction)Interaction.interactions[5]).drawer;
        Assert.Equal((S.Done, drawer.EndPosition), (State(5), drawer.transform.localPosition));
    }

    [Fact]
    public void NoVR_take_drop_place_and_press()
    {
        using var game = new Game(1);
        Click("Int1/Trigger");
        Click("Int2/Trigger");
        Play.Do("click Int4/Panel/Content/ButtonOption(Clone)");

        // Taken: in use, frozen, at the pivot; a right click drops it.
        var item = Find("Int6/Pulsioximetro");
        var (body, use) = (item.GetComponent<Rigidbody>(), item.GetComponent<NetworkChangeOwnership>().InUse);
        Click("Int6/Pulsioximetro");
        Assert.True(use.Value && body.isKinematic && !body.detectCollisions);
        Near(NoVr.grabPivot.position, item.position);
        Play.Do("mouse right");
        Assert.False(use.Value || body.isKinematic);

        // Placed on its socket: done.
        Play.Do("look Int6/Pulsioximetro", "mouse left", "look Int6/Socket");
        Assert.Equal("drop", Icon);
        Play.Do("mouse left");
        Assert.Equal(S.Done, State(6));

        // Step right; an HVR socket: place, take back, switch to the right one.
        Input.SetAxis("Horizontal", 1);
        Engine.Run(0.4f);
        Input.SetAxis("Horizontal", 0);
        Assert.InRange(Camera.main.transform.position.x, 1.9f, 2.1f);
        var socket = Find("Int7/Socket").GetComponent<NetworkedSocketScript>();
        var wrong = Find("Int7/ManguitoPediatrico").GetComponent<Rigidbody>();
        Click("Int7/ManguitoPediatrico");
        Play.Do("look Int7/Socket");
        Assert.Equal("drop", Icon);
        Play.Do("mouse left");
        Assert.Equal(("ManguitoPediatrico", "take"), (socket.GrabbedTarget?.name, Icon));
        Play.Do("mouse left");
        Assert.Null(socket.GrabbedTarget);
        Click("Int7/Manguito");
        Click("Int7/Socket");
        Assert.True(State(7) == S.Done && !wrong.isKinematic);

        // A button jumps to its end.
        Play.Do("look Int8/Button");
        Assert.Equal("drop", Icon);
        Play.Do("mouse left");
        Assert.Equal(S.Done, State(8));
    }

    [Fact]
    public void Touch_look_walk_zoom_and_jump()
    {
        using var game = new Game(0, RuntimePlatform.IPhonePlayer);
        var touch = Find("PlayerNoVR(Clone)/NoVR/HUD/Touch").GetComponent<UiTouchConroller>();
        Transform body = touch.fpsMove.transform, head = touch.fpsLook.transform;
        var rb = body.GetComponent<Rigidbody>();

        // A tap is a left click.
        Play.Do("look Int1/Trigger");
        touch.ClickInput();
        Engine.Run(0.1f);
        Assert.Equal(S.Done, State(1));

        // A handed delta turns once, the mouse while it moves; pitch stops at 90.
        touch.VirtualLookInput(new Vector2(10, 5));
        Engine.Step();
        Near(new Vector3(350, 20), new Vector3(head.localEulerAngles.x, body.localEulerAngles.y));
        Input.SetAxis("Mouse X", 5); Input.SetAxis("Mouse Y", 100);
        Engine.Step();
        Input.SetAxis("Mouse X", 0); Input.SetAxis("Mouse Y", 0);
        Engine.Step();
        Near(new Vector3(270, 30), new Vector3(head.localEulerAngles.x, body.localEulerAngles.y));

        // The stick walks where the body faces until released.
        touch.VirtualMoveInput(Vector2.up);
        Engine.Step();
        Near(body.rotation * new Vector3(0, 0, 5), new Vector3(rb.velocity.x, 0, rb.velocity.z));
        touch.VirtualMoveInput(Vector2.zero);
        Engine.Step();
        Assert.Equal(0f, rb.velocity.x);

        // The wheel zooms from 60 to 15 degrees.
        foreach (var (notches, fov) in new[] { (10, 37.5f), (100, 15f) })
        {
            Input.Scroll(new Vector2(0, notches));
            Engine.Step();
            Assert.Equal(fov, Camera.main.fieldOfView, 3);
        }

        // Jumps from the ground only; landing raises Grounded.
        var ground = body.GetComponentInChildren<GroundCheck>();
        int landings = 0;
        ground.Grounded += () => landings++;
        Play.Do("key Space");
        Assert.True(body.position.y > 0.1f && !ground.isGrounded);
        float vy = rb.velocity.y;
        Input.Press(KeyCode.Space);
        Engine.Step();
        Assert.True(rb.velocity.y < vy);
        Play.Until(() => ground.isGrounded);
        Assert.Equal(1, landings);
    }

    // Controllers, inputs with a pointer per hand, the VR input module; a menu.
    static (TORVAVOPlayerInputs, HVRController, HVRController, GameObject) Rig()
    {
        TORVAVOPlayerInputs inputs = null; HVRInputManager m = null;
        Scene(() =>
        {
            B.Add<EventSystem>("EventSystem", null).gameObject.AddComponent<HVRInputModule>();
            m = B.Add<HVRInputManager>("InputManager", null);
            m.LeftController = B.Add<HVRController>("Left", m.transform, c => c.Side = HVRHandSide.Left);
            m.RightController = B.Add<HVRController>("Right", m.transform, c => c.Side = HVRHandSide.Right);
            inputs = B.Add<TORVAVOPlayerInputs>("Player", null);
            inputs.UiPointerLeft = B.Add<SAIUIPointer>("LeftPointer", inputs.transform, p => p.HandSide = HVRHandSide.Left);
            inputs.UiPointerRight = B.Add<SAIUIPointer>("RightPointer", inputs.transform, p => p.HandSide = HVRHandSide.Right);
        });
        return (inputs, m.LeftController, m.RightController, B.Go("Menu"));
    }

    [Fact]
    public void VR_input_rules()
    {
        var (inputs, _, right, menu) = Rig();
        right.JoystickAxis = new Vector2(0, 0.8f);
        Engine.Step();
        Assert.True(inputs.IsTeleportActivated);

        // Aiming at a menu: the stick scrolls it, no teleport.
        inputs.UiPointerRight.CurrentUIElement = menu;
        Engine.Step();
        Assert.True(!inputs.IsTeleportActivated && inputs.IsTeleportDeactivated);
        Assert.Equal(new Vector2(0, 0.8f), inputs.UiPointerRight.PointerEventData.scrollDelta);
    }

    [Fact]
    public void VR_input_rules_grip_pointer_side_and_dead_zone()
    {
        var (inputs, left, right, menu) = Rig();
        // Grip held: no teleport.
        right.JoystickAxis = new Vector2(0.6f, 0.8f);
        right.GripButtonState.Active = true;
        Engine.Step();
        Assert.Equal((false, new Vector2(0.6f, 0.8f)), (inputs.IsTeleportActivated, inputs.TurnAxis));

        // Only this hand's pointer over UI blocks; it blocks turning too.
        right.GripButtonState.Active = false;
        inputs.UiPointerLeft.CurrentUIElement = menu;
        Engine.Step();
        Assert.True(inputs.IsTeleportActivated);
        inputs.UiPointerRight.CurrentUIElement = menu;
        Engine.Step();
        Assert.Equal(Vector2.zero, inputs.TurnAxis);

        // Teleport on the left: the left pointer rules.
        inputs.TeleportHandSide = HVRHandSide.Left;
        left.JoystickAxis = new Vector2(0, 0.9f);
        inputs.UiPointerRight.CurrentUIElement = null;
        Engine.Step();
        Assert.False(inputs.IsTeleportActivated);
        inputs.UiPointerLeft.CurrentUIElement = null;
        Engine.Step();
        Assert.True(inputs.IsTeleportActivated);

        // Drift within the 0.1 dead zone: no scroll.
        left.JoystickAxis = new Vector2(0.05f, 0.05f);
        Engine.Step();
        Assert.Equal(Vector2.zero, inputs.UiPointerLeft.PointerEventData.scrollDelta);
    }
}
