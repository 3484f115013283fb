// Stand-in for UnityEngine.SceneManagement.SceneManager: a scene load takes effect at the start of the next frame.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.QueueScene(sceneName); }
	}
}
