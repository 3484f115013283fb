/*
 * Shows a car's score and, when CanCarUpgrade() returns false, the change in score that one more
 * level of a device would bring. The change is coloured with UICarBasicBar's shared green and red.
 */
using UnityEngine;

public class UICarScore : MonoBehaviour {
	public UILabel basicScore;
    public UISprite notation;
    public UILabel   addScore;   
	
    public void CompareNextDevice(CarVO vo,DeviceType dt)
    {
        if (basicScore != null)
        {
            basicScore.text = vo.car_score.ToString();
        }
        //如果這台車可以升级則顯示目前的數訖
        if (vo.CanCarUpgrade()) {
            //show upgrade value
            addScore.gameObject.SetActive(false);
            notation.gameObject.SetActive(false);
        } else {
            //not the upgrade version
            var curLevel = vo.GetDeviceLevel(dt);
            var oldScore = vo.car_score;
            //加一級看看
            vo.SetDeviceLevel(dt, curLevel+ 1);
            var newScore = vo.car_score;
            vo.SetDeviceLevel(dt, curLevel);
            float scoreDelta = newScore - oldScore;
            if (addScore != null)
            {
                addScore.text = Mathf.Abs(scoreDelta).ToString();
                //大于 增加
                addScore.color = scoreDelta > 0 ? UICarBasicBar.c32Green : UICarBasicBar.c32Red;
                // A zero delta hides both the number and the arrow.
                addScore.gameObject.SetActive(scoreDelta != 0);
            }
            if (notation != null)
            {
                notation.spriteName = scoreDelta > 0 ? "jiantou-lv" : "jiantou-hong";
                notation.gameObject.SetActive(scoreDelta != 0);
            }
        }
    }
}
