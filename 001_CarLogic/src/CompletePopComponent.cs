/*
 * Pops a panel up by scaling it from 0.1 to full size over 0.3 s. If a callback was supplied, it
 * then starts a flashing label and calls the callback. SetHandler must run first, because it
 * caches the target object and the handler used to find that label. Hide undoes the pop and drops
 * the callback.
 */
using UnityEngine;
using CarRace;

public class CompletePopComponent : MonoBehaviour {
	private Vector3 m_vScaleFrom = new Vector3 (0.1f, 0.1f, 1f);
	private Vector3 m_vScaleTo = new Vector3 (1f, 1f, 1f);

	private GameObject m_target;
	private TweenScale m_tweenScaleXY;
	private FlashTextAnimation m_txtAnim;

	private UIHandler m_handler;
	private System.Action enableMsg;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetHandler(UIHandler handler)
	{
		m_handler = handler;
		m_target = this.gameObject;
		m_target.SetActive (false);
		m_target.transform.localScale = m_vScaleFrom;
	}

	public void Hide()
	{
		enableMsg = null;
		// Show must have run at least once, since m_txtAnim is only assigned there.
		m_txtAnim.StopTweenAndHide ();
		m_target.transform.localScale = m_vScaleFrom;
		m_target.SetActive (false);
	}

	public void Show(System.Action call = null)
	{
		if (call != null) {
			// A null call keeps any callback from an earlier Show, so the end-of-pop actions still
			// run.
			enableMsg = call;
		}
		m_txtAnim = m_handler.GetScriptByName<UIMessageSender> ("LabelCompleteGoOn").GetComponent<FlashTextAnimation> ();
		playAnimation ();
	}
	
	private void playAnimation()
	{
		m_target.SetActive (true);
		m_tweenScaleXY = UITweener.Begin<TweenScale> (m_target, 0.3f);
		m_tweenScaleXY.from = m_vScaleFrom;
		m_tweenScaleXY.to = m_vScaleTo;
		EventDelegate.Set(m_tweenScaleXY.onFinished, () => completeDriveLisence(m_tweenScaleXY));
		m_tweenScaleXY.Play (true);
	}

	private void completeDriveLisence(UITweener t)
	{
		// With no callback, the label animation is skipped as well.
		if (enableMsg != null)
		{
			if (m_txtAnim != null)
			{
				m_txtAnim.Play();
			}
			enableMsg();
		}
	}
}
