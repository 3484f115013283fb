/*
 * Turns a car's handling setup into one ';'-separated string and back. CarModelInfo's constructor
 * takes a snapshot from the car's CarModel, its carState.AirGround values and the static
 * DriftController and RaceConfig settings. ConvertToString writes that snapshot in a fixed field
 * order, with indices 0 to 42 when there are four engines. LoadModelFromString reads the same
 * order back by index and writes straight into the car's CarModel, its AirGround and those
 * statics, so loading for one car also changes the drift and race settings that other code reads
 * from the statics. EngineInfo parses one engine field, and each curve is stored as runs of five
 * numbers per keyframe.
 */
using System;
using System.Globalization;
using CarLogic;
using CarRaceGlobal;
using CarRaceLogic;
using UnityEngine;

/// <summary>
/// One engine's force and its curve keys, as held in one ';' field of the handling string.
/// </summary>
internal class EngineInfo
{
    public float EngineForce;
    public Keyframe[] EngineCurveKeyframe;

	public EngineInfo ()
	{

	}

	/// <summary>
	/// Reads a field shaped as the force, then five numbers per keyframe: time, value, in tangent,
	/// out tangent and tangent mode. The keyframe count is (fields - 1) / 5 rounded down, so a
	/// trailing partial group is dropped. For example, "3000,0,1,0,0,0,1,0.5,0,0,0" has 11 fields,
	/// which gives force 3000 and two keyframes. A field holding only the force yields an empty
	/// keyframe array.
	/// </summary>
	public void InitFromString(string str)
	{
		string[] array = str.Split(new char[] { ',' });

		EngineForce = CommonExtension.ToFloat(array[0]);
		int num = (array.Length - 1) / 5;
		EngineCurveKeyframe = new Keyframe[num];
		// Starts at 1 because index 0 is the force; each pass of the loop consumes exactly five
		// entries.
		int a = 1;
		for (int i = 0; i < num; i++)
		{
			Keyframe keyframe = new Keyframe(CommonExtension.ToFloat(array[a++]),
			 CommonExtension.ToFloat(array[a++]),
			 CommonExtension.ToFloat(array[a++]),
			 CommonExtension.ToFloat(array[a++]))
			{
				tangentMode = CommonExtension.ToInt32(array[a++])
            };
			EngineCurveKeyframe[i] = keyframe;
		}
	}
}

/// <summary>
/// Snapshot of one car's handling values, kept in the form ConvertToString writes out.
/// </summary>
internal class CarModelInfo
{
	/// <summary>
	/// 质量
	/// </summary>
	public float CarWeight;

	/// <summary>
	/// 重力
	/// </summary>
	public float Gravity;

	/// <summary>
	/// 各方向阻力乘数
	/// </summary>
	public Vector3 DragMultiplier;

	/// <summary>
	/// 引擎力
	/// </summary>
	public EngineInfo[] EngineInfos;

	/// <summary>
	/// 地面摩擦系数
	/// </summary>
	public float GroundFrictionFactor;

	/// <summary>
	/// 空气摩擦系数
	/// </summary>
	public float AirFrictionFactor;

	/// <summary>
	/// Copied from CarModel.N2DownFactor; it is field 9 of the string.
	/// </summary>
	public float N2DownFactor;

	/// <summary>
	/// 角阻力，用于控制落地后停的最快时间
	/// </summary>
	public float AngularDrag;

	/// <summary>
	/// 最大转向
	/// </summary>
	public float MaximumTurn;

	/// <summary>
	/// 最小转向
	/// </summary>
	public float MinimumTurn;

	/// <summary>
	/// 转向曲线
	/// </summary>
	public Keyframe[] SteerCurveKeyframe;

	/// <summary>
	/// 漂移回正时间
	/// </summary>
	public float FullRotateTime;

	/// <summary>
	/// 能够开始回正的速度比例
	/// </summary>
	public float MinRoateRotio;

	/// <summary>
	/// -MinAngularSpeed ~ MinAngularSpeed的角速度时会开始平滑过渡
	/// </summary>
	public float MinAngularSpeed;

