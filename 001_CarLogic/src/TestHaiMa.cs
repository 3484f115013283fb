using UnityEngine;

/// <summary>
/// Empty test component with button hooks.
/// </summary>
public class TestHaiMa : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void TestBtn1() {
    }

    public void TestBtn2() {
    }
}
