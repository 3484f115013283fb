/*
 * Fills the item slots of a shop panel with names and prices. Init, run from Awake, looks up the
 * object named Shop and starts with an empty list. The checkbox handlers pick a page number from
 * the clicked object's name and then call setList.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopView : MonoBehaviour
{
	private Transform _panelObjT;
	private List<ShopItem> list;
	private int _page = 1;
	
	private void Awake(){
		Init();
	}
	
	public void Init(){
		_panelObjT = GameObject.Find("Shop").transform;
		list = new List<ShopItem> ();
		Transform typeCheckBox = _panelObjT.FindChild ("shoptype");
	}
	
	private void TypeCheckBoxActivate(MonoBehaviour source){
		string sourceName = source.name;
		D.Log( sourceName );
		// Switches on the source object's name. Any name other than Checkbox1 to Checkbox4 leaves
		// the page unchanged.
		switch( sourceName ){
		case "Checkbox1":
			_page = 1;
			Transform panelItemT = _panelObjT.FindChild ("ItemsPanel");
			setList(list);
			break;
		case "Checkbox2":
			_page = 2;
			Transform panelItemT1 = _panelObjT.FindChild ("ItemsPanel");
			setList(list);
			break;
		case "Checkbox3":
			_page = 3;
			Transform panelItemT2 = _panelObjT.FindChild ("ItemsPanel");
			setList(list);
			break;
		case "Checkbox4":
			_page = 4;
			Transform panelItemT3 = _panelObjT.FindChild ("ItemsPanel");
			setList(list);
			break;
		}
	}
	
	/// <summary>
	/// Writes entries 0 and 1 into the labels of the children Room0 and Room1, under the Shop child
	/// named item. list must hold at least two entries, or indexing throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void setList(List<ShopItem> list){
		Transform panelItemT = _panelObjT.Find ("item");
		for(int i=0; i < 2; i++){
			Transform room = panelItemT.FindChild ("Room"+i);
			UILabel name = room.Find ("name").GetComponent<UILabel>();
			UILabel price = room.Find ("price").GetComponent<UILabel>();
			name.text = list[i].ShopName;
			price.text = ""+list[i].price;
		}
	}
	
	private void TypeCheckBox(MonoBehaviour source){
		string sourceName = source.name;
		D.Log( sourceName );
		// Handles only Checkbox1 and Checkbox2.
		switch( sourceName ){
		case "Checkbox1":
			_page = 1;
			Transform panelItemT = _panelObjT.FindChild ("ItemsPanel");
			setList(list);
			break;
		case "Checkbox2":
			_page = 2;
			Transform panelItemT1 = _panelObjT.FindChild ("ItemsPanel");
			setList(list);
			break;
		}
	}
	}
