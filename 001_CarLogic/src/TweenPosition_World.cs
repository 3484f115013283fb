using UnityEngine;

/// <summary>
/// Tweens the object's world position from from to to.
/// </summary>
public class TweenPosition_World : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.position = from * (1f - factor) + to * factor;
	}
}
