using UnityEngine;

public abstract class MultiFingerGestureRecognizer : GestureRecognizer
{
	Vector2[] startPos;
	Vector2[] pos;

	/// <summary>
	/// Start position of all tracked fingers
	/// </summary>
	protected Vector2[] StartPosition
	{
		get { return startPos; }
		set { startPos = value; }
	}

	/// <summary>
	/// Current position of all tracked fingers
	/// </summary>
	protected Vector2[] Position
	{
		get { return pos; }
		set { pos = value; }
	}

	/// <summary>
	/// The arrays are null until Start runs, so GetPosition or GetStartPosition would throw before
	/// then.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		OnFingerCountChanged( GetRequiredFingerCount() );
	}

	/// <summary>
	/// Must be called whenever the number of tracked fingers changes
	/// </summary>
	/// <param name="fingerCount"></param>
	protected void OnFingerCountChanged( int fingerCount )
	{
		// Replaces both arrays with zeroed ones, which discards all tracked positions.
		StartPosition = new Vector2[fingerCount];
		Position = new Vector2[fingerCount];
	}

	/// <summary>
	/// Returns the number of tracked fingers
	/// </summary>
	public int RequiredFingerCount { get { return GetRequiredFingerCount(); } }

	/// <summary>
	/// Returns the current position of the specified finger
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public Vector2 GetPosition( int index )
	{
		// index must be below the count passed to the last OnFingerCountChanged.
		return pos[index];
	}

	/// <summary>
	/// Returns the starting position of the specified finger
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public Vector2 GetStartPosition( int index )
	{
		return startPos[index];
	}
}
