namespace CarLogic
{
	/// <summary>
	/// Who drives a car in a race: the id, and the room member (or other data) behind it.
	/// </summary>
	public class RacePlayerInfo
	{
		public uint PlayerId;
		object info;

		public RacePlayerInfo(uint playerId, object info)
		{
			PlayerId = playerId;
			this.info = info;
		}

		public void SetInfo(object o)
		{
			info = o;
		}

		public T Info<T>() where T : class
		{
			return info as T;
		}
	}
}