	/// <summary>
	/// 能够漂移的速度
	/// </summary>
	public float MinDriftableSpeedRatio;

	/// <summary>
	/// 最小漂移半径，低于这个值会强行修改转向，增加离心力
	/// </summary>
	public float MinDriftRadius;

	/// <summary>
	/// From CarModel.PerfectDriftTime; it is field 19 of the string.
	/// </summary>
	public float PerfectDriftTime;

	/// <summary>
	/// Read from the static DriftController.REMAIN_STOP_SPEED, not from the car, so loading field
	/// 20 changes it wherever that static is read.
	/// </summary>
	public float DriftRemainStopSpeed;

	/// <summary>
	/// From the static DriftController.GAS_TRIGGER_SPEED; it is field 21 of the string.
	/// </summary>
	public float DriftGasSpeed;

	/// <summary>
	/// 始漂移滑行的加速度减小曲线
	/// </summary>
	public Keyframe[] DriftSlidingGfFactorCurveKeyframe;

	/// <summary>
	/// 小喷射的持续时间
	/// </summary>
	public float SmallN2ForceTime;

	/// <summary>
	///  大喷射的持续时间
	/// </summary>
	public float N2ForceTime;

	/// <summary>
	/// 不使用曲线算法使用的小喷射力度比例
	/// </summary>
	public float GasFactor;

	/// <summary>
	/// 车速越快，小喷射力度越小，提供曲线维度 x： 当前速度比例， y：力度比例
	/// </summary>
	public Keyframe[] GasDfsCurveKeyframe;

	/// <summary>
	/// 车速越快，大喷射力度越小，提供曲线维度 x： 当前速度比例， y：力度比例
	/// </summary>
	public Keyframe[] GasDmvCurveKeyframe;

	/// <summary>
	/// 从据底到达顶点的时间
	/// </summary>
	public float SpeedUpDownTime;

	/// <summary>
	/// 从顶点到据底的时间
	/// </summary>
	public float SpeedUpTime;

	/// <summary>
	/// 小喷完符后等待的时间
	/// </summary>
	public float SmallN2ForceTime2;

	/// <summary>
	/// 二次小喷前的等待时间
	/// </summary>
	public float SecondSmallGasWaitTime;

	/// <summary>
	/// 计算空中高度的额外重力
	/// </summary>
	public float AirGasExtracGravity;
	/// <summary>
	/// From carState.AirGround.AIR_HOLD_TIME; it is field 33 of the string.
	/// </summary>
	public float AirHoldTime;

	/// <summary>
	/// From carState.AirGround.GROUND_HOLD_TIME; it is field 34 of the string.
	/// </summary>
	public float GroundHoldTime;

	/// <summary>
	/// 最长滞留时间，超过这个时间必定会落地
	/// </summary>
	public float DropDownHeight;

	/// <summary>
	/// 后半段大喷阻力
	/// </summary>
	public float SmallN2DownFactor;

	/// <summary>
	/// 背景加速中氮气加速的间隔
	/// </summary>
	public float SpeedUpInterval;

	/// <summary>
	/// 回正剩余时间
	/// </summary>
	public float RemainFixTime;

	/// <summary>
	/// 从回正过度到拐弯的速度
	/// </summary>
	public float RotateToCircleSpeed;

	/// <summary>
	/// 通过转向环的角度来修正拐弯的时间
	/// </summary>
	public float CircleFixTime;

	/// <summary>
	/// 从拐角过度到转角的速度
	/// </summary>
	public float CircleToRotateSpeed;

	/// <summary>
	/// 二次加速的角度
	/// </summary>
	public float SecondSmallGasAngle;

