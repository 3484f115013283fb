/*
 * Sends empty packets under main protocol 90: sub 1 asks for the survey status and sub 3 for the
 * survey awards.
 */
using NetModule;

public class SurveySend
{
	/// <summary>
	/// 获取问卷调查状态
	/// </summary>
	public static void RequestStatus()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, 90, 1);
	}
	/// <summary>
	/// 获取问卷调查奖励
	/// </summary>
	public static void RequestAwards()
	{
		NetPacket pack = new NetPacket();
		NetManager.Instance.GSend(pack, 90, 3);
	}
}
