// Stand-in for UnityEngine.LayerMask: layer masks and the layer name table. The project's own layer list is not
// here, so names other than Unity's built-in ones take the free user layers (8..31) in the order first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m; m.mask = i; return m; }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : ""; }
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int free = -1;
			for (int i = 0; i < 32; i++)
			{
				if (layerNames[i] == name) return i;
				if (free < 0 && i >= 8 && layerNames[i] == null) free = i;
			}
			if (free >= 0) layerNames[free] = name;
			return free;
		}
		public static int GetMask(params string[] names)
		{
			int m = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
