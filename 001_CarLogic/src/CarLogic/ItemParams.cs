using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// What an item is used with: its targets, its user, its instance id and where it is laid.
	/// </summary>
	public class ItemParams
	{
		public CarState[] targets;
		public CarState user;
		public ushort instanceId;
		public object data;
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale = Vector3.one;
		public float DirY;

		public ItemParams()
		{
		}

		public ItemParams(CarState[] targets, CarState user, ushort instanceId, object data = null)
		{
			this.targets = targets;
			this.user = user;
			this.instanceId = instanceId;
			this.data = data;
		}
	}
}
