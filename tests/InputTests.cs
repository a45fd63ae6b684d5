using System;
using System.Diagnostics;
using System.Linq;
using Host;
using HurricaneVR.Framework.Shared;
using MultiplayerKitForHVR.General;
using UnityEngine;
using Xunit;
using static Made;
using S = Interaction.State;

/// <summary>The no-VR and touch controls and the VR input rules, on the Game scene.</summary>
public class InputTests
{
    // The Game scene, offline, in a role (with start options).
    sealed class Game : IDisposable
    {
        readonly Process portal;
        public Game(int role, params string[] options)
        {
            Play.Boot(options);
            portal = Play.Portal();
            Play.Do("type Canvas/Login/UserCode ENF001", "click Canvas/Login/LogInButton");
            Play.Until(() => Commands.Find("Canvas/ConnectionOptions") != null);
            Play.Do("click Canvas/ConnectionOptions/OfflineModeButton", "choose Canvas/OfflineMode/Parameters/Role " + role, "click Canvas/OfflineMode/StartButton");
            Play.Until(() => Commands.Find("Pizarra") != null && Interaction.interactions.TryGetValue(1, out var i) && i.actualState.Value == S.Interactable);
        }
        public void Dispose() => portal.Kill();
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
        Play.Do("hold D 0.4");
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
        using var game = new Game(0, "--android");
        const string touch = "PlayerNoVR(Clone)/NoVR/HUD/Touch/";
        Transform body = Find("PlayerNoVR(Clone)/NoVR"), head = Find("PlayerNoVR(Clone)/NoVR/Head");
        var rb = body.GetComponent<Rigidbody>();

        // The look area turns once, the mouse as it moves; pitch stops at 90.
        Play.Do("stick " + touch + "LookArea 10 5");
        Near(new Vector3(350, 20), new Vector3(head.localEulerAngles.x, body.localEulerAngles.y));
        Play.Do("mouse move 5 100");
        Near(new Vector3(270, 30), new Vector3(head.localEulerAngles.x, body.localEulerAngles.y));

        // A tap is a left click.
        Play.Do("look Int1/Trigger", "click " + touch + "TapButton");
        Assert.Equal(S.Done, State(1));

        // The stick walks where the body faces until released.
        Play.Do("stick " + touch + "MoveStick 0 1");
        Near(body.rotation * new Vector3(0, 0, 5), new Vector3(rb.velocity.x, 0, rb.velocity.z));
        Play.Do("stick " + touch + "MoveStick 0 0");
        Assert.Equal(0f, rb.velocity.x);

        // The wheel zooms from 60 to 15 degrees.
        foreach (var (notches, fov) in new[] { (10, 37.5f), (100, 15f) })
        {
            Play.Do("mouse scroll " + notches);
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
        // Grounded again only within its distance of the floor.
        Play.Until(() => ground.isGrounded);
        Assert.InRange(ground.transform.position.y, 0f, ground.distanceThreshold + 0.001f);
        Assert.Equal(1, landings);
    }

    static string VR => Play.Screen.Split('\n').Single(l => l.StartsWith("VR: "));

    [Fact]
    public void VR_input_rules()
    {
        using var game = new Game(0, "--vr");
        Play.Do("vr right stick 0 0.8");
        Assert.StartsWith("VR: teleport aiming, turning (0.00, 0.80)", VR);

        // Aiming at a menu: the stick scrolls it, no teleport.
        Play.Do("vr right point Pizarra/ResolveStepButton");
        Assert.Equal("VR: teleport off, turning no, left pointer on nothing, right pointer on Pizarra/ResolveStepButton scrolling (0.00, 0.80)", VR);

        // A hand in the basin and its trigger: the hand wash.
        Play.Do("vr left touch Int1/Trigger");
        Assert.Equal(S.Interactable, State(1));
        Play.Do("vr left trigger");
        Assert.Equal(S.Done, State(1));
    }

    [Fact]
    public void VR_input_rules_grip_pointer_side_and_dead_zone()
    {
        using var game = new Game(0, "--vr");
        // Grip held: no teleport.
        Play.Do("vr right stick 0.6 0.8", "vr right grip on");
        Assert.StartsWith("VR: teleport off, turning (0.60, 0.80)", VR);

        // Only this hand's pointer over UI blocks; it blocks turning too.
        Play.Do("vr right grip off", "vr left point Pizarra/ResolveStepButton");
        Assert.StartsWith("VR: teleport aiming", VR);
        Play.Do("vr right point Pizarra/ExitButton");
        Assert.StartsWith("VR: teleport off, turning no", VR);

        // A rig teleporting with the left hand: the left pointer rules.
        UnityEngine.Object.FindAnyObjectByType<TORVAVOPlayerInputs>().TeleportHandSide = HVRHandSide.Left;
        Play.Do("vr left stick 0 0.9", "vr right point none");
        Assert.StartsWith("VR: teleport off", VR);
        Play.Do("vr left point Int1");
        Assert.StartsWith("VR: teleport aiming", VR);

        // Drift within the 0.1 dead zone: no scroll.
        Play.Do("vr left stick 0.05 0.05", "vr left point Pizarra/ExitButton");
        Assert.EndsWith("left pointer on Pizarra/ExitButton, right pointer on nothing", VR);
    }
}
