/*
 * Provides static polling helpers over Unity's legacy Input class: a movement speed scaled by the
 * larger raw axis, a fixed scroll speed, a confirm button taken from several joysticks, and
 * direction checks that accept either an axis or an arrow key. The held, down and up confirm
 * checks each remember the first key code that fired for them and poll only that code afterwards.
 * No state other than those three remembered codes is kept.
 */
using UnityEngine;

public static class InputGameMouse
{
    // 摇杆特性,单独按键时移动的速度设为30, 横向和竖向同时按住时,取两者中的最大值
    private const float VecilityMax = 30f;
    public static float Vecility
    {
        get
        {
            var absX = Mathf.Abs(Input.GetAxisRaw("Horizontal"));
            var absY = Mathf.Abs(Input.GetAxisRaw("Vertical"));

            // Scales by whichever axis is pushed further; for example X = -1 and Y = 0.5 give 30 *
            // 1 = 30, and with no input the result is 0.
            return VecilityMax * Mathf.Max(absX, absY);
        }
    }

    // 滚轮特性, 返回固定值
    private const float VecilityScrollMax = 0.5f;
    public static float VecilityScroll
    {
        get { return VecilityScrollMax; }
    }

	#region 确认键
	/// <summary>
	/// Stays KeyCode.None until a joystick button is first seen held, then is reused by every later
	/// call; nothing resets it.
	/// </summary>
	private static KeyCode _kcConfirm = KeyCode.None;       // 确认
	private static KeyCode _kcConfirmUp = KeyCode.None;       // 确认
	private static KeyCode _kcConfirmDown = KeyCode.None;       // 确认

    public static bool KeyDownConfirm()
    {
        return IsKeyDownConfirm();
    }

    public static bool KeyUpConfirm()
    {
        return IsKeyUpConfirm();
    }

    public static bool KeyConfirm()
    {
        return IsKeyConfirm();
    }

    // 各手柄的0号按键, 都算
    private static bool IsKeyConfirm()
    {
		if(_kcConfirm != KeyCode.None)
		{
			return Input.GetKey(_kcConfirm);
		}

		// Visits 330, 350, 370, 390 and 410, which in Unity's KeyCode enum are button 0 of any
		// joystick and of joysticks 1 to 4.
		for(int i = 330; i < 429; i += 20)
		{
			if(Input.GetKey((KeyCode)i))
			{
				// From now on only this code is polled, so the scan runs only until the first hit.
				_kcConfirm = (KeyCode)i;

				return Input.GetKey((KeyCode)i);
			}
		}

        return false;
    }

	private static bool IsKeyUpConfirm()
	{
		// Kept apart from the held and down caches, so each check learns its joystick on its own.
		if(_kcConfirmUp != KeyCode.None)
		{
			return Input.GetKeyUp(_kcConfirmUp);
		}
		
		for(int i = 330; i < 429; i += 20)
		{
			if(Input.GetKeyUp((KeyCode)i))
			{
				_kcConfirmUp = (KeyCode)i;
				
				return Input.GetKeyUp((KeyCode)i);
			}
		}
		
		return false;
	}

	private static bool IsKeyDownConfirm()
	{
		if(_kcConfirmDown != KeyCode.None)
		{
			return Input.GetKeyDown(_kcConfirmDown);
		}
		
		for(int i = 330; i < 429; i += 20)
		{
			if(Input.GetKeyDown((KeyCode)i))
			{
				_kcConfirmDown = (KeyCode)i;
				
				return Input.GetKeyDown((KeyCode)i);
			}
		}
		
		return false;
	}
	#endregion


	#region LevelScene2_Demo4_StarWars_UIRoot

	public static bool JoyStickLeft()
	{
		var h = Input.GetAxisRaw("Horizontal");
		// A raw axis value or the arrow key alone is enough.
		return h < 0 || Input.GetKey(KeyCode.LeftArrow);
	}

	public static bool JoyStickRight()
	{
		var h = Input.GetAxisRaw("Horizontal");
		return h > 0 || Input.GetKey(KeyCode.RightArrow);
	}

	public static bool JoyStickUp()
	{
		var v = Input.GetAxisRaw("Vertical");
		return v > 0 || Input.GetKey(KeyCode.UpArrow);
	}

	public static bool JoyStickDown()
	{
		var v = Input.GetAxisRaw("Vertical");
		return v < 0 || Input.GetKey(KeyCode.DownArrow);
	}

	public static bool JoySticking()
	{
		// True while any of the four directions is active.
		return JoyStickLeft() || JoyStickRight() || JoyStickUp() || JoyStickDown();
	}

	#endregion
}
