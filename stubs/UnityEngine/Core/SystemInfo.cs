// Stand-in for UnityEngine.SystemInfo: facts about the machine the stand-in runs on; no graphics device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// This is a hash of the machine name and user name, so another account on the same
				// machine gets a different value; Unity takes it from hardware.
				var hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		/// <summary>
		/// This gives the architecture name, such as X64, where Unity gives the processor's model
		/// name.
		/// </summary>
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int processorFrequency
		{
			get
			{
				var f = "/proc/cpuinfo";
				if (System.IO.File.Exists(f)) foreach (var l in System.IO.File.ReadLines(f)) if (l.StartsWith("cpu MHz")) return (int)double.Parse(l.Substring(l.IndexOf(':') + 1), System.Globalization.CultureInfo.InvariantCulture);
				return 0;
			}
		}
		/// <summary>
		/// The graphics values are fixed here; Unity reports the real graphics device.
		/// </summary>
		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return ""; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
	}
}
