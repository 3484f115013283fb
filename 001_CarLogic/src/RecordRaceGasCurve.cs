/*
 * Holds an editable AnimationCurve on a GameObject and has no behaviour of its own.
 */
using UnityEngine;

public class RecordRaceGasCurve : MonoBehaviour {
	
	public AnimationCurve curve = new AnimationCurve();
}
