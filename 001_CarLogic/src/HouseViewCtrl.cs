using UnityEngine;
using CarRace;
using CarRaceGlobal;

/// <summary>
/// 家园视图控制器.
/// </summary>
public class HouseViewCtrl : MonoBehaviour
{
	/// <summary>
	/// 玩家对象.
	/// </summary>
    public GameObject gObjPlayer;

	/// <summary>
	/// 房子编辑视图控制器.
	/// </summary>
    public HouseEditViewCtrl houseEditVC;

	/// <summary>
	/// 房子展示视图控制器.
	/// </summary>
    public HouseShowViewCtrl houseShowVC;

	/// <summary>
	/// 是否显示编辑界面.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
    void IsShowEditView(bool isShow) 
    {
		// 打开编辑视图时，关闭玩家对象和房子展示视图
        gObjPlayer.SetActive(!isShow);
        // Edit and show views are mutually exclusive; the player object is hidden while editing.
        houseShowVC.gameObject.SetActive(!isShow);
        houseEditVC.gameObject.SetActive(isShow);
    }

	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake() 
    {
        // The top menu bar is hidden for as long as the home scene is loaded.
        UITopWidget.Current.MenuVisable = false;
    }

	/// <summary>
	/// 开始.
	/// </summary>
    void Start()
    {
        InitViewCtrl();

		// Wiring runs before the request so that the views' edit-toggle delegates are set before
		// any house data arrives.
		HouseViewModel.Instance.RequestHouseInfo(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId, HouseViewModel.Instance.HouseIdWillVisit);
    }

	/// <summary>
	/// Raises the enable event.
	/// </summary>
    void OnEnable() 
    {
        // UI cameras are refreshed on each enable so touch checks against UI use the current
        // camera set.
        FingerTool.Instance.RefleshUICameras();
    }

	/// <summary>
	/// 每帧逻辑更新.
	/// </summary>
    void Update()
    {
    }

	/// <summary>
	/// 初始化视图控制器.
	/// </summary>
    void InitViewCtrl() 
    {
        houseShowVC.delegateIsShowEditView = IsShowEditView;
        houseEditVC.delegateIsShowEditView = IsShowEditView;
    }
}
