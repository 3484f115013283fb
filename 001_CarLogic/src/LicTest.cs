/*
 * Calls D.LogWarning with the GameObject's name in each of five Unity lifecycle callbacks, so the
 * order in which Unity runs Awake, OnEnable, Start, OnDisable and OnDestroy can be traced for this
 * object.
 */
using UnityEngine;

public class LicTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        D.LogWarning("Start " + this.name);
	}

    void OnDestroy()
    {
        D.LogWarning("Ondestroy " + this.name);
    }

    void Awake()
    {
        D.LogWarning("Awake " + this.name);
    }

    void OnEnable()
    {
        D.LogWarning("OnEnable " + this.name);
    }

    void OnDisable()
    {
        D.LogWarning("OnDisable " + this.name);
    }
}
