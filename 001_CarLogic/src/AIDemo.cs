using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

/// <summary>
/// Dev panel for AI cars: places the own car on the start node, loads AI cars behind it and
/// lets them drive the race path.
/// </summary>
public class AIDemo : DemoBase
{
	public List<CarView> Ais = new List<CarView>();
	public Action<CarView> OnAiLoadedEvent;

	public AIDemo(AbstractView v) : base(v)
	{
		speedRaceLoader.LoadCarFinish += onCarLoaded;
	}

	protected CarView selfCar
	{
		get { return GetCar(); }
	}

	protected override void drawMenu()
	{
		if (selfCar == null)
		{
			drawCarChecker();
			return;
		}
		drawLocate();
		if (GUILayout.Button("Load AI"))
			loadAi();
		if (GUILayout.Button("AI Move"))
		{
			foreach (var ai in Ais)
			{
				if (ai != null)
					ai.StartBossAiMove();
			}
		}
		GUILayout.Label("AI: " + Ais.Count);
	}

	/// <summary>
	/// Puts the own car on the race path's start node.
	/// </summary>
	protected void drawLocate()
	{
		var path = RacePathManager.ActiveInstance;
		if (path == null || path.StartNode == null)
		{
			GUILayout.Label("No race path.");
			return;
		}
		if (GUILayout.Button("Locate"))
		{
			selfCar.transform.position = path.StartNode.transform.position;
			selfCar.transform.rotation = path.StartNode.transform.rotation;
		}
	}

	void loadAi()
	{
		var rm = new RoomMember();
		rm.Player.PlayerId = -(Ais.Count + 1);
		rm.Player.IsRobot = true;
		rm.Player.currentCar = new CarVO(int.Parse(carId));
		speedRaceLoader.DemoLoadCar(new List<RoomMember> { rm }, 0, Ais.Count + 1);
	}

	void onCarLoaded(CarView v)
	{
		if (v.CarPlayerType != PlayerType.AI)
			return;
		Ais.Add(v);
		v.enabled = true;
		if (OnAiLoadedEvent != null)
			OnAiLoadedEvent(v);
	}
}
