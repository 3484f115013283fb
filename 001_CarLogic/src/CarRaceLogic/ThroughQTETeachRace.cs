/*
 * Scripts a tutorial race as a queue of step actions in ActionStep. Once the start countdown has
 * begun, update runs only the head of the queue each frame, and each step removes itself when
 * done. An EmptyAction entry holds the queue while a guide popup pauses time; the popup's close
 * callback removes it so the next step runs. A scripted translate and a scripted rocket hit each
 * replace the queue once. Item boxes are hidden, AI cars get no items, and the player's car sync
 * is turned off every frame.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CarLogic;


namespace CarRaceLogic
{
    public class ThroughQTETeachRace : ThroughItemRaceBase
    {
	
        /// <summary>
        /// These flags keep the translate and rocket tutorials to one run each per race.
        /// </summary>
        protected bool haveGuideTranslate = false;
        protected bool haveGuideRocket = false;
        protected List<Action> ActionStep = new List<Action>();
        protected override void initData()
        {
            base.initData();
            // Hides the item boxes so items only come from the scripted rocket.
            GameObject itemRoot = GameObject.Find("ItemBoxes");
            if (itemRoot != null)
            {
                itemRoot.SetActive(false);
            }
            // Initial sequence: wait 3 s, hold for the popup, force the gas start, then run the
            // normal update.
            ActionStep.Add(WaitStartQTE);
            ActionStep.Add(EmptyAction);
            ActionStep.Add(HandleStartQTE);
            ActionStep.Add(base.update);
        }


        public override void OnCarLoadFinish(CarView v)
        {
            base.OnCarLoadFinish(v);
            if (v.CarPlayerType == PlayerType.HUMAN)
                v.carState.CallBacks.OnPathNodeArrived += onPathNodeArrived;
        }

        /// <summary>
        /// The race starts only when the QTE start popup's callback fires, not straight away.
        /// </summary>
        public override void SendStartRequest()
        {
            uiManager.DestroyDefaultReahEndEffect();
            Singleton<PveMsgBox>.Instance.Show(global::PveMsgBox.MsgType.Type_StartQTE,
               ()=> {
                   OnRevGameStart();
               });
        }

        protected override RaceItemId AIGetItemId(CarState aiCar)
        {
            return RaceItemId.UNDEFINED;
        }

        protected override void update()
        {
             // Nothing is scripted before the countdown status is reached.
             if (GameState.Status < RaceStatus.START_REVERT_COUNT)
                 return;
             if (ActionStep.Count > 0)
             {
                 ActionStep[0]();
             }
			 // Runs every frame, so sync stays off even if something re-enables it.
			 if (null != GameData.SelfCar && GameData.SelfCar.SyncEnable)
                {
                    GameData.SelfCar.SyncEnable = false;
                }

        }

        protected void EmptyAction()
        {

        }

        protected void WaitStartQTE()
        {
            base.update();
            long _now = System.DateTime.Now.Ticks;
			 long _dtapart = _now - countDownStart;
             // DateTime ticks are 100 ns, so this waits 30,000,000 ticks (3 s of wall-clock time,
             // unaffected by timeScale) as long as gas has not started. Then it pauses time, drops
             // this step and shows the guide. Closing the guide enables movement and drops the
             // EmptyAction, so HandleStartQTE runs on the next frame.
             if (_dtapart >= (3 * TimeSpan.TicksPerSecond) && startGas == false)
             {
                 Time.timeScale = 0;
                 ActionStep.RemoveAt(0);
                 Singleton<PVEGuider>.Instance.Show(PVEGuider.GuideType.QTE,
                   () =>
                   {
                       Time.timeScale = 1;
                       GameData.SelfCar.EnableMovement();
                       ActionStep.RemoveAt(0);
                   }
                   );
             }
        }

        /// <summary>
        /// Forces the gas start, then leaves base.update at the head of the queue.
        /// </summary>
        protected void HandleStartQTE()
        {
             startGas = true;
             HandleStartGas();
             ActionStep.RemoveAt(0);
        }

        protected void WaitQTE()
        {
            base.update();
            // Keeps the race running until the QTE marker is perfectly centred, then pauses on the
            // guide exactly as WaitStartQTE does.
            if (uiManager.IsQtePerfectCenter())
            {
                Time.timeScale = 0;
                ActionStep.RemoveAt(0);
                Singleton<PVEGuider>.Instance.Show(PVEGuider.GuideType.QTE,
                  () =>
                  {
                      Time.timeScale = 1;
                      ActionStep.RemoveAt(0);
                  }
                  );
            }
        }


        protected void HandleTranslate()
        {
            // Records a perfect translate QTE for the player no matter what was pressed, then
            // shows the matching effect and closes the QTE.
            GameData.SelfCar.carState.TransQTEok = (ushort)TranslateRangeFlag.PERFECT;
            uiManager.ShowEffect((int)EffectType.Perfect);
            uiManager.ShowQteClickOk((int)RaceConfig.TRANSLATE_IN_QTE_STEP);
            uiManager.DismissQte();
            ActionStep.RemoveAt(0);
        }

        protected override void OnSelfTriggerSpecial(CarState car, SpecialTriggerBase sp, SpecialCallback type)
        {
            // Only the first triggered translate by the human is scripted; everything else goes to
            // the base handling.
            if (haveGuideTranslate || car.CarPlayerType != PlayerType.HUMAN || sp.Type != SpecialType.TRANSLATE || type != SpecialCallback.TRIGGERED)
            {
                base.OnSelfTriggerSpecial(car, sp, type);
                return;
            }
            car.view.PlayOnFly(IsLady(car.view));
            TranslateTrigger ts = (sp as TranslateTrigger);
            if (ts != null && !ts.Grounded && ts.QTELevel > 0)
            {
                haveGuideTranslate = true;
                float[] TRANSLATE_QTE_LEVELS = RaceConfig.TRANSLATE_QTE_LEVELS;
                car.TransQTEok = 0;
                // The bar's length is twice middle and it starts at the first level threshold. For
                // example, with a threshold of 0.5, middle is 0.75, the length is 1.5 and the
                // start is 0.5.
                float middle = TRANSLATE_QTE_LEVELS[0] + 0.25f;
                uiManager.ShowQteProgress(middle * 2.0f, middle - 0.25f,
                0.3f, 0.2f, false, true, null);
                // Replaces the queue: wait for the centred marker, hold for the popup, apply a
                // perfect translate, then resume the normal update.
                ActionStep.Clear();
                ActionStep.Add(WaitQTE);
                ActionStep.Add(EmptyAction);
                ActionStep.Add(HandleTranslate);
                ActionStep.Add(base.update);
            }
            else
            {
                base.OnSelfTriggerSpecial(car, sp, type);
            }
        }

        protected override void dropDownGasChecker(RaceItemId id, ref bool gasFlag)
        {
             // A rocket sets gasFlag; any other id leaves it unchanged.
             if (id == RaceItemId.ROCKET)
             {
                 gasFlag = true;
             }
        }

        protected void onPathNodeArrived(RacePathNode node, bool enter)
        {
            // Runs once, when the player leaves the node named "Node_28". It clears the player's
            // items, then after 1 s fires a rocket at the player's own car and queues the QTE
            // wait. This queue has no HandleTranslate, so the normal update resumes once the guide
            // closes.
            if (!haveGuideRocket && node.name.Equals("Node_28") && !enter)
            {
                haveGuideRocket = true;
                uiManager.ShowAttackedIcon(GameData.SelfCar.carState);
                GameData.SelfCar.carState.Items.Clear();
                uiManager.SetItemIcon(GameData.SelfCar.carState.Items);
                view.CallDelay(() => {
                    RaceItemBase item = RaceItemFactory.BuildItemById(RaceItemId.ROCKET);
                    if (item != null)
                    {
                        CarLogic.ItemParams toggleParam = new CarLogic.ItemParams();
                        Vector3 pos = RaceItemFactory.GetLayPosition(RaceItemId.ROCKET, GameData.SelfCar.carState, GameData.SelfCar.carState);
                        toggleParam.position = pos;
                        toggleParam.targets = new CarState[1] { GameData.SelfCar.carState };
                        toggleParam.user = GameData.SelfCar.carState;
                        GameData.SelfCar.ToggleItemAsTarget(item, toggleParam, null);
                    }
                    ActionStep.Clear();
                    ActionStep.Add(WaitQTE);
                    ActionStep.Add(EmptyAction);
                    ActionStep.Add(() => { base.update(); });
                }, 1.0f);
            }
        }

    }
}
