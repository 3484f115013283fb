using UnityEngine;

/// <summary>
/// Motion control: a quick swipe up or down on the screen uses an item.
/// </summary>
public static class RaceControlTest
{
	public static float DpiSence = 5f;
	public static bool inited;

	static float minSwipe;

	/// <summary>
	/// 1 for a swipe up, -1 for a swipe down, 0 for none, in the frame a touch ends.
	/// </summary>
	public static int GetSwipeUseItem()
	{
		if (!inited)
		{
			minSwipe = Screen.height / Mathf.Max(DpiSence, 0.1f);
			inited = true;
		}
		for (int i = 0; i < Input.touchCount; i++)
		{
			var t = Input.GetTouch(i);
			if (t.phase == TouchPhase.Moved && Mathf.Abs(t.deltaPosition.y) >= minSwipe)
				return t.deltaPosition.y > 0 ? 1 : -1;
		}
		return 0;
	}
}

/// <summary>
/// Steering by finger: how far a finger is moved turns the car.
/// </summary>
public class Finger
{
	public static float backCos = 0.5f;
	static Finger _instance;

	public bool directionModel;
	public float Duration = 0.25f;

	public static Finger Instance
	{
		get { return _instance ?? (_instance = new Finger()); }
	}
}
