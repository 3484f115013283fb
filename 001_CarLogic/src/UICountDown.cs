/*
 * A countdown built on UITimer. Play stores the remaining seconds and starts the base timer with a
 * 1-second interval that calls OnTimerTick. Each tick splits the remaining time into days, hours,
 * minutes and seconds, writes them to the label in the chosen format and reports them to
 * OnCountDownTick. At zero it fires OnCountDownFinish, and each tick then subtracts the timer
 * interval.
 */
using UnityEngine;

public class UICountDown : UITimer
{
	/// <summary>
	/// 倒计时格式相关(D ==Day H ==Hour M==Minute S==Second).
	/// </summary>
	public enum CountDownFormatType
	{
		Auto = 0,
		DDHHMMSS = 1,
		HHMMSS = 2,
		MMSS = 3,
		SS = 4,
	}
	/// <summary>
	/// {0:D2}:{1:D2}:{2:D2}:{3:D2}
	/// </summary>
	public string[] FormatText = new string[4] { "{0:D2}:{1:D2}:{2:D2}:{3:D2}", "{0:D2}:{1:D2}:{2:D2}", "{0:D2}:{1:D2}", "{0:D2}" };
	public UILabel TimeText;
	public CountDownFormatType CountType;
	private object extra;
	public double totalSec = -1f;
	/// <summary>
	/// 参数依次为：Day Hour Minute Second
	/// </summary>
	public delegate void CountDownTimeTick(int day, int hour, int min, int sec, object extra);
	public CountDownTimeTick OnCountDownTick;

	public delegate void CountDownTimeFinish();
	public CountDownTimeFinish OnCountDownFinish;

    public bool playOnAwake;

	void Awake()
	{
		if (TimeText == null)
		{
			TimeText = GetComponent<UILabel>();
		}

        // Starts from the serialized totalSec value.
        if (playOnAwake)
            Play(totalSec);
	}

	void OnDestroy()
	{
		OnCountDownFinish = null;
		OnCountDownTick = null;
	}

	/// <summary>
	/// Keeps any OnCountDownTick and extra that were set earlier.
	/// </summary>
	public void Play(double sec)
	{
		totalSec = sec;
		base.Play(-1, 1f, OnTimerTick, null);
	}

	public void Play(double sec, CountDownTimeTick callback, object extra = null)
	{
		this.extra = extra;
		this.OnCountDownTick = callback;
		totalSec = sec;
		base.Play(-1, 1f, OnTimerTick, null);
	}

	public void Play(int day, int hour, int min, int sec, CountDownTimeTick callback = null, object extra = null)
	{
		// Computed in int before widening to double; for example, 1 day 2 h 3 min 4 s gives
		// 86400+7200+180+4 = 93784.
		double s = day * 24 * 60 * 60 + hour * 60 * 60 + min * 60 + sec;
		Play(s);
	}

	void OnTimerTick(object extra)
	{
		// At zero or below, the time clamps to 0 and the timer stops. This tick still renders,
		// reports to OnCountDownTick and fires OnCountDownFinish.
		if (totalSec <= 0)
		{
			totalSec = 0;
			Stop();
		}

		CountDownFormatType cdType = CountDownFormatType.DDHHMMSS;

		// In Auto mode the largest non-zero unit picks the format. For example, 3725 s gives 0
		// days, 1 h, 2 min and 5 s, so HHMMSS shows "01:02:05"; when every unit is zero, SS is
		// chosen.
		int day = (int)totalSec / (24 * 60 * 60);
		if (day > 0)
		{
			//天/小时/分/秒
			cdType = CountDownFormatType.DDHHMMSS;
		}

		int tmpSec = ((int)totalSec) % (24 * 60 * 60);
		int hour = tmpSec / (60 * 60);
		if (day <= 0 && hour > 0)
		{
			//小时/分/秒
			cdType = CountDownFormatType.HHMMSS;
		}

		tmpSec = tmpSec % (60 * 60);
		int minute = tmpSec / 60;

		if (day <= 0 && hour <= 0 && minute > 0)
		{
			//分钟/秒
			cdType = CountDownFormatType.MMSS;
		}

		int second = tmpSec % 60;

		if (day <= 0 && hour <= 0 && minute <= 0 && second >= 0)
		{
			//秒
			cdType = CountDownFormatType.SS;
		}

		if (CountType != CountDownFormatType.Auto)
		{
			cdType = CountType;
		}

		string format = string.Empty;

		switch (cdType)
		{
			case CountDownFormatType.DDHHMMSS:
				format = string.Format(FormatText[0], day, hour, minute, second);
				break;
			case CountDownFormatType.HHMMSS:
				format = string.Format(FormatText[1], hour, minute, second);
				break;
			case CountDownFormatType.MMSS:
				format = string.Format(FormatText[2], minute, second);
				break;
			case CountDownFormatType.SS:
				format = string.Format(FormatText[3], second);
				break;
		}

		if (TimeText != null)
		{
            TimeText.text = ColorPresets.FormatColor(format);
		}

		if (OnCountDownTick != null)
		{
			OnCountDownTick(day, hour, minute, second, this.extra);
		}

		//倒计时完毕
		if (totalSec <= 0 && OnCountDownFinish != null)
		{
			OnCountDownFinish();
		}

		//下次跳秒
		totalSec -= interval;
	}
}
