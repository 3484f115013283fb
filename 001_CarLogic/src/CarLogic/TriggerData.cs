namespace CarLogic
{
	/// <summary>
	/// A laid item waiting on the track for a car to run into it.
	/// </summary>
	public class TriggerData
	{
		public RaceItemBase Item;
		public ushort InstanceId;
		public RaceItemId ItemId;
		public CarState Owner;

		public TriggerData(RaceItemBase item)
		{
			Item = item;
			InstanceId = item.InstanceId;
			ItemId = item.ItemId;
			Owner = item.Params.user;
		}
	}
}
