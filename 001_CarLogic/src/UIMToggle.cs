/*
 * Extends UIToggle with two inspector flags, autoColliderSize and parentAsGroup, both defaulting
 * to true.
 */
using UnityEngine;

public class UIMToggle : UIToggle {
	public bool autoColliderSize = true;
	public bool parentAsGroup = true;
}