	/// <summary>
	/// Reads the car's current values, taking keyframe arrays from each AnimationCurve's keys. The
	/// car must already have its carModel and carState.AirGround set. The static DriftController
	/// and RaceConfig values are read as they stand at this moment.
	/// </summary>
	public CarModelInfo(CarView car)
	{
	    CarWeight = car.carModel.CarWeight;
	    Gravity = car.carModel.Gravity;
	    DragMultiplier = car.carModel.DragMultiplier;
	    EngineInfos = GetEngineInfos(car.carModel);
	    GroundFrictionFactor = car.carModel.GroundFrictionFactor;
	    AirFrictionFactor = car.carModel.AirFrictionFactor;
	    N2DownFactor = car.carModel.N2DownFactor;
	    AngularDrag = car.carModel.AngularDrag;
	    MaximumTurn = car.carModel.MaximumTurn;
	    MinimumTurn = car.carModel.MinimumTurn;
	    SteerCurveKeyframe = car.carModel.SteerCurve.keys;
	    FullRotateTime = car.carModel.FullRotateTime;
	    MinRoateRotio = car.carModel.MinRoateRotio;
	    MinAngularSpeed = car.carModel.MinAngularSpeed;
	    MinDriftableSpeedRatio = car.carModel.MinDriftableSpeedRatio;
	    MinDriftRadius = car.carModel.MinDriftRadius;
	    PerfectDriftTime = car.carModel.PerfectDriftTime;
	    // These come from DriftController statics rather than the car's model, so snapshots of two
	    // different cars taken back to back hold the same values here.
	    DriftRemainStopSpeed = DriftController.REMAIN_STOP_SPEED;
	    DriftGasSpeed = DriftController.GAS_TRIGGER_SPEED;
	    DriftSlidingGfFactorCurveKeyframe = DriftController.SLIDING_GF_FACTOR_CURVE.keys;
	    SmallN2ForceTime = car.carModel.SmallN2ForceTime;
	    N2ForceTime = car.carModel.N2ForceTime;
	    GasFactor = car.carModel.GasFactor;
	    GasDfsCurveKeyframe = car.carModel.GasFactorDfsCurve.keys;
	    GasDmvCurveKeyframe = car.carModel.GasFactorDmvCurve.keys;
	    SpeedUpDownTime = RaceConfig.SpeedUpDownTime;
	    SpeedUpTime = RaceConfig.SpeedUpTime;
	    SmallN2ForceTime2 = car.carModel.SmallN2ForceTime2;
	    SecondSmallGasWaitTime = car.carModel.SECOND_SMALL_GAS_WAIT_TIME;
	    AirGasExtracGravity = car.carState.AirGround.AIR_GAS_EXTRAC_GRAVITY;
	    AirHoldTime = car.carState.AirGround.AIR_HOLD_TIME;
	    GroundHoldTime = car.carState.AirGround.GROUND_HOLD_TIME;
	    DropDownHeight = car.carState.AirGround.DROP_DOWN_HEIGHT;
	    SmallN2DownFactor = car.carModel.SmallN2DownFactor;
	    SpeedUpInterval = RaceConfig.SpeedUpInterval;
	    RemainFixTime = DriftController.REMAIN_FIXTIME;
	    RotateToCircleSpeed = DriftController.ROTATE_TO_CIRCLE_SPEED;
	    CircleFixTime = DriftController.CIRCLE_FIXTIME;
	    CircleToRotateSpeed = DriftController.CIRCLE_TO_ROTATE_SPEED;
	    SecondSmallGasAngle = DriftController.SECOND_SMALL_GAS_ANGLE;
    }

    /// <summary>
    /// Pairs EngineForces[i] with EngineCurves[i]. The array length follows EngineForces, so
    /// EngineCurves needs at least as many entries or the indexing throws.
    /// </summary>
    private EngineInfo[] GetEngineInfos(CarModel model)
    {
	    EngineInfo[] infos = new EngineInfo[model.EngineForces.Length];

	    for (int i = 0; i < model.EngineForces.Length; i++)
	    {
		    infos[i] = new EngineInfo();
		    infos[i].EngineForce = model.EngineForces[i];
		    infos[i].EngineCurveKeyframe = model.EngineCurves[i].keys;
	    }

	    return infos;
    }

