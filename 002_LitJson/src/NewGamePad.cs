using UnityEngine;

// 新的映射
public class NewGamePad : WelverenGamepad
{
    protected AndroidJavaClass _gamepadController;

	public NewGamePad ()
	{
        
	}

    protected override void Init()
    {
#if UNITY_ANDROID
        
            _gamepadController = new AndroidJavaClass("com.welveren.handle.impl.GamePadController");
            if(_gamepadController == null){
                D.LogError("_gamepadController is null");
            }
            
#endif // UNITY_ANDROID
        D.Log("NewGamePad.Init");
    }

    /// <summary>
    /// 位或按键指令
    /// </summary>
    /// <returns>The command type.</returns>
	public override ushort GetInputCommandType()
	{
        ushort ks = 0;
#if UNITY_ANDROID
            if (_gamepadController != null)
            {
                int inputKey = _gamepadController.CallStatic<int>("getKeyState");
                
                // 上下左右
                if ((inputKey & 4) != 0)
                {
                    ks |= 1;
                }
                
                if ((inputKey & 8) != 0)
                {
                    ks |= 2;
                }
                
                if ((inputKey & 1) != 0)
                {
                    ks |= 4;
                }
                
                if ((inputKey & 2) != 0)
                {
                    ks |= 8;
                }

                if ((inputKey & 32768) != 0 || (inputKey & 131072) != 0)
                    ks |= 32;
                
                if ((inputKey & 2048) != 0 || (inputKey & 1024) != 0)
                    ks |= 64;
                
                if ((inputKey & 8192) != 0)
                    ks |= 128;
                
                if ((inputKey & 16384) != 0)
                    ks |= 256;
                
                if ((inputKey & 65536) != 0)
                    ks |= 512;
                
                if ((inputKey & 32) != 0)
                    ks |= 1024;
                
                if ((inputKey & 16) != 0)
                    ks |= 2048;
                
                
            }
            else
            {
                D.LogError("_gamepadController is null");
            }
            
#endif // UNITY_ANDROID

		return ks;
	}
}
