// Stand-in for UnityEngine.Animator and AnimatorStateInfo: parameters and the played state kept; no controller graph
// is loaded or run.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int hash;
		public int nameHash { get { return hash; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
		// No controller graph is loaded, so there are no layers.
		public int layerCount { get { return 0; } }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { AnimatorStateInfo s; states.TryGetValue(layerIndex, out s); return s; }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			states[layer < 0 ? 0 : layer] = new AnimatorStateInfo { hash = stateNameHash };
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
