// Stand-in for UnityEngine.Animator and AnimatorStateInfo: parameters and the played state kept; no controller graph
// is loaded or run.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int m_Hash;
		public int nameHash { get { return m_Hash; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();
		// No controller graph is loaded, so there are no layers.
		public int layerCount { get { return 0; } }
		public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { AnimatorStateInfo s; m_States.TryGetValue(layerIndex, out s); return s; }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_States[layer < 0 ? 0 : layer] = new AnimatorStateInfo { m_Hash = stateNameHash };
		}
		// Unity hashes names with CRC-32.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return (int)~crc;
		}
	}
}
