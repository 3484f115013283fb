using UnityEngine;

public enum PartType
{
	/// <summary>
	/// Starts at 1; no member is 0, the default.
	/// </summary>
	Engine = 1,	//引擎
	Ignition = 2,//进气
	Fly = 3,	//引爆
	Operation = 4,//操作
	Intake = 5,//燃烧
	Fule = 6 ,//燃油	
}
