/*
 * A MonoBehaviour with no fields or methods, usable as a component.
 */
using UnityEngine;

public class UITexturesSetter : MonoBehaviour
{

}
