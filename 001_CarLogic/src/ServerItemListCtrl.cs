using UnityEngine;

/// <summary>
/// Holds the server data for one list item so lookups can match items back to servers.
/// </summary>
public class ServerItemListCtrl : MonoBehaviour {
    public LoginServerVo UserData;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
