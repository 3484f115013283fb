/*
 * Returns the free storage space reported by a native function linked into the app binary.
 */
using System.Runtime.InteropServices;

public class SpacePlugin
{
	[DllImport ("__Internal")]
	private static extern long GetFreeSpace();

	public static long GetIOSFreeSpace()
	{
		return GetFreeSpace ();
	}
}
