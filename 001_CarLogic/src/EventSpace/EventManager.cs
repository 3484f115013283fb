/*
 * Two singleton event hubs keyed by integer codes, with EventConstant naming the codes the UI
 * uses. EventDispatcher calls its listeners with zero to three typed arguments, while
 * EventManager's listeners take one object derived from EventArgs. Both keep a dictionary from
 * each code to a multicast delegate: listeners are added with Delegate.Combine and taken out with
 * Delegate.Remove, and a send walks a snapshot of the invocation list. A sender must use the same
 * argument types the listeners were registered with.
 */
#define Debug
using System;
using System.Collections.Generic;

namespace EventSpace
{
	public class EventConstant
	{
		/// <summary>
		/// 播放全局烟花效果成功
		/// 参数：int 给予烟花的玩家ID
		/// </summary>
		public static int GlobalBuySuccess;
		public static int UPDATE_BGLIST_DATA = 1;							//更新备份帮助项说明的数据
		public static int UPDATE_VipLimit_DATA = 2;							//更新VIP说明备份页面的数据
		public static int UPDATE_AccountLimit_DATA = 3;						//更新账号等级限制界面的数据
		public static int UPDATE_VipLimit_Notice = 4;						//更新VIP限制界面外部的提示的数据
		public static int UPDATE_AccountLimit_Notice = 5;					//更新账号等级限制外部的提示的数据
		public static int UPDATE_VipLimit = 6;										//刷新VIP限制界面
		public static int UPDATE_AccountLimit = 7;								//刷新账号等级限制界面
		public static int PVPINVITE_jump = 8;     //邀请跳转
        public static int Update_Player_Appears = 10;                    //刷装备重新获取玩家装备列表
        public static int UPDATE_Lovers_Degree = 11;                    //更新情侣度数显示
        public static int UPDATE_Lovers_Acts = 12;                    //刷新激情
        public static int CUPID_REMOVE_ALL_MSGBOX = 13;                    //关闭丘比特派对所有提示



        //提供游戏中全局常用状态接口
        public static int Global_Ring_Show = 100;                            //任何地方出现loading秒表动画
        public static int Global_Ring_Hide = 101; //任何地方隐藏loading秒表动画
        public static int PRE_LOAD_ASSETS = 102; //预加载全局
	}
	
	public class EventDispatcher : Singleton<EventDispatcher>, IInit
	{
		#region IInit 成员
		
		public void Init()
		{
			
		}
		
		#endregion
		
		public delegate void EventCallback();
		public delegate void EventCallback<T1>(T1 arg1);
		public delegate void EventCallback<T1, T2>(T1 arg1, T2 arg2);
		public delegate void EventCallback<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
		
		/// <summary>
		/// Holds one multicast delegate per code. Every listener under a code must have the same
		/// delegate type, because Delegate.Combine throws ArgumentException when the types differ.
		/// </summary>
		private Dictionary<int, Delegate> mEventListeners = new Dictionary<int, Delegate>();
		
#region -- AddEventListener函数
		public void AddEventListener(int typeCode, EventCallback listener) {
			RegisterEventListener(typeCode, listener);
		}
		
		public void AddEventListener<T1>(int typeCode, EventCallback<T1> listener) {
			RegisterEventListener(typeCode, listener);
		}
		
		public void AddEventListener<T1, T2>(int typeCode, EventCallback<T1, T2> listener) {
			RegisterEventListener(typeCode, listener);
		}
		
		public void AddEventListener<T1, T2, T3>(int typeCode, EventCallback<T1, T2, T3> listener) {
			RegisterEventListener(typeCode, listener);
		}

		/// <summary>
		/// The listener is removed first and then appended. Registering the same listener twice
		/// therefore still calls it once per send, and a re-registered listener moves to the end of
		/// the call order. If it was the only listener, Remove returns null and Combine gives back
		/// just the listener.
		/// </summary>
		private void RegisterEventListener(int typeCode, Delegate listener) {
			Delegate d = null;
			if(mEventListeners.TryGetValue(typeCode, out d))
			{
				d = Delegate.Remove(d, listener);
				mEventListeners[typeCode] = Delegate.Combine(d, listener);
			}
			else
			{
				mEventListeners[typeCode] = listener;
			}
		}
#endregion
		
#region -- RemoveEventListener函数
		
		public void RemoveEventListener(int typeCode, EventCallback listener) {
			DeleteEventListener(typeCode, listener);
		}
		
		public void RemoveEventListener<T1>(int typeCode, EventCallback<T1> listener) {
			DeleteEventListener(typeCode, listener);
		}	
		
		public void RemoveEventListener<T1, T2>(int typeCode, EventCallback<T1, T2> listener) {
			DeleteEventListener(typeCode, listener);
		}
		
		public void RemoveEventListener<T1, T2, T3>(int typeCode, EventCallback<T1, T2, T3> listener) {
			DeleteEventListener(typeCode, listener);
		}
		
		private void DeleteEventListener (int typeCode, Delegate listener) {
			Delegate d = null;
			if(mEventListeners.TryGetValue(typeCode, out d))
			{
				d = Delegate.Remove(d, listener);
				// Remove returns null when the last listener goes. The code is then dropped, so
				// HasEventListener reports false for it.
				if(d == null || d.GetInvocationList().Length == 0)
				{
					mEventListeners.Remove(typeCode);
				}
				else
				{
					mEventListeners[typeCode] = d;
				}
			}
		}
		
