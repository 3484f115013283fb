using UnityEngine;

/// <summary>
/// Base class for gesture recognizers that need to track multiple fingers, but still produce a single motion event
/// representing the "averaged" motion of all fingers together. Pinch is a good example, because it tracks 2 fingers,
/// and calculates a zoom factor based on both fingers movements.
/// 
/// This class provides direct access to both the starting position of the fingers, and the current position. In
/// addition, it provides a property that knows how many fingers must be tracked for the gesture to succeed.
/// </summary>
public abstract class AveragedGestureRecognizer : GestureRecognizer
{
	/// <summary>
	/// Number of fingers required. Cannot be less than 1.
	/// </summary>
	public int RequiredFingerCount = 1;
		
	/// <summary>
	/// Both stay zero until a subclass sets them through the protected setters.
	/// </summary>
	Vector2 startPos = Vector2.zero;
	Vector2 pos = Vector2.zero;

	/// <summary>
	/// Number of fingers required. Cannot be less than 1.
	/// </summary>
	protected override int GetRequiredFingerCount()
	{
		// Returns the public field, so a change made at runtime takes effect the next time the
		// count is queried.
		return RequiredFingerCount;
	}

	/// <summary>
	/// Start position of the gesture
	/// </summary>
	public Vector2 StartPosition
	{
		get { return startPos; }
		protected set { startPos = value; }
	}
	
	/// <summary>
	/// Current position 
	/// </summary>
	public Vector2 Position
	{
		get { return pos; }
		protected set { pos = value; }
	}
}
