/*
 * Entry button for the Cupid scene; each time it is enabled it shows the daily open window as
 * HH:MM~HH:MM.
 */
using UnityEngine;

public class CupidOnPvp : MonoBehaviour {

	public UILabel LabelTimeOpen;

	public void OnEnterClick () {
        Singleton<SceneManager>.Instance.AutoPush(SceneId.TheLoveOfCupid, 0, false);
	}

    protected void OnEnable()
    {
        // The window's end is the open time plus the duration, and both are formatted the same
        // way.
        LabelTimeOpen.text = Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime, "{0:D2}:{1:D2}") + "~" + Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime + GlobalConfig.CoupleRaceDuration, "{0:D2}:{1:D2}") + Singleton<UIText>.Instance.GetTextValue("开启");
    }
}
