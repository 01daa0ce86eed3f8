// Stand-in for the Unity engine (UnityEngine): LayerMask, a 32-bit layer set; layer names come from the engine's table.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m;
			m.m_Mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName) { return Engine.LayerIndex(layerName); }
	}
}
