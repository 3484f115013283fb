/*
 * Table row pairing a device model name with a performance level.
 */
using UnityEngine;

[TableFile]
public class DeviceCfg : DBaseInfo
{
	[TableColumn(Name = "DeviceModel")]
	public string DeviceModel;
	[TableColumn(Name = "PerformanceLevel")]
	public int PerformanceLevel;
}
