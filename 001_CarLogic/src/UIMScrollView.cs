/*
 * Adds StopScroll, which zeroes the scroll view's current momentum so inertial scrolling halts.
 */
using UnityEngine;

public class UIMScrollView : UIScrollView {

	public void StopScroll()
	{
		currentMomentum = Vector3.zero;
	}

}
