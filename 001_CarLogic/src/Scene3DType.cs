using UnityEngine;

/// <summary>
/// 3D场景类型
/// </summary>
public enum Scene3DType
{
	/// <summary>
	/// UnKnown 0 is distinct from None 1, which means an empty scene.
	/// </summary>
	UnKnown = 0, //未知
	None = 1, //空
	MainScene = 2, //主场景
	GarageScene = 3, //车库场景	
	ShopPlayer = 4, //商城场景 - 角色局部
	ShopCar = 5, //商城场景 - 车辆局部	
}
