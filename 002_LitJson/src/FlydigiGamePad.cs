using UnityEngine;

// 飞智自有手柄映射
public class FlydigiGamePad : NewGamePad
{
	public FlydigiGamePad ()
	{
       
	}

    protected override void Init()
    {
        
#if UNITY_ANDROID
        
            _gamepadController = new AndroidJavaClass("com.welveren.handle.impl.FlydigiPadController");
            if(_gamepadController == null){
                D.LogError("_gamepadController is null");
            }
            
            
#endif // UNITY_ANDROID
    }
}
