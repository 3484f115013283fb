/*
 * Unity component that tags its game object with one dress-up type, defaulting to None.
 */
using UnityEngine;

public class DressUpSubTypeEnum : MonoBehaviour
{
	public DressUpType type = DressUpType.None;
}
