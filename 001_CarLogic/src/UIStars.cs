/*
 * Keeps a UIGrid filled with Count active copies of a hidden template, cloning or destroying
 * copies when Count changes and then re-laying out the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UIStars : MonoBehaviour
{
	public GameObject template;
	
	UIGrid grid;
	
	int _count;
	List<GameObject> starList = new List<GameObject>();
	
	void Awake()
	{
		NGUITools.SetActive(template, false);
		grid = GetComponent<UIGrid>();
		// Keeps the disabled template out of the layout.
		grid.hideInactive = true;
	}

	public int Count
	{
		get
		{
			return _count;
		}
		set
		{
			if (Count == value || template == null) {
				return;
			}
			_count = Mathf.Max(0, value);

			NGUITools.SetActive(template, false);
			template.transform.localPosition = Vector3.zero;
			// The setter can run before Awake has set grid.
			if (grid == null){
				grid = GetComponent<UIGrid>();
				grid.hideInactive = true;
			}
			
			if (_count > starList.Count) {
				for (int i = starList.Count; i < _count; ++i) {
					GameObject star = GameObject.Instantiate(template) as GameObject;
					star.transform.parent = grid.transform;
					star.transform.localPosition = Vector3.zero;
					star.transform.localScale = Vector3.one;
					star.transform.localEulerAngles = Vector3.zero;
					NGUITools.SetActive(star, true);
					starList.Add(star);
				}
			}
			else {
				// Shrinking from 5 to 1 destroys entries 1 to 4 and drops them from the list.
				for (int i = _count; i < starList.Count; i++) {
					GameObject.DestroyImmediate(starList[i]);
				}
				starList.RemoveRange(_count, starList.Count - _count);
			}
						
			// In play mode the layout waits for the grid's next update; otherwise it happens at
			// once.
			if (Application.isPlaying) {
				grid.repositionNow = true;
			}
			else {
				grid.Reposition();
			}
			
		}
	}
}
