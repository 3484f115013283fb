// Stand-in for the game's Java helper com.welveren.utils.NetworkUtil that it calls through the JNI bridge:
// getNetworkState answers the device's connection (0 none, 1 mobile, 2 Wi-Fi) from Application.internetReachability.
using UnityEngine;

namespace com.welveren.utils
{
	public static class NetworkUtil
	{
		public static int getNetworkState()
		{
			var r = Application.internetReachability;
			return r == NetworkReachability.ReachableViaLocalAreaNetwork ? 2 : r == NetworkReachability.ReachableViaCarrierDataNetwork ? 1 : 0;
		}
	}
}
