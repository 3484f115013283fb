/*
 * Each direction of the pulse is a one-shot tween of 0.3 seconds whose finish handler starts the
 * opposite one, so a full pulse takes 0.6 seconds.
 */
namespace CarRace
{
    using UnityEngine;

    /// <summary>
    /// Flashes a label by scaling it from 24 to 20 and back, over and over.
    /// </summary>
    public class FlashTextAnimation : MonoBehaviour
    {
        public UILabel m_lbGoOn;
        private TweenScale scaleTxtTweenSmall;
        private TweenScale scaleTxtTweenBig;
        private Vector3 m_vScaleSmall = new Vector3(20f, 20f, 1f);
        private Vector3 m_vScaleBig = new Vector3(24f, 24f, 1f);

        private void Start()
        {
        }

        /// <summary>
        /// Turns the label back on, since Play hides it first. EventDelegate.Set replaces the
        /// handler list, so each tween holds one follow-up and the chain does not multiply.
        /// </summary>
        private void textFromBigToSmall(UITweener t = null)
        {
            this.m_lbGoOn.gameObject.SetActive(true);
            this.scaleTxtTweenSmall = UITweener.Begin<TweenScale>(this.m_lbGoOn.gameObject, 0.3f);
            this.scaleTxtTweenSmall.from = this.m_vScaleBig;
            this.scaleTxtTweenSmall.to = this.m_vScaleSmall;
            this.scaleTxtTweenSmall.style = UITweener.Style.Once;
            EventDelegate.Set(this.scaleTxtTweenSmall.onFinished, () => this.textFromSmallToBig(this.scaleTxtTweenSmall));
            this.scaleTxtTweenSmall.Play(true);
        }

        private void textFromSmallToBig(UITweener t)
        {
            // Mirrors textFromBigToSmall without the activation step, as the label is already
            // visible by now.
            this.scaleTxtTweenBig = UITweener.Begin<TweenScale>(this.m_lbGoOn.gameObject, 0.3f);
            this.scaleTxtTweenBig.from = this.m_vScaleSmall;
            this.scaleTxtTweenBig.to = this.m_vScaleBig;
            this.scaleTxtTweenBig.style = UITweener.Style.Once;
            EventDelegate.Set(this.scaleTxtTweenBig.onFinished, () => this.textFromBigToSmall(this.scaleTxtTweenBig));
            this.scaleTxtTweenBig.Play(true);
        }

        /// <summary>
        /// Starts at the big scale so the first tween begins without a jump; calling Play again
        /// restarts the chain from 24.
        /// </summary>
        public void Play()
        {
            this.m_lbGoOn.gameObject.SetActive(false);
            this.m_lbGoOn.transform.localScale = this.m_vScaleBig;
            this.textFromBigToSmall(null);
        }

        /// <summary>
        /// Hides only when both tweens exist, so a flash that was never fully played is left as it
        /// is.
        /// </summary>
        public void StopTweenAndHide()
        {
            if (((this.scaleTxtTweenSmall != null) && (this.scaleTxtTweenBig != null)) && (this.m_lbGoOn != null))
            {
                this.m_lbGoOn.gameObject.SetActive(false);
            }
        }

        private void Update()
        {
        }
    }
}
