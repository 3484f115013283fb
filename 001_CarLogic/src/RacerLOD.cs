/*
 * Switches parts of a racer's model on and off by distance from the active camera, as a
 * level-of-detail scheme. Start locates and caches the child nodes once. Update then re-evaluates
 * every 0.1 s: it measures the squared distance to the camera view, picks High, Mid or Low, and
 * applies the matching static config only when the level changes. A config sets each cached node's
 * active state, skipping nodes that were not found and nodes already in the wanted state.
 */
using UnityEngine;
using CarLogic;
using CarRaceLogic;

public class RacerLOD : MonoBehaviour {
	private enum RacerLODLevel {
		High,       // 高级
		Mid,        // 中级
		Low,        // 低级
	}

	/// <summary>
	/// Thresholds in world units, compared against squared distance in GetLodLevel. Anything beyond
	/// MidDistance is Low.
	/// </summary>
	public static float HighDistance	= 20.0f;
	public static float MidDistance 	= 50.0f;
	public static float LowDistance 	= 85.0f;

	private static string ModelNodeName		= "Models";
	private static string N2GasNodeName		= "N2Gas";
	private static string SimpleNodeName	= "Simple";

	/// <summary>
	/// Cached in InitNodes and left null when absent; ApplyLodConfig skips null nodes.
	/// </summary>
	private GameObject _humanNode		= null;
	private GameObject _carModelNode	= null;
	private GameObject _rearLampNode	= null;
	private GameObject _n2GasNode		= null;
	private GameObject _simpleNode		= null;
	private GameObject _petNode			= null;
	private GameObject _htRoot			= null;

	private float _lastCheckTime		= 0.0f;
	private static float CheckInterval	= 0.1f;
	/// <summary>
	/// Because the level starts at High, no config is applied until the computed level first
	/// differs from High.
	/// </summary>
	private RacerLODLevel _currentLevel = RacerLODLevel.High;

	/// <summary>
	/// Desired active state for each optional node at one detail level.
	/// </summary>
	private class LodLevelConfig {
		public bool Human 		= true;
		public bool CarModel 	= true;
		public bool RearLamp	= true;
		public bool N2Gas 		= true;
		public bool Simple 		= true;
		public bool WheelEffect = true;
		public bool PetNode 	= true;
		public bool HTRootNode	= true;

		public LodLevelConfig(bool human, bool carModel, bool rearLamp, bool n2Gas, bool simple
			, bool wheelEffect, bool petNode, bool htRootNode)
		{
			Human = human;
			CarModel = carModel;
			RearLamp = rearLamp;
			N2Gas = n2Gas;
			Simple = simple;
			WheelEffect = wheelEffect;
			PetNode = petNode;
			HTRootNode = htRootNode;
		}
	}

	private static LodLevelConfig _highLevel = new LodLevelConfig (
		true, true, true, true, true, true, true, true);
	/// <summary>
	/// Mid keeps only the human and car model visible; Low hides every node.
	/// </summary>
	private static LodLevelConfig _midLevel = new LodLevelConfig (
		true, true, false, false, false, false, false, false);
	private static LodLevelConfig _lowLevel = new LodLevelConfig (
		false, false, false, false, false, false, false, false);

	void InitNodes() {
		Transform modelTransform = transform.Find (ModelNodeName);
		GameObject modelNode = (null != modelTransform) ? modelTransform.gameObject : null;
		if (null != modelNode) {
			// Under Models, children named Human and RearLamp are cached by name. Any other child
			// becomes the car model node, and with several such children the last one wins.
			for(int i=0; i<modelNode.transform.GetChildCount(); ++i) {
				Transform node = modelNode.transform.GetChild(i);
				if (node.name.Equals("Human")) {
					_humanNode = node.gameObject;
				} else if (node.name.Equals("RearLamp")) {
					_rearLampNode = node.gameObject;
				} else {
					_carModelNode = node.gameObject;
				}
			}
		}

		Transform n2GasTransform = transform.Find (N2GasNodeName);
		_n2GasNode = (null != n2GasTransform) ? n2GasTransform.gameObject : null;
		Transform simpleTransform = transform.Find (SimpleNodeName);
		_simpleNode = (null != simpleTransform) ? simpleTransform.gameObject : null;

		PetView petView = GetComponentInChildren<PetView> ();
		if (null != petView) {
			_petNode = petView.gameObject;
		}

		// The HT root is reached through the CarUIComponent stored in the CarView's UserData, when
		// both exist.
		CarView carView = GetComponent<CarView> ();
		if (null != carView && null != carView.UserData) {
			CarUIComponent carUI = carView.UserData as CarUIComponent;
			if (null != carUI && null != carUI.HTRoot) {
				_htRoot = carUI.HTRoot.gameObject;
			}
		}
	}

	// Use this for initialization
	void Start () {
		InitNodes ();
		_lastCheckTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Throttles the check to once per CheckInterval instead of every frame.
		if ( (Time.time - _lastCheckTime) >= CheckInterval) {
			
			// With no current camera controller, the racer is treated as High.
			RacerLODLevel newLevel = (null != CameraController.Current) ? GetLodLevel() : RacerLODLevel.High;
            if (_currentLevel != newLevel)
            {
			    ApplyLodLevel(newLevel);
			    _currentLevel = newLevel;
            }
			_lastCheckTime = Time.time;
		}
	}

	private void ApplyLodLevel(RacerLODLevel level) {
		switch (level) {
		case RacerLODLevel.High:
			ApplyLodConfig(_highLevel);
			break;
		
		case RacerLODLevel.Mid:
			ApplyLodConfig (_midLevel);
			break;

		case RacerLODLevel.Low:
			ApplyLodConfig (_lowLevel);
			break;

		default:break;
		}
	}

	private void ApplyLodConfig(LodLevelConfig config) {
		// SetActive is called only when the state differs, so repeated applies make no redundant
		// changes.
		if (null != _humanNode && (_humanNode.activeSelf != config.Human)) {
			_humanNode.SetActive(config.Human);
		}

		if (null != _carModelNode && (_carModelNode.activeSelf != config.CarModel)) {
			_carModelNode.SetActive(config.CarModel);
		}

		if (null != _rearLampNode && (_rearLampNode.activeSelf != config.RearLamp)) {
			_rearLampNode.SetActive(config.RearLamp);
		}

		if (null != _n2GasNode && (_n2GasNode.activeSelf != config.N2Gas)) {
			_n2GasNode.SetActive(config.N2Gas);
		}

		if (null != _simpleNode && (_simpleNode.activeSelf != config.Simple)) {
			_simpleNode.SetActive(config.Simple);
		}

		if (null != _petNode && (_petNode.activeSelf != config.PetNode)) {
			_petNode.SetActive (config.PetNode);
		}

		if (null != _htRoot && (_htRoot.activeSelf != config.HTRootNode)) {
			_htRoot.SetActive (config.HTRootNode);
		}
	}


	// 根据车辆距摄像头的距离调整LOD级别
	private RacerLODLevel GetLodLevel() {
		// Squared distances avoid a square root. For example, a racer 30 units away gives 900,
		// which is above 400 and at most 2500, so it is Mid.
		float distanceSqr = Vector3.SqrMagnitude(transform.position - CameraController.Current.ViewCamera.transform.position);
		if (distanceSqr <= HighDistance * HighDistance) {
			return RacerLODLevel.High;
		} else if (distanceSqr <= (MidDistance * MidDistance)) {
			return RacerLODLevel.Mid;
		} else {
			return RacerLODLevel.Low;
		}
	}
}
