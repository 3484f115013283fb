/*
 * Routes server packets of main protocol 90 to two static callbacks. Sub 2 passes the "status"
 * field and sub 4 the "result" field, both read as ints. Other subs under 90 are logged and return
 * false. Packets of any other main protocol return true without being touched.
 */
using System;
using NetModule;

public class SurveyReceive : IModuleReceive
{
	public static Action<int> delegateOfReceiveStatusOK = null;
	public static Action<int> delegateOfReceiveAwardsOK;

	public bool Process(NetPacket pack)
	{
		int protocolM = pack.protocolMain;
		int protocolS = pack.protocolSub;

		if (protocolM == 90) //问卷模块
		{
			if (protocolS == 2)//获取问卷调查状态
			{
				int status = (int)pack.GetField("status");
				if (delegateOfReceiveStatusOK != null)
					delegateOfReceiveStatusOK(status);
			}
			else if (protocolS == 4)//获取问卷调查奖励
			{
				int result = (int)pack.GetField("result");
				if (delegateOfReceiveAwardsOK != null)
					delegateOfReceiveAwardsOK(result);
			}
			else
			{
				D.LogError("something wrong");
				return false;
			}

		}

		return true;
	}

	/// <summary>
	/// The callbacks are static, so clearing them here detaches them for every instance.
	/// </summary>
	public void ClearAllAction()
	{
		delegateOfReceiveAwardsOK = null;
		delegateOfReceiveStatusOK = null;
	}
}
