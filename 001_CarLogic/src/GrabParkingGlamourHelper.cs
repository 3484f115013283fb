/*
 * The private constructor builds a fixed table of seven threshold/factor pairs in ascending
 * threshold order, and both lookups walk it in that order. One lookup returns the next threshold
 * above a glamour value, and the other returns the factor of the band the value falls in.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrabParkingGlamourHelper
{
	private GrabParkingGlamourHelper (){
		_glamourFactor = new List<KeyValuePair<int,int>>();
		_glamourFactor.Add (new KeyValuePair<int, int> (0, 100));
		_glamourFactor.Add (new KeyValuePair<int, int> (1, 105));
		_glamourFactor.Add (new KeyValuePair<int, int> (100, 108));
		_glamourFactor.Add (new KeyValuePair<int, int> (150, 110));
		_glamourFactor.Add (new KeyValuePair<int, int> (200, 112));
		_glamourFactor.Add (new KeyValuePair<int, int> (300, 115));
		_glamourFactor.Add (new KeyValuePair<int, int> (500, 118));
	}

	public static GrabParkingGlamourHelper Instance{
		get{
			if(_instance == null)
			{
				_instance = new GrabParkingGlamourHelper();
			}
			return _instance;
		}
	}

	private static GrabParkingGlamourHelper _instance = null;

	private List<KeyValuePair<int,int>> _glamourFactor;
	//根据魅力值得出到下一挡位的魅力值
	public int GetNextGlamour(int glamour){
		for (int i = 0; i < _glamourFactor.Count; i++) {
			if(glamour < _glamourFactor[i].Key){
				return _glamourFactor[i].Key;
			}
		}
		return _glamourFactor [_glamourFactor.Count - 1].Key;
	}

	//根据魅力值得出魅力系数
	public int GetGlamourFactor(int glamour){
		// Starting at index 1, it returns the factor of the last threshold not above glamour. For
		// example, 120 stops at key 150 and returns 108, 0 returns 100, and 600 falls through to
		// 118.
		for (int i = 1; i < _glamourFactor.Count; i++) {
			if(glamour < _glamourFactor[i].Key){
				return _glamourFactor[i - 1].Value;
			}
		}
		return _glamourFactor [_glamourFactor.Count - 1].Value;
	}

}
