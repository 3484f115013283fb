using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Moves a car: engine, boost, steering and drift from the driver's input, or along the race
	/// path when the car drives itself.
	/// </summary>
	public class CarController
	{
		public bool Active = true;
		public DriftController Drifter;
		public AnimationCurve NormalEngineForce;
		public AnimationCurve N2EngineForce;
		public AnimationCurve N2EngineForce2;
		public AnimationCurve N2EngineForce3;

		public float Steer;
		public bool Throttle = true;
		public bool Brake;
		public bool DriftKey;

		CarView view;

		public CarController(CarView view)
		{
			this.view = view;
			Drifter = new DriftController(view);
			var curves = view.carModel.EngineCurves;
			NormalEngineForce = curves.Length > 0 ? curves[0] : new AnimationCurve();
			N2EngineForce = curves.Length > 1 ? curves[1] : NormalEngineForce;
			N2EngineForce2 = curves.Length > 2 ? curves[2] : N2EngineForce;
			N2EngineForce3 = curves.Length > 3 ? curves[3] : N2EngineForce2;
			UpdateMaxSpeeds();
		}

		/// <summary>
		/// Works out the car's top speed (m/s and km/h) of each engine force.
		/// </summary>
		public void UpdateMaxSpeeds()
		{
			var model = view.carModel;
			int n = model.EngineForces.Length;
			model.MaxSpeeds = new float[n];
			model.MaxSpeedsKmph = new float[n];
			for (int i = 0; i < n; i++)
			{
				model.MaxSpeeds[i] = CarView.CalculateTopSpeed(model, i);
				model.MaxSpeedsKmph[i] = model.MaxSpeeds[i] * 3.6f;
			}
		}

		float[] MaxSpeeds
		{
			get { return view.carModel.MaxSpeeds; }
		}

		/// <summary>
		/// Fits the body box collider to the size of the car's first renderer.
		/// </summary>
		public void ResizeBoxCollider()
		{
			var box = view.GetComponentInChildren<BoxCollider>();
			if (box == null || view.CarRenders == null || view.CarRenders.Length == 0 || view.CarRenders[0] == null)
				return;
			box.size = view.CarRenders[0].bounds.size;
		}

		int gear()
		{
			switch (view.carState.N2State.Level)
			{
				case 1: return 1;
				case 2: return 2;
				case 3: return 3;
				default: return 0;
			}
		}

		AnimationCurve curve()
		{
			switch (view.carState.N2State.Level)
			{
				case 1: return N2EngineForce;
				case 2: return N2EngineForce2;
				case 3: return N2EngineForce3;
				default: return NormalEngineForce;
			}
		}

		/// <summary>
		/// Speeds the car up toward the top speed of its boost level, or slows it down.
		/// </summary>
		float accelerate(float speed, bool gas, float dt)
		{
			var model = view.carModel;
			int g = Mathf.Min(gear(), MaxSpeeds.Length - 1);
			float max = g >= 0 ? MaxSpeeds[g] : 0;
			if (gas && max > 0 && speed < max)
			{
				float force = model.EngineForces[g] * curve().Evaluate(speed / max);
				speed = Mathf.Min(max, speed + force / Mathf.Max(model.CarWeight, 1f) * dt);
			}
			else
			{
				float drag = (Brake ? 3f : 1f) * (speed > max ? model.N2DownFactor * 5f : 5f);
				speed = Mathf.Max(gas ? Mathf.Min(speed, max) : 0, speed - drag * dt);
			}
			return speed;
		}

		/// <summary>
		/// One frame of driving by the player's input.
		/// </summary>
		public void Drive(float dt)
		{
			if (!Active)
				return;
			var state = view.carState;
			state.Throttle = Brake ? -1f : Throttle ? 1f : 0f;
			float speed = accelerate(state.LinearVelocity, Throttle && !Brake, dt);
			Drifter.Update(DriftKey, Steer, speed, dt);
			var model = view.carModel;
			float ratio = MaxSpeeds.Length > 0 && MaxSpeeds[0] > 0 ? Mathf.Clamp01(speed / MaxSpeeds[0]) : 0;
			float turn = Mathf.Lerp(model.MaximumTurn, model.MinimumTurn, model.SteerCurve.Evaluate(ratio)) * 6f;
			if (Drifter.Drifting)
				turn *= 1.5f;
			view.transform.Rotate(0, Steer * turn * dt, 0);
			move(speed, dt);
		}

		/// <summary>
		/// One frame of driving along the race path, at the given share of the top speed.
		/// </summary>
		public void FollowPath(float dt, float speedScale)
		{
			var path = RacePathManager.ActiveInstance;
			var state = view.carState;
			if (!Active || path == null || state.CurNode == null)
				return;
			float speed = accelerate(state.LinearVelocity, true, dt);
			if (!state.N2Force && MaxSpeeds.Length > 0)
				speed = Mathf.Min(speed, MaxSpeeds[0] * speedScale);
			Vector3 to = state.CurNode.transform.position - view.transform.position;
			to.y = 0;
			if (to.sqrMagnitude > 0.01f)
				view.transform.rotation = Quaternion.RotateTowards(view.transform.rotation, Quaternion.LookRotation(to), view.carModel.MaximumTurn * 12f * dt);
			move(speed, dt);
		}

		void move(float speed, float dt)
		{
			var state = view.carState;
			var model = view.carModel;
			var forward = view.transform.forward;
			state.AirDrag = -forward * model.AirFrictionFactor * speed * speed;
			state.GroundFriction = speed > 0 ? -forward * model.GroundFrictionFactor : Vector3.zero;
			state.TotalForces = forward * (speed - state.LinearVelocity) / Mathf.Max(dt, 0.0001f) * model.CarWeight;
			state.LinearVelocity = speed;
			state.velocity = view.transform.forward * speed;
			state.relativeVelocity = new Vector3(0, 0, speed);
			view.transform.position += state.velocity * dt;
		}
	}
}
