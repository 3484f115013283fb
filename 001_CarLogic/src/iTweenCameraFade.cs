/*
 * Full-screen black fade drawn with OnGUI from a one-pixel texture whose alpha is animated. All
 * state is static. Init creates the host object with this component and the texture. FadeIn,
 * FadeOut and FadeTo set up a linear change of alpha over a given time. Update advances the fade
 * and calls the callback once at the end. Fade calls made before Init, or after Destory, do
 * nothing.
 */
using System;
using UnityEngine;

public class iTweenCameraFade : MonoBehaviour
{
    private const string AttachObjName = "iTween CameraFade Obj";
    static private GameObject AttachObj = null;
   


    static private Texture2D CameraFade;

    static private Rect drawRect;
    static private float passTime;
    static private float totalTime;
    static private float startAmount;
    static private float amountSpeed;
    static System.Action callBack;
    static public bool Active { get { return active; } }
    static bool active;

	static public void Init()
	{
        if (AttachObj == null)
        {
            AttachObj = new GameObject(AttachObjName);
        }
        if (AttachObj.GetComponent<iTweenCameraFade>() == null)
        {
            AttachObj.AddComponent<iTweenCameraFade>();
        }
		if (CameraFade == null) {
			// The pixel starts fully transparent.
			CameraFade = new Texture2D(1, 1);
			CameraFade.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
			CameraFade.Apply();
		}
	}

    static public void Destory()
    {
        if (AttachObj != null)
        {
            GameObject.Destroy(AttachObj);
        }
        if (CameraFade != null)
        {
            GameObject.Destroy(CameraFade);
        }
        active = false;
        AttachObj = null;
        CameraFade = null;
    }

	/// <summary>
	/// To the specified amount of and time.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="time">Time.</param>
    static public void FadeTo(float amount, float time,System.Action endCallback = null)
	{
		if (CameraFade == null) {
            return;
        }
        active = true;

        passTime = 0;
        totalTime = time;
        amount = Mathf.Clamp01(amount);

        // The fade starts from the alpha the pixel holds now, so a fade begun mid-way continues
        // from the current shade.
        startAmount = CameraFade.GetPixel(0, 0).a;
        // Alpha changes at a fixed rate; for example, FadeOut(2) goes from 0 to 1 at 0.5 per
        // second.
        amountSpeed = (amount - startAmount) / time;
        // The drawn rectangle uses the screen size at the moment the fade starts.
        drawRect.Set(0, 0, Screen.width, Screen.height);

        callBack = endCallback;
	}

	/// <summary>
	/// Fades in.
	/// </summary>
	/// <param name="time">Time.</param>
    static public void FadeIn(float time, System.Action endCallback = null)
	{
		if (CameraFade == null) {
            return;
        }
		// Starts the fade from opaque black.
		CameraFade.SetPixel(0, 0, new Color(0f, 0f, 0f, 1f));
        FadeTo(0, time,endCallback);
	}

	/// <summary>
	/// Fades out.
	/// </summary>
	static public void FadeOut(float time, System.Action endCallback = null)
	{
		if (CameraFade == null) {
			return;
		}

        CameraFade.SetPixel(0, 0, new Color(0, 0, 0, 0));
        FadeTo(1, time, endCallback);
	}

    void Update()
    {
        if (Active)
        {
            passTime += Time.deltaTime;
            if (passTime <= totalTime)
            {
                CameraFade.SetPixel(0, 0, new Color(0f, 0f, 0f, startAmount + passTime * amountSpeed));
            }
            else
            {
                // Past the end, the alpha is set exactly to the target, the fade stops and the
                // callback below runs once.
                CameraFade.SetPixel(0, 0, new Color(0f, 0f, 0f, startAmount + totalTime * amountSpeed));
                active = false;
            }
            CameraFade.Apply();

            if (!Active)
            {
                if (callBack != null)
                {
                    callBack();
                }
            }
        }
    }

    void OnGUI()
    {
        GUI.depth = 9999;
        GUI.DrawTexture(drawRect, CameraFade);
    }

    void OnDestroy()
    {
        Destory();
    }

}
