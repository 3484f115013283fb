/*
 * Plays the race intro for the camera. Start saves and widens the camera settings, then plays the
 * track's start clips under a fading black screen. PreCameraNavigation2 then hands the camera back
 * to its controller with a damping ramp. Both phases run as lambdas on OnUpdate and OnFixedupdate.
 * They are kept in introUpdate and introFixedUpdate so a new Start can remove them. When the ramp
 * ends it calls Start again, so the intro repeats, and the GUI button restarts it at once.
 */
using UnityEngine;
using System;

public class CameraStartAnimationDemo : AbstractView {
	public CarView carView;
	
	private bool cameraMotionBlur;
	private bool cameraBlur;
	private float cameraFieldPara = 63;
	private float cameraFarClipPlane = 300;
	private Action introUpdate;
	private Action introFixedUpdate;
	/// <summary>
	/// Holds PosDamping from before the ramp lowered it, so Start can put it back if the ramp is
	/// cut short.
	/// </summary>
	private float introPosDamping;
	
	public override void Start()
	{
		// Unhooks callbacks from a previous run so that a replay does not stack them.
		if (introUpdate != null) { OnUpdate -= introUpdate; introUpdate = null; }
		if (introFixedUpdate != null)
		{
			OnFixedupdate -= introFixedUpdate;
			introFixedUpdate = null;
			CameraController.Current.PosDamping = introPosDamping;
		}
		setShowCameraPara();
		CameraController.Current.enabled = false;
        D.LogError("RacePathManager.ActiveInstance == null" + (RacePathManager.ActiveInstance == null));
        AnimationClip[] clips = RacePathManager.ActiveInstance != null ? RacePathManager.ActiveInstance.StartAnim : null;
		if(clips != null && clips.Length > 0)
		{
			Animation animtion = CameraController.Current.GetComponent<Animation>();
			if(animtion == null)
			{
				animtion = CameraController.Current.gameObject.AddComponent<Animation>();
			}
			
			foreach(AnimationClip c in clips)
				animtion.AddClip(c, c.name);
			
			animtion.Play(clips[0].name);
			for(int i = 1; i < clips.Length; i++)
				animtion.PlayQueued(clips[i].name);
			
			BlackScreen bs = CameraController.Current.GetComponent<BlackScreen>();
			if(bs == null)
			{
				bs = CameraController.Current.gameObject.AddComponent<BlackScreen>();
			}

            Action acCamera = null;
            long startTime = 0;
            bool animationEnd = false;
            float startAlpha = 1;

            acCamera = () =>
            {
                if (animationEnd)
                {
                    // DateTime ticks are 100 ns, so 8,000,000 ticks gives a 0.8 second fade from
                    // the alpha held when the clips ended.
                    long length = 8000000;
                    float t = Mathf.Clamp(DateTime.Now.Ticks - startTime, 0, length) / length;
                    bs.Alpha = Mathf.Lerp(startAlpha, 0, t);

                    if(bs.Alpha < 0.0001)
                    {
                        // Once the overlay is nearly transparent, it is destroyed and this
                        // callback unhooks itself.
                        GameObject.DestroyImmediate(bs);
                        bs = null;
                        OnUpdate -= acCamera;
                    }
                    return;
                }

                // The fade starts only after all queued clips have finished, and the camera
                // settings are restored at the same time.
                if (!animtion.isPlaying)
                {
                    animationEnd = true;
                    startTime = DateTime.Now.Ticks;
                    startAlpha = bs.Alpha;
                    restoreCameraPara();
                    PreCameraNavigation2();
                }
            };
            OnUpdate += acCamera;
            introUpdate = acCamera;
		}
		else
		{
			restoreCameraPara();
			PreCameraNavigation2();
		}	
	}
	
	public virtual void setShowCameraPara()
	{
		if(CameraController.Current == null)
			return;
		
		cameraFieldPara = CameraController.Current.ViewCamera.fieldOfView;
		CameraController.Current.ViewCamera.fieldOfView = 60;
		
		cameraFarClipPlane = CameraController.Current.ViewCamera.farClipPlane;
		CameraController.Current.ViewCamera.farClipPlane = 1000;
	}
	
	public virtual void restoreCameraPara()
	{
		if(CameraController.Current == null)
			return;
		
		CameraController.Current.ViewCamera.fieldOfView = cameraFieldPara;
		if(RacePathManager.ActiveInstance != null)
			CameraController.Current.ViewCamera.farClipPlane = RacePathManager.ActiveInstance.CameraFarClip;
		else
			CameraController.Current.ViewCamera.farClipPlane = cameraFarClipPlane;
	}
	
	/// <summary>
	/// 开始的视角导航过渡(带插值)
	/// </summary>
	private void PreCameraNavigation2()
	{
		if (RacePathManager.ActiveInstance == null) {
			D.LogWarning("No RacePathManager found.");
			return;
		}
		
		GameObject obj = CameraController.Current.gameObject;
		CameraController.Current.enabled = false;
		CameraController.Current.ViewCamera.fieldOfView = CameraController.Current.MinFieldOfView;
		
		iTween.Stop(obj);
		CameraController.Current.transform.position = 
			(carView.transform.position + 30 * Vector3.up - carView.transform.forward * 50);
		obj.transform.LookAt(RacePathManager.ActiveInstance.StartNode.transform);
		float cachePosDamping = CameraController.Current.PosDamping;
		introPosDamping = cachePosDamping;
		float dfactor = 0.98f;
		// With a fixed step of 0.02 s, total is 150 and damping is scaled by 0.98^150, about 0.048
		// of its value.
		int total = (int)(3f / Time.fixedDeltaTime);
		int count = total;
		
		CameraController.Current.enabled = true;
		CameraController.Current.Init(this, carView.carState);
		CameraController.Current.PosDamping *= Mathf.Pow(dfactor, count);
		// Count grows to 180, so the callback idles for the first 30 fixed steps before the ramp
		// starts.
		count = (int)(count*1.2f);//倍
		Action fixAc = null;
		fixAc = () =>
		{
			if(count > total){ }
			else{
				// Dividing by 0.98 on each of the last total steps undoes the earlier 0.98^total
				// scaling, which returns PosDamping to its cached value.
				CameraController.Current.PosDamping /= dfactor;
			}
			
			count--;
			if(count<=0){
				OnFixedupdate -= fixAc;
				introFixedUpdate = null;
				Start();
			}
		};
		OnFixedupdate += fixAc;
		introFixedUpdate = fixAc;
	}
	
	public void OnGUI()
	{
		if(GUI.Button(new Rect(100, 100, 100, 100), "重新播放"))
		{
			Start ();
		}
	}
}
