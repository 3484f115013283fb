/*
 * Fans one car's data out to six stat bars, each a UICarBasicBar wired in the scene. Every method
 * passes each bar the same DeviceType and CarBaseInfoType pair, so a pairing changed in one method
 * must be changed in all four to keep the bars consistent. ShowBasicInfo shows plain values, and
 * CompareTwoCar and CompareNextCar show the difference between two cars. CompareNextDevice
 * previews one device level up, and RePlay reruns the bars' grow animation without recomputing
 * anything.
 */
using UnityEngine;

public class UICarBarList : MonoBehaviour {

	/// <summary>
	/// All six bar references must be assigned in the inspector; no method here checks them for
	/// null.
	/// </summary>
	public UICarBasicBar MaxSpeedBar;
	public UICarBasicBar AccelerationBar;
	public UICarBasicBar SteerBar;
	public UICarBasicBar GasBar;
	public UICarBasicBar BigPowerBar;
	public UICarBasicBar DriftBar;
    //motor info
    public void ShowBasicInfo(CarVO vo)
    {
        MaxSpeedBar.ShowBasicInfo(vo, DeviceType.LineSpeed, CarBaseInfoType.MaxSpeed);
        AccelerationBar.ShowBasicInfo(vo, DeviceType.AccPower, CarBaseInfoType.AccSpeed);
        SteerBar.ShowBasicInfo(vo, DeviceType.JetPower, CarBaseInfoType.Steer);
        GasBar.ShowBasicInfo(vo, DeviceType.GasRate, CarBaseInfoType.GasCollection);
        BigPowerBar.ShowBasicInfo(vo, DeviceType.JetTime, CarBaseInfoType.BigPower);
        DriftBar.ShowBasicInfo(vo, DeviceType.MaxSpeed, CarBaseInfoType.Drift);
    }

    //区别两台車
    public void CompareTwoCar(CarVO lhs, CarVO rhs)
    {
        // Each bar works out lhs minus rhs itself; see UICarBasicBar.CompareCar for how the sign
        // of that difference picks the bars and colours.
        MaxSpeedBar.CompareCar(lhs,rhs, DeviceType.LineSpeed, CarBaseInfoType.MaxSpeed);
        AccelerationBar.CompareCar(lhs, rhs, DeviceType.AccPower, CarBaseInfoType.AccSpeed);
        SteerBar.CompareCar(lhs, rhs, DeviceType.JetPower, CarBaseInfoType.Steer);
        GasBar.CompareCar(lhs, rhs, DeviceType.GasRate, CarBaseInfoType.GasCollection);
        BigPowerBar.CompareCar(lhs, rhs, DeviceType.JetTime, CarBaseInfoType.BigPower);
        DriftBar.CompareCar(lhs, rhs, DeviceType.MaxSpeed, CarBaseInfoType.Drift);
    }

    
     //compare with next one.
    public void CompareNextDevice(CarVO vo)
    {
        //如果這台車可以升级則顯示目前的數訖
        if(vo.CanCarUpgrade())
        {
            //show upgrade value
            MaxSpeedBar.ShowBasicInfo(vo, DeviceType.LineSpeed, CarBaseInfoType.MaxSpeed);
            AccelerationBar.ShowBasicInfo(vo, DeviceType.AccPower, CarBaseInfoType.AccSpeed);
            SteerBar.ShowBasicInfo(vo, DeviceType.JetPower, CarBaseInfoType.Steer);
            GasBar.ShowBasicInfo(vo, DeviceType.GasRate, CarBaseInfoType.GasCollection);
            BigPowerBar.ShowBasicInfo(vo, DeviceType.JetTime, CarBaseInfoType.BigPower);
            DriftBar.ShowBasicInfo(vo, DeviceType.MaxSpeed, CarBaseInfoType.Drift);
        }else
        {
            // Reached only when CanCarUpgrade() returns false; each bar then samples vo at its
            // current device level and at one level above.
            MaxSpeedBar.CompareNextDevice(vo,DeviceType.LineSpeed,   CarBaseInfoType.MaxSpeed);
            AccelerationBar.CompareNextDevice(vo, DeviceType.AccPower, CarBaseInfoType.AccSpeed);
            SteerBar.CompareNextDevice(vo, DeviceType.JetPower, CarBaseInfoType.Steer);
            GasBar.CompareNextDevice(vo, DeviceType.GasRate, CarBaseInfoType.GasCollection);
            BigPowerBar.CompareNextDevice(vo, DeviceType.JetTime, CarBaseInfoType.BigPower);
            DriftBar.CompareNextDevice(vo, DeviceType.MaxSpeed, CarBaseInfoType.Drift);
        }
    }

    //compare next car.
    public void CompareNextCar(CarVO curVo, CarVO nextVo)
    {
        // A next car id of zero or below means there is no next car, so only curVo's values are
        // shown and nextVo is never read. It may be null in that case, but otherwise it must be a
        // real CarVO, because CompareCar reads its device levels.
        if(curVo.GetNextCarId() <=0)
        {
            MaxSpeedBar.ShowBasicInfo(curVo, DeviceType.LineSpeed, CarBaseInfoType.MaxSpeed);
            AccelerationBar.ShowBasicInfo(curVo, DeviceType.AccPower, CarBaseInfoType.AccSpeed);
            SteerBar.ShowBasicInfo(curVo, DeviceType.JetPower, CarBaseInfoType.Steer);
            GasBar.ShowBasicInfo(curVo, DeviceType.GasRate, CarBaseInfoType.GasCollection);
            BigPowerBar.ShowBasicInfo(curVo, DeviceType.JetTime, CarBaseInfoType.BigPower);
            DriftBar.ShowBasicInfo(curVo, DeviceType.MaxSpeed, CarBaseInfoType.Drift);

            return;
        }
        //如果下一台車不是空的顯示兩台車的差別
        MaxSpeedBar.CompareCar(curVo,nextVo, DeviceType.LineSpeed, CarBaseInfoType.MaxSpeed);
        AccelerationBar.CompareCar(curVo, nextVo, DeviceType.AccPower, CarBaseInfoType.AccSpeed);
        SteerBar.CompareCar(curVo, nextVo, DeviceType.JetPower, CarBaseInfoType.Steer);
        GasBar.CompareCar(curVo, nextVo, DeviceType.GasRate, CarBaseInfoType.GasCollection);
        BigPowerBar.CompareCar(curVo, nextVo, DeviceType.JetTime, CarBaseInfoType.BigPower);
        DriftBar.CompareCar(curVo, nextVo, DeviceType.MaxSpeed, CarBaseInfoType.Drift);
    }

    /// <summary>
    /// Replays each bar from width 1 to the width it already has, so it only shows something after
    /// one of the Show or Compare methods has set the widths.
    /// </summary>
    public void RePlay(){
        MaxSpeedBar.RePlay();
        AccelerationBar.RePlay();
        SteerBar.RePlay();
        GasBar.RePlay();
        BigPowerBar.RePlay();
        DriftBar.RePlay();
    }
}
