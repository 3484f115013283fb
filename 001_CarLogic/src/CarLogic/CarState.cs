using System.Collections.Generic;
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Boost state of a car: 0 none, 1 big gas, 2 and 3 the small gases.
	/// </summary>
	public class N2State
	{
		public int Level;
	}

	public enum AnimStage
	{
		IDLEanim,
		FYLManim,
	}

	public enum DriftStage
	{
		None,
		Rotating,
		Sliding,
		Circle,
		Remain,
	}

	/// <summary>
	/// Where a car's drift is at.
	/// </summary>
	public class DriftState
	{
		public DriftStage Stage;
	}

	/// <summary>
	/// Tuning of the gas given in the air and on landing.
	/// </summary>
	public class AirGroundParams
	{
		public float AIR_GAS_EXTRAC_GRAVITY = 20f;
		public float AIR_HOLD_TIME = 0.5f;
		public float GROUND_HOLD_TIME = 0.5f;
		public float DROP_DOWN_HEIGHT = 3f;
	}

	/// <summary>
	/// The racing state of one car: items, boost, lap progress and rank.
	/// </summary>
	public class CarState
	{
		public CarView view;
		public CarCallBack CallBacks = new CarCallBack();
		public N2State N2State = new N2State();
		public List<RaceItemBase> Items = new List<RaceItemBase>(2);
		public List<RaceItemBase> ApplyItems = new List<RaceItemBase>();

		public int Rank;
		public int PastLapCount;
		public float PastDistance;
		public bool ReachedEnd;
		public bool Offline;
		public int GroundHit = 1;
		public ushort TransQTEok;
		public AnimStage AnimationFlag;
		public SpecialType ApplyingSpecialType;
		public Vector3 velocity;
		public Vector3 relativeVelocity;
		public float LinearVelocity;
		public bool Drifting;
		public bool Clamping;
		public float Throttle;
		public DriftState CurDriftState = new DriftState();
		public AirGroundParams AirGround = new AirGroundParams();
		public Vector3 GroundFriction;
		public Vector3 AirDrag;
		public Vector3 TotalForces;
		public bool DirectionWrong;
		public RacePathNode CurNode;
		public RacePathNode ClosestNode;
		public RacePathNode LastCorrectNode;

		public CarState(CarView view)
		{
			this.view = view;
		}

		public Transform transform
		{
			get { return view.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return view.GetComponent<Rigidbody>(); }
		}

		public bool Drift
		{
			get { return Drifting; }
		}

		public PlayerType CarPlayerType
		{
			get { return view.CarPlayerType; }
			set { view.CarPlayerType = value; }
		}

		public bool N2Force
		{
			get { return N2State.Level > 0; }
		}

		/// <summary>
		/// Back to a car at rest: no drift, boost, effects or speed.
		/// </summary>
		public void ClearState()
		{
			Drifting = false;
			CurDriftState.Stage = DriftStage.None;
			N2State.Level = 0;
			ApplyingSpecialType = SpecialType.None;
			LinearVelocity = 0;
			velocity = Vector3.zero;
			relativeVelocity = Vector3.zero;
			Throttle = 0;
		}

		/// <summary>
		/// Runs the items working on this car; finished ones drop out.
		/// </summary>
		public void UpdateItems(float dt)
		{
			foreach (var item in ApplyItems.ToArray())
				item.Update(this, dt);
		}
	}
}
