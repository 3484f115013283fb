// Stand-in for UnityEngine.AI.NavMeshAgent and NavMeshObstacle: settings kept; no navigation mesh is loaded, so no
// path is found and nothing remains to walk.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
		public float stoppingDistance { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool hasPath { get { return false; } }
		public float remainingDistance { get { return 0f; } }
		public Vector3 steeringTarget { get { return transform.position; } }
		public bool SetDestination(Vector3 target) { destination = target; return false; }
		public void Stop(bool stopUpdates) { }
	}
	public class NavMeshObstacle : Behaviour
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool carving { get; set; }
	}
}
