/*
 * Builds a ushort key bitmask on each call from Unity's Input axes and joystick buttons, with no
 * native code. ks starts at 0 on every call, so each bit is set only by input read in that call,
 * and the clearing branches leave the value unchanged. Horizontal input sets 2 (right) or 1
 * (left). The "_5th" axis takes priority past ±0.3, and the raw "Horizontal" axis is used only
 * past ±0.2. Bit 4 comes from "Vertical_6th" at or below -0.3 or raw "Vertical" at or above 0.2,
 * and the remaining bits map from joystick buttons.
 */
using UnityEngine;

// 输入法
public class InputGamepad : WelverenGamepad
{
    // 虚拟摇杆器的摇杆偏移量的阀值
    private const float KEY_HANDLE_EXCURSION = 0.2f;
    
	public InputGamepad ()
	{
        
	}
    /// <summary>
    /// Static, so these last-read values are shared by all instances and overwritten on every
    /// GetInputCommandType call.
    /// </summary>
    static float horizontal_raw = 0;
    static float vertical_raw;
    static float horizontal;
    static float vertical;
    protected override void Init()
    {
        D.Log("InputGamePad.Init");
    }
    const float THRESHOLD = 0.3f;
	public override ushort GetInputCommandType()
	{
        ushort ks = 0;
	
        
        horizontal = Input.GetAxis("Horizontal_5th");
        vertical = Input.GetAxis("Vertical_6th");
        //为了支持虚拟摇杆，所以加了GetAxisRaw("Horizontal")
        //要特别注意 Horizontal是大写, horizontal是小写，这两个是不同的命令
        horizontal_raw = Input.GetAxisRaw("Horizontal");
        vertical_raw = Input.GetAxisRaw("Vertical");
        
        // 增加虚拟摇杆器键值
        if (horizontal >=THRESHOLD)
        {
            ks |= 2;
        }
        else if (horizontal<=-THRESHOLD)
        {
            ks |= 1;
        }
        else if (horizontal_raw >= KEY_HANDLE_EXCURSION)
        {
            ks |= 2;
        }
        else if (horizontal_raw <= -KEY_HANDLE_EXCURSION)
        {
            ks |= 1;
        }
        else
        {
            ks = (ushort)(ks & ~2);
            ks = (ushort)(ks & ~1);
        }



        if (vertical <=-THRESHOLD)
        {
            ks |= 4;
        }
        else if (vertical_raw >= KEY_HANDLE_EXCURSION)
        {
            ks |= 4;
        }
        else
        {
            ks = (ushort)(ks & ~4);
        }


        // Bit 64 comes from Button0 only in the frame it goes down, or from Button1 while held.
        // For example, Button0 still held the next frame with Button1 up gives no bit 64.
        if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            ks |= 64;
        if (Input.GetKeyUp(KeyCode.Joystick1Button0))
            ks = (ushort)(ks & ~64);


        if (Input.GetKey(KeyCode.Joystick1Button1))
        {
            ks |= 64;
        }
        else if (!Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            ks = (ushort)(ks & ~64);
        }

        if (Input.GetKey(KeyCode.JoystickButton2))
            ks |= 8;
        else
            ks = (ushort)(ks & ~8);

        if (Input.GetKey(KeyCode.JoystickButton3))
            ks |= 128;
        else
            ks = (ushort)(ks & ~128);

        if (Input.GetKey(KeyCode.JoystickButton4))
            ks |= 256;
        else
            ks = (ushort)(ks & ~256);

        if (Input.GetKey(KeyCode.JoystickButton5))
            ks |= 32;
        else
            ks = (ushort)(ks & ~32);

        if (Input.GetKey(KeyCode.JoystickButton6))
            ks |= 512;
        else
            ks = (ushort)(ks & ~512);

        // Bit 32 is set by either Button5 or Button7, and the else keeps Button5's bit from being
        // cleared.
        if (Input.GetKey(KeyCode.JoystickButton7))
            ks |= 32;
        else if (!Input.GetKey(KeyCode.JoystickButton5))
            ks = (ushort)(ks & ~32);

        if (Input.GetKey(KeyCode.JoystickButton11))
            ks |= 1024;
        else
            ks = (ushort)(ks & ~1024);

        if (Input.GetKey(KeyCode.JoystickButton12))
            ks |= 2048;
        else
            ks = (ushort)(ks & ~2048);


		return ks;
	}
}
