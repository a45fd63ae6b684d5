using System;
using System.Reflection;
using Host;
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.Grabbers;
using HurricaneVR.Framework.Core.Player;
using HurricaneVR.Framework.Weapons.Bow;
using HurricaneVR.TechDemo.Scripts;
using MultiplayerKitForHVR.Assets;
using MultiplayerKitForHVR.General;
using MultiplayerKitForHVR.Manager;
using MultiplayerKitForHVR.Player;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Components;
using Unity.Netcode.Transports.UTP;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Relay;
using UnityEngine;
using Xunit;
using static Made;
using P = Unity.Netcode.Transports.UTP.UnityTransport.ProtocolType;

/// <summary>Helpers of the Kit, Input and Ui tests.</summary>
static class Made
{
    public static readonly Color Red = new Color(1, 0, 0, 1), Green = new Color(0, 1, 0, 1);
    public static void Scene(Action build) { Engine.Reset(); Engine.Build(build); }
    public static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    public static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, expected + " != " + actual);
}

/// <summary>Job 22: the multiplayer kit, on objects made as a scene holds them.</summary>
public class KitTests
{
    static NetworkManager Net() => B.Add<NetworkManager>("Network", null, n => n.gameObject.AddComponent<UnityTransport>());
    static NetworkManager Nm => NetworkManager.Singleton;
    static P Protocol => Nm.GetComponent<UnityTransport>().Protocol;

    // The kit's network menu with its RelayManager.
    static TMP_Text Menu()
    {
        Net();
        var canvas = B.Canvas("Kit").transform;
        var ui = B.Add<NetworkManagerUI>(canvas.gameObject);
        foreach (var b in new[] { "server", "host", "client" }) Set(ui, b + "Btn", B.Button(char.ToUpper(b[0]) + b.Substring(1), canvas, null));
        Set(ui, "joinCodeInput", B.Input("JoinCode", canvas));
        Set(ui, "relayManager", B.Add<RelayManager>(canvas.gameObject));
        var code = B.Text("Code", canvas);
        Set(ui, "joinCode", code);
        return code;
    }

    [Fact]
    public void Multiplayer_kit()
    {
        TMP_Text code = null;
        Scene(() => { code = Menu(); B.Add<TestLobby>("Lobby", null); });
        Play.Until(() => AuthenticationService.Instance.IsSignedIn);
        Play.Do("click Kit/Host");
        Play.Until(() => Nm.IsHost);
        Assert.Matches("^[A-Z0-9]{6}$", code.text);
        Assert.Equal(P.RelayUnityTransport, Protocol);
    }

    [Fact]
    public void NetworkManagerUI_server_client_and_no_relay()
    {
        TMP_Text code = null;
        Scene(() => code = Menu());
        UnityServices.InitializeAsync().Wait();
        AuthenticationService.Instance.SignInAnonymouslyAsync().Wait();
        var relay = RelayService.Instance;
        string hostCode = relay.GetJoinCodeAsync(relay.CreateAllocationAsync(2).Result.AllocationId).Result;
        Play.Do("click Kit/Server");
        Assert.True(Nm.IsServer && !Nm.IsClient);
        Nm.Shutdown();

        // Client: no relay without a code; the code's relay with one.
        Play.Do("click Kit/Client");
        Assert.True(Nm.IsClient && !Nm.IsServer && Protocol == P.UnityTransport);
        Nm.Shutdown();
        Play.Do("type Kit/JoinCode " + hostCode, "click Kit/Client");
        Play.Until(() => Nm.IsClient);
        Assert.Equal(P.RelayUnityTransport, Protocol);
        Nm.Shutdown();

        // Relay off: the host shows no code.
        Set(code.GetComponentInParent<RelayManager>(), "relayEnabled", false);
        Play.Do("click Kit/Host");
        Assert.True(Nm.IsHost && code.text == "");
    }

    static Transform Path(Transform root, string path)
    {
        foreach (var part in path.Split('/')) root = root.Find(part) ?? B.Go(part, root).transform;
        return root;
    }

    static Transform Follower<T>(Transform avatar, string path, string bodyType) where T : Component
    {
        var f = B.Add<NetworkFollowBehaviour>(Path(avatar, path).gameObject, x => Set(x, "bodyType", bodyType));
        if (!f.GetComponent<T>()) f.gameObject.AddComponent<T>();
        return f.transform;
    }

