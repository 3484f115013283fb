/*
 * Drives a pop-up tutorial that shows three drift steps in turn and repeats the cycle until
 * hidden. Each step has its own background sprite and press hints. SetHandler must run first so
 * that Show can look up the child widgets; Show then scales the pop-up in, and the scale tween's
 * finish starts the step loop. Steps advance on CallDelay timers or on clicks routed to onMessage.
 * Both paths share m_count, which makes a stale timer do nothing once a click has moved ahead.
 * After the third step the optional callback runs and a flashing label appears.
 */
namespace CarRace
{
    using System;
    using UnityEngine;

    public class DriftPopComponent : MonoBehaviour
    {
        private GameObject m_target;
        private TweenScale m_tweenScaleXY;
        private PressAnimation m_pressAnimLeft;
        private PressAnimation m_pressAnimRight;
        private FlashTextAnimation m_txtAnim;
        private UISprite m_chooseBgStep1;
        private UISprite m_chooseBgStep2;
        private UISprite m_chooseBgStep3;
        private UILabel m_lbGoOn;
        /// <summary>
        /// Steps shown in the current cycle: 0 before step 1, then 1, 2 and 3. Each delayed
        /// callback compares it with the value it expects before acting.
        /// </summary>
        private int m_count;
        private UIHandler m_handler;
        /// <summary>
        /// Callback passed to Show, run after the third step; Hide clears it.
        /// </summary>
        private System.Action enableMsg;
        private Vector3 m_vScaleFrom = new Vector3(0.1f, 0.1f, 1f);
        private Vector3 m_vScaleTo = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// Checked only when a step is about to schedule its next timer, so after Hide the timers
        /// already queued still fire once.
        /// </summary>
        private bool m_loop = true;

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// m_txtAnim and m_lbGoOn come from the same widget, LabelDriftGoOn. Every hint, background
        /// and label starts hidden, so only the step methods reveal them.
        /// </summary>
        private void connectUI()
        {
            this.m_pressAnimLeft = this.m_handler.GetScriptByName<UIMessageSender>("CompDriftPressLeft").GetComponent<PressAnimation>();
            this.m_pressAnimRight = this.m_handler.GetScriptByName<UIMessageSender>("CompDriftPressRight").GetComponent<PressAnimation>();
            this.m_txtAnim = this.m_handler.GetScriptByName<UIMessageSender>("LabelDriftGoOn").GetComponent<FlashTextAnimation>();
            this.m_pressAnimLeft.gameObject.SetActive(false);
            this.m_pressAnimRight.gameObject.SetActive(false);
            this.m_chooseBgStep1 = this.m_handler.GetScriptByName<UIMessageSender>("SpriteDriftPopPic1_1").GetComponent<UISprite>();
            this.m_chooseBgStep2 = this.m_handler.GetScriptByName<UIMessageSender>("SpriteDriftPopPic2_1").GetComponent<UISprite>();
            this.m_chooseBgStep3 = this.m_handler.GetScriptByName<UIMessageSender>("SpriteDriftPopPic3_1").GetComponent<UISprite>();
            this.m_chooseBgStep1.gameObject.SetActive(false);
            this.m_chooseBgStep2.gameObject.SetActive(false);
            this.m_chooseBgStep3.gameObject.SetActive(false);
            this.m_lbGoOn = this.m_handler.GetScriptByName<UIMessageSender>("LabelDriftGoOn").GetComponent<UILabel>();
            this.m_lbGoOn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Expects Show to have run, since it uses the widgets that connectUI looked up. The scale
        /// is reset to the small start value so the next Show grows the pop-up from there again.
        /// </summary>
        public void Hide()
        {
            this.enableMsg = null;
            this.m_loop = false;
            this.m_pressAnimLeft.StopTweenAndHide();
            this.m_pressAnimRight.StopTweenAndHide();
            this.m_txtAnim.StopTweenAndHide();
            this.m_target.transform.localScale = this.m_vScaleFrom;
            this.m_target.SetActive(false);
        }

        public void onMessage(UIMessage msg)
        {
            // Only a click on DialogueRoot counts. It runs the step matching m_count, which skips
            // the rest of the current wait; at m_count 3 nothing happens until the restart resets
            // it.
            if ((msg.Type == FunctionType.COMMON_CLICK) && (msg.Script.name == "DialogueRoot"))
            {
                if (this.m_count == 0)
                {
                    this.playDrift_Step1();
                }
                else if (this.m_count == 1)
                {
                    this.playDrift_Step2();
                }
                else if (this.m_count == 2)
                {
                    this.playDrift_Step3();
                }
            }
        }

        private void playAnimation()
        {
            this.m_target.SetActive(true);
            this.m_pressAnimLeft.gameObject.SetActive(false);
            this.m_pressAnimRight.gameObject.SetActive(false);
            // Grows the pop-up from 0.1 to 1 over 0.3 seconds. EventDelegate.Set replaces any
            // earlier finish handler, so the tween carries a single one.
            this.m_tweenScaleXY = UITweener.Begin<TweenScale>(this.m_target, 0.3f);
            this.m_tweenScaleXY.from = this.m_vScaleFrom;
            this.m_tweenScaleXY.to = this.m_vScaleTo;
            EventDelegate.Set(this.m_tweenScaleXY.onFinished, () => this.playDriftProgressAnim(this.m_tweenScaleXY));
            this.m_tweenScaleXY.Play(true);
        }

        private void playDrift_Step1()
        {
            this.m_count++;
            this.m_chooseBgStep1.gameObject.SetActive(true);
            this.m_chooseBgStep2.gameObject.SetActive(false);
            this.m_chooseBgStep3.gameObject.SetActive(false);
            this.m_pressAnimLeft.gameObject.SetActive(true);
            this.m_pressAnimLeft.Play();
            this.m_pressAnimRight.gameObject.SetActive(false);
            // Example: if a click already moved on to step 2, m_count is 2 when this two-second
            // timer fires, so step 2 is not run twice.
            if (this.m_loop)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                    if (this.m_count == 1)
                    {
                        this.playDrift_Step2();
                    }
                }, 2f);
            }
        }

        private void playDrift_Step2()
        {
            this.m_count++;
            this.m_chooseBgStep1.gameObject.SetActive(false);
            this.m_chooseBgStep2.gameObject.SetActive(true);
            this.m_chooseBgStep3.gameObject.SetActive(false);
            this.m_pressAnimLeft.gameObject.SetActive(true);
            this.m_pressAnimRight.gameObject.SetActive(true);
            this.m_pressAnimRight.Play();
            if (this.m_loop)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                    if (this.m_count == 2)
                    {
                        this.playDrift_Step3();
                    }
                }, 2f);
            }
        }

        private void playDrift_Step3()
        {
            this.m_count++;
            this.m_chooseBgStep1.gameObject.SetActive(false);
            this.m_chooseBgStep2.gameObject.SetActive(false);
            this.m_chooseBgStep3.gameObject.SetActive(true);
            this.m_pressAnimLeft.gameObject.SetActive(false);
            this.m_pressAnimRight.gameObject.SetActive(false);
            // Captured now because the restart one second later sets m_count back to 0, before the
            // 1.5-second callback reads anything.
            bool bDone = this.m_count >= 3;
            if (this.m_loop)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                    // The null test uses Unity's overload, which is true for a destroyed
                    // component, so nothing runs on a pop-up that is gone.
                    if (bDone && (this != null))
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
                }, 1.5f);
                // The next cycle starts at 1 second, before the label appears at 1.5 seconds, so
                // the label stays on while that cycle plays.
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                    this.playDriftProgressAnim(null);
                }, 1f);
            }
        }

        /// <summary>
        /// Called as the scale tween's finish handler and with null from step 3; the argument is
        /// not used. Step 1 runs a second later only if no click has moved m_count off 0.
        /// </summary>
        private void playDriftProgressAnim(UITweener t)
        {
            this.m_count = 0;
            Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate {
                if (this.m_count == 0)
                {
                    this.playDrift_Step1();
                }
            }, 1f);
        }

        /// <summary>
        /// Must be called before Show. It keeps the pop-up hidden at its small start scale until
        /// then.
        /// </summary>
        public void SetHandler(UIHandler handler)
        {
            this.m_handler = handler;
            this.m_target = base.gameObject;
            this.m_target.SetActive(false);
            this.m_target.transform.localScale = this.m_vScaleFrom;
        }

        /// <summary>
        /// A null call keeps any callback set by an earlier Show.
        /// </summary>
        public void Show(System.Action call = null)
        {
            if (call != null)
            {
                this.enableMsg = call;
            }
            this.m_loop = true;
            this.m_count = 0;
            this.connectUI();
            this.playAnimation();
        }

        private void stopPressAnimLeft()
        {
            this.m_pressAnimLeft.StopTweenAndHide();
        }

        private void stopPressAnimRight()
        {
            this.m_pressAnimRight.StopTweenAndHide();
        }
    }
}