	/// <summary>
	/// Parses a curve field into keyframes of five values each, with count = fields / 5 rounded
	/// down. An empty field splits into one empty string, so count is 0 and the result is empty.
	/// That matches what ConvertToString writes for a curve with no keys.
	/// </summary>
	private Keyframe[] LoadKeyframeFromString(string str)
	{
		string[] array = str.Split(new char[] { ',' });

		int count = array.Length / 5;
		Keyframe[] keyframes = new Keyframe[count];
		int index = 0;
		for(int i = 0; i < count; i++)
		{
			keyframes[i] = new Keyframe(CommonExtension.ToFloat(array[index++]), 
				CommonExtension.ToFloat(array[index++]),
				CommonExtension.ToFloat(array[index++]),
				CommonExtension.ToFloat(array[index++]));
			keyframes[i].tangentMode = CommonExtension.ToInt32(array[index++]);
		}

		return keyframes;
	}

	/// <summary>
	/// Applies a string from ConvertToString to the car by field index. It writes the car's
	/// CarModel and carState.AirGround and also the static DriftController and RaceConfig values.
	/// The string needs at least 43 ';' fields, and the CarModel's EngineForces and EngineCurves
	/// need at least four slots each. Nothing checks the length, so a short string throws partway
	/// through, with the earlier fields already written.
	/// </summary>
	public void LoadModelFromString(string str, CarView car)
	{
	    CarModel carModel = car.carModel;
	    var array = str.Split(new char[] {';'});

	    carModel.CarWeight = CommonExtension.ToFloat(array[0]);
	    carModel.Gravity = CommonExtension.ToFloat(array[1]);

	    var array2 = array[2].Split(new char[] { ',' });
	    carModel.DragMultiplier.x = CommonExtension.ToFloat(array2[0]);
	    carModel.DragMultiplier.y = CommonExtension.ToFloat(array2[1]);
	    carModel.DragMultiplier.z = CommonExtension.ToFloat(array2[2]);

	    // Fields 3 to 6 are always read as four engines, so a string written from a snapshot with
	    // a different engine count shifts every later field.
	    for (int i = 3; i < 7; i++)
	    {
		    EngineInfo ei = new EngineInfo();
		    ei.InitFromString(array[i]);
		    carModel.EngineForces[i - 3] = ei.EngineForce;
		    carModel.EngineCurves[i - 3] = new AnimationCurve(ei.EngineCurveKeyframe);
		}

	    carModel.GroundFrictionFactor = CommonExtension.ToFloat(array[7]);
	    carModel.AirFrictionFactor = CommonExtension.ToFloat(array[8]);
	    carModel.N2DownFactor = CommonExtension.ToFloat(array[9]);
	    carModel.AngularDrag = CommonExtension.ToFloat(array[10]);
	    carModel.MaximumTurn = CommonExtension.ToFloat(array[11]);
	    carModel.MinimumTurn = CommonExtension.ToFloat(array[12]);

	    // The steer curve is replaced even when its field is empty. The curves below keep their
	    // old value unless at least two keyframes were read.
	    Keyframe[] keyframes = LoadKeyframeFromString(array[13]);
	    carModel.SteerCurve = new AnimationCurve(keyframes);

	    carModel.FullRotateTime = CommonExtension.ToFloat(array[14]);
	    carModel.MinRoateRotio = CommonExtension.ToFloat(array[15]);
	    carModel.MinAngularSpeed = CommonExtension.ToFloat(array[16]);
	    carModel.MinDriftableSpeedRatio = CommonExtension.ToFloat(array[17]);
	    carModel.MinDriftRadius = CommonExtension.ToFloat(array[18]);
	    carModel.PerfectDriftTime = CommonExtension.ToFloat(array[19]);

	    // Written to DriftController statics rather than to this car's model.
	    DriftController.REMAIN_STOP_SPEED = CommonExtension.ToFloat(array[20]);
	    DriftController.GAS_TRIGGER_SPEED = CommonExtension.ToFloat(array[21]);

	    keyframes = LoadKeyframeFromString(array[22]);

	    if (keyframes.Length >= 2)
	    {
		    DriftController.SLIDING_GF_FACTOR_CURVE = new AnimationCurve(keyframes);
	    }

	    carModel.SmallN2ForceTime = CommonExtension.ToFloat(array[23]);
	    carModel.N2ForceTime = CommonExtension.ToFloat(array[24]);
	    carModel.GasFactor = CommonExtension.ToFloat(array[25]);

	    keyframes = LoadKeyframeFromString(array[26]);
	    if (keyframes.Length >= 2)
	    {
		    carModel.GasFactorDfsCurve = new AnimationCurve(keyframes);
	    }
	    keyframes = LoadKeyframeFromString(array[27]);
	    if (keyframes.Length >= 2)
	    {
		    carModel.GasFactorDmvCurve = new AnimationCurve(keyframes);
	    }

	    // Written to RaceConfig statics, not to the car.
	    RaceConfig.SpeedUpDownTime = CommonExtension.ToFloat(array[28]);
	    RaceConfig.SpeedUpTime = CommonExtension.ToFloat(array[29]);
	    carModel.SmallN2ForceTime2 = CommonExtension.ToFloat(array[30]);
	    carModel.SECOND_SMALL_GAS_WAIT_TIME = CommonExtension.ToFloat(array[31]);
	    // These go to this car's carState.AirGround, not to its CarModel.
	    car.carState.AirGround.AIR_GAS_EXTRAC_GRAVITY = CommonExtension.ToFloat(array[32]);
	    car.carState.AirGround.AIR_HOLD_TIME = CommonExtension.ToFloat(array[33]);
	    car.carState.AirGround.GROUND_HOLD_TIME = CommonExtension.ToFloat(array[34]);
	    car.carState.AirGround.DROP_DOWN_HEIGHT = CommonExtension.ToFloat(array[35]);
	    carModel.SmallN2DownFactor = CommonExtension.ToFloat(array[36]);
	    RaceConfig.SpeedUpInterval = CommonExtension.ToFloat(array[37]);
	    DriftController.REMAIN_FIXTIME = CommonExtension.ToFloat(array[38]);
	    DriftController.ROTATE_TO_CIRCLE_SPEED = CommonExtension.ToFloat(array[39]);
	    DriftController.CIRCLE_FIXTIME = CommonExtension.ToFloat(array[40]);
	    DriftController.CIRCLE_TO_ROTATE_SPEED = CommonExtension.ToFloat(array[41]);
	    DriftController.SECOND_SMALL_GAS_ANGLE = CommonExtension.ToFloat(array[42]);
    }