    [Fact]
    public void Avatar_parts_follow_the_owners_rig()
    {
        Transform cam = null, rigHand = null, finger = null, body = null, head = null, hand = null, index = null, marker = null;
        HVRTeleportMarker rigMarker = null; NetworkedPlayerColor colour = null;
        Scene(() =>
        {
            Net();
            var rig = B.Go("Rig").transform;
            rig.tag = "Player";
            cam = Path(rig, "PlayerController/CameraRig/FloorOffset/CameraScale/Camera");
            cam.SetPositionAndRotation(new Vector3(1, 1.7f, 2), Quaternion.Euler(10, 90, 0));
            rigHand = Path(rig, "Physics LeftHand/LeftHandModel/LeftHand");
            rigHand.gameObject.AddComponent<MeshRenderer>();
            finger = Path(rigHand, "Index");
            finger.position = new Vector3(0.5f, 1, 0.3f);
            rigMarker = B.Add<HVRTeleportMarker>(Path(rig, "TeleportMarker/TeleportMarker").gameObject);

            var avatar = B.Go("VRPlayerAvatar").transform;
            avatar.gameObject.AddComponent<NetworkObject>();
            colour = B.Add<NetworkedPlayerColor>(avatar.gameObject, c => c.playerColors = new[] { Red, Green });
            body = Follower<Transform>(avatar, "Body", "Body");
            head = Follower<Transform>(avatar, "Head", "Head");
            hand = Follower<MeshRenderer>(avatar, "LeftHandModel/LeftHand", "LeftHand");
            index = B.Add<FingerFollow>(Path(hand, "Index").gameObject, f => f.isLeft = true).transform;
            marker = Follower<NetworkedTeleporter>(avatar, "Marker", "TeleportMarker");
            marker.localScale = Vector3.one * 2;
        });
        Nm.StartHost();
        Engine.Step();
        Near(new Vector3(1, 0.7f, 2), body.position);
        Assert.Equal(Quaternion.identity, body.rotation);
        Near(cam.position, head.position);
        Near(cam.eulerAngles, head.eulerAngles);
        Near(rigHand.position, hand.position);
        Near(finger.position, index.position);

        // Owner 0's colour, also on the rig's hand; own avatar hand hidden.
        Assert.Equal(Red, rigHand.GetComponent<MeshRenderer>().material.color);
        Assert.False(hand.GetComponent<MeshRenderer>().enabled);
        colour.ChangeColorServerRpc(1);
        colour.ChangeColorServerRpc(5);
        Assert.Equal(Green, hand.GetComponent<MeshRenderer>().material.color);

        // The marker shows while the rig's is active.
        Assert.Equal(Vector3.zero, marker.localScale);
        rigMarker.Activate();
        Engine.Step();
        Assert.Equal(Vector3.one * 2, marker.localScale);
        rigMarker.Deactivate();
        cam.position = new Vector3(3, 1.5f, 0);
        Engine.Step();
        Assert.Equal(Vector3.zero, marker.localScale);
        Near(new Vector3(3, 0.5f, 0), body.position);
        Assert.Empty(Engine.Exceptions);
    }

    static GameObject Grabbable(string name, Vector3 at, bool clientAuthoritative, bool inUse = false)
    {
        var go = B.Go(name, null, at);
        go.AddComponent<NetworkObject>();
        go.AddComponent(clientAuthoritative ? typeof(ClientNetworkTransform) : typeof(NetworkTransform));
        B.Add<Rigidbody>(go, r => { r.interpolation = RigidbodyInterpolation.Interpolate; r.useGravity = false; });
        go.AddComponent<HVRGrabbable>();
        go.AddComponent<NetworkChangeOwnership>().InUse.Value = inUse;
        go.AddComponent<NetGrababbleRigidbody>();
        return go;
    }

