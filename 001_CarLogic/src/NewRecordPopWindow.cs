/*
 * Popup component that writes a new and a previous race time, given in seconds, into two labels as
 * minutes:seconds:hundredths.
 */
using UnityEngine;

public class NewRecordPopWindow : MonoBehaviour {
    public UILabel OldRecordLabel;
    public UILabel NewRecordLabel;




	public void setTime(float NewRecord ,float OldRecord)
    {
        
        NewRecordLabel.text = timeToString(NewRecord);
        OldRecordLabel.text = timeToString(OldRecord);
	}

    /// <summary>
    /// Zero shows dashes, as when no previous record exists. Example: 75.456 gives 1 minute, 15
    /// seconds and 45 hundredths, shown as "01:15:45".
    /// </summary>
    string timeToString(float time)
    {
        if (time != 0)
        {
            var iMin = (int) (time/60);
            var iSec = (int) (time - iMin*60);
            var iMsec = (int) (100f * (time - Mathf.Floor(time)));
            return string.Format("{0:D2}:{1:D2}:{2:D2}", iMin, iSec, iMsec);
        }
        return string.Format("--:--:--", 0);
    }
	
}
