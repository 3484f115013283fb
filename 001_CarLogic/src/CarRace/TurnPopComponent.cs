/*
 * Drives a pop-up tutorial that alternates a left and a right click hint once per second while it
 * is shown. SetHandler must run before Show. Show looks up the widgets and scales the pop-up in;
 * the tween's finish resets m_count and starts the alternation. The two show methods schedule each
 * other through CallDelay. m_count keeps rising across rounds, so only the first round runs the
 * optional callback and reveals the flashing label. There is no click handling, so only the timers
 * set the pace.
 */
namespace CarRace
{
    using System;
    using UnityEngine;

    public class TurnPopComponent : MonoBehaviour
    {
        private GameObject m_target;
        private TweenScale m_tweenScaleXY;
        private ClickAnimation m_clickAnimLeft;
        private ClickAnimation m_clickAnimRight;
        private FlashTextAnimation m_txtAnim;
        private UILabel m_lbGoOn;
        /// <summary>
        /// Hints shown since the scale tween finished: 1 after the first left, 2 after the first
        /// right, then 3, 4 and on.
        /// </summary>
        private int m_count;
        private UIHandler m_handler;
        private System.Action enableMsg;
        private Vector3 m_vScaleFrom = new Vector3(0.1f, 0.1f, 1f);
        private Vector3 m_vScaleTo = new Vector3(1f, 1f, 1f);
        private bool m_loop = true;

        private void connectUI()
        {
            this.m_clickAnimLeft = this.m_handler.GetScriptByName<UIMessageSender>("CompTurnClickLeft").GetComponent<ClickAnimation>();
            this.m_clickAnimRight = this.m_handler.GetScriptByName<UIMessageSender>("CompTurnClickRight").GetComponent<ClickAnimation>();
            this.m_txtAnim = this.m_handler.GetScriptByName<UIMessageSender>("LabelTurnGoOn").GetComponent<FlashTextAnimation>();
            this.m_clickAnimLeft.gameObject.SetActive(false);
            this.m_clickAnimRight.gameObject.SetActive(false);
            this.m_lbGoOn = this.m_handler.GetScriptByName<UIMessageSender>("LabelTurnGoOn").GetComponent<UILabel>();
            this.m_lbGoOn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Expects Show to have run connectUI. With m_loop false, the next queued show call plays
        /// its hint but schedules nothing more, so the alternation stops.
        /// </summary>
        public void Hide()
        {
            this.enableMsg = null;
            this.m_loop = false;
            this.m_clickAnimLeft.StopTweenAndHide();
            this.m_clickAnimRight.StopTweenAndHide();
            this.m_txtAnim.StopTweenAndHide();
            this.m_target.transform.localScale = this.m_vScaleFrom;
            this.m_target.SetActive(false);
        }

        private void playAnimation()
        {
            this.m_target.SetActive(true);
            this.m_clickAnimLeft.gameObject.SetActive(false);
            this.m_clickAnimRight.gameObject.SetActive(false);
            this.m_tweenScaleXY = UITweener.Begin<TweenScale>(this.m_target, 0.3f);
            this.m_tweenScaleXY.from = this.m_vScaleFrom;
            this.m_tweenScaleXY.to = this.m_vScaleTo;
            EventDelegate.Set(this.m_tweenScaleXY.onFinished, () => this.playClickAnim(this.m_tweenScaleXY));
            this.m_tweenScaleXY.Play(true);
        }

        /// <summary>
        /// Reset here rather than in Show, so that only the first right hint after each scale-in
        /// sees m_count 2.
        /// </summary>
        private void playClickAnim(UITweener t)
        {
            this.m_count = 0;
            this.showClickAnimLeft();
        }

        public void SetHandler(UIHandler handler)
        {
            this.m_handler = handler;
            this.m_target = base.gameObject;
            this.m_target.SetActive(false);
            this.m_target.transform.localScale = this.m_vScaleFrom;
        }

        /// <summary>
        /// Unlike DriftPopComponent.Show, this leaves m_count alone; playClickAnim resets it once
        /// the pop-up has grown. A null call keeps an earlier callback.
        /// </summary>
        public void Show(System.Action call = null)
        {
            if (call != null)
            {
                this.enableMsg = call;
            }
            this.m_loop = true;
            this.connectUI();
            this.playAnimation();
        }

        private void showClickAnimLeft()
        {
            this.m_count++;
            this.m_clickAnimRight.gameObject.SetActive(false);
            this.m_clickAnimLeft.gameObject.SetActive(true);
            this.m_clickAnimLeft.Play();
            if (this.m_loop)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                    this.showClickAnimRight();
                }, 1f);
            }
        }

        private void showClickAnimRight()
        {
            this.m_count++;
            this.m_clickAnimLeft.gameObject.SetActive(false);
            this.m_clickAnimRight.gameObject.SetActive(true);
            this.m_clickAnimRight.Play();
            if (this.m_loop)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                    // Example: the first round counts 1 then 2, so the label and callback come 0.5
                    // seconds after the first right hint. Later rounds reach 4, 6 and so on, and
                    // skip this.
                    if (this.m_count == 2)
                    {
                        if (this.enableMsg != null)
                        {
                            this.enableMsg();
                        }
                        this.m_lbGoOn.gameObject.SetActive(true);
                        if (this.m_txtAnim != null)
                        {
                            this.m_txtAnim.Play();
                        }
                    }
                }, 0.5f);
                // Half a second after the label check, the left hint starts the next round.
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                    this.showClickAnimLeft();
                }, 1f);
            }
        }

        private void Start()
        {
        }

        private void stopClickAnimLeft()
        {
            this.m_clickAnimLeft.StopTweenAndHide();
        }

        private void stopClickAnimRight()
        {
            this.m_clickAnimRight.StopTweenAndHide();
        }

        private void Update()
        {
        }
    }
}
