using UnityEngine;


namespace quicksdk
{
	/// <summary>
	/// 错误信息基类
	/// </summary>
	public class ErrorMsg
	{
		/// <summary>
		/// 错误信息
		/// </summary>
		public string errMsg;
	
	}

	/// <summary>
	/// Inherits errMsg from ErrorMsg to carry failure text.
	/// </summary>
	public class UserInfo: ErrorMsg
	{
		/// <summary>
		/// 用户ID
		/// </summary>
		public string uid;
		/// <summary>
		/// 用户昵称
		/// </summary>
		public string userName;
		/// <summary>
		/// 用户token
		/// </summary>
		public string token;

	}

	/// <summary>
	/// Does not derive from ErrorMsg, so it has no errMsg field.
	/// </summary>
	public class PayResult
	{

		/// <summary>
		/// QuickSDK订单号
		/// </summary>
		public string orderId;
		/// <summary>
		/// CP订单号
		/// </summary>
		public string cpOrderId;
		/// <summary>
		/// 额外参数
		/// </summary>
		public string extraParam;
	}

}
