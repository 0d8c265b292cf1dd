// Part of the engine stand-in for Unity, written from the game's callers.
using System;

namespace UnityEngine
{
    // The layer names come from a fixed table of 32; Unity's own layers are filled in,
    // the game's are set with SetLayerName/SetLayerNames (the project settings' part).
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_Names = CreateDefaultNames();

        private int m_Mask;

        private static string[] CreateDefaultNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= 32) throw new ArgumentOutOfRangeException("layer");
            s_Names[layer] = string.IsNullOrEmpty(name) ? null : name;
        }

        // Fills the table from index 0; a null or empty entry leaves that layer unnamed.
        public static void SetLayerNames(string[] names)
        {
            for (int i = 0; i < 32; i++)
                s_Names[i] = names != null && i < names.Length && !string.IsNullOrEmpty(names[i]) ? names[i] : null;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            return s_Names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return mask;
            for (int i = 0; i < layerNames.Length; i++)
            {
                int layer = NameToLayer(layerNames[i]);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
