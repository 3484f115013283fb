/*
 * Declares an empty MonoBehaviour with no behavior.
 */
using UnityEngine;



public class NewbeeGUIDebug : MonoBehaviour
{
}
