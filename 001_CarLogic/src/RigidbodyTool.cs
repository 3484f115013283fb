using UnityEngine;

/// <summary>
/// Sets, adds and removes the freeze flags of a car's rigidbody.
/// </summary>
public static class RigidbodyTool
{
	static Rigidbody body(Component car)
	{
		return car == null ? null : car.GetComponent<Rigidbody>();
	}

	public static void SetConstraints(Component car, RigidbodyConstraints c)
	{
		var b = body(car);
		if (b != null)
			b.constraints = c;
	}

	public static void AppendConstraints(Component car, RigidbodyConstraints c)
	{
		var b = body(car);
		if (b != null)
			b.constraints |= c;
	}

	public static void RemoveConstraints(Component car, RigidbodyConstraints c)
	{
		var b = body(car);
		if (b != null)
			b.constraints &= ~c;
	}
}
