/*
 * Config table rows describing what to share, looked up by driver-license level or by car id
 * within the matching share type; ParseDataInfo turns table rows into items.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Share sdk config item.
/// </summary>
[TableFile(Name = "shareAD.bytes")]
public class ShareSdkConfigItem: DBaseInfo 
{
	public int Id;
    public ShareType type;
    public string driverLicenseLevel;
    public int carId;
    public string carName = string.Empty;
    public string weibo = string.Empty;
    public string qqZone = string.Empty;
    public string url = string.Empty;
    public string weixin = string.Empty;
    public string picPath = string.Empty;
	
	/// <summary>
	/// A row must match both the type and the level; the first matching row is returned.
	/// </summary>
	public static ShareSdkConfigItem GetByDriverLicenseLevel(string quality)
	{
		return TableReader.GetInfos<ShareSdkConfigItem>(info=>info.type == ShareType.DriverLicense && info.driverLicenseLevel == quality).First();
	}
	
	public static ShareSdkConfigItem GetByCarId(int carId)
	{
		return TableReader.GetInfos<ShareSdkConfigItem>(info=>info.type == ShareType.ShowCar && info.carId == carId).First();
	}
	
	
	public List<ShareSdkConfigItem> ParseDataInfo(TableData tableData)
	{
		List<ShareSdkConfigItem> infoList = new List<ShareSdkConfigItem>();
		int rowCount = tableData.RowCount;
		for (int i = 0; i < rowCount; i++)
		{
			ShareSdkConfigItem info = new ShareSdkConfigItem();
			info.Id = tableData.GetValue<int>(i , "Id");
			// The type column holds the enum name as text; Enum.Parse is case-sensitive here and
			// throws ArgumentException for an unknown name.
			info.type = (ShareType)Enum.Parse(typeof(ShareType),tableData.GetValue(i , "type"));
			info.driverLicenseLevel = tableData.GetValue(i , "driverLicenseLevel");
			// Numeric columns use the typed GetValue; the rest are read as strings.
			info.carId = tableData.GetValue<int>(i , "carId");
			info.carName = tableData.GetValue(i , "carName");
			info.weibo = tableData.GetValue(i , "weibo");
			info.qqZone = tableData.GetValue(i , "qqZone");
			// Assigns columns exactly as written; url is read from the "url" column and weixin
			// from the "weixin" column.
			info.url = tableData.GetValue(i , "url");
			info.weixin = tableData.GetValue(i , "weixin");
			// This parser does not read picPath, so rows built here keep its empty default.
			infoList.Add(info);
		}
		return infoList;
	}
}
