/*
 * Shows car and character 3D models in one shared display prefab, held in a static instance.
 * GetCurrent instantiates the prefab once, keeps it across scene loads and hands it to callers.
 * SetShowType must run before models are shown, because it picks the active toggle and the anchor
 * transforms that ShowModelOfCar and ShowModelOfCharacter parent models under. ShowModelWhenGetCar
 * chains several steps: it loads the car, displays it, plays a camera animation and schedules
 * OnAnimationPlayFinish, which resets the camera and runs the registered finish callback.
 * Destroy3DAutoShow releases the loaded models and clears the static instance.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
///	<summary>
///	公用3D功能
///	<para> 使用方法</para>
///	<para> UI3DAutoShowViewCtrl.GetCurrent(o => uI3DAutoShowViewCtrl = o);</para>
///	<para> uI3DAutoShowViewCtrl.SetShowType(AutoShowType.ShowAll);</para>
///	<para> uI3DAutoShowViewCtrl.ShowModelOfCar(carModel); 车辆模型</para>
///	<para> uI3DAutoShowViewCtrl.ShowModelOfCharacter(characterModel); 人物模型</para>
///	<para> 同一时间只能存在一个3DAutoShow，View关闭时要Destroy相应gameobject</para>
///	</summary>
public class UI3DAutoShowViewCtrl : MonoBehaviour
{
	/// <summary>
	/// Pending delayed call to OnAnimationPlayFinish, kept so a newer show can cancel it with
	/// StopCallFunc before scheduling its own.
	/// </summary>
	private System.Action ac;
	
	/// <summary>
	/// 车辆模型锚点
	/// </summary>
	private Transform anchorOfCar;

	/// <summary>
	/// 人物模型锚点
	/// </summary>
	private Transform anchorOfCharacter;

	/// <summary>
	/// 当前Toggle
	/// </summary>
	private UIToggle toggleCurrent;



	/// <summary>
	/// 车辆模式Toggle
	/// </summary>
	private UIToggle toggleCar;


	/// <summary>
	/// 人物模式Toggle
	/// </summary>
	private UIToggle toggleCharacter;


	/// <summary>
	/// 人车模式Toggle
	/// </summary>
	private UIToggle toggleAll;



	/// <summary>
	/// Shared instance set by GetCurrent and cleared in OnDestroy; a later GetCurrent call then
	/// loads the prefab again.
	/// </summary>
	private static UI3DAutoShowViewCtrl _Current;
	
	private AutoShowType showType;



	private BaseGenerate generateCar;



	private BaseGenerate generateCharacter;



	/// <summary>
	/// 播放新车动画时间
	/// </summary>
	public float animationTime = 0.0f;

	
	/// <summary>
	/// 车辆摄像机的位置
	/// </summary>
	private Vector3 positionOfCarCamera;


	
	/// <summary>
	/// 车辆摄像机的旋转
	/// </summary>
	private Quaternion rotationOfCarCamera;

	/// <summary>
	/// Read by OnAnimationPlayFinish to pick the final camera pose for this car.
	/// </summary>
	private int curCarId;

	#region old
	public static void GetCurrent(System.Action<UI3DAutoShowViewCtrl> callback)
	{
		if (_Current == null)
		{
			// The callback runs only after the asynchronous load finishes; when an instance
			// already exists, it runs immediately.
			UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Common/3DAutoShow", (o, data) =>
			{
				GameObject go = UnityEngine.Object.Instantiate(o) as GameObject;
				_Current = go.GetComponentInChildren<UI3DAutoShowViewCtrl > (); 
				// The root survives scene changes, so it has to be destroyed explicitly through
				// Destroy3DAutoShow.
				DontDestroyOnLoad(go);

				callback(_Current);
			});
		}
		else
		{
			callback(_Current);
		}
	}

	public static void OnDestroy3DAutoShow()
	{
		if (_Current != null)
		{
			_Current.Destroy3DAutoShow();
		}
	}

	public void Destroy3DAutoShow ()
	{
		// Releases the models and clears _Current before the object goes away; Unity invokes
		// OnDestroy again on destruction, but by then the fields are null and it does nothing
		// more.
		OnDestroy();
		if (gameObject != null)
		{
			DestroyImmediate(gameObject);
		}
	}

	void Awake ()
	{
		// Each named child must exist; if Find returns null, GetComponent throws.
		toggleCar = transform.Find("AnchorCar").GetComponent<UIToggle > ();
		toggleCharacter = transform.Find("AnchorCharacter").GetComponent<UIToggle > ();
		toggleAll = transform.Find("AnchorCarAndCharacter").GetComponent<UIToggle > ();
	}

	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// 销毁生成模型，删除静态对象
	/// </summary>
	private void OnDestroy()
	{
		// Each BaseGenerate is released only if its instance still exists, then the reference is
		// dropped.
		if (cacheBg != null && cacheBg.BaseObjectInstance != null)
		{
			cacheBg.OnDestory(0);
		}
		cacheBg = null;
		
		if (generateCar != null && generateCar.BaseObjectInstance != null)
		{
			generateCar.OnDestory(0);
		}


		generateCar = null;

		if (generateCharacter != null && generateCharacter.BaseObjectInstance != null)
		{
			generateCharacter.OnDestory(0);
		}
		generateCharacter = null;
		_onFinishPlayAnimation = null;
		_Current = null;
	}



	private void OnEnable ()
	{

	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 播放获得新车的动画
	/// </summary>
	private void PlayAnimationOfShowNewCar(string animationName = "")
	{
		// Depends on toggleCurrent, so SetShowType must already have run; the camera's current
		// local pose is recorded first.
		Transform tranCamera = toggleCurrent.transform.Find("AnchorCamera/Camera");
		positionOfCarCamera = tranCamera.localPosition;
		rotationOfCarCamera = tranCamera.localRotation;
		
		//获得新车动画
		tranCamera.GetComponent<BlackScreen>().enabled = true;
		
		tranCamera.GetComponent<Animation>().enabled = true;
		aniOfNewCar = tranCamera.GetComponent<Animation>();
		if (string.IsNullOrEmpty(animationName))
		{
			// With no name given, the Animation component plays its default clip.
			aniOfNewCar.Play(PlayMode.StopAll);
		}
		else
		{
			aniOfNewCar.Play(animationName, PlayMode.StopAll);
		}
	}

	private System.Action _onFinishPlayAnimation;

	private Animation aniOfNewCar;

	public void OnAnimationPlayFinish()
	{
		if (this == null || gameObject == null)
		{
			return;
		}
		// The flag is already cleared, so no show is awaiting completion; only the sound is
		// stopped.
		if (isPlayingAni == false)
		{
			if (audioGetNewCar != null)
			{
				audioGetNewCar.Stop();
			}
			return;
		}
		// Cleared before the delayed work, so repeated calls within the 0.15 s delay take the
		// early return.
		isPlayingAni = false;
		Transform tranCamera = toggleCurrent.transform.Find("AnchorCamera/Camera");
		Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
        {
            aniOfNewCar.Stop();
            aniOfNewCar.enabled = false;
            tranCamera.GetComponent<BlackScreen>().enabled = false;
            if (audioGetNewCar != null)
            {
                audioGetNewCar.Stop();
            }
            Vector3 position, rotation;

            // Cars for which CanToPerson is true end at the higher camera pose; all others end at
            // the lower one.
            bool isToPerson = CarAnimationCfgVo.CanToPerson(curCarId);
            if (isToPerson)
            {
                position = new Vector3(27.4f, 0.97f, 0.488f);
                rotation = new Vector3(17.67f, 9.36f, -0.357f);
            }
            else
            {
                position = new Vector3(27.4f, 0.13f, 0.85f);
                rotation = new Vector3(10f, 11.814f, 2.063f);
            }
            //视野调整,在播放动画的过程中看不到车辆
            tranCamera.localPosition = position;
            tranCamera.localEulerAngles = rotation;
            
            // Callback set through SetOnFinishPlayAnimation; OnDestroy clears it.
            if (_onFinishPlayAnimation != null)
            {
                _onFinishPlayAnimation();
            }
        }, 0.15f);
	}

	public void SetOnFinishPlayAnimation(System.Action action)
	{
		_onFinishPlayAnimation = action;
	}

	BaseGenerate cacheBg;
	public System.Action actionOfLoadCarFinish;

	private bool isPlayingAni;

	private AudioSource audioGetNewCar;
	
	/// <summary>
	/// 车辆模式显示新车
	/// </summary>
	/// <param name="carId">首次获得新车Id.</param>
	public void ShowModelWhenGetCar(int carId)
	{
		curCarId = carId;
		audioGetNewCar = Singleton<SoundUtily>.Instance.PlayShowNewCar();
		// Must precede loadCar, because SetShowType assigns anchorOfCar, whose layer the load
		// uses.
		SetShowType(AutoShowType.ShowCar);
		loadCar(carId, anchorOfCar.gameObject.layer, (bg, o) =>
        {
            // The previous show's model is released when a new one arrives.
            if (cacheBg != null && cacheBg.BaseObjectInstance != null)
            {
                cacheBg.OnDestory(0);
            }

            cacheBg = bg;
            CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);
            ShowModelOfCar(bg);
            bool isToPerson = CarAnimationCfgVo.CanToPerson(carId);
            if (isToPerson)
            {
                CarAnimationController controller = bg.BaseObjectInstance.GetComponent<CarAnimationController>();
                if (controller != null)
                {
                    controller.PlayEvolution(false);
                }
            }
            if (actionOfLoadCarFinish != null)
            {
                actionOfLoadCarFinish();
            }

            // Cancels an earlier timer so that only the newest show completes.
            if (ac != null)
            {
                Singleton<GlobalDelegate>.Instance.View.StopCallFunc(ac);
                ac = null;
            }
            ac = () =>
            {
            OnAnimationPlayFinish();
        };
            // Set before playing, so that OnAnimationPlayFinish goes on to reset the camera
            // instead of returning early.
            isPlayingAni = true;
            //切换播放动画
            if (isToPerson)
            {
                PlayAnimationOfShowNewCar("gaizhuangdonghua_X");
            }
            else
            {
                PlayAnimationOfShowNewCar();
            }

            // OnAnimationPlayFinish runs after animationTime seconds; the field defaults to 0.
            Singleton<GlobalDelegate>.Instance.View.CallDelay(ac, animationTime);
        });
	}

	private void loadCar(int carId, int layer, System.Action<BaseGenerate, object> loadCallBack)
	{
		string filepath = CarGenerate.GetCarPath(carId, true);
		// The car id is also passed as the load's user data.
		CarGenerate.getInstance().LoadCar(carId, true, loadCallBack, false, layer, carId);
	}
	#endregion

	#region utilitys

	/// <summary>
	/// 设置显示类型
	/// </summary>
	public void SetShowType(AutoShowType type)
	{
		showType = type;

		switch (type)
		{
		// Car-only and character-only layouts use a single "AnchorModel" child and clear the other
		// anchor, so models of the other kind are not placed.
		case AutoShowType.ShowCar:
			toggleCurrent = toggleCar;
			anchorOfCar = toggleCurrent.transform.Find("AnchorModel");
			anchorOfCharacter = null;
			break;
		case AutoShowType.ShowCharacter:
			toggleCurrent = toggleCharacter;
			anchorOfCharacter = toggleCurrent.transform.Find("AnchorModel");
			anchorOfCar = null;
			break;
		case AutoShowType.ShowAll:
			toggleCurrent = toggleAll;
			anchorOfCar = toggleCurrent.transform.Find("AnchorModelCar");
			anchorOfCharacter = toggleCurrent.transform.Find("AnchorModelCharacter");
			break;
		default:
			break;
		}

		//为解决播放动画后再次设置类型时不能显示模型问题
		UIToggle tog = UIToggle.current;
		UIToggle.current = null;
		toggleCurrent.value = true;
		UIToggle.current = tog;
	}


	



	/// <summary>
	/// 显示车辆模型
	/// </summary>
	public void ShowModelOfCar(BaseGenerate generate)
	{

		// Does nothing when the layout has no car anchor, for example ShowCharacter.
		if (anchorOfCar != null)
		{
			if (generateCar != null && generateCar.BaseObjectInstance != null)
			{
				generateCar = null;
			}


			CarView carViewCom = generate.BaseObjectInstance.transform.GetComponent<CarView>();
			if (carViewCom != null)
			{
				// Lights and rear lamps are loaded only for models that carry a CarView.
				Utils.LoadCarLight(carViewCom);
				Utils.LoadCarRearLamp(carViewCom);
			}
			      
			generateCar = generate;
			generate.BaseObjectInstance.transform.parent = anchorOfCar;
			generate.BaseObjectInstance.transform.localPosition = Vector3.zero;
			generate.BaseObjectInstance.transform.localScale = Vector3.one;
			generate.BaseObjectInstance.transform.localRotation = new Quaternion(0, 0, 0, 0);
			// Moves the whole model hierarchy onto the anchor's layer.
			NGUITools.SetLayer(generate.BaseObjectInstance, anchorOfCar.gameObject.layer);
		}
	}

	/// <summary>
	/// 显示人物模型
	/// </summary>
	public void ShowModelOfCharacter(BaseGenerate generate)
	{
		
		// Does nothing when the layout has no character anchor, for example ShowCar.
		if (anchorOfCharacter != null)
		{
			if (generateCharacter != null && generateCharacter.BaseObjectInstance != null)
			{
				generateCharacter = null;
			}
			generateCharacter = generate;
			generate.BaseObjectInstance.transform.parent = anchorOfCharacter;
			generate.BaseObjectInstance.transform.localPosition = Vector3.zero;
			generate.BaseObjectInstance.transform.localScale = Vector3.one;
			generate.BaseObjectInstance.transform.localRotation = new Quaternion(0, 0, 0, 0);
			NGUITools.SetLayer(generate.BaseObjectInstance, anchorOfCharacter.gameObject.layer);
		}

	}
	#endregion

	private List<Transform > tranList = new List<Transform>();

	/// <summary>
	/// 设置公用层遮挡
	/// </summary>
	public void IsHideOtherUI(Transform tranUI, bool isHide)
	{
		// Requires a UICamera on tranUI or one of its parents; it is the children of that camera's
		// transform that get shifted.
		Transform tranParentUI = tranUI.GetComponentInParent<UICamera > ().transform;
		
		// Hiding pushes each active sibling other than tranUI to z + 30000 and records it; showing
		// moves recorded siblings back by 30000, so z = 5 goes to 30005 and then back to 5.
		float moveZ = 30000;
		if (isHide)
		{
			moveZ *= 1;
		}
		else
		{
			moveZ *= -1;
		}
		if (isHide)
		{
			tranList.Clear();
			
			// Only active children are recorded, so inactive ones are never moved.
			for (int i = 0, max = tranParentUI.childCount; i < max; i++)
			{
				
				Transform subTran = tranParentUI.GetChild(i);
				if (subTran != tranUI && GameObjectTools.GetActive(subTran.gameObject))
				{
					tranList.Add(subTran);
					
					//移动物体
					Vector3 tempV3 = subTran.localPosition;
					Vector3 subV3 = new Vector3(tempV3.x, tempV3.y, tempV3.z + moveZ);
					subTran.localPosition = subV3;
				}
			}
		}
		else
		{
			foreach (Transform tranTemp in tranList)
			{
				if (tranTemp != null)
				{
					Vector3 tempV3 = tranTemp.localPosition;
					// Only entries still displaced beyond 10000 are shifted back, so a child whose
					// z was reset in the meantime is not moved again.
					if (Math.Abs(tempV3.z) > 10000)
					{
						Vector3 subV3 = new Vector3(tempV3.x, tempV3.y, tempV3.z + moveZ);
						tranTemp.localPosition = subV3;
						
					}
				}
			}
			tranList.Clear();
		}
	}

	public int Layer 
	{
		get 
		{
			// Throws when anchorOfCar is null, which is the case in the ShowCharacter layout or
			// before SetShowType has run.
			return anchorOfCar.gameObject.layer; 
		}
	}

	public Camera GetCarCamera()
	{
		// Always returns the car toggle's camera, whatever the current show type.
		return toggleCar.transform.Find("AnchorCamera/Camera").GetComponent<Camera>();
	}
}
