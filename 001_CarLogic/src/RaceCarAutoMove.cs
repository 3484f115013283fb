using UnityEngine;

/// <summary>
/// While enabled, the car drives itself along the race path.
/// </summary>
public class RaceCarAutoMove : MonoBehaviour
{
	void OnEnable()
	{
		var car = GetComponent<CarView>();
		if (car != null)
			car.autoMove = true;
	}

	void OnDisable()
	{
		var car = GetComponent<CarView>();
		if (car != null)
			car.autoMove = false;
	}
}
