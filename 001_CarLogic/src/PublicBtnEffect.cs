/*
 * On click, loads the effect prefab from Resources once, parents it under this object at
 * LocalOffset, and restarts it by turning it off and on. A failed load leaves effect null, so the
 * load is tried again on each click.
 */
using UnityEngine;

[AddComponentMenu("Effects/Button Effect")]
public class PublicBtnEffect : MonoBehaviour
{
	GameObject effect;
	public string PrefabPath = "Custom/Effect/prefab/UI/dianji0008_fankui";
	public Vector3 LocalOffset = new Vector3(0f, 0f, -5f);
	
	public void OnClick()
	{
		if(effect==null)
			loadPrefab();
		if(effect)
		{
			effect.SetActive(false);
			effect.SetActive(true);
		}
	}
	
	void loadPrefab()
	{
		if(string.IsNullOrEmpty(PrefabPath))
			return;
		Object prefab = Resources.Load(PrefabPath);
		if(prefab)
		{
			effect = Instantiate(prefab) as GameObject;
			Transform trans = effect.transform;
			trans.parent = transform;
			Utils.SetIdentity(trans);
			trans.localPosition += LocalOffset;
			effect.SetActive(false);
		}
	}
}
