// Part of the engine stand-in for Unity, written from the game's callers.
using System;
using System.IO;

namespace UnityEngine
{
    // The layer names come from the project settings' table of 32, ProjectSettings/Layers.txt beside Assets/
    // (one "number<TAB>name" a line); without it, Unity's own layers.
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
            string file = Path.Combine(Path.GetDirectoryName(Application.dataPath), "ProjectSettings", "Layers.txt");
            if (!File.Exists(file)) return names;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                int layer;
                if (parts.Length == 2 && int.TryParse(parts[0], out layer)) names[layer] = parts[1];
            }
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
