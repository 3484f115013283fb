/*
 * Plays a two-stage click hint on NGUI sprites. Play hides both sprites and starts the hand stage,
 * and when the hand's scale tween finishes it starts the ripple stage. The ripple grows and fades
 * at the same time, through two 0.3 s tweens on the same object. The tween references are kept so
 * StopTweenAndHide can tell whether a run has reached the ripple stage.
 */
using UnityEngine;

public class ClickAnimation : MonoBehaviour {
	public UISprite m_clickHand;
	public UISprite m_clickRipple;

	/// <summary>
	/// The hand shrinks from the first size to the second over 0.2 s, and the ripple grows from 10
	/// to 128 on x and y over 0.3 s.
	/// </summary>
	private Vector3 m_handFromScale = new Vector3 (206, 256, 1);
	private Vector3 m_handToScale = new Vector3 (98, 120, 1);
	private Vector3 m_rippleFromScale = new Vector3 (10, 10, 1);
	private Vector3 m_rippleToScale = new Vector3 (128, 128, 1);

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Play()
	{
		m_clickHand.gameObject.SetActive (false);
		m_clickRipple.gameObject.SetActive (false);
		handFromBigToSmall ();
	}

	private TweenScale scaleHandTweenSmall ;
	private void handFromBigToSmall (UITweener t = null)
	{
		m_clickHand.gameObject.SetActive (true);
		scaleHandTweenSmall= UITweener.Begin<TweenScale> (m_clickHand.gameObject, 0.2f);
		scaleHandTweenSmall.from = m_handFromScale;
		scaleHandTweenSmall.to = m_handToScale;
		scaleHandTweenSmall.style = UITweener.Style.Once;
		// EventDelegate.Set replaces earlier callbacks, so replaying does not stack extra ripple
		// starts.
		EventDelegate.Set(scaleHandTweenSmall.onFinished, () => rippleFromSmallToBig(scaleHandTweenSmall));
		scaleHandTweenSmall.Play (true);
	}

	private TweenScale scaleRippleTweenBig ;
	private TweenAlpha alphaRippleTweenHide;
	private void rippleFromSmallToBig (UITweener t)
	{
		m_clickRipple.gameObject.SetActive (true);
		scaleRippleTweenBig = UITweener.Begin<TweenScale> (m_clickRipple.gameObject, 0.3f);
		scaleRippleTweenBig.from = m_rippleFromScale;
		scaleRippleTweenBig.to = m_rippleToScale;
		scaleRippleTweenBig.style = UITweener.Style.Once;
		scaleRippleTweenBig.Play (true);

		alphaRippleTweenHide = UITweener.Begin<TweenAlpha> (m_clickRipple.gameObject, 0.3f);
		alphaRippleTweenHide.from = 1f;
		alphaRippleTweenHide.to = 0;
		alphaRippleTweenHide.Play (true);
	}

	private void resetRipple (UITweener t)
	{
		m_clickRipple.GetComponent<UISprite> ().alpha = 1;
		m_clickRipple.gameObject.SetActive (false);
	}

	public void StopTweenAndHide()
	{
		// The ripple tweens stay null until the ripple stage has run once, and before that this
		// call hides nothing.
		if (scaleHandTweenSmall != null && scaleRippleTweenBig != null && alphaRippleTweenHide != null && m_clickHand != null && m_clickRipple != null ) {
			m_clickHand.gameObject.SetActive (false);
			m_clickRipple.gameObject.SetActive (false);
		}
	}
}
