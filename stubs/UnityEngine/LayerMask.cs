// Stand-in for the Unity engine (not the engine): LayerMask and the project's layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Built-in layers keep the engine's numbers; any other name gets the next free number from 8 on first use.
        // Layer names are project settings, so they stay for the whole process.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int found = System.Array.IndexOf(names, layerName);
            if (found >= 0) return found;
            for (int i = 8; i < 32; i++)
                if (names[i] == "") { names[i] = layerName; return i; }
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames ?? new string[0])
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
