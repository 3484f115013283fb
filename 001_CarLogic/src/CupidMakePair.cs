/*
 * Runs the matchmaking wait panel. While enabled, a coroutine refreshes the elapsed seconds once a
 * second from server UTC time, and a random loading tip is shown unless this is the cops scene.
 * OnSuccess plays the success effect, hides the close button and runs the given callback two
 * seconds later.
 */
using System;
using UnityEngine;
using System.Collections;

public class CupidMakePair : MonoBehaviour
{
	public UILabel LabelFindTime;
	public UILabel LabelFindMaybeTime;
	public TheLoveOfCupidControl Mother;
	public UISprite Tip;
	long startTime;
	public GameObject CloseButton;
    public GameObject texiaoOne;
    public GameObject texiaoTwo;
	public UITexture BG;
	System.Action AllOK;
	public bool isCopsScene;

	void OnEnable ()
	{
		CloseButton.SetActive (true);
		LabelFindTime.text = string.Empty;
		texiaoTwo.SetActive (false);
		StartCoroutine ("UpdateTime");
        // The coroutine first waits one second, so startTime is set before its first read.
        startTime = UtilsEx.CulServerUtcTimeSecond();

		string[] TipsNames = GlobalConfig.CupidLoadingTipsNames;
		if (isCopsScene) {
			return;
		}

		// Random.Range with int arguments excludes the upper bound, so every index is inside the
		// array.
		Tip.spriteName = TipsNames[UnityEngine.Random.Range(0, TipsNames.Length)];
		Tip.MakePixelPerfect();
		Tip.gameObject.SetActive(true);
	}

	void OnDisable()
	{
		StopCoroutine ("UpdateTime");
		if (isCopsScene) {
			return;
		}
		Tip.gameObject.SetActive(false);
	}

	public void SetMaybeTime (int s)
	{
        LabelFindMaybeTime.text = s + Singleton<UIText>.Instance.GetTextValue ("GUILD_SECOND");
	}

	IEnumerator UpdateTime ()
	{
		while (true) {
			yield return new WaitForSeconds (1);
		    var tempTime = UtilsEx.CulServerUtcTimeSecond() - startTime;
		    LabelFindTime.text = tempTime + Singleton<UIText>.Instance.GetTextValue ("GUILD_SECOND");
		}
	}

	public void OnButtonStart (int expectTime)
	{
		SetMaybeTime (expectTime);
		gameObject.SetActive (true);
	}
	public void OnButtonCancel ()
	{
		TheLoveOfCupidSend.CancelMakePair ();
	}
	public void OnSuccess(System.Action onAllOk)
	{
		texiaoTwo.SetActive (false);
		texiaoTwo.SetActive (true);
		CloseButton.SetActive (false);
		AllOK = onAllOk;
		// Invoke works by method name, so this string must match AllSuccess.
		Invoke ("AllSuccess", 2.0f);
	}
	public void AllSuccess ()
	{
		if (AllOK != null) {
			AllOK ();
		}
	}
}
