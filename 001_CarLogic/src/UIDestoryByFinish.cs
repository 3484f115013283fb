/*
 * Destroys its own GameObject when OnFinish is called; subclasses may override this.
 */
using UnityEngine;

public class UIDestoryByFinish : MonoBehaviour
{
    protected virtual void OnFinish()
	{
		Destroy(this.gameObject);
	}
}
