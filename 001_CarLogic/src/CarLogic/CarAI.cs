using System;
using System.Collections;
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Drives a car on its own: along the race path, or along a recorded run. It also records
	/// the run of the car it belongs to.
	/// </summary>
	public class CarAI
	{
		public bool JointMove = true;
		public bool recording;
		public float RecordInterval = 0.1f;
		public float SpeedTimeScale = 1f;
		public CarShadowRecor Recorder;
		public MonoBehaviour RecorderLoaderMono;

		CarView view;
		float lastRecordTime = -1f;
		float replayTime;

		public CarAI(CarView view)
		{
			this.view = view;
		}

		public void SetCarCecor(CarShadowRecor recor)
		{
			Recorder = recor;
			lastRecordTime = -1f;
			replayTime = 0;
		}

		public void AddGasPoint(float time, float value)
		{
			if (Recorder != null)
				Recorder.AddMark(time, CarShadowRecor.MarkGas, value);
		}

		/// <summary>
		/// Loads a recorded run from its file's URL on RecorderLoaderMono, then calls back.
		/// </summary>
		public void LoadRecord(string path, float speedScale, Action callback)
		{
			SpeedTimeScale = speedScale;
			if (RecorderLoaderMono != null)
				RecorderLoaderMono.StartCoroutine(loadRecord(path, callback));
		}

		IEnumerator loadRecord(string url, Action callback)
		{
			var www = new WWW(url);
			yield return www;
			var recor = new CarShadowRecor();
			if (string.IsNullOrEmpty(www.error))
				recor.Load(www.bytes);
			SetCarCecor(recor);
			if (callback != null)
				callback();
		}

		/// <summary>
		/// Adds the car's place to the record every RecordInterval while recording.
		/// </summary>
		public void Record(float time)
		{
			if (!recording || Recorder == null)
				return;
			if (lastRecordTime < 0 || time - lastRecordTime >= RecordInterval)
			{
				lastRecordTime = time;
				Recorder.AddPoint(time, view.transform.position, view.transform.rotation, view.carState.LinearVelocity);
			}
		}

		/// <summary>
		/// Goes on from the recorded point closest to pos.
		/// </summary>
		public void SeekTo(Vector3 pos)
		{
			if (Recorder == null)
				return;
			float best = float.MaxValue;
			foreach (var p in Recorder.Points)
			{
				float d = (p.Position - pos).sqrMagnitude;
				if (d < best)
				{
					best = d;
					replayTime = p.Time;
				}
			}
		}

		/// <summary>
		/// One frame of driving: along the loaded record, or else along the race path.
		/// </summary>
		public void Drive(float dt)
		{
			if (!recording && Recorder != null && Recorder.Points.Count > 0)
			{
				Vector3 pos;
				Quaternion rot;
				float speed = Recorder.Sample(replayTime, out pos, out rot);
				float rate = SpeedTimeScale;
				if (Recorder.ForcedSpeed > 0 && speed > 0)
					rate *= Recorder.ForcedSpeed / speed;
				replayTime += dt * rate;
				if (dt > 0)
					view.carState.LinearVelocity = Vector3.Distance(view.transform.position, pos) / dt;
				view.transform.position = pos;
				view.transform.rotation = rot;
				return;
			}
			view.Controller.FollowPath(dt, SpeedTimeScale);
		}
	}
}
