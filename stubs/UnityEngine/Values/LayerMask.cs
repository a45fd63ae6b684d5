// Stand-in for UnityEngine's LayerMask (the Unity engine is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        // Layer-name table (the project's Tags and Layers settings); Unity's built-in layers by default.
        static readonly string[] names = CreateDefaultNames();
        static string[] CreateDefaultNames()
        {
            var n = new string[32];
            for (int i = 0; i < 32; i++) n[i] = "";
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            return n;
        }

        // Not part of Unity's API: lets a host define the project's layer names.
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException(nameof(layer));
            lock (names) names[layer] = name ?? "";
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            lock (names) return names[layer];
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
                for (int i = 0; i < 32; i++) if (names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }
}
