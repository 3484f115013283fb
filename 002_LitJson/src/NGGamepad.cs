/*
 * Wraps a Java gamepad bridge object created for the current Unity activity and forwards listener,
 * vibration, key and device-list calls to it by method name. The constructor must succeed first,
 * since every method uses the stored Java object.
 */
using UnityEngine;

public class NGGamepad {
    private readonly AndroidJavaObject mController;
	
	/// <summary>
	/// Values follow Android KeyEvent key codes, written in hex.
	/// </summary>
	public const int KEYCODE_BACK = 0x00000004;
	public const int KEYCODE_DPAD_UP = 0x00000013;
	public const int KEYCODE_DPAD_DOWN = 0x00000014;
	public const int KEYCODE_DPAD_LEFT = 0x00000015;
	public const int KEYCODE_DPAD_RIGHT = 0x00000016;
	public const int KEYCODE_BUTTON_A = 0x00000060;
	public const int KEYCODE_BUTTON_B = 0x00000061;
	public const int KEYCODE_BUTTON_X = 0x00000063;
	public const int KEYCODE_BUTTON_Y = 0x00000064;
	public const int KEYCODE_BUTTON_L1 = 0x00000066;
	public const int KEYCODE_BUTTON_R1 = 0x00000067;
	public const int KEYCODE_BUTTON_L2 = 0x00000068;
	public const int KEYCODE_BUTTON_R2 = 0x00000069;
	public const int KEYCODE_BUTTON_THUMBL = 0x0000006a;
	public const int KEYCODE_BUTTON_THUMBR = 0x0000006b;
	public const int KEYCODE_BUTTON_START = 0x0000006c;
	public const int KEYCODE_BUTTON_HELP = 0x000000c6;
	public const int KEYCODE_BUTTON_KEYBOARD = 0x000000c7;
	public const int KEYCODE_LEFT_STICK = 0x000000c8;
	public const int KEYCODE_RIGHT_STICK = 0x000000c9;
	
	/// <summary>
	/// Button actions and the connection states below both use 0 and 1, so what a value means
	/// depends on the callback that delivered it.
	/// </summary>
	public const int ACTION_DOWN = 0;
	public const int ACTION_UP = 1;
	public const int ACTION_PRESSURE = -1;
	
	public const int ACTION_DISCONNECTED = 0;
	public const int ACTION_CONNECTED = 1;
	public const int ACTION_CONNECTING = 2;
	
	
	/// <summary>
	/// Reads the current activity from UnityPlayer and passes it, with the name of the receiving
	/// GameObject, to the bridge's static getInstance.
	/// </summary>
	public NGGamepad(string gameObjectName) {
		var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		mController = getInstance(activity, gameObjectName);
    }
	
    private static AndroidJavaObject getInstance(AndroidJavaObject activity, string gameObjectName) {
		// The using block disposes only the class handle; the returned instance stays live in
		// mController.
		using (var gamepadUtilClass = new AndroidJavaClass("com.ngds.unity.GamepadBridge")) {
			return gamepadUtilClass.CallStatic<AndroidJavaObject>("getInstance", activity, gameObjectName);
        }
    }
	
	public void setListener() {
        mController.Call("setListener");
    }
	
	public void removeListener() {
        mController.Call("removeListener");
    }
	
	public void setVibrate(int controllerId, float left, float right) {
        mController.Call("setVibrate", new object[] { controllerId, left, right });
    }
	
	/// <summary>
	/// Calls the Java method isKeysDown with the controller id and the whole key array; the Java
	/// side decides how the keys combine into one result.
	/// </summary>
	public bool isKeyDown(int controllerId, int[] keyArray) {
       return mController.Call<bool>("isKeysDown", new object[] { controllerId, keyArray });
    }
	
	/// <summary>
	/// Each returned element can be wrapped in PadInfo to read its name, MAC and other fields.
	/// </summary>
	public AndroidJavaObject[] getPadList() {
		return mController.Call<AndroidJavaObject[]>("getPadList");
	}
}