	/// <summary>
	/// Writes the snapshot in the exact field order LoadModelFromString reads: weight, gravity,
	/// drag, one field per engine, six values, the steer curve, eight values, the sliding curve,
	/// three values, two gas curves, then fifteen values.
	/// </summary>
	public string ConvertToString()
	{
		// Numbers are formatted with the invariant culture, so the ',' field separator never
		// clashes with the values.
		string str = string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};", CarWeight, Gravity, ConvertVector3ToString(DragMultiplier));
		for (int i = 0; i < EngineInfos.Length; i++)
		{
			str += EngineInfos[i].EngineForce.ToString(CultureInfo.InvariantCulture);
			// Each keyframe is prefixed with ',', which gives force,t,v,in,out,mode,... as
			// EngineInfo.InitFromString expects.
			for (int j = 0; j < EngineInfos[i].EngineCurveKeyframe.Length; j++)
			{
				str += "," + ConvertKeyframeToString(EngineInfos[i].EngineCurveKeyframe[j]);
			}

			str += ";";
		}

		str += string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5};", GroundFrictionFactor, AirFrictionFactor, 
			N2DownFactor, AngularDrag, MaximumTurn, MinimumTurn);

		// An empty curve writes only its ';', so every field after it keeps its slot on load.
		if (SteerCurveKeyframe.Length == 0)
		{
			str += ";";
		}
		// Keyframes are joined with ',' and the last one closes the field with ';'. For two keys,
		// the field holds ten comma-separated numbers.
		for (int i = 0; i < SteerCurveKeyframe.Length; i++)
		{
			str += ConvertKeyframeToString(SteerCurveKeyframe[i]);
			if (i == SteerCurveKeyframe.Length - 1)
			{
				str += ";";
			}
			else
			{
				str += ",";
			}
		}

		str += string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5};{6};{7};", FullRotateTime, MinRoateRotio, MinAngularSpeed,
			MinDriftableSpeedRatio, MinDriftRadius, PerfectDriftTime, DriftRemainStopSpeed, DriftGasSpeed);

		if (DriftSlidingGfFactorCurveKeyframe.Length == 0)
		{
			str += ";";
		}
		for (int i = 0; i < DriftSlidingGfFactorCurveKeyframe.Length; i++)
		{
			str += ConvertKeyframeToString(DriftSlidingGfFactorCurveKeyframe[i]);
			if (i == DriftSlidingGfFactorCurveKeyframe.Length - 1)
			{
				str += ";";
			}
			else
			{
				str += ",";
			}
		}

		str += string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};", SmallN2ForceTime, N2ForceTime, GasFactor);

		if (GasDfsCurveKeyframe.Length == 0)
		{
			str += ";";
		}
		for (int i = 0; i < GasDfsCurveKeyframe.Length; i++)
		{
			str += ConvertKeyframeToString(GasDfsCurveKeyframe[i]);
			if (i == GasDfsCurveKeyframe.Length - 1)
			{
				str += ";";
			}
			else
			{
				str += ",";
			}
		}

		if (GasDmvCurveKeyframe.Length == 0)
		{
			str += ";";
		}
		for (int i = 0; i < GasDmvCurveKeyframe.Length; i++)
		{
			str += ConvertKeyframeToString(GasDmvCurveKeyframe[i]);
			if (i == GasDmvCurveKeyframe.Length - 1)
			{
				str += ";";
			}
			else
			{
				str += ",";
			}
		}

		// From here on ';' is written before each value, so the string ends without a trailing
		// separator.
		str += SpeedUpDownTime.ToString(CultureInfo.InvariantCulture);
		str += ";" + SpeedUpTime.ToString(CultureInfo.InvariantCulture);
		str += ";" + SmallN2ForceTime2.ToString(CultureInfo.InvariantCulture);
		str += ";" + SecondSmallGasWaitTime.ToString(CultureInfo.InvariantCulture);
		str += ";" + AirGasExtracGravity.ToString(CultureInfo.InvariantCulture);
		str += ";" + AirHoldTime.ToString(CultureInfo.InvariantCulture);
		str += ";" + GroundHoldTime.ToString(CultureInfo.InvariantCulture);
		str += ";" + DropDownHeight.ToString(CultureInfo.InvariantCulture);
		str += ";" + SmallN2DownFactor.ToString(CultureInfo.InvariantCulture);
		str += ";" + SpeedUpInterval.ToString(CultureInfo.InvariantCulture);
		str += ";" + RemainFixTime.ToString(CultureInfo.InvariantCulture);
		str += ";" + RotateToCircleSpeed.ToString(CultureInfo.InvariantCulture);
		str += ";" + CircleFixTime.ToString(CultureInfo.InvariantCulture);
		str += ";" + CircleToRotateSpeed.ToString(CultureInfo.InvariantCulture);
		str += ";" + SecondSmallGasAngle.ToString(CultureInfo.InvariantCulture);

		return str;
	}

	/// <summary>
	/// Five values per key: time, value, in tangent, out tangent and tangent mode, the order both
	/// parsers read them in.
	/// </summary>
	private string ConvertKeyframeToString(Keyframe frame)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", frame.time, frame.value, frame.inTangent, frame.outTangent, frame.tangentMode);
	}

	/// <summary>
	/// Three comma-separated parts, which LoadModelFromString reads back from field 2 as x, y and
	/// z.
	/// </summary>
	private string ConvertVector3ToString(Vector3 vec)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}",vec.x, vec.y, vec.z);
	}
}
