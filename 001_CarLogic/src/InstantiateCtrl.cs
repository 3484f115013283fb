/*
 * Clones a template prefab once under this object, either on Awake or when Instantiate is called.
 * The clone's local position, rotation and scale are reset and the clone is activated.
 */
using UnityEngine;

public class InstantiateCtrl : MonoBehaviour 
{
	public GameObject gObjTemplate;
	public bool instantiateOnAwake;
    /// <summary>
    /// 是否实例化过
    /// </summary>
    private bool hadInstaniate = false;
	
	private GameObject clone;
	
	void Awake()
	{
		if(instantiateOnAwake)
		{
			Instantiate();
		}
	}
	
	#region 生成prefab
	public void Instantiate()
	{
		if (gObjTemplate == null)
		{
			D.LogError("==== gObjTemplate is null !!");
			return;
		}
		// The flag is set only after the null check passes, so a call made while the template is
		// missing can be retried later. After one clone has been made, further calls do nothing.
		if (!hadInstaniate)
        {
            hadInstaniate = true;
			
			clone = GameObject.Instantiate(gObjTemplate) as GameObject;
			clone.transform.parent = gameObject.transform;
			clone.transform.localPosition = Vector3.zero;
			clone.transform.localScale = Vector3.one;
			clone.transform.localEulerAngles = Vector3.zero;
			clone.SetActive(true);
		}
	}
	#endregion
}