		/// <summary>
		/// Drops every listener for the code at once.
		/// </summary>
		public void RemoveEventListeners(int typeCode) {
			mEventListeners.Remove(typeCode);
		}
#endregion
		
		public bool HasEventListener(int typeCode) {
			return mEventListeners.ContainsKey(typeCode);
		}
		
#region 发送事件
		public void SendEvent(int typeCode) {
			Delegate d = null;
			if(mEventListeners.TryGetValue(typeCode, out d)) {
				// GetInvocationList returns a copy, so listeners added or removed during this send
				// take effect from the next send. Each entry is cast to the no-argument type, and
				// a listener registered with another signature would make the cast throw.
				Delegate[] ds = d.GetInvocationList();
				for (int i = 0, imax = ds.Length; i < imax; ++i) {
					((EventCallback)ds[i])();
				}
			}
		}
		
		/// <summary>
		/// T1 must match the type used at registration exactly. A listener added as
		/// EventCallback&lt;int&gt; cannot be reached by SendEvent&lt;long&gt;.
		/// </summary>
		public void SendEvent<T1>(int typeCode, T1 t1) { 
			Delegate d = null;
			if(mEventListeners.TryGetValue(typeCode, out d)) {
				Delegate[] ds = d.GetInvocationList(); 
				for (int i = 0, imax = ds.Length; i < imax; ++i) {
					((EventCallback<T1>)ds[i])(t1);
				}
			}
		}
		
		public void SendEvent<T1, T2>(int typeCode, T1 t1, T2 t2) { 
			Delegate d = null;
			if(mEventListeners.TryGetValue(typeCode, out d)) {
				Delegate[] ds = d.GetInvocationList(); 
				for (int i = 0, imax = ds.Length; i < imax; ++i) {
					((EventCallback<T1, T2>)ds[i])(t1, t2);
				}
			}
		}
		
		public void SendEvent<T1, T2, T3>(int typeCode, T1 t1, T2 t2, T3 t3) { 
			Delegate d = null;
			if(mEventListeners.TryGetValue(typeCode, out d)) {
				Delegate[] ds = d.GetInvocationList(); 
				for (int i = 0, imax = ds.Length; i < imax; ++i) {
					((EventCallback<T1, T2, T3>)ds[i])(t1, t2, t3);
				}
			}
		}
#endregion
	}

	#region EventArgs类
	public class EventArgs
	{
		public int Id;
		public string Name;
		public object parameter;
	}

	public class NetEvent : EventArgs
	{
	}

	public class UIEvent : EventArgs
	{
	}
	#endregion EventArgs类

	/// <summary>
	/// Unlike EventDispatcher, AddListener does not remove duplicates. A listener added twice is
	/// called twice per send, and one RemoveListener call takes out only one copy.
	/// </summary>
	public class EventManager : Singleton<EventManager>, IInit
	{
		#region IInit 成员
		public void Init()
		{
		}
		#endregion

		/// <summary>
		/// This table is public, so code outside the class can read or change the listeners
		/// directly.
		/// </summary>
		public Dictionary<int, Delegate> eventListeners = new Dictionary<int, Delegate>();

		public delegate void EventDelegate<T>(T e) where T : EventArgs;

		/// <summary>
		/// AddListener the specified listener.
		/// </summary>
		/// <param name='listener'>
		/// Listener.
		/// </param>
		/// <typeparam name="T">
		/// The 1st type parameter.
		/// </typeparam>
		public void AddListener<T>(int typeCode, EventDelegate<T> listener) where T : EventArgs
		{
			Delegate d;
			if (eventListeners.TryGetValue(typeCode, out d))
			{
				eventListeners[typeCode] = Delegate.Combine(d, listener);
			}
			else
			{
				eventListeners[typeCode] = listener;
			}
		}

		/// <summary>
		/// Removes the listener.
		/// </summary>
		/// <param name='typeCode'>
		/// Type.
		/// </param>
		/// <param name='listener'>
		/// Listener.
		/// </param>
		/// <typeparam name="T">
		/// The 1st type parameter.
		/// </typeparam>
		public void RemoveListener<T>(int typeCode, EventDelegate<T> listener) where T : EventArgs
		{
			Delegate d;
			if (eventListeners.TryGetValue(typeCode, out d))
			{
				// Delegate.Remove takes out the last matching entry. It returns null once no
				// listener is left, and the code's entry is then removed.
				Delegate currentDel = Delegate.Remove(d, listener);

				if (currentDel == null)
				{
					eventListeners.Remove(typeCode);
				}
				else
				{
					eventListeners[typeCode] = currentDel;
				}
			}
		}

		/// <summary>
		/// Send the specified e and type.
		/// </summary>
		/// <param name='e'>
		/// E.
		/// </param>
		/// <param name='typeCode'>
		/// Type.
		/// </param>
		/// <typeparam name="T">
		/// The 1st type parameter.
		/// </typeparam>
		public void SendEvent<T>(T e, int typeCode) where T : EventArgs
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			
			Delegate d;
			if (eventListeners.TryGetValue(typeCode, out d))
			{
				Delegate[] arr = d.GetInvocationList();
				
				for (int i = 0; i < arr.Length; i++)
				{
					// The as cast silently skips listeners of any other delegate type. The
					// delegate is not covariant, so a listener added as EventDelegate<EventArgs>
					// is not called by SendEvent<UIEvent>. T must match the registered type
					// exactly.
					EventDelegate<T> callback = arr[i] as EventDelegate<T>;
					if (callback != null)
					{
						callback(e);
					}
				}
			}
		}
	}
}
