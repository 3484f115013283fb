/*
 * Plays the versus intro before a championship race. Showing the window fills in both avatars and
 * names, colouring SVIP players' names, and picks the title and tip text for a final, third-place,
 * semi-final or ordinary round. Two timed sequences then pop the title after 0.3 s and the tip
 * after 1.3 s. Another 2.7 s after the tip, GoToRace is called. Hiding the window cancels both
 * sequences so the race is not started while the window is hidden.
 */
using CarRaceGlobal;
using DG.Tweening;

namespace test
{
    using UnityEngine;

    public class UIChampionFightWindow : UIWindow
    {
        private ChampionShipData TheShipData;
        protected UITexture textureLeft;
        protected UITexture textureRight;
        protected UIMLabel labelTips;
        protected UIMLabel labelTitle;
        protected UILabel labelLeftPlayerName;
        protected UILabel labelRightPlayerName;

        public override void Init()
        {
            TheShipData = ChampionShipData.Data;

            textureLeft = transform.Find("RootTween/VS_ani/ani/Red/Left/_TextureLeft").gameObject.GetComponent<UITexture>();
            textureRight = transform.Find("RootTween/VS_ani/ani/Blue/Right/_TextureRight").gameObject.GetComponent<UITexture>();

            labelTips = transform.Find("RootTween/_LabelTips").gameObject.GetComponent<UIMLabel>();
            labelTitle = transform.Find("RootTween/_LabelTitle").gameObject.GetComponent<UIMLabel>();

            labelLeftPlayerName = transform.Find("RootTween/VS_ani/ani/Red/Left/_LabelLeftPlayerName").gameObject.GetComponent<UILabel>();
            labelRightPlayerName = transform.Find("RootTween/VS_ani/ani/Blue/Right/_LabelRightPlayerName").gameObject.GetComponent<UILabel>();
        }

        public override void Release()
        {
            base.Release();
        }

        public override void OnVisable(bool val)
        {
            base.OnVisable(val);
            if (!val)
            {
                StopDelay();
            }
        }

        /// <summary>
        /// Cancels and clears both handles, so calling it again or before any sequence has started
        /// does nothing.
        /// </summary>
        void StopDelay()
        {
            if (titleAsync != null)
            {
                titleAsync.Cancel();
            }
            titleAsync = null;
            if (tipsAsync != null)
            {
                tipsAsync.Cancel();
            }
            tipsAsync = null;
        }

        /// <summary>
        /// Kept so that StopDelay can cancel the pending pops and race start.
        /// </summary>
        Async titleAsync;
        Async tipsAsync;
        public override void SetVisable(bool val)
        {
            base.SetVisable(val);
            if (!val)
            {
                return;
            }

            var selfFight = TheShipData.SelftFight;
            var opponentFight = TheShipData.OpponentFight;

            var LeftPlayer = selfFight.playerData;
            var rightPlayer = opponentFight.playerData;

            AvatarUtil.GetAvatarTexture(LeftPlayer, textureLeft, true, false);
            AvatarUtil.GetAvatarTexture(rightPlayer, textureRight, true, false);

            SexType leftSex=(SexType)LeftPlayer.Sex;
            SexType rightSex=(SexType)rightPlayer.Sex;

            labelLeftPlayerName.text = LeftPlayer.PlayerName;
            if(LeftPlayer.isSvip())
            {
                labelLeftPlayerName.color = SvipData.SvipNameColor();
            }
            else
            {
                labelLeftPlayerName.color = Color.white;
            }

            labelRightPlayerName.text = rightPlayer.PlayerName;
            if (rightPlayer.isSvip())
            {
                labelRightPlayerName.color = SvipData.SvipNameColor();
            }
            else
            {
                labelRightPlayerName.color = Color.white;
           }

            // Checked in order, and the first match sets the text. The final wins over third
            // place, which wins over the semi-final.
            if (TheShipData.IsFinalRace)
            {
                labelTips.text = "冠军就在眼前，加油！";
                labelTitle.text = "冠军争夺";
            }
            else if (TheShipData.Is3dFinalRace)
            {
                labelTips.text = "努力吧，争夺季军";
                labelTitle.text = "季军争夺";
            }
            else if (TheShipData.IsSemiFinalRace)
            {
                labelTips.text = "胜利进入冠军争夺";
                labelTitle.text = "半决赛";
            }
            else
            {
                // The tip shows the qualifying rank of the next round. With raceIndex 2,
                // GetMinRank(3) is shown and the title reads "第 2 局".
                int nextRaceIndex = TheShipData.raceIndex;
                nextRaceIndex++;
                int minRank = TheShipData.GetMinRank(nextRaceIndex);
                labelTips.text = string.Format("前 [#10]{0}[-] 名晋级下一轮比赛", minRank);
                labelTitle.text = string.Format("第 [#10]{0}[-] 局", TheShipData.raceIndex);
            }

            titleAsync = Async.Start().WaitForSeconds(0.3f).Then(()=>
                {
                    labelTitle.gameObject.SetActive(true);
                    Utils.ShowPopWindow(labelTitle.gameObject);
                });

            // Kept hidden until its pop at 1.3 s.
            labelTips.gameObject.SetActive(false);
            // Counting from show, the tip appears at 1.3 s and GoToRace runs at 4.0 s. Each next()
            // moves the chain to its following step.
            tipsAsync = Async.Start().WaitForSeconds(1.3f).Then((next)=>
                {
                    labelTips.gameObject.SetActive(true);
                    Utils.ShowPopWindow(labelTips.gameObject);
                    next();
                }).WaitForSeconds(2.7f).Then((next)=>
                    {
                        TheShipData.GoToRace();
                        next();
                    });


        }
    }
}
