/*
 * Technique states; Idle aliases Ready at 0, and None is -1.
 */
using UnityEngine;

public enum TechniqueState
{
	None = -1,
	Ready = 0,
	Running = 1,
	Stop = 2,
	Idle = Ready,
}
