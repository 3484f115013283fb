/// <summary>
/// Chooses a sync state for a race from the first table row matching the given modes, with
/// Collision when that result is null. The one-argument overload matches raceMode only. The other
/// overload also requires newbie, roomMode and gameMode to match.
/// </summary>
[TableFile]
public class SyncControlSwitchInfo : DBaseInfo
{
	public int raceMode;

	public bool newbie;

	public int roomMode;

	public int gameMode;

	public SyncSwitchState syncState;

	public static SyncSwitchState GetSyncState(int raceMode)
	{
		SyncControlSwitchInfo syncControlSwitchInfo = TableReader.GetInfos<SyncControlSwitchInfo>((SyncControlSwitchInfo info) => info.raceMode == raceMode).First();
		return syncControlSwitchInfo?.syncState ?? SyncSwitchState.Collision;
	}

	public static SyncSwitchState GetSyncState(int raceMode, bool isNewbie, int roomMode, int gameMode)
	{
		SyncControlSwitchInfo syncControlSwitchInfo = TableReader.GetInfos<SyncControlSwitchInfo>((SyncControlSwitchInfo info) => info.raceMode == raceMode && info.newbie == isNewbie && info.roomMode == roomMode && info.gameMode == gameMode).First();
		return syncControlSwitchInfo?.syncState ?? SyncSwitchState.Collision;
	}
}
