using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

namespace CarRaceLogic
{
	/// <summary>
	/// Loads what a race needs, in order: the track path, one car per racer placed on the start
	/// grid, then the HUD. It tells the race manager after each step.
	/// </summary>
	public class SpeedRaceLoader
	{
		public const string PathRoot = "Race/path/";
		public const string RaceUIPath = "UIPrefabs/RaceScene/RaceUI";
		public const string MapCameraPath = "UIPrefabs/RaceScene/MiniMapCamera";
		public const string WinnerFlamePath = "RaceEffects/Scene/WinnerFlame";
		const float GridSide = 2.5f;
		const float GridBack = 6f;
		static readonly string[] copsSounds = { CopsCarAIController.CarAudioName, CopsSpeedRaceManager.WantedLevelUpTipAudioName,
			CopsSpeedRaceManager.FirstHurtTipAudioName, CopsSpeedRaceManager.CopterTipAudioName };

		public GameObject UIObject;
		public Action<GameObject> LoadPathFinish;
		public Action<CarView> LoadCarFinish;

		RaceData data;
		RaceManager manager;
		AbstractView view;
		int carsLoading;
		List<BaseGenerate> generated = new List<BaseGenerate>();

		public SpeedRaceLoader(RaceData data, RaceManager manager, AbstractView view)
		{
			this.data = data;
			this.manager = manager;
			this.view = view;
		}

		/// <summary>
		/// Loads a track's bundle and puts its path in the scene; the bundle is null on failure.
		/// </summary>
		public static void LoadPath(string pathName, Action<AssetBundle> finish)
		{
			AssetBundleLoader.AsyncLoad(PathRoot + pathName, (bundle, userData) =>
			{
				if (bundle != null)
				{
					var main = bundle.LoadAsset(pathName) as GameObject;
					if (main != null)
						UnityEngine.Object.Instantiate(main);
				}
				if (finish != null)
					finish(bundle);
			}, null);
		}

		/// <summary>
		/// Runs the whole load for the race manager, starting from the path already in the scene.
		/// </summary>
		public void Load()
		{
			var path = RacePathManager.ActiveInstance;
			if (path != null)
			{
				manager.OnPathLoaded(path.gameObject);
				if (LoadPathFinish != null)
					LoadPathFinish(path.gameObject);
			}
			var members = data.PlayerInfos ?? new List<RoomMember>();
			carsLoading = members.Count;
			if (carsLoading == 0)
			{
				LoadUI(generated);
				return;
			}
			for (int i = 0; i < members.Count; i++)
				loadCar(members[i], i);
		}

		public void DemoLoadCar(List<RoomMember> members, int selfIndex, int firstSeat)
		{
			for (int i = 0; i < members.Count; i++)
				loadCar(members[i], firstSeat + i);
		}

		void loadCar(RoomMember member, int seat)
		{
			int carId = member.Player.currentCar != null ? member.Player.currentCar.car_id : 0;
			if (carId <= 0)
				carId = 1;
			CarGenerate.getInstance().LoadModifyCar(carId, member.Player.currentCar == null ? null : member.Player.currentCar.equipSuitPartIds, true, (bg, o) =>
			{
				generated.Add(bg);
				var go = bg.BaseObjectInstance;
				var car = go == null ? null : go.GetComponent<CarView>() ?? go.AddComponent<CarView>();
				if (car != null)
					setupCar(car, member, seat);
				if (LoadCarFinish != null && car != null)
					LoadCarFinish(car);
				if (manager != null && car != null)
					manager.OnCarLoadFinish(car);
				// The cops race makes its cop cars from the self car's loaded holder, and loads their sounds.
				if (manager is CopsSpeedRaceManager && car != null && car == data.SelfCar)
				{
					foreach (var sound in copsSounds)
						RaceManager.AsyncLoadRaceSound(sound, (clip, name) => { });
					((CopsSpeedRaceManager)manager).InstantiateCopCars(bg.BaseLoadObject);
				}
				if (--carsLoading == 0 && manager != null)
					LoadUI(generated);
			}, true);
		}

		/// <summary>
		/// Names the car's player and kind, and puts it on its grid place behind the start node.
		/// </summary>
		void setupCar(CarView car, RoomMember member, int seat)
		{
			uint id = (uint)member.Player.PlayerId;
			car.PlayerInfo = new RacePlayerInfo(id, member);
			if (member.Player.IsRobot)
				car.CarPlayerType = PlayerType.AI;
			else if (member.Player.PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
				car.CarPlayerType = PlayerType.Local;
			else
				car.CarPlayerType = PlayerType.Other;
			car.name = "Car_" + id;
			var start = RacePathManager.ActiveInstance == null ? null : RacePathManager.ActiveInstance.StartNode;
			if (start != null)
			{
				var t = start.transform;
				car.transform.position = t.position - t.forward * (GridBack * (seat / 2 + 1)) + t.right * (seat % 2 == 0 ? -GridSide : GridSide);
				car.transform.rotation = t.rotation;
			}
			data.AllPlayers[id] = car.carState;
			data.Rank.Add(car);
			if (car.CarPlayerType == PlayerType.Local)
				data.SelfCar = car;
		}

		/// <summary>
		/// Loads the HUD under the race UI camera, then tells the manager.
		/// </summary>
		public void LoadUI(List<BaseGenerate> list)
		{
			UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(RaceUIPath, (obj, userData) =>
			{
				// The HUD's senders join the handler current when they wake: the race UI's own.
				new UIHandler(true);
				UIObject = obj == null ? new GameObject("RaceUI") : UnityEngine.Object.Instantiate(obj) as GameObject;
				if (manager != null)
					manager.UILoaded();
			}, null);
		}

		public void DestroyGameUI()
		{
			if (UIObject != null)
				UnityEngine.Object.Destroy(UIObject);
			UIObject = null;
			foreach (var bg in generated)
				bg.OnDestory();
			generated.Clear();
		}

		public void LoadMapCamera(Transform target)
		{
			UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(MapCameraPath, (obj, userData) =>
			{
				var go = obj == null ? null : UnityEngine.Object.Instantiate(obj) as GameObject;
				var cam = go == null ? null : go.GetComponentInChildren<UIGame_MiniMapCamera>();
				if (cam != null)
				{
					cam._target = target;
					data.MapCamera = cam;
				}
			}, null);
		}

		/// <summary>
		/// Sets the track's sky and fog on the race camera.
		/// </summary>
		public void LoadWeatherForMap(RacePathManager path, Action finish)
		{
			if (path != null && CameraController.Current != null)
			{
				CameraController.Current.SetSkybox(path.SkyboxMaterial);
				if (CameraController.Current.ViewCamera != null)
					CameraController.Current.ViewCamera.farClipPlane = path.CameraFarClip;
			}
			if (finish != null)
				finish();
		}

		public void LoadWinnerFlame()
		{
			AssetBundleLoader.AsyncLoadMainAsset<GameObject>(WinnerFlamePath, (obj, userData) =>
			{
				if (obj != null && data.SelfCar != null)
				{
					var go = UnityEngine.Object.Instantiate(obj) as GameObject;
					go.transform.parent = data.SelfCar.transform;
					go.transform.localPosition = Vector3.zero;
				}
			}, null);
		}
	}
}
