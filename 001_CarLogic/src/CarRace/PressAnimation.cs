/*
 * Plays a one-time tap hint: a hand sprite shrinks, and when that tween finishes a ripple sprite
 * grows. Each stage takes 0.2 seconds and uses Style.Once. Nothing here restarts it, so a caller
 * runs Play again for another tap.
 */
namespace CarRace
{
    using UnityEngine;

    public class PressAnimation : MonoBehaviour
    {
        public UISprite m_clickHand;
        public UISprite m_clickRipple;
        private TweenScale scaleHandTweenSmall;
        private TweenScale scaleRippleTweenBig;
        /// <summary>
        /// The hand shrinks from 206×256 to 98×120; the ripple grows from 10 to 128 on both axes.
        /// </summary>
        private Vector3 m_handFromScale = new Vector3(206f, 256f, 1f);
        private Vector3 m_handToScale = new Vector3(98f, 120f, 1f);
        private Vector3 m_rippleFromScale = new Vector3(10f, 10f, 1f);
        private Vector3 m_rippleToScale = new Vector3(128f, 128f, 1f);

        private void Start()
        {
        }

        private void handFromBigToSmall(UITweener t = null)
        {
            this.m_clickHand.gameObject.SetActive(true);
            this.scaleHandTweenSmall = UITweener.Begin<TweenScale>(this.m_clickHand.gameObject, 0.2f);
            this.scaleHandTweenSmall.from = this.m_handFromScale;
            this.scaleHandTweenSmall.to = this.m_handToScale;
            this.scaleHandTweenSmall.style = UITweener.Style.Once;
            EventDelegate.Set(this.scaleHandTweenSmall.onFinished, () => this.rippleFromSmallToBig(this.scaleHandTweenSmall));
            this.scaleHandTweenSmall.Play(true);
        }

        /// <summary>
        /// Last stage: it sets no finish handler, so the hint ends with the ripple at full size.
        /// </summary>
        private void rippleFromSmallToBig(UITweener t)
        {
            this.m_clickRipple.gameObject.SetActive(true);
            this.scaleRippleTweenBig = UITweener.Begin<TweenScale>(this.m_clickRipple.gameObject, 0.2f);
            this.scaleRippleTweenBig.from = this.m_rippleFromScale;
            this.scaleRippleTweenBig.to = this.m_rippleToScale;
            this.scaleRippleTweenBig.style = UITweener.Style.Once;
            this.scaleRippleTweenBig.Play(true);
        }

        /// <summary>
        /// Both sprites are hidden first so a replay starts with no ripple left from the last run;
        /// handFromBigToSmall then shows the hand again.
        /// </summary>
        public void Play()
        {
            this.m_clickHand.gameObject.SetActive(false);
            this.m_clickRipple.gameObject.SetActive(false);
            this.handFromBigToSmall(null);
        }

        /// <summary>
        /// Hides only when both tweens exist, so a hint that was never fully played is left as it
        /// is.
        /// </summary>
        public void StopTweenAndHide()
        {
            if (((this.scaleHandTweenSmall != null) && (this.scaleRippleTweenBig != null)) && ((this.m_clickHand != null) && (this.m_clickRipple != null)))
            {
                this.m_clickHand.gameObject.SetActive(false);
                this.m_clickRipple.gameObject.SetActive(false);
            }
        }

        private void Update()
        {
        }
    }
}
