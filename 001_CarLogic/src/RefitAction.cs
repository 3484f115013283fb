using System;
using System.Collections.Generic;

/// <summary>
/// 功能描述： 改装 委托函数
/// </summary>
public class RefitAction
{
    static RefitAction instance;
    /// <summary>
    /// 获取部件信息
    /// </summary>
    public Action<int> onReceiveDataInlayGlyph;
    /// <summary>
    /// 镶嵌部位 返回结果
    /// </summary>
    public Action<int, int> onReceiveDataSmelting;
    /// <summary>
    /// 获取部件信息（必读）
    /// </summary>
    public Action<int, int> onReceiveDataLacquer;
    /// <summary>
    /// 修补部件返回结果
    /// </summary>
    public Action<int> onReceiveRenewal;
    /// <summary>
    /// 接收(更改车辆信息)
    /// </summary>
    public Action<CarVO> onReceiveCarInfo;
    /// <summary>
    /// 获取车辆id列表
    /// </summary>
    public Action<int[],int[], int[], List<int>> onReceiveCarIds;
    /// <summary>
    /// 获取玩家拥有的车辆信息列表(该接口已作废)
    /// </summary>
    public Action<List<CarVO>> onReceiveCarInfos;
    /// <summary>
    /// 图鉴信息
    /// </summary>
    public Action<Dictionary<int, string>, Dictionary<int, int>, Dictionary<int, int>, int> onReceivephotoLibraryInfos;
    /// <summary>
    /// 大图鉴id
    /// </summary>
    public Action<int, int> onReceiveBigPhotoLibraryItemInfos;
    /// <summary>
    /// 获取车辆颜色信息
    /// </summary>
    public Action<List<ColorVO>> onReceiveCarColorInfo;

    /// <summary>
    /// 购买颜色
    /// </summary>
    public Action<int, int> onReceiveBuyColor;
    /// <summary>
    /// 更改车辆结果
    /// </summary>
    public Action<int, bool> onChangeCarOk;
    /// <summary>
    /// 接收部件(重铸和淬火)升级情况
    /// </summary>
    public Action<List<int>, CarVO, bool> onReceiveDeviceUpgrade;
    /// <summary>
    /// 车辆升级 接收
    /// </summary>
    public Action<int, CarVO, int> onReceiveCarUpgradeNormal;
    /// <summary>
    ///接收改装车辆进阶（紫金）
    /// </summary>
    public Action<bool, int, int> onReceiveStarUpgrade;
    /// <summary>
    /// 接收车辆保养
    /// </summary>
    public Action<bool, int, int, int> onReceiveCarMaintain;
    /// <summary>
    ///接收 车辆保养 的同时保存记录
    /// </summary>
    public Action<List<CarMaintainRecordData>> onReceiveMaintainRecord; 
    /// <summary>
    /// 接受一键升级
    /// </summary>
    public Action<int, CarVO ,int> onReceiveOneKeyCarLevelUp;

    /// <summary>
    ///  一键升星
    /// </summary>
    public Action<bool, int, int> onReceiveOneKeyStarLevelUp;

    /// <summary>
    /// 接受车辆芯片解锁
    /// </summary>
    public Action<int, ChipVo> onCarChipUnlock;
    /// <summary>
    /// 刷新技术科研, 请求技术科研数据, 这个用在切回技术科协主页面的时候
    /// </summary>
    public Action<List<ChipVo>> onChipTechList;

    /// <summary>
    /// 合成改装单
    /// </summary>
    public Action<int, int, int> onReceiveCarComposeOK;
    /// <summary>
    /// 新车通知
    /// </summary>
    public Action<CarVO> onReceiveNewCarNotice;    
    /// <summary>
    /// 刷新车手
    /// </summary>
    public Action<DriverLevelType, int[]> onReceiveDriverInfo;
    /// <summary>
    /// 车手等级提升通知
    /// </summary>
    public Action<DriverLevelType, long> onReceiveDriverUpgrade;

    /// <summary>
    /// Lazily created on first access with no locking, so it assumes single-threaded use on the
    /// Unity main thread.
    /// </summary>
    public static RefitAction Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RefitAction();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        // Each delegate starts as an empty handler, so invoking it never throws on null. Only the
        // fields assigned here get that guarantee; the others start out null.
        onReceiveDataInlayGlyph = delegate(int result) { };
        onReceiveDataSmelting = delegate(int result, int id) { };
        onReceiveDataLacquer = delegate(int result, int colorId) { };
        onReceiveRenewal = delegate(int itemID) { };
        onReceiveCarInfo = delegate(CarVO car) { };
        onReceiveCarIds = delegate(int[] ids, int[] end_times, int[] stars,List<int> carParts) { };
        onReceiveCarInfos = delegate(List<CarVO> vos) { };
        onReceiveCarColorInfo = delegate(List<ColorVO> colors) { };
        onReceiveBuyColor = delegate(int result, int colorId) { };
        onChangeCarOk = delegate(int result, bool isHideTip) { };
        onReceiveDeviceUpgrade = delegate(List<int> result, CarVO carVo, bool bSuccess) { };
        onReceiveCarUpgradeNormal = delegate(int result, CarVO newCarVo, int oldCarId) { };
        onReceiveStarUpgrade = delegate(bool result, int carId, int starLevel) { };
        onCarChipUnlock = delegate(int result, ChipVo chipVo) { };
        onChipTechList = delegate(List<ChipVo> list) { };
        onReceiveDriverInfo = delegate(DriverLevelType driverLevel, int[] status) { };
        onReceiveDriverUpgrade = delegate(DriverLevelType driverLevel, long upTime) { };
    }

    /// <summary>
    /// Drops every subscriber at once by resetting to empty handlers. Anyone still listening, such
    /// as an in-flight RefitUtily request, must subscribe again.
    /// </summary>
    public void ClearActions()
    {
        Init();
    }
}
