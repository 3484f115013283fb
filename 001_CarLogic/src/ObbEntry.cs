/*
 * Unity component whose Start loads the ServerChoose scene through Application.LoadLevel.
 */
using UnityEngine;

public class ObbEntry : MonoBehaviour {
	
	void Start ()
    {
        D.Log("ObbEntry Start() +++++++++++++");
		Application.LoadLevel("ServerChoose");
	}




}
