/*
 * A speed race manager for season qualifying races that replaces result handling and the result
 * screen. OnRevGameResult stores the results, ends the game if needed, and after a computed delay
 * calculates rewards and loads the reward background. showResult builds the single-player result
 * UI through nested asynchronous prefab loads: first the UI root, then the result panel, then one
 * line per result, which SetSingleSeasonResult fills. Each load callback rechecks GameData and
 * view, because the race may be torn down between loads. The per-line helpers set score colour,
 * streak icon, rank name and change icon, and whether the line beat the previous line's points.
 */
using UnityEngine;
using CarLogic;
using CarRaceLogic;
using CarRaceGlobal;
using System.Linq;

public class SeasonRaceManager:SpeedRaceManager
	{
		public SeasonRaceManager():base()
		{
			_skipCarCheck=false;
		}
		protected override void initData()
		{
			base.initData();
		}
		public override void OnRevGameResult(RaceGameResult raceResult)
		{
            if (view == null)
            {
                return;
            }
            // Results that arrive before every car has loaded go to onLargeDelay and are not
            // stored.
            if (!allLoaded)
            {
                onLargeDelay();
                return;
            }
            RacePlayerResult[] results = raceResult.players;
            GameState.GotGameResult = true;
            GameData.Results = results;
            setResultMember(results);
            float delay = 0f;
            if (GameState.GameOver)
            {
                D.LogWarning("Already gameover.");
                // Already over: wait out the rest of the over-flag display. For example, a
                // duration of 3 s with 1.2 s elapsed gives 1.8 s, clamped to the range 0 to the
                // duration.
                delay = Mathf.Clamp((CarLogic.RaceConfig.OverFlagDuration - (Time.time - gameOverTime)), 0.0f, CarLogic.RaceConfig.OverFlagDuration);
            }
            else
            {
                D.LogWarning("Not Gameover");
                gameOver();
			// Not yet at the finish, so the finish-flag duration is added to the over-flag
			// duration.
			if(!GameState.ReachEnd)
			{
                delay=CarLogic.RaceConfig.OverFlagDuration+CarLogic.RaceConfig.FinishFlagDuration;
			}
			else{
                delay=CarLogic.RaceConfig.OverFlagDuration;
			}
            }
            D.LogWarning("Gameover delay: " + delay+" view = "+view+" view.enable="+view.enabled);
            view.CallDelay(() =>
            {
			// Rewards are calculated from the player results with argument 1, and the returned
			// value picks the reward background.
			int platformOver=calRewarders(raceResult.players,1);
			loadRewardBackground(platformOver);
            }, delay);
		
		// The toast only appears when running in the Windows or macOS editor.
		if(Application.platform==RuntimePlatform.OSXEditor
			||Application.platform==RuntimePlatform.WindowsEditor)
		{
			Toast.MakeText("结算将在"+delay + "秒后显示，数量" + raceResult.players.Length+"(此信息只会在PC显示)", 1.5f, ToastMark.correct);
		}
		}
		
		protected override void showResult()
		{

            if (GameData == null || view == null)
            {
                return;
            }
			RacePlayerResult[] rets = GameData.Results;
			// The result UI is built only when there is at least one result; the ad call below
			// runs either way.
			if(rets!=null&&rets.Length>0)
			{
                GameState.Status = RaceStatus.REACH_END;
				bool teamMode=GameData.TeamRace;
				uiManager.MainHandler.SetAsCurrent();
			UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResPublicUI/Prefabs/UIRoot", delegate(GameObject root, object data)
			{
			root = GameObject.Instantiate(root) as GameObject;
			UICamera uiCam = root.GetComponentInChildren<UICamera>();
			// Only non-team races build the season result panel; team races load the UI root and
			// add nothing to it.
			if(!teamMode)
			{
				UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Season/SingleSeasonResultUI", delegate(GameObject bg, object obj)
				{
                    if (GameData == null || view == null)
                    {
                        GameObject.Destroy(bg);
                        return;
                    }
					GameObject go = GameObject.Instantiate(bg) as GameObject;
					Transform bgt=go.transform;
					// Without a UICamera the panel has nothing to attach to, so it is destroyed
					// and the row prefab is never loaded.
					if(uiCam)
					{
						bgt.parent=uiCam.transform;
						bgt.localScale=Vector3.one;
						bgt.localPosition=Vector3.zero;
					}
					else
					{
						D.LogError("showResult: No UICamera found.");
						GameObject.Destroy(go);
						return;
					}
				UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Season/ResultSeasonLineSingle", delegate(GameObject b, object o)
				{
                    if (GameData == null || view == null)
                    {
                        GameObject.Destroy(go);
                        return;
                    }
					if (uiCam == null || uiManager.MainHandler == null)
                    {
						return;
                    }
		            // There is one handler per result. Rows are placed under anchors named by
		            // formatting resultLineAnchor with the row index, and missing anchors are
		            // skipped.
		            UIHandler[] resultSeasonLineSingle = new UIHandler[rets.Length];
					for(int i=0;i<rets.Length;i++)
					{

		                resultSeasonLineSingle[i] = new UIHandler(true);
		                UIMessageSender sender = uiManager.MainHandler.GetScriptByName<UIMessageSender>(string.Format(resultLineAnchor, i));
						if(sender!=null)
						{
							GameObject bbb=GameObject.Instantiate(b) as GameObject;
							Transform bbbT=bbb.transform;
							bbbT.parent=sender.transform;
							bbbT.localPosition=Vector3.zero;
							bbbT.localScale=Vector3.one;
							bbbT.localRotation=Quaternion.identity;										
							RaceUIManager.SetResultAnimation(i,sender);
						}
					}
					SetSingleSeasonResult(rets,resultSeasonLineSingle);
				});
				// Attaches the mission dock under AnchorWeekGoldDock for each result whose player
				// id matches the self car.
				MatchRaceData matchData=Singleton<GlobalData>.Instance.MathData;
				Transform watch=uiManager.MainHandler.GetScriptByName<UIMessageSender>("AnchorWeekGoldDock").transform;
				for(int i=0,j=rets.Length;i<j;++i)
				{
					if(rets[i].PlayerId==GameData.SelfCar.PlayerInfo.PlayerId)
					{
						matchData.AttachMisDock(watch,rets[i]);
					}
				}
				});
			}
			});
			}
			adManager.Instance.OnBtnAdClick1 (false);
		}

		public void SetSingleSeasonResult(RacePlayerResult[] res,UIHandler[] handlers)
		{
			if(res==null||handlers==null)
			{
				D.LogError("Null Result Array or Handler Array.");
				return;
			}
			// Walks the shorter of the two arrays. Each result must be a SeasonRacePlayerResult,
			// or the cast throws.
			for(int i=0,j=Mathf.Min(res.Length,handlers.Length);i<j;i++)
			{
				if(handlers[i]!=null)
				{
					SeasonRacePlayerResult result=(SeasonRacePlayerResult)res[i];
					UIHandler handler=handlers[i];
					bool isSelf=result.PlayerId==Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
					// A TimeCost of 0 passes rank -1 and sets the last setResultTime flag;
					// otherwise the rank is shown.
					uiManager.setRankNum(result.TimeCost==0?-1:(int)(result.Rank*1),handler);
					// TimeCost is in milliseconds and is shown in seconds. For example, 65432
					// gives 65.432.
					uiManager.setResultTime((float)(result.TimeCost)*1e-3f,handler,isSelf,result.TimeCost==0);
					RoomMember member=result.Info<RoomMember>();
					if(member!=null)
					{
                        // Points are boosted by the win streak as a percentage and floored. For
                        // example, AddPoint 20 with streak 15 gives 20 + 3 = 23.
                        int detailScore = Mathf.FloorToInt(
                            result.AddPoint + result.AddPoint * result.WinningStreak / 100f);
						uiManager.setResultName(member.Player.PlayerName,isSelf,handler);
						uiManager.setResultSvip(member,handlers[i]);
						uiManager.setResultSvipNameColor(member,handlers[i]);
						uiManager.setResultGold(member,handler,(int)result.BaseGold,(int)result.AddGold,isSelf);
						uiManager.setResultExp(member,handler,(int)result.BaseExp,(int)result.AddExp,true);
						uiManager.SetResultAdditionalIcon(member,handler,result);
						setIntegral(detailScore, handler, isSelf);
                        setWonStatus(result.WinningStreak,handler);
                        setRankUp((int)result.beforeRank,(int)result.afterRank,handler);
						// The comparison uses the line above; the first line has no previous
						// result.
						SeasonRacePlayerResult previous=null;
						if(i> 0)
						{
							previous=(SeasonRacePlayerResult)res[i-1];
						}
                        setOutdo(previous,result,handler);
					}
				}
			}
		}
		public void setIntegral(int integral, UIHandler h,bool isSelf)
		{
			UILabel iValue= h.GetScriptByName<UIMessageSender>("ScoreBaseLabel").GetComponent<UILabel>();
			iValue.text=integral.ToString();
			// The colour follows the sign of the score: preset 12 below zero, 19 at zero, 6 above.
			if(integral<0)
			{
				iValue.color=ColorPresets.FromNum(12);
			}
			else if(integral==0)
			{
				iValue.color=ColorPresets.FromNum(19);
			}
			else if(integral>0)
			{
				iValue.color=ColorPresets.FromNum(6);
			}
		}

        public void setWonStatus(int wonStreak, UIHandler h)
        {
            GameObject wonIcon = h.GetScriptByName<UIMessageSender>("WonIcon").gameObject;
            wonIcon.SetActive(wonStreak > 0);
        }
		
        protected override void ShowPlatFormOver()
        {
            UISeasonRaceUpgrade.Show(null);
        }
		
        public void setOutdo(SeasonRacePlayerResult preiousRet, SeasonRacePlayerResult currentRet, UIHandler h)
        {
            GameObject outdoIcon = h.GetScriptByName<UIMessageSender>("OutdoIcon").gameObject;

			// The first line never shows the outdo icon; later lines show it only when their
			// points strictly exceed the line above.
			if(preiousRet==null)
			{
				outdoIcon.SetActive(false);
				return;
			}
            outdoIcon.SetActive(currentRet.AddPoint > preiousRet.AddPoint);
        }
        public void setRankUp(int beforeRank, int afterRank, UIHandler h)
        {
            GameObject rankUpIcon = h.GetScriptByName<UIMessageSender>("RankUpIcon").gameObject;
			GameObject rankName=h.GetScriptByName<UIMessageSender>("RankNameLabel").gameObject;
			// The rank name always comes from afterRank; the up icon shows only when afterRank is
			// greater than beforeRank.
			SeasonRankInfo rankInfo=Singleton<MatchConfig>.Instance.GetSeasonRank(afterRank);
			string des=Singleton<MatchConfig>.Instance.GetSeasonRankDescription(rankInfo);
			rankName.GetComponent<UILabel>().text=des;
            if (beforeRank != afterRank)
            {
                rankUpIcon.SetActive(afterRank > beforeRank);
            }
            else
            {
                rankUpIcon.SetActive(false);
            }
        }
	}
