/*
 * Keeps a global button bitmask, keyState, updated from JSON gamepad events. Each message names an
 * element, and its pressed flag, trigger pressure or stick axes set or clear one or two bits.
 * Buttons map to bits from 1 up to 131072, and the left stick reuses the d-pad bits. Create only
 * logs and the lifecycle methods are empty, so keyState changes only through receiveKeycode.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using SimpleJSON;



public class NGGamepadListener : MonoBehaviour {


    private bool mFocused;
    private NGGamepad mController;

	/// <summary>
	/// Static, so every listener and every reader share one mask. Bits: up 1, down 2, left 4, right
	/// 8, start 16, back 32, left thumb 64, right thumb 128, help 256, A 1024, B 2048, X 4096, Y
	/// 8192, L1 16384, R1 32768, L2 65536, R2 131072.
	/// </summary>
	static public int keyState = 0;

	/// <summary>
	/// Dead zone for the left stick: an axis must go past 0.7 in either direction before it counts
	/// as a d-pad press.
	/// </summary>
	const float ORIGINAL_RANGE = 0.7f;
    public static void Create() {
		D.Log("HasGamepadsdk is true");

    }
    private void Awake() {
        
    }
	private void OnApplicationFocus(bool focus) {
    
   
    }
	private void OnDestroy() {
        
    }
	
    private void resumeController() {
       
    }
	
	private void pauseController() {
        
    }
	
	
	
	/// <summary>
	/// Expects JSON with a string element and a value object, and any element not listed leaves
	/// keyState unchanged. For buttons, only pressed equal to 1 sets the bit; any other value
	/// clears it.
	/// </summary>
	private void receiveKeycode(string message) {

		var json = JSON.Parse(message);


		string element = (string)json["element"];
		if (element == "buttonA")
		{
			// Example: pressed 1 turns keyState 0 into 1024, and a later pressed 0 clears it back
			// to 0 without touching the other bits.
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 1024;
			}else
			{
				keyState = keyState & ~1024;
			}
			
		}
		else if (element == "buttonB")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 2048;
			}else
			{
				keyState = keyState & ~2048;
			}
			
		}

		else if (element == "buttonX")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 4096;
			}else
			{
				keyState = keyState & ~4096;
			}
			
		}
		else if (element == "buttonY")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 8192;
			}else
			{
				keyState = keyState & ~8192;
			}
			
		}
		else if (element == "leftShoulder")//L1
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 16384;
			}else
			{
				keyState = keyState & ~16384;
			}
			
		}
		else if (element == "rightShoulder")//R1
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 32768;
			}else
			{
				keyState = keyState & ~32768;
			}
			
		}
		else if (element == "leftTrigger")//L2
		{
			// Triggers use the analog pressure instead: any value above 0 sets the bit, and 0 or
			// less clears it.
			float buttonStatus = json["value"]["pressure"].AsFloat;

			if(buttonStatus  > 0)
			{
				keyState = keyState | 65536;
			}else
			{
				keyState = keyState & ~65536;
			}
			
		}
		else if (element == "rightTrigger")//R2
		{
			float buttonStatus = json["value"]["pressure"].AsFloat;

			if(buttonStatus  > 0)
			{
				keyState = keyState | 131072;
			}else
			{
				keyState = keyState & ~131072;
			}
			
		}
		else if (element == "dpadLeft")//DPAD_LEFT
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 4;
															}else
			{
				keyState = keyState & ~4;
			}
			
		}
		else if (element == "dpadRight")//DPAD_RIGHT
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 8;
			}else
			{
				keyState = keyState & ~8;
			}
			
		}
		else if (element == "dpadUp")//DPAD_UP
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 1;
			}else
			{
				keyState = keyState & ~1;
			}
			
		}
		else if (element == "dpadDown")//DPAD_DOWN
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 2;
			}else
			{
				keyState = keyState & ~2;
			}
			
		}
		else if (element == "buttonStart")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 16;
			}else
			{
				keyState = keyState & ~16;
			}
			
		}
		else if (element == "buttonBack")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 32;
			}else
			{
				keyState = keyState & ~32;
			}
			
		}
		else if (element == "leftThumbStick")
		{
			float xAxis = json["value"]["xAxis"].AsFloat;
			float yAxis = json["value"]["yAxis"].AsFloat;

			// Example: xAxis -0.9 sets bit 4, and xAxis 0.3 lies inside the dead zone and clears
			// both 4 and 8. These are the d-pad bits, so releasing the d-pad also clears a stick
			// direction, and the stick can clear a held d-pad direction.
			if (xAxis < -ORIGINAL_RANGE)//DPAD_LEFT
			{
				keyState |= 0x00000004;
			}
			else if (xAxis > ORIGINAL_RANGE)//DPAD_RIGHT
			{
				keyState |= 0x00000008;
			}else
			{
				keyState &= ~0x00000004;//DPAD_LEFT
				keyState &= ~0x00000008;//DPAD_RIGHT
			}

			// Negative y counts as down and positive y as up here.
			if (yAxis < -ORIGINAL_RANGE)//DPAD_DOWN
			{
				keyState |= 0x00000002;
			}
			else if (yAxis > ORIGINAL_RANGE)//DPAD_UP
			{
				keyState |= 0x00000001;
			}else
			{
				keyState &= ~0x00000002;//DPAD_DOWN
				keyState &= ~0x00000001;//DPAD_UP
			}

		}
		else if (element == "rightThumbStick")
		{
			// The right stick's axes are read but do not change keyState.
			float xAxis = json["value"]["xAxis"].AsFloat;
			float yAxis = json["value"]["yAxis"].AsFloat;

		}
		else if (element == "buttonLeftThumb")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 64;
			}else
			{
				keyState = keyState & ~64;
			}
			
		}
		else if (element == "buttonRightThumb")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 128;
			}else
			{
				keyState = keyState & ~128;
			}
			
		}
		else if (element == "buttonHelp")
		{
			int buttonStatus = json["value"]["pressed"].AsInt;

			if(buttonStatus  == 1)
			{
				keyState = keyState | 256;
			}else
			{
				keyState = keyState & ~256;
			}
			
		}
    }
}
