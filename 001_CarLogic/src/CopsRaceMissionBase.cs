using System;
using CarLogic;
using UnityEngine;

/// <summary>
/// A task given during a cops race: it starts at a mission point and ends at an end point
/// Distance further along the track, where Result says whether it was done.
/// </summary>
public abstract class CopsRaceMissionBase
{
	public const string EndTag = "CopsMissionEnd";

	public int Id;
	public string Name;
	public string Desc;
	public float Distance;
	public float Condition;
	public int Exp;
	public bool Result;
	public Collider EndPointCollider;

	protected CarView car;
	protected float startTime;

	protected CopsRaceMissionBase(int id, string name, string desc, float distance, float condition, int exp)
	{
		Id = id;
		Name = name;
		Desc = desc;
		Distance = distance;
		Condition = condition;
		Exp = exp;
	}

	/// <summary>
	/// Puts the end point on the track ahead of the car, then calls back.
	/// </summary>
	public void Start(CarView car, Action onStarted)
	{
		this.car = car;
		startTime = Time.time;
		var go = new GameObject(EndTag);
		go.tag = EndTag;
		go.layer = LayerMask.NameToLayer("AnimationTrigger");
		var path = RacePathManager.ActiveInstance;
		go.transform.position = path != null ? path.PositionAt(car.LapPastDistance + Distance) : car.transform.position + car.transform.forward * Distance;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(40f, 10f, 2f);
		EndPointCollider = box;
		OnStart();
		if (onStarted != null)
			onStarted();
	}

	protected virtual void OnStart()
	{
	}

	/// <summary>
	/// The end point is reached: the result is decided and the end point goes.
	/// </summary>
	public void Finish()
	{
		Result = Check();
		OnFinish();
		if (EndPointCollider != null)
			UnityEngine.Object.Destroy(EndPointCollider.gameObject);
	}

	protected abstract bool Check();

	protected virtual void OnFinish()
	{
	}
}

/// <summary>
/// Reach the end point within Condition seconds.
/// </summary>
public class CopsRaceTimeLimitMission : CopsRaceMissionBase
{
	public CopsRaceTimeLimitMission(int id, string name, string desc, float distance, float condition, int exp)
		: base(id, name, desc, distance, condition, exp)
	{
	}

	protected override bool Check()
	{
		return Time.time - startTime <= Condition;
	}
}

/// <summary>
/// Reach the end point with at most Condition hits on walls or cars.
/// </summary>
public class CopsRaceHitLimitMission : CopsRaceMissionBase
{
	int hits;

	public CopsRaceHitLimitMission(int id, string name, string desc, float distance, float condition, int exp)
		: base(id, name, desc, distance, condition, exp)
	{
	}

	void onHitWall(CarState state) { hits++; }
	void onHitCar(CarState self, CarState other) { hits++; }

	protected override void OnStart()
	{
		car.carState.CallBacks.OnHitWall += onHitWall;
		car.carState.CallBacks.OnHitCar += onHitCar;
	}

	protected override void OnFinish()
	{
		car.carState.CallBacks.OnHitWall -= onHitWall;
		car.carState.CallBacks.OnHitCar -= onHitCar;
	}

	protected override bool Check()
	{
		return hits <= Condition;
	}
}

/// <summary>
/// Reach the end point after boosting at least Condition times.
/// </summary>
public class CopsRaceUseGasMission : CopsRaceMissionBase
{
	int gases;

	public CopsRaceUseGasMission(int id, string name, string desc, float distance, float condition, int exp)
		: base(id, name, desc, distance, condition, exp)
	{
	}

	void onItem(RaceItemId id, CarState state, ItemCallbackType type, object o)
	{
		if ((id == RaceItemId.GAS || id == RaceItemId.GROUPGAS) && type == ItemCallbackType.Start)
			gases++;
	}

	protected override void OnStart()
	{
		car.carState.CallBacks.OnAffectedByItem += onItem;
	}

	protected override void OnFinish()
	{
		car.carState.CallBacks.OnAffectedByItem -= onItem;
	}

	protected override bool Check()
	{
		return gases >= Condition;
	}
}
