/*
 * Handles server replies under MAIN_NOBLE, choosing the branch by sub-protocol. Base info writes
 * grade and level into the global player info and passes every field to SvipViewControl when it
 * exists. The goods list is passed on along with a recharge callback, and the level check records
 * a level-up. Every MAIN_NOBLE packet returns true even with an unknown sub-protocol, and other
 * main protocols return false.
 */
using UnityEngine;
using CarLogic;
using System;

public class SvipReceive : IModuleReceive {
	
	public bool Process (NetModule.NetPacket pack)
	{
		int main = pack.protocolMain;
		int sub = pack.protocolSub;
		if (main == Protocol.MAIN_NOBLE) {
			
			if (sub==Protocol.NOBLE_GetBaseInfoBack) {
				
				int grade = pack.GetField<int>("grade");				
				Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.SvipGrade = grade;
				int level = pack.GetField<int>("level");
				Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sviplevel = level;
				
				int exp = pack.GetField<int>("exp");
				int bTime = pack.GetField<int>("bTime");	
				
				object year = pack.GetField("yearExpire");	
				object season = pack.GetField("seasonExpire");	
				object month = pack.GetField("monthExpire");	
				
				object yearEx= pack.GetField("exYearExpire");	
				object seasonEx = pack.GetField("exSeasonExpire");	
				object monthEx = pack.GetField("exMonthExpire");	
				
				int toNext = pack.GetField<int>("toNext");
				
				if(SvipViewControl.Instance!=null)
					SvipViewControl.Instance.initInfo(grade,level,exp,bTime,Convert.ToDouble(year),
				                                  Convert.ToDouble(season),Convert.ToDouble(month),Convert.ToDouble(yearEx),
				                                  Convert.ToDouble(seasonEx),Convert.ToDouble(monthEx),toNext);
				
				// Closes the loader shown by SvipSend.GetBaseInfo, whether or not the view is
				// open.
				Loading.DismissSimple();
			}else if (sub==Protocol.NOBLE_GoodsListBack) {
				
				int[] ids = pack.GetField<int[]>("ids");
				string[] descriptions = pack.GetField<string[]>("descriptions");
				int[] prices = pack.GetField<int[]>("prices");	
				int[] productIds = pack.GetField<int[]>("productIds");	
				
				if(SvipViewControl.Instance!=null){
					SvipViewControl.Instance.initBuyInfo(ids,descriptions,prices,productIds);
					if(SvipViewControl.Instance.GetSvipRechargeOk != null)
						SvipViewControl.Instance.GetSvipRechargeOk();
				}
				
			}else if (sub==Protocol.NOBLE_CheckLevelUpBack) {
				
				int isUp = pack.GetField<int>("isUp");
				// isUp is set only when the server sends 1 and is not reset here;
				// RequestCallBack(true) runs in both cases.
				if (isUp==1) {
					SvipData.Instance.isUp=1;
					int level = pack.GetField<int>("level");
					Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sviplevel =level;
				}
				SvipData.Instance.RequestCallBack(true);
			}
			return true;
		}
		else
		{
			return false;	
		}
	}

	public void ClearAllAction(){}
}
