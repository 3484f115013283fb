/// <summary>
/// Sends the parking-grab requests, each on main protocol 83 with an odd sub-protocol from 31 to
/// 63. Every method builds a new NetPacket, sets only the named fields its call needs and passes
/// the packet to NetManager.Instance.GSend. Nothing is returned or awaited, and no reply is read in
/// this class.
/// </summary>
public class GrabParkingSender
{
	//-------协议请求-------

	//得到可抢车位
	public static void RequestCarportList(int friendId)
	{
		// The friend whose spaces are wanted goes out as the field friendId.
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("friendId", friendId);
		NetManager.Instance.GSend(np, 83, 31);
	}

	//得到可抢车位的好友列表
	public static void RequestFriendList()
	{
		// No fields are set, so the protocol pair alone identifies the request; RequestCarList,
		// RequestCardList, RequestConfig and RequestParkNum work the same way.
		NetModule.NetPacket np = new NetModule.NetPacket();
		NetManager.Instance.GSend(np, 83, 33);
	}

	//获取野车列表
	public static void RequestCarList()
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		NetManager.Instance.GSend(np, 83, 35);
	}

	//获取野车详细信息
	public static void RequestCarDynamic(int carId)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("carId", carId);
		NetManager.Instance.GSend(np, 83, 37);
	}

	//获取车位详细信息
	public static void RequestCarportDynamic(int cpId)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("cpId", cpId);
		NetManager.Instance.GSend(np, 83, 39);
	}

	//停放野车
	public static void RequestParkCar(int carId, int friendId, int cpId)
	{
		// All three ids travel in one packet. No check is made here that the car, friend and space
		// belong together.
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("carId", carId);
		np.SetField("friendId", friendId);
		np.SetField("cpId", cpId);
		NetManager.Instance.GSend(np, 83, 41);
	}

	//我把野车删除
	public static void RequestRemoveCar(int cpId)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("cpId", cpId);
		NetManager.Instance.GSend(np, 83, 43);
	}

	//Battle发起抢车位
	public static void RequestSnatchCarportFirst(int friendId, string friendName, int cpId)
	{
		// Opens a battle for a space with the friend's id, the friend's name and the space id.
		// RequestSnatchCarport uses the same sub-protocol 45.
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("friendId", friendId);
		np.SetField("friendName", friendName);
		np.SetField("cpId", cpId);
		NetManager.Instance.GSend(np, 83, 45);
	}

	public static void RequestSnatchCarport(int friendId, string friendName, int cpId, int carId)
	{
		// This is the same packet as RequestSnatchCarportFirst with carId added, on the same
		// sub-protocol 45. The presence of carId is therefore the only difference between the two
		// requests.
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("friendId", friendId);
		np.SetField("friendName", friendName);
		np.SetField("cpId", cpId);
		np.SetField("carId", carId);
		NetManager.Instance.GSend(np, 83, 45);
	}



	//领取野车奖励
	public static void RequestGetCarReward(int cpId)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("carId", cpId);
		NetManager.Instance.GSend(np, 83, 47);
	}

	//领取车位奖励
	public static void RequestGetCarportReward(int cpId)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("cpId", cpId);
		NetManager.Instance.GSend(np, 83, 49);
	}

	//放过野车
	public static void RequestCleanCarport(int friendId, int cpId)
	{
		// Letting a car go sends both the friend id and the space id, unlike RequestRemoveCar,
		// which sends only the space id.
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("friendId", friendId);
		np.SetField("cpId", cpId);
		NetManager.Instance.GSend(np, 83, 51);
	}

	//贴标定霸(请求)
	public static void RequestStickCard(int friendId, string friendName, int cpId, int roleId)
	{
		// Besides the friend and space ids, this packet carries the friend's name and roleId.
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("friendId", friendId);
		np.SetField("friendName", friendName);
		np.SetField("cpId", cpId);
		np.SetField("roleId", roleId);
		NetManager.Instance.GSend(np, 83, 53);
	}

	//贴标定霸(刷新)
	public static void RequestCardList()
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		NetManager.Instance.GSend(np, 83, 55);
	}

	//领取循环防守停车奖(请求)
	public static void RequestCarportTips(int cpId)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("cpId", cpId);
		NetManager.Instance.GSend(np, 83, 57);
	}

	// 领取新手野车
	public static void RequestNewbieParkCar(int carId)
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		np.SetField("carId", carId);
		NetManager.Instance.GSend(np, 83, 59);
	}

	// 请求抢车位的配置
	public static void RequestConfig()
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		NetManager.Instance.GSend(np, 83, 61);
	}

	// 请求野车与车位数目
	public static void RequestParkNum()
	{
		NetModule.NetPacket np = new NetModule.NetPacket();
		NetManager.Instance.GSend(np, 83, 63);
	}
}
