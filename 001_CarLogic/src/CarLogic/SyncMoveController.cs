using System;
using System.Collections.Generic;
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Keeps a car in step with the race server: the local car sends where it is every
	/// AsyncInterval, another player's car plays back the movements it is sent.
	/// </summary>
	public class SyncMoveController
	{
		public static bool OpenNewForeCast;
		public static bool OpenNewForecastOnlybyMoveMsg;

		public bool Active = true;
		public float AsyncInterval = 0.1f;
		public Action<byte[]> OnSelfCarSendAction;
		public long DebugNetDelay;

		CarView view;
		Queue<MovementData> queue = new Queue<MovementData>();
		MovementData last;
		float lastSend = -1f;

		public SyncMoveController(CarView view)
		{
			this.view = view;
		}

		public int QueueCount
		{
			get { return queue.Count; }
		}

		public void ClearSyncMoveQueue()
		{
			queue.Clear();
		}

		public void Enqueue(MovementData move, bool immediately)
		{
			if (immediately)
				queue.Clear();
			queue.Enqueue(move);
		}

		/// <summary>
		/// Sends the local car's movement when its interval has passed.
		/// </summary>
		public void UpdateSend(float time)
		{
			if (!Active || (lastSend >= 0 && time - lastSend < AsyncInterval) || view.PlayerInfo == null)
				return;
			lastSend = time;
			var move = new MovementData(view.PlayerInfo.PlayerId);
			move.Position = view.transform.position;
			move.Rotation = view.transform.rotation;
			move.Velocity = view.carState.velocity;
			if (view.carState.ApplyingSpecialType == SpecialType.Translate)
				move.EfState |= 64;
			var data = move.ToArray();
			if (OnSelfCarSendAction != null)
				OnSelfCarSendAction(data);
			else if (CarRaceLogic.RaceManager.CurRaceMgr != null)
				CarRaceLogic.RaceManager.CurRaceMgr.SendRaceData(data);
		}

		/// <summary>
		/// Moves another player's car toward the movements it was sent, SyncMoveControllerNew's
		/// delay behind them.
		/// </summary>
		public void UpdateReceive(float dt)
		{
			if (!Active)
				return;
			if (queue.Count > 0)
				last = queue.Dequeue();
			if (last == null)
				return;
			float k = Mathf.Clamp01(dt / Mathf.Max(SyncMoveControllerNew.AsyncDelayTime + DebugNetDelay * 0.001f, dt));
			view.transform.position = Vector3.Lerp(view.transform.position, last.Position, k);
			view.transform.rotation = Quaternion.Slerp(view.transform.rotation, last.Rotation, k);
			view.carState.velocity = last.Velocity;
			view.carState.LinearVelocity = last.Velocity.magnitude;
		}
	}

	/// <summary>
	/// How far behind the received movements other cars are shown, in seconds.
	/// </summary>
	public static class SyncMoveControllerNew
	{
		public static float AsyncDelayTime = 0.2f;
	}

	/// <summary>
	/// When a turn or speed change is large enough to be sent at once.
	/// </summary>
	public static class SyncMoveSender
	{
		public static float SyncKeyAngle = 15f;
		public static float SyncKeySpeed = 5f;
		public static bool UseSyncKeySpeed;
	}
}
