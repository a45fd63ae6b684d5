using System;
using Host;
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.Player;
using HurricaneVR.TechDemo.Scripts;
using MultiplayerKitForHVR.Assets;
using MultiplayerKitForHVR.General;
using MultiplayerKitForHVR.Manager;
using MultiplayerKitForHVR.Player;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Unity.Services.Authentication;
using UnityEngine;
using Xunit;
using static Made;
using P = Unity.Netcode.Transports.UTP.UnityTransport.ProtocolType;

/// <summary>Helpers of the Kit, Input and Ui tests.</summary>
static class Made
{
    public static readonly Color Red = new Color(1, 0, 0, 1), Green = new Color(0, 1, 0, 1);
    public static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, expected + " != " + actual);
}

/// <summary>The multiplayer kit, through its example scene (Host's kit option), and the Game scene's grabbables.</summary>
public class KitTests
{
    static NetworkManager Nm => NetworkManager.Singleton;
    static P Protocol => Nm.GetComponent<UnityTransport>().Protocol;
    static Transform Find(string path) => Commands.Find(path).transform;
    static Transform Cam => Camera.main.transform;

    // Boots the kit's scene and waits for TestLobby's sign-in.
    static void Kit(string start = null)
    {
        Commands.SettleSeconds = 0.5f;
        KitBuilder.Start();
        Play.Until(() => AuthenticationService.Instance.IsSignedIn);
        if (start != null) Play.Do("click Canvas/" + start + "Button");
    }

    static void Press(string keys) { foreach (char c in keys) Play.Do("look Props/Keypad/Key" + c, "mouse left"); }

