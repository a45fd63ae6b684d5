using System;
using HurricaneVR.Framework.Components;
using HurricaneVR.Framework.Core.Player;
using HurricaneVR.Framework.Weapons.Bow;
using HurricaneVR.TechDemo.Scripts;
using MultiplayerKitForHVR.Assets;
using MultiplayerKitForHVR.Manager;
using MultiplayerKitForHVR.Player;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The multiplayer kit's example scene, built instead of the game's boot scene: the kit's network
    /// menu with its relay, TestLobby's sign-in, the local rig with the avatar that follows it, and the
    /// networked props.
    /// </summary>
    public static class KitBuilder
    {
        /// <summary>Clears the engine and loads the kit's scene.</summary>
        public static void Start()
        {
            Engine.Reset();
            SceneManager.RegisterScene(0, "Kit", Build);
            SceneManager.LoadScene(0);
        }

        static void Build()
        {
            // Network (the avatar is the player prefab), the kit's menu, the sign-in
            B.Add<NetworkManager>("NetworkManager", null, n => n.NetworkConfig.PlayerPrefab = Avatar()).gameObject.AddComponent<UnityTransport>();
            var canvas = B.Canvas("Canvas").transform;
            B.Add<NetworkManagerUI>(canvas.gameObject, ui =>
            {
                B.Field(ui, "serverBtn", B.Button("ServerButton", canvas, null, "Server"));
                B.Field(ui, "hostBtn", B.Button("HostButton", canvas, null, "Host"));
                B.Field(ui, "clientBtn", B.Button("ClientButton", canvas, null, "Client"));
                B.Field(ui, "joinCodeInput", B.Input("JoinCode", canvas));
                B.Field(ui, "joinCode", B.Text("Code", canvas));
                B.Field(ui, "relayManager", canvas.gameObject.AddComponent<RelayManager>());
            });
            B.Add<TestLobby>("TestLobby", null);

            // The local rig (tagged Player): its camera, with the no-headset hand that presses what it looks at; a hand with a finger; the teleport marker
            var rig = B.Go("Rig").transform;
            rig.tag = "Player";
            var cam = At(rig, "PlayerController/CameraRig/FloorOffset/CameraScale/Camera");
            cam.localPosition = new Vector3(0, 1.6f, 0);
            cam.tag = "MainCamera";
            cam.gameObject.AddComponent<Camera>();
            B.Add<NoVRInteraction>(cam.gameObject, n => { n.cam = cam; n.dot = B.Go("Dot", cam); n.take = B.Go("Take", cam); n.drop = B.Go("Drop", cam); n.interactionsLayerMask = -1; });
            var hand = At(rig, "Physics LeftHand/LeftHandModel/LeftHand");
            hand.localPosition = new Vector3(-0.3f, 1.2f, 0.4f);
            hand.gameObject.AddComponent<MeshRenderer>();
            B.Go("Index", hand, new Vector3(0, 0, 0.1f));
            At(rig, "TeleportMarker/TeleportMarker").gameObject.AddComponent<HVRTeleportMarker>();

            // Props ahead: the glass button and the keypad's keys are buttons; bottle, bow, valve and hologram are what a VR hand breaks, draws and turns
            var props = B.Go("Props").transform;
            props.gameObject.AddComponent<SetInteractableType>().type = InteractableType.Button;
            var glass = B.Add<DemoGlassRotate>("Glass", props);
            var glassButton = Press<HVRPhysicsButton>("GlassButton", props, new Vector3(-0.6f, 1.2f, 2));
            var activate = Net<NetworkButtonScript>(glassButton.gameObject, b => b.demoGlass = glass);
            UnityEventTools.AddPersistentListener(glassButton.ButtonDown, _ => activate.ButtonActivated());
            var keypad = Net<Keypad>(B.Go("Keypad", props), k => { k.gameObject.AddComponent<NetworkedKeyPad>(); k.Display = B.Text("Display", k.transform); });
            float x = -0.3f;
            foreach (char c in "1234<+") Press<DemoKeypadButton>("Key" + c, keypad.transform, new Vector3(x += 0.15f, 1.2f, 2)).Key = c;
            Net<HVRDestructible>(B.Go("Bottle", props)).gameObject.AddComponent<NetworkDestroyBottle>();
            var bow = B.Add<HVRPhysicsBow>("Bow", props);
            Net<NetworkedBowAnimator>(bow.gameObject, b => b.Animator = B.Add<Animator>("Model", bow.transform));
            B.Add<Rigidbody>("Valve", props, r => { r.isKinematic = true; r.gameObject.AddComponent<NetworkedValveHandle>(); });
            Net<NetworkedDemoValveHologram>(B.Go("Hologram", props));
        }

        // The player prefab: its parts follow the owner's rig, tinted by owner
        static GameObject Avatar()
        {
            var avatar = B.Go("VRPlayerAvatar", B.Holder(null));
            Net<NetworkedPlayerColor>(avatar, c => c.playerColors = new[] { Color.red, Color.green, Color.blue });
            Follow(avatar.transform, "Body", "Body");
            Follow(avatar.transform, "Head", "Head");
            var hand = Follow(avatar.transform, "LeftHandModel/LeftHand", "LeftHand");
            hand.gameObject.AddComponent<MeshRenderer>();
            B.Add<FingerFollow>("Index", hand, f => f.isLeft = true);
            Follow(avatar.transform, "Marker", "TeleportMarker").gameObject.AddComponent<NetworkedTeleporter>();
            return avatar;
        }

        // A part the owner writes (ClientNetworkTransform) that follows the rig's part of that body type
        static Transform Follow(Transform avatar, string path, string bodyType)
        {
            var part = At(avatar, path);
            part.gameObject.AddComponent<ClientNetworkTransform>();
            B.Add<NetworkFollowBehaviour>(part.gameObject, f => B.Field(f, "bodyType", bodyType));
            return part;
        }

        // A physics button (a box) that a left click pushes to its end
        static T Press<T>(string name, Transform parent, Vector3 at) where T : HVRPhysicsButton
        {
            var go = B.Go(name, parent, at);
            B.Add<BoxCollider>(go, c => c.size = Vector3.one * 0.1f);
            return B.Add<T>(go, k => { k.StartPosition = at; k.EndPosition = at + Vector3.down * 0.05f; });
        }

        static T Net<T>(GameObject go, Action<T> set = null) where T : Component
        {
            go.AddComponent<NetworkObject>();
            return B.Add(go, set);
        }

        // The object at a path under root, making the missing parts
        static Transform At(Transform root, string path)
        {
            foreach (var part in path.Split('/')) root = root.Find(part) ?? B.Go(part, root).transform;
            return root;
        }
    }
}
