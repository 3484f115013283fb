/*
 * Controls one device slot button: it shows the slot's state as a sprite plus a can-refit effect,
 * loads the icon of the shown car's device, plays a timed success effect and reports selection
 * through a callback. The owner sets the callback with InitDelegate and the state with
 * InitDeviceState or SetDeviceState, and each state change redraws the sprite. ChooseDevice acts
 * only while this slot's toggle is on; it then notifies the owner and steps the gold-gamble guide.
 */
using UnityEngine;
using System;


public class CarDeveiceViewCtrl : MonoBehaviour {

    public DeviceType _deviceType;
    public GameObject objEffect;
    private Action<CarDeveiceViewCtrl> _OnCurrentDeviceChange;
    private DeviceState _deviceState = DeviceState.NotHaveDevice;
    public GameObject _gObjEffectCanRefit;
    public DeviceState State { get { return _deviceState; } }

    void Awake()
    {
        // Requires a child named "Modifypane" under this object.
        _gObjEffectCanRefit = transform.Find("Modifypane").gameObject;
    }
	// Use this for initialization
	void Start () 
    {
        UpdateDeviceStateUI();
	}

    void OnDisable()
    {
        objEffect.SetActive(false);
    }

    public void InitDelegate(Action<CarDeveiceViewCtrl> _delegateDeviceChange)
    {
        _OnCurrentDeviceChange = _delegateDeviceChange;
    }

    public void InitDeviceState(DeviceState state)
    {
        SetDeviceState(state);
    }

    public void SetDeviceState(DeviceState state)
    {
        _deviceState = state;
        UpdateDeviceStateUI();
    }

    public void UpdateDeviceIcon()
    {
        UITexture textureicon = transform.Find("TextureIcon").GetComponent<UITexture>();
        CarVO vo = GarageViewModel.Instance.ShowCar;
        int[] deviceId = vo.GetDeviceComponentIds(_deviceType);
		// Only the first component id of this device type is used as the icon's template key.
		ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[deviceId[0]];
		string path = Utils.GetIconPath(info.m_pic);
		Singleton<ResourcesManager>.Instance.CreatBase(path, info.m_pic, (gen, obj) =>
		{
			if (gen != null && gen.BaseLoadObject != null)
			{
				textureicon.mainTexture = gen.BaseLoadObject as Texture;
			}
		}, null, true, false, false, false, false);
    }
    
    public void OnPlayRefitSuccessEffect()
    {
        // Turning the effect off and on again restarts it if it is already showing; the Invoke
        // hides it after 2 seconds.
        objEffect.SetActive(false);
        objEffect.SetActive(true);
        Invoke("HideRefitSuccessEffect", 2);
    }

    void HideRefitSuccessEffect()
    {
        // The object or the effect can be destroyed before the delayed call runs, so both are
        // checked with Unity's bool test.
        if (this && objEffect)
            objEffect.SetActive(false);
    }

    void UpdateDeviceStateUI()
    {
        // The effect starts off, so only the HaveDevice case turns it back on.
        _gObjEffectCanRefit.SetActive(false);
        UISprite spriteState = transform.Find("SpriteEquipmentState").GetComponent<UISprite>();
        switch (_deviceState)
        {
            case DeviceState.HadEmbed:
                //已安装特效
                spriteState.spriteName = "GarageScene_yiwancheng_Button_Normal";
                break;
            case DeviceState.HaveDevice:
                //有设备特效或icon
                spriteState.spriteName = "GarageScene_jiahao_Background_Normal";
                _gObjEffectCanRefit.SetActive(true);
                break;
            case DeviceState.NotHaveDevice:
                spriteState.spriteName = "GarageScene_weizhuangzhi_Background_Normal";
                break;
            default:
                break;
        }
    }

    public void ChooseDevice()
    {
        if (gameObject.GetComponent<UIToggle>().value == true)
        {
			UpdateDeviceStateUI();
			if (_OnCurrentDeviceChange != null)
				_OnCurrentDeviceChange(this);
            
            // Only the LineSpeed slot clicks the guide step and logs the select event; the guide
            // display on the next lines runs for every slot.
            if (_deviceType == DeviceType.LineSpeed)
			{
				Singleton<TipManager>.Instance.Click(FocusId.GoldGambleFocus, FocusStep.GoldGambleFocus_State_CarDeveiceViewCtrl_ChooseDevice, false, 1);
                DataAmbush.OnEvent(AmbushEvent.ModifySelectPart);
			}
			Singleton<TipManager>.Instance.Display(FocusId.GoldGambleFocus, 5);
        }
    }

    void Destroy()
    {
        _OnCurrentDeviceChange = null;
    }
}
