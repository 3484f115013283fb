/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
using Glow11;

#pragma warning disable 0618

public class UIWindowMask : UnityEngine.MonoBehaviour 
{
	
}
