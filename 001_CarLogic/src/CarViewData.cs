/*
 * Moves a CarView's setup into a flat record of strings and back again. SetData reads the car:
 * child components become slash-separated paths relative to the car root, and effect anchors,
 * vectors and curves become ';'-joined number lists. Other carModel values become
 * invariant-culture text. ConvertToJson and CreateFromJson pass the record through LitJson's
 * JsonMapper, and SaveDataFile writes it to disk. GetData runs the reverse on a car, finding each
 * component by its path and parsing every string back into carModel. Every field it reads must
 * therefore already be filled by SetData or by JSON, since each one goes straight into a parse
 * call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LitJson;

public class CarViewData
{
    public string CarName = string.Empty;
    /// <summary>
    /// Separator for every compound string here: Vector3 has 3 parts, quaternion 4, effect group 4,
    /// wheel friction curve 5, effect anchor 7, and each curve key 5. Each reader checks the part
    /// count after splitting on it.
    /// </summary>
    const char SPLIT_SYMBOL = ';';

    /// <summary>
    /// Each entry is a path from the car root to the child holding the component, as built by
    /// NodePathUtilParent. An empty string keeps the slot of a null array element, so indices
    /// survive the round trip.
    /// </summary>
    public List<string> FrontWheels;
    public List<string> FrontGraphics;
    public List<string> RearWheels;
    public List<string> RearGraphics;
    public List<string> BodyColliders;
    public List<string> CarRenders;

    /// <summary>
    /// One string per anchor with seven numbers: position x;y;z, then rotation x;y;z;w. Front lamps
    /// map to car.CarLightAnchors in both directions.
    /// </summary>
    public List<string> FrontLampAnchors;
    public List<string> RearLampAnchors;
    public List<string> WheelEffectAnchors;
    public List<string> SmallN2GasAnchors;
    public List<string> BigN2GasAnchors;
    public List<string> SkidmarkAnchors;



    /// <summary>
    /// Path of the Human transform under the car root. HumanPosition is its localPosition as x;y;z.
    /// </summary>
    public string HumanNodePath;
    public string HumanPosition;

    /// <summary>
    /// Scalar carModel settings kept as text. Floats use invariant culture, AirShip is bool text
    /// and NumberOfGears is plain int text. Vectors and curves use the ';' formats of the helpers
    /// below.
    /// </summary>
    public string AirShip;
    public string AirShipEffectGroup;
    public string Gravity;
    public string ExtraGravity;
    public string DragMultiplier;
    public string GroundFrictionFactor;
    public string GroundFrictionScale;
    public string AirFrictionFactor;
    public string SideWayFriction;
    public string NumberOfGears;
    public string AngularDrag;
    public string MaxTurn;
    public string MinTurn;
    public string MinRotateRotio;
    public string FullRotateTime;
    public string SteerSpeed;
    public string MinRatioSteerDragOn;
    public string SteerCurve;
    public string SteerDragCurve;
    public string MinAngularSpeed;
    public string MinDriftableSpeedRatio;
    public string MinDriftableSpeed;
    public string MinDriftRadius;
    public string PerfectDriftTime;
    public string Bouncenese;
    public string BackwardFactor;
    public string SuspensionRange;
    public string SuspensionDamper;
    public string SuspensionSpringFront;
    public string SuspensionSpringRear;
    public string CenterOfMass;
    public string FrontWheelRadius;
    public string RearWheelRadius;
    public string GasFactor;
    public string GasFactorDfsCurve;
    public string GasFactorDmvCurve;
    public string DfsAdjusted;
    public string DmvAdjusted;
    public string CentrifulgalForce;


    /// <summary>
    /// Empty constructor so JsonMapper can create the object before filling its public fields from
    /// JSON.
    /// </summary>
    public CarViewData()
    {

    }

    /// <summary>
    /// Captures the car's current setup right away through SetData.
    /// </summary>
    public CarViewData(CarView car)
    {
        SetData(car);
    }

    /// <summary>
    /// Writes the stored setup onto car, the inverse of SetData. Component arrays are replaced by
    /// fresh arrays looked up by path, anchor arrays are rebuilt from their seven-number strings,
    /// and then carModel is filled field by field. A null car does nothing. A malformed number
    /// throws a FormatException out of float.Parse or int.Parse, leaving the car partly updated.
    /// </summary>
    public void GetData(CarView car)
    {
        if (null != car)
        {
            // Each call replaces the car's array. A null or empty list here leaves the car with a
            // zero-length array rather than the previous one.
            GetComponentArray(car.gameObject, ref car.frontWheels, FrontWheels);
            GetComponentArray(car.gameObject, ref car.frontGraphics, FrontGraphics);
            GetComponentArray(car.gameObject, ref car.rearWheels, RearWheels);
            GetComponentArray(car.gameObject, ref car.rearGraphics, RearGraphics);
            GetComponentArray(car.gameObject, ref car.BodyColliders, BodyColliders);
            GetComponentArray(car.gameObject, ref car.CarRenders, CarRenders);
            GetEffectAnchorArray(ref car.CarLightAnchors, FrontLampAnchors);
            GetEffectAnchorArray(ref car.RearLampAnchors, RearLampAnchors);
            GetEffectAnchorArray(ref car.WheelEffectAnchors, WheelEffectAnchors);
            GetEffectAnchorArray(ref car.SmallN2GasAnchors, SmallN2GasAnchors);
            GetEffectAnchorArray(ref car.BigN2GasAnchors, BigN2GasAnchors);
            GetEffectAnchorArray(ref car.SkidmarkAnchors, SkidmarkAnchors);

            // HumanNodePath must name an existing child, because the result is dereferenced on the
            // next line with no check.
            car.Human = ConvertToComponent<Transform>(car.gameObject, HumanNodePath);
            car.Human.localPosition = ConvertToVector3(HumanPosition);

            // Runs after CarRenders is rebuilt above, so the material comes from the renderer
            // found by the first stored path.
            if (null != car.CarRenders && car.CarRenders.Length > 0)
            {
                car.CarMaterial = car.CarRenders[0].material;
            }

            // Numbers are read in the invariant format SetData writes, whatever the device's culture.
            car.carModel.AirShip = bool.Parse(AirShip);
            // An empty AirShipEffectGroup string, as written for a null group, fails the four-part
            // check and yields null again.
            car.carModel.AirShipEffectGroup = ConvertToEffectGroup(AirShipEffectGroup);
            car.carModel.Gravity = float.Parse(Gravity, CultureInfo.InvariantCulture);
            car.carModel.ExtraGravity = float.Parse(ExtraGravity, CultureInfo.InvariantCulture);
            car.carModel.DragMultiplier = ConvertToVector3(DragMultiplier);
            car.carModel.GroundFrictionFactor = float.Parse(GroundFrictionFactor, CultureInfo.InvariantCulture);
            car.carModel.GroundFrictionScale = float.Parse(GroundFrictionScale, CultureInfo.InvariantCulture);
            car.carModel.AirFrictionFactor = float.Parse(AirFrictionFactor, CultureInfo.InvariantCulture);
            car.carModel.SideWayFriction = float.Parse(SideWayFriction, CultureInfo.InvariantCulture);
            // Written and read without a culture, which suits integers.
            car.carModel.NumberOfGears = int.Parse(NumberOfGears);
            car.carModel.AngularDrag = float.Parse(AngularDrag, CultureInfo.InvariantCulture);
            car.carModel.MaximumTurn = float.Parse(MaxTurn, CultureInfo.InvariantCulture);
            car.carModel.MinimumTurn = float.Parse(MinTurn, CultureInfo.InvariantCulture);
            car.carModel.MinRoateRotio = float.Parse(MinRotateRotio, CultureInfo.InvariantCulture);
            car.carModel.FullRotateTime = float.Parse(FullRotateTime, CultureInfo.InvariantCulture);
            car.carModel.SteerSpeed = float.Parse(SteerSpeed, CultureInfo.InvariantCulture);
            car.carModel.MinRatioSteerDragOn = float.Parse(MinRatioSteerDragOn, CultureInfo.InvariantCulture);
            // A curve stored with no keys is the empty string. That splits into one part, fails
            // the multiple-of-five check and comes back as null rather than as an empty curve.
            car.carModel.SteerCurve = ConvertToAnimationCurve(SteerCurve);
            car.carModel.SteerDragCurve = ConvertToAnimationCurve(SteerDragCurve);
            car.carModel.MinAngularSpeed = float.Parse(MinAngularSpeed, CultureInfo.InvariantCulture);
            car.carModel.MinDriftableSpeedRatio = float.Parse(MinDriftableSpeedRatio, CultureInfo.InvariantCulture);
            car.carModel.MinDriftableSpeed = float.Parse(MinDriftableSpeed, CultureInfo.InvariantCulture);
            car.carModel.MinDriftRadius = float.Parse(MinDriftRadius, CultureInfo.InvariantCulture);
            car.carModel.PerfectDriftTime = float.Parse(PerfectDriftTime, CultureInfo.InvariantCulture);
            car.carModel.Bouncenese = float.Parse(Bouncenese, CultureInfo.InvariantCulture);
            car.carModel.BackwardFactor = float.Parse(BackwardFactor, CultureInfo.InvariantCulture);
            car.carModel.suspensionRange = float.Parse(SuspensionRange, CultureInfo.InvariantCulture);
            car.carModel.suspensionDamper = float.Parse(SuspensionDamper, CultureInfo.InvariantCulture);
            car.carModel.suspensionSpringFront = float.Parse(SuspensionSpringFront, CultureInfo.InvariantCulture);
            car.carModel.suspensionSpringRear = float.Parse(SuspensionSpringRear, CultureInfo.InvariantCulture);
            car.carModel.centerOfMass = ConvertToVector3(CenterOfMass);
            car.carModel.FrontWheelRadius = float.Parse(FrontWheelRadius, CultureInfo.InvariantCulture);
            car.carModel.RearWheelRadius = float.Parse(RearWheelRadius, CultureInfo.InvariantCulture);
            car.carModel.GasFactor = float.Parse(GasFactor, CultureInfo.InvariantCulture);
            car.carModel.GasFactorDfsCurve = ConvertToAnimationCurve(GasFactorDfsCurve);
            car.carModel.GasFactorDmvCurve = ConvertToAnimationCurve(GasFactorDmvCurve);
            car.carModel.DfsAdjusted = float.Parse(DfsAdjusted, CultureInfo.InvariantCulture);
            car.carModel.DmvAdjusted = float.Parse(DmvAdjusted, CultureInfo.InvariantCulture);
            car.carModel.CentrifulgalForce = float.Parse(CentrifulgalForce, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Reads car into the string fields; this is the reverse of GetData. car.Human must be set,
    /// since its path and position are read unconditionally. A null car leaves this object
    /// unchanged.
    /// </summary>
    public void SetData(CarView car)
    {
        if (null != car)
        {
            // CarName names the file SaveDataFile writes; GetData does not read it.
            CarName = car.name;
            // Paths are taken relative to the car root. Null elements become empty strings, and
            // elements outside the car become null.
            FrontWheels = GetObjectsPath(car.gameObject, car.frontWheels);
            FrontGraphics = GetObjectsPath(car.gameObject, car.frontGraphics);
            RearWheels = GetObjectsPath(car.gameObject, car.rearWheels);
            RearGraphics = GetObjectsPath(car.gameObject, car.rearGraphics);
            BodyColliders = GetObjectsPath(car.gameObject, car.BodyColliders);
            CarRenders = GetObjectsPath(car.gameObject, car.CarRenders);

            // car.CarLightAnchors is stored under the FrontLampAnchors name.
            FrontLampAnchors = EffectAnchorsToStringArray(car.CarLightAnchors);
            RearLampAnchors = EffectAnchorsToStringArray(car.RearLampAnchors);
            WheelEffectAnchors = EffectAnchorsToStringArray(car.WheelEffectAnchors);
            SmallN2GasAnchors = EffectAnchorsToStringArray(car.SmallN2GasAnchors);
            BigN2GasAnchors = EffectAnchorsToStringArray(car.BigN2GasAnchors);
            SkidmarkAnchors = EffectAnchorsToStringArray(car.SkidmarkAnchors);

            HumanNodePath = NodePathUtilParent(car.Human.gameObject.transform, car.transform, '/');
            HumanPosition = Vector3ToString(car.Human.localPosition);

            // bool.ToString gives True or False, which bool.Parse in GetData accepts.
            AirShip = car.carModel.AirShip.ToString();
            AirShipEffectGroup = EffectGroupToString(car.carModel.AirShipEffectGroup);
            // The cast makes the text float-formatted whatever numeric type Gravity has, matching
            // the float.Parse in GetData. MaxTurn and MinTurn do the same.
            Gravity = ((float)car.carModel.Gravity).ToString(CultureInfo.InvariantCulture);
            ExtraGravity = car.carModel.ExtraGravity.ToString(CultureInfo.InvariantCulture);
            DragMultiplier = Vector3ToString(car.carModel.DragMultiplier);
            GroundFrictionFactor = car.carModel.GroundFrictionFactor.ToString(CultureInfo.InvariantCulture);
            GroundFrictionScale = car.carModel.GroundFrictionScale.ToString(CultureInfo.InvariantCulture);
            AirFrictionFactor = car.carModel.AirFrictionFactor.ToString(CultureInfo.InvariantCulture);
            SideWayFriction = car.carModel.SideWayFriction.ToString(CultureInfo.InvariantCulture);
            NumberOfGears = car.carModel.NumberOfGears.ToString();
            AngularDrag = car.carModel.AngularDrag.ToString(CultureInfo.InvariantCulture);
            MaxTurn = ((float)car.carModel.MaximumTurn).ToString(CultureInfo.InvariantCulture);
            MinTurn = ((float)car.carModel.MinimumTurn).ToString(CultureInfo.InvariantCulture);
            MinRotateRotio = car.carModel.MinRoateRotio.ToString(CultureInfo.InvariantCulture);
            FullRotateTime = car.carModel.FullRotateTime.ToString(CultureInfo.InvariantCulture);
            SteerSpeed = car.carModel.SteerSpeed.ToString(CultureInfo.InvariantCulture);
            MinRatioSteerDragOn = car.carModel.MinRatioSteerDragOn.ToString(CultureInfo.InvariantCulture);
            SteerCurve = AnimationCurveToString(car.carModel.SteerCurve);
            SteerDragCurve = AnimationCurveToString(car.carModel.SteerDragCurve);
            MinAngularSpeed = car.carModel.MinAngularSpeed.ToString(CultureInfo.InvariantCulture);
            MinDriftableSpeedRatio = car.carModel.MinDriftableSpeedRatio.ToString(CultureInfo.InvariantCulture);
            MinDriftableSpeed = car.carModel.MinDriftableSpeed.ToString(CultureInfo.InvariantCulture);
            MinDriftRadius = car.carModel.MinDriftRadius.ToString(CultureInfo.InvariantCulture);
            PerfectDriftTime = car.carModel.PerfectDriftTime.ToString(CultureInfo.InvariantCulture);
            Bouncenese = car.carModel.Bouncenese.ToString(CultureInfo.InvariantCulture);
            BackwardFactor = car.carModel.BackwardFactor.ToString(CultureInfo.InvariantCulture);
            SuspensionRange = car.carModel.suspensionRange.ToString(CultureInfo.InvariantCulture);
            SuspensionDamper = car.carModel.suspensionDamper.ToString(CultureInfo.InvariantCulture);
            SuspensionSpringFront = car.carModel.suspensionSpringFront.ToString(CultureInfo.InvariantCulture);
            SuspensionSpringRear = car.carModel.suspensionSpringRear.ToString(CultureInfo.InvariantCulture);
            CenterOfMass = Vector3ToString(car.carModel.centerOfMass);
            FrontWheelRadius = car.carModel.FrontWheelRadius.ToString(CultureInfo.InvariantCulture);
            RearWheelRadius = car.carModel.RearWheelRadius.ToString(CultureInfo.InvariantCulture);
            GasFactor = car.carModel.GasFactor.ToString(CultureInfo.InvariantCulture);
            GasFactorDfsCurve = AnimationCurveToString(car.carModel.GasFactorDfsCurve);
            GasFactorDmvCurve = AnimationCurveToString(car.carModel.GasFactorDmvCurve);
            DfsAdjusted = car.carModel.DfsAdjusted.ToString(CultureInfo.InvariantCulture);
            DmvAdjusted = car.carModel.DmvAdjusted.ToString(CultureInfo.InvariantCulture);
            CentrifulgalForce = car.carModel.CentrifulgalForce.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// JsonMapper serializes the public fields, which are all strings or string lists, so the JSON
    /// holds no raw numbers.
    /// </summary>
    public static string ConvertToJson(CarViewData data)
    {
        return JsonMapper.ToJson(data);
    }

    /// <summary>
    /// Fields absent from jsonStr stay at their defaults, null for the strings and lists, yet
    /// GetData expects every one of them to be present.
    /// </summary>
    public static CarViewData CreateFromJson(string jsonStr)
    {
        return JsonMapper.ToObject<CarViewData>(jsonStr);
    }

    /// <summary>
    /// Writes the JSON to CarName followed by _data.bytes inside saveDir, joined by
    /// PathExtensions.Combine. Any existing file is overwritten, and the path is returned. Call
    /// SetData first so CarName is set.
    /// </summary>
    public string SaveDataFile(string saveDir = "")
    {
        string path = PathExtensions.Combine(saveDir, CarName + "_data.bytes");
        File.WriteAllText(path, ConvertToJson(this));
        return path;
    }

    /// <summary>
    /// Looks up childName as a path under root with Transform.FindChild and returns its T
    /// component. A null root, a missing child or a child without T each give null.
    /// </summary>
    static T ConvertToComponent<T>(GameObject root, string childName) where T : Component
    {
        T ret = null;
        if (null != root)
        {
            Transform child = root.transform.FindChild(childName);
            if (null != child)
            {
                ret = child.GetComponent<T>();
            }
        }
        return ret;
    }

    /// <summary>
    /// Rebuilds targets with one slot per name, keeping positions, so blank names and names that no
    /// longer resolve give null slots. A null or empty list gives a zero-length array and a
    /// warning, so the caller's old array is replaced in every case.
    /// </summary>
    static void GetComponentArray<T>(GameObject car, ref T[] targets, List<string> names) where T : Component
    {
        if (null != names && names.Count > 0)
        {
            targets = new T[names.Count];

            for (int i = 0; i < names.Count; i++)
            {
                // Blank entries come from null elements in GetObjectsPath and are restored as null
                // without a lookup.
                if (names[i].IsNullOrEmpty())
                {
                    targets[i] = null;
                }
                else
                {
                    targets[i] = ConvertToComponent<T>(car, names[i]);
                }
            }

        }
        else
        {
            targets = new T[0];
            D.LogWarning("GetComponentArray fail");
        }
    }

    /// <summary>
    /// Parses x;y;z; for example, 1.5;0;-2 gives (1.5, 0, -2). A wrong part count logs a warning
    /// and gives Vector3.zero, and a non-numeric part throws from float.Parse.
    /// </summary>
    static Vector3 ConvertToVector3(string valueStr)
    {
        Vector3 ret = Vector3.zero;

        string[] values = valueStr.Split(SPLIT_SYMBOL);
        if (null == values || values.Length != 3)
        {
            D.LogWarning("ConvertToVector3 fail: valueStr=" + valueStr);
            return ret;
        }

        ret.Set(float.Parse(values[0], CultureInfo.InvariantCulture),float.Parse(values[1], CultureInfo.InvariantCulture),float.Parse(values[2], CultureInfo.InvariantCulture));

        return ret;
    }

    /// <summary>
    /// Same scheme with four parts in x;y;z;w order. A wrong count gives Quaternion.identity.
    /// </summary>
    static Quaternion ConvertToQuaternion(string valueStr)
    {
        Quaternion ret = Quaternion.identity;

        string[] values = valueStr.Split(SPLIT_SYMBOL);
        if (null == values || values.Length != 4)
        {
            D.LogWarning("ConvertToQuaternion fail: valueStr=" + valueStr);
            return ret;
        }

        ret.Set(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture), float.Parse(values[3], CultureInfo.InvariantCulture));

        return ret;
    }

    /// <summary>
    /// Parses the seven-part text from EffectAnchorsToStringArray: parts 0 to 2 go into Position,
    /// and parts 3 to 6 go into Rotation as x, y, z, w. A wrong count logs a warning and returns a
    /// freshly constructed anchor.
    /// </summary>
    static CarLogic.EffectAnchor ConvertToEffectAnchor(string valueStr)
    {
        CarLogic.EffectAnchor ret = new CarLogic.EffectAnchor();

        string[] values = valueStr.Split(SPLIT_SYMBOL);
        if (null == values || values.Length != 7)
        {
            D.LogWarning("ConvertToEffectAnchor fail: valueStr=" + valueStr);
            return ret;
        }

        ret.Position.Set(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture));
        ret.Rotation.Set(float.Parse(values[3], CultureInfo.InvariantCulture), float.Parse(values[4], CultureInfo.InvariantCulture), float.Parse(values[5], CultureInfo.InvariantCulture), float.Parse(values[6], CultureInfo.InvariantCulture));

        return ret;
    }

    /// <summary>
    /// Reads five strings per key: time, value, inTangent, outTangent, then tangentMode as an int.
    /// Ten strings give two keys. Integer division would drop a partial group, but
    /// ConvertToAnimationCurve passes only multiples of five.
    /// </summary>
    static Keyframe[] ConvertToKeyFrames(string[] keyframeStr)
    {
        int count = keyframeStr.Length / 5;

        Keyframe[] keys = new Keyframe[count];
        for (int i = 0; i < count; i++)
        {
            keys[i] = new Keyframe(float.Parse(keyframeStr[i * 5], CultureInfo.InvariantCulture), float.Parse(keyframeStr[i * 5 + 1], CultureInfo.InvariantCulture), float.Parse(keyframeStr[i * 5 + 2], CultureInfo.InvariantCulture), float.Parse(keyframeStr[i * 5 + 3], CultureInfo.InvariantCulture));
            keys[i].tangentMode = int.Parse(keyframeStr[i * 5 + 4]);
        }

        return keys;
    }

    /// <summary>
    /// Splits the flat list from AnimationCurveToString and builds a curve from its keys. A part
    /// count that isn't a multiple of five logs a warning and returns null.
    /// </summary>
    static AnimationCurve ConvertToAnimationCurve(string curveStr)
    {
        AnimationCurve ret = null;

        string[] values = curveStr.Split(SPLIT_SYMBOL);
        if (null == values || (values.Length % 5 != 0))
        {
            D.LogWarning("ConvertToAnimationCurve fail: curveStr=" + curveStr);
            return ret;
        }

        Keyframe[] frames = ConvertToKeyFrames(values);

        ret = new AnimationCurve(frames);

        return ret;
    }

    /// <summary>
    /// Four integers in the order driftBackId, driftDownId, normalBackId, normalDownId, as written
    /// by EffectGroupToString. Any other count gives null.
    /// </summary>
    static CarLogic.EffectGroup ConvertToEffectGroup(string valueStr)
    {
        CarLogic.EffectGroup ret = null;

        string[] values = valueStr.Split(SPLIT_SYMBOL);
        if (null == values || values.Length != 4)
        {
            D.LogWarning("ConvertToEffectGroup fail: valueStr=" + valueStr);
            return ret;
        }

        ret = new CarLogic.EffectGroup();
        ret.driftBackId = int.Parse(values[0]);
        ret.driftDownId = int.Parse(values[1]);
        ret.normalBackId = int.Parse(values[2]);
        ret.normalDownId = int.Parse(values[3]);

        return ret;
    }

    /// <summary>
    /// Five floats in the order asymptoteSlip, asymptoteValue, extremumSlip, extremumValue,
    /// stiffness. A wrong count returns a default WheelFrictionCurve with every field zero.
    /// </summary>
    static WheelFrictionCurve ConvertToWheelFrictionCurve(string valueStr)
    {
        WheelFrictionCurve curve = new WheelFrictionCurve();

        string[] values = valueStr.Split(SPLIT_SYMBOL);
        if (null == values || (values.Length != 5))
        {
            D.LogWarning("ConvertToWheelFrictionCurve fail: valueStr=" + valueStr);
            return curve;
        }

        curve.asymptoteSlip = float.Parse(values[0], CultureInfo.InvariantCulture);
        curve.asymptoteValue = float.Parse(values[1], CultureInfo.InvariantCulture);
        curve.extremumSlip = float.Parse(values[2], CultureInfo.InvariantCulture);
        curve.extremumValue = float.Parse(values[3], CultureInfo.InvariantCulture);
        curve.stiffness = float.Parse(values[4], CultureInfo.InvariantCulture);

        return curve;
    }

    /// <summary>
    /// Same replacement rule as GetComponentArray: one anchor per string, or a zero-length array
    /// with a warning when the list is null or empty.
    /// </summary>
    static void GetEffectAnchorArray(ref CarLogic.EffectAnchor[] targets, List<string> values)
    {
        if (null != values && values.Count > 0)
        {
            targets = new CarLogic.EffectAnchor[values.Count];

            for (int i = 0; i < values.Count; i++)
            {
                targets[i] = ConvertToEffectAnchor(values[i]);
            }
        }
        else
        {
            targets = new CarLogic.EffectAnchor[0];
            D.LogWarning("GetEffectAnchorArray fail");
        }
    }

    /// <summary>
    /// Builds the name path from parent down to target, excluding parent, by walking target's
    /// ancestors; for example, Wheel under Axle under the car root gives Axle/Wheel. Returns null
    /// for a null target and when parent isn't an ancestor. It also returns null when target is
    /// parent itself, since the walk starts at target's parent.
    /// </summary>
    static string NodePathUtilParent(Transform target, Transform parent, char split = '/')
    {
        if (target == null)
        {
            return null;
        }

        string path = target.name;

        Transform p = target.parent;
        while (p != null && p != parent)
        {
            path = p.name + split + path;
            p = p.parent;
        }

        // The loop stopped at the scene root without meeting parent. With a null parent the two
        // are equal, so the full path from the scene root is returned.
        if (p != parent)
            return null;

        return path;
    }

    /// <summary>
    /// One path per element in array order, with an empty string for a null element. A null parent
    /// or a null or empty array gives an empty list and a warning.
    /// </summary>
    static List<string> GetObjectsPath<T>(GameObject parent, T[] objects) where T : Component
    {
        List<string> ret = new List<string>();

        if (null != parent && objects != null && objects.Length > 0)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                if (null != objects[i])
                {
                    ret.Add(NodePathUtilParent(objects[i].gameObject.transform, parent.transform, '/'));
                }
                else
                {
                    ret.Add(string.Empty);
                }
            }

        }
        else
        {
            D.LogWarning("GetObjectsPath fail");
        }

        return ret;
    }

    /// <summary>
    /// Invariant culture keeps '.' as the decimal mark, so ';' stays the only separator; for
    /// example, (1.5, 0, -2) gives 1.5;0;-2.
    /// </summary>
    static string Vector3ToString(Vector3 vector)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", vector.x, vector.y, vector.z);
    }

    /// <summary>
    /// Keys and their fields share the same ';' separator. Two keys therefore give one flat run of
    /// ten values, which ConvertToAnimationCurve regroups by five. A curve with no keys gives the
    /// empty string.
    /// </summary>
    static string AnimationCurveToString(AnimationCurve curve)
    {
        string ret = string.Empty;

        for (int i = 0; i < curve.keys.Length; i++)
        {
            if (i > 0)
            {
                ret += ";";
            }
            ret += string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}", curve.keys[i].time, curve.keys[i].value, curve.keys[i].inTangent, curve.keys[i].outTangent, curve.keys[i].tangentMode);
        }

        return ret;
    }

    /// <summary>
    /// Integers only, so no culture is passed. A null group gives the empty string, which
    /// ConvertToEffectGroup turns back into null.
    /// </summary>
    static string EffectGroupToString(CarLogic.EffectGroup group)
    {
        string ret = string.Empty;

        if ( null != group)
        {
            ret = string.Format("{0};{1};{2};{3}", group.driftBackId, group.driftDownId, group.normalBackId, group.normalDownId);

        }

        return ret;
    }

    /// <summary>
    /// Field order here is the one ConvertToWheelFrictionCurve reads back.
    /// </summary>
    static string WheelFrictionCurveToString(WheelFrictionCurve curve)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}", curve.asymptoteSlip, curve.asymptoteValue, curve.extremumSlip, curve.extremumValue, curve.stiffness);
    }

    /// <summary>
    /// Seven values per anchor, in the order ConvertToEffectAnchor reads. A null or empty array
    /// gives an empty list and a warning, which GetData later turns into a zero-length anchor
    /// array.
    /// </summary>
    static List<string> EffectAnchorsToStringArray(CarLogic.EffectAnchor[] anchors)
    {
        List<string> ret = new List<string>();

        if (null != anchors && anchors.Length > 0)
        {
            for (int i = 0; i < anchors.Length; i++)
            {
                ret.Add(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5};{6}", anchors[i].Position.x, anchors[i].Position.y, anchors[i].Position.z, anchors[i].Rotation.x, anchors[i].Rotation.y, anchors[i].Rotation.z, anchors[i].Rotation.w));
            }
        }
        else
        {
            D.LogWarning("EffectAnchorsToStringArray fail");
        }

        return ret;
    }
}