    [Fact]
    public void Multiplayer_kit()
    {
        Kit();
        Press("1");
        Assert.True(Play.Shows("Display: ****"));
        Play.Do("click Canvas/HostButton");
        Play.Until(() => Nm.IsHost);
        Assert.Matches("Canvas/Code: [A-Z0-9]{6}", Play.Screen);
        Assert.Equal(P.RelayUnityTransport, Protocol);

        // Keys typed on every peer: erase, wrong code, length cap, right code.
        Press("123<");
        Assert.True(Play.Shows("Display: **12"));
        Press("+344");
        var keypad = Find("Props/Keypad").GetComponent<Keypad>();
        Assert.True(Play.Shows("Display: 1234") && !keypad.IsUnlocked);
        Press("+");
        Assert.True(keypad.IsUnlocked);
        Play.Do("look Props/GlassButton", "mouse left");
        Assert.True(Find("Props/Glass").GetComponent<DemoGlassRotate>().IsUnlocked);

        // The owner's avatar follows the rig, tinted red (owner 0), its own hand hidden.
        Transform avatar = Find("VRPlayerAvatar(Clone)"), head = avatar.Find("Head"), hand = avatar.Find("LeftHandModel/LeftHand");
        Transform rigHand = Find("Rig/Physics LeftHand/LeftHandModel/LeftHand");
        Near(Cam.position, head.position);
        Near(Cam.eulerAngles, head.eulerAngles);
        Near(Cam.position + Vector3.down, avatar.Find("Body").position);
        Near(rigHand.position, hand.position);
        Near(rigHand.Find("Index").position, hand.Find("Index").position);
        Assert.Equal(Red, rigHand.GetComponent<MeshRenderer>().material.color);
        Assert.False(hand.GetComponent<MeshRenderer>().enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Kit_menu_server_client_and_no_relay()
    {
        Kit("Server");
        Assert.True(Nm.IsServer && !Nm.IsClient && Commands.Find("VRPlayerAvatar(Clone)") == null);
        Nm.Shutdown();

        // Client: no relay without a code (its avatar green: owner 1); a code the relay lacks stops it.
        Play.Do("click Canvas/ClientButton");
        Assert.True(Nm.IsClient && !Nm.IsServer && Protocol == P.UnityTransport);
        Assert.Equal(Green, Find("VRPlayerAvatar(Clone)/LeftHandModel/LeftHand").GetComponent<MeshRenderer>().material.color);
        Nm.Shutdown();
        Play.Do("type Canvas/JoinCode NOCODE", "click Canvas/ClientButton");
        Assert.False(Nm.IsClient);

        // Relay off: the code is not used, the host shows none.
        B.Field(Find("Canvas").GetComponent<RelayManager>(), "relayEnabled", false);
        Play.Do("click Canvas/ClientButton");
        Assert.True(Nm.IsClient);
        Nm.Shutdown();
        Play.Do("click Canvas/HostButton");
        Assert.True(Nm.IsHost && !Play.Shows("Canvas/Code"));
    }

    // The Game scene's loose grabbables (offline, the host's)
    [Fact]
    public void Grabbables_ownership_physics_and_return()
    {
        GameTests.Offline(TORVAVOPlayerManager.PlayerRol.Nurse);
        GameTests.ResolveUntil(4);
        var cuff = Find("Int7/ManguitoPediatrico");
        var socket = Find("Int7/Socket").GetComponent<NetworkedSocketScript>();
        Vector3 home = cuff.position;
        // Authority: physics.
        Assert.False(cuff.GetComponent<Rigidbody>().isKinematic);

        // Socketed: kept at the socket's pose.
        Play.Do("look Int7/ManguitoPediatrico", "mouse left", "look Int7/Socket", "mouse left");
        Assert.Equal(cuff, socket.GrabbedTarget?.transform);
        cuff.localPosition += Vector3.up;
        Engine.Step();
        Assert.Equal(socket.GetTargetPosition(socket.GrabbedTarget), cuff.localPosition);

        // Taken out and left away from its place: back after 5 s.
        Play.Do("mouse left", "mouse right");
        Assert.NotEqual(home, cuff.position);
        Play.Until(() => cuff.position == home, 8f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Kit_VR_hand_parts_act_on_every_peer()
    {
        Kit("Host");
        Play.Until(() => Nm.IsHost);
        Transform avatar = Find("VRPlayerAvatar(Clone)"), marker = avatar.Find("Marker");
        var hand = avatar.Find("LeftHandModel/LeftHand").GetComponent<MeshRenderer>();
        var bow = Find("Props/Bow").GetComponent<NetworkedBowAnimator>();
        var hologram = Find("Props/Hologram").gameObject;

        // Colour by id, out of range ignored; the marker shows while the rig's is active.
        var colour = avatar.GetComponent<NetworkedPlayerColor>();
        colour.ChangeColorServerRpc(1);
        colour.ChangeColorServerRpc(5);
        Assert.Equal(Green, hand.material.color);
        Assert.Equal(Vector3.zero, marker.localScale);
        var rigMarker = Find("Rig/TeleportMarker/TeleportMarker").GetComponent<HVRTeleportMarker>();
        rigMarker.Activate();
        Engine.Step();
        Assert.Equal(Vector3.one, marker.localScale);
        rigMarker.Deactivate();
        Engine.Step();
        Assert.Equal(Vector3.zero, marker.localScale);

        // Bottle broken, bow drawn and let go, hologram gone, valve free.
        Find("Props/Bottle").GetComponent<NetworkDestroyBottle>().DestroyBottle();
        bow.Bow.Tension = 0.7f;
        bow.StartAnimating();
        Engine.Step();
        Assert.Null(Commands.Find("Props/Bottle"));
        Assert.Equal(0.7f, bow.Animator.PlayedTime);
        bow.StopAnimating();
        Engine.Step();
        Assert.Equal(0f, bow.Animator.PlayedTime);
        UnityEngine.Object.Destroy(hologram.GetComponent<NetworkedDemoValveHologram>());
        Find("Props/Valve").GetComponent<NetworkedValveHandle>().SetupRigidbody();
        Engine.Step();
        Assert.True(hologram == null && !Find("Props/Valve").GetComponent<Rigidbody>().isKinematic);
        Assert.Empty(Engine.Exceptions);
    }
}
