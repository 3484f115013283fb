/*
 * Clamps this object's local X position every frame to the range -2443.6 to -444.5, leaving Y and
 * Z unchanged.
 */
using UnityEngine;


public class restrictContainer : MonoBehaviour {
	
	private Vector3 m_temp1;
	private Vector3 m_temp2;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_temp1 = this.transform.localPosition;
		m_temp2 = this.transform.localPosition;
		m_temp1.x = -444.5f;
		m_temp2.x = -2443.6f;
		// For example, x = -100 snaps to -444.5 and x = -3000 snaps to -2443.6.
		if(this.transform.localPosition.x > -444.5)
		{
			this.transform.localPosition = m_temp1;
		}
		
		if(this.transform.localPosition.x < -2443.6)
		{
			this.transform.localPosition = m_temp2;
		}
	}
}
