/*
 * Asset type holding a car object, its data string and extra objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CarViewHolder : ScriptableObject
{
	public UnityEngine.Object CarObject;
	public string CarData;
	public List<UnityEngine.Object> UserDatas = null;
}
