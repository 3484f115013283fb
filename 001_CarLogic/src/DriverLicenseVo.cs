using System.Collections.Generic;
using UnityEngine;


[TableFile]
public class DriverLicenseVo : DBaseInfo
{
    /// <summary>
    /// 执照等级
    /// </summary>
    public DriverLevelType driverLevel;


    public string title;

    public string des;

    public string icon;



    /// <summary>
    /// 机器人ids
    /// </summary>
    [TableColumn(Sp = ",")]
    public int[] robotIds;

    /// <summary>
    /// 机器人信息carids
    /// </summary>
    [TableColumn(Sp = ",")]
    public int[] robotCarIds;


    [TableColumn(Sp = ",")]
    public string[] robotNames;

    [TableColumn(Sp = ",")]
    public string[] robotDresses;

    /// <summary>
    /// 竞速条件（说明）
    /// </summary>
    [TableColumn(Name = "raceCondtion")]
    public string raceCondition;


    /// <summary>
    /// 教程引导id
    /// </summary>
    public int tutorialId = -1;


    /// <summary>
    /// 车辆id
    /// </summary>
    public int carId = -1;


    /// <summary>
    /// 地图id
    /// </summary>
    public int mapId = 1;

    /// <summary>
    /// 圈数
    /// </summary>
    public int mapLap = 1;


    /// <summary>
    /// 竞速时间
    /// </summary>
    public int raceTime = -1;


    /// <summary>
    /// 竞速模式
    /// </summary>
    public int raceMode;

    [TableColumn(Name = "driverLevel")]
    string _driverLevel
    {
        set
        {
            // The column value is prefixed with "License" to form the enum name; a value with no
            // matching enum member makes Enum.Parse throw.
            driverLevel = (DriverLevelType)System.Enum.Parse(typeof(DriverLevelType), "License" + value);
        }
    }


     
}




/// <summary>
/// 车牌配置类
/// </summary>
public class DriverLicenseCofing : Singleton<DriverLicenseCofing>, IInit
{


    /// <summary>
    /// 车牌集合
    /// </summary>
    private Dictionary<DriverLevelType, List<DriverLicenseVo>> dictLicense;

    public void Init()
    {

    }


    public void Clear()
    {
        dictLicense = null;
    }




    /// <summary>
    ///<para>函数功能: 通过执照类型，获取<see cref="DriverLicenseVo"/></para> 
    ///</summary>
    ///<returns>
    ///<para><see cref="DriverLicenseVo"/></para>
    ///</returns>
    ///<param name="licenseType"></param>

    public List<DriverLicenseVo> GetDriverLicenses(DriverLevelType licenseType)
    {
        // The table is loaded lazily on first use and loaded again after Clear.
        if (dictLicense == null)
            dictLicense = XmlOperation.Instance.LoadXMLDriveringLicenseCofing();

        if (!dictLicense.ContainsKey(licenseType))
        {
            D.LogError("找不到Key:\t" + licenseType);
            return null;
        }
        return dictLicense[licenseType];
    }


    /// <summary>
    ///<para>函数功能: 获取对应下标的执照类型</para> 
    ///</summary>
    ///<returns>
    ///<para><see cref="DriverLicenseVo"/></para>
    ///</returns>
    ///<param name="licenseType"><see cref="DriverLevelType"/></param>
    ///<param name="toturialId">教程id</param>

    public DriverLicenseVo GetDriverLicense(DriverLevelType licenseType, int toturialId)
    {
        List<DriverLicenseVo> licenseLst = GetDriverLicenses(licenseType);
        if (licenseLst == null)
        {
            D.LogError("找不到Key:\t" + licenseType);
            return null;
        }


         // Tutorial ids are 1-based, so tutorial 1 maps to list index 0.
         int licenseIndex = toturialId - 1;


        if (licenseIndex < 0
            || licenseIndex >= licenseLst.Count)
        {
            D.LogError("下标:\t" + toturialId + "越界");
            return null;
        }

        return licenseLst[licenseIndex];
    }
}