    [Fact]
    public void Grabbables_ownership_physics_and_return()
    {
        GameObject item = null, held = null; HVRSocket tray = null;
        Scene(() =>
        {
            Net();
            item = Grabbable("Syringe", Vector3.right, true);
            item.AddComponent<GrabableReposition>();
            held = Grabbable("Held", Vector3.zero, false, inUse: true);
            tray = B.Add<HVRSocket>(B.Go("Tray", null, new Vector3(0, 0, 3)));
        });
        Rigidbody body = item.GetComponent<Rigidbody>(), heldBody = held.GetComponent<Rigidbody>();
        Assert.True(body.isKinematic && body.interpolation == RigidbodyInterpolation.None);
        // Authority: physics (unless in use), own interpolation.
        Nm.StartHost();
        Assert.False(body.isKinematic);
        Assert.True(heldBody.isKinematic && heldBody.interpolation == RigidbodyInterpolation.Interpolate);

        // Socketed: in use, at the socket's pose.
        var inUse = item.GetComponent<NetworkChangeOwnership>().InUse;
        tray.TryGrab(item.GetComponent<HVRGrabbable>());
        Assert.True(inUse.Value);
        item.transform.localPosition = Vector3.up;
        Engine.Step();
        Assert.Equal(Vector3.zero, item.transform.localPosition);

        // Left away from its spawn: back after 5 s.
        tray.ForceRelease();
        Engine.Run(1f);
        Assert.False(inUse.Value || item.transform.position != new Vector3(0, 0, 3));
        Play.Until(() => item.transform.position == Vector3.right, 8f);

        // Despawned: frozen, interpolation back; no authority: none.
        Nm.Shutdown();
        Assert.True(body.isKinematic && body.interpolation == RigidbodyInterpolation.Interpolate);
        Nm.StartClient();
        Play.Until(() => item.GetComponent<NetworkObject>().IsSpawned);
        Assert.True(body.isKinematic && body.interpolation == RigidbodyInterpolation.None);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Kit_assets_act_on_every_peer()
    {
        DemoGlassRotate glass = null; NetworkButtonScript button = null; Keypad keypad = null;
        GameObject bottle = null, hologram = null; NetworkedBowAnimator bow = null; Rigidbody valve = null;
        static void Networked(Component c) => c.gameObject.AddComponent<NetworkObject>();
        Scene(() =>
        {
            Net();
            glass = B.Add<DemoGlassRotate>("Glass", null);
            button = B.Add<NetworkButtonScript>("GlassButton", null, b => { Networked(b); b.demoGlass = glass; });
            keypad = B.Add<Keypad>("Keypad", null, k => { Networked(k); k.gameObject.AddComponent<NetworkedKeyPad>(); k.Display = B.Text("Display", k.transform); });
            foreach (char c in "12345<+") B.Add<DemoKeypadButton>("Key" + c, keypad.transform, k => { k.Key = c; k.EndPosition = Vector3.down / 100; });
            bottle = B.Add<NetworkDestroyBottle>("Bottle", null, b => { Networked(b); b.gameObject.AddComponent<HVRDestructible>(); }).gameObject;
            bow = B.Add<NetworkedBowAnimator>("Bow", null, b => { Networked(b); b.gameObject.AddComponent<HVRPhysicsBow>().Tension = 0.7f; b.Animator = B.Add<Animator>("Model", b.transform); });
            valve = B.Add<Rigidbody>("Valve", null, r => { r.isKinematic = true; r.gameObject.AddComponent<NetworkedValveHandle>(); });
            hologram = B.Add<NetworkedDemoValveHologram>("Hologram", null, Networked).gameObject;
        });
        void Press(string keys)
        {
            foreach (char c in keys)
            {
                keypad.transform.Find("Key" + c).localPosition = Vector3.down / 100;
                Engine.Run(0.4f);
            }
        }
        // Nothing before the network runs.
        Engine.Step();
        Press("1");
        button.ButtonActivated();
        Assert.False(keypad.Entry != "" || glass.IsUnlocked);

        Nm.StartHost();
        button.ButtonActivated();
        Assert.True(glass.IsUnlocked);
        Press("123");
        Assert.Equal("*123", keypad.Display.text);
        Press("<+");
        Assert.Equal("**12", keypad.Display.text);
        Assert.False(keypad.IsUnlocked);
        Press("345+");
        Assert.Equal("1234", keypad.Entry);
        Assert.True(keypad.IsUnlocked);

        bottle.GetComponent<NetworkDestroyBottle>().DestroyBottle();
        bow.StartAnimating();
        Engine.Step();
        Assert.True(bottle == null);
        Assert.Equal(0.7f, bow.Animator.PlayedTime);
        bow.StopAnimating();
        Engine.Step();
        Assert.Equal(0f, bow.Animator.PlayedTime);

        valve.GetComponent<NetworkedValveHandle>().SetupRigidbody();
        Assert.False(valve.isKinematic);
        UnityEngine.Object.Destroy(hologram.GetComponent<NetworkedDemoValveHologram>());
        Engine.Step();
        Assert.True(hologram == null);
        Assert.Empty(Engine.Exceptions);
    }
}
