using System;
using UnityEngine;

/// <summary>
/// Refit panel of the shown car: one slot per device type; choosing a slot makes it the current
/// device (reported to the garage), and refit upgrades it with a low or high part.
/// </summary>
public class CarUpgradeViewCtrl : MonoBehaviour
{
    public CarDeveiceViewCtrl[] DeviceCtrls;
    public CarDeveiceViewCtrl _currentDeviceCtrl;
    public Action<CarDeveiceViewCtrl> _delegateCurrentDeviceChange;

    public void OnChangeCar()
    {
        CarVO vo = GarageViewModel.Instance.ShowCar;
        foreach (CarDeveiceViewCtrl ctrl in DeviceCtrls)
        {
            ctrl.InitDelegate(OnCurrentDeviceChange);
            ctrl.InitDeviceState(vo.GetDeviceState(ctrl._deviceType));
            ctrl.UpdateDeviceIcon();
        }
        if (_currentDeviceCtrl != null)
        {
            OnCurrentDeviceChange(_currentDeviceCtrl);
        }
    }

    void OnCurrentDeviceChange(CarDeveiceViewCtrl ctrl)
    {
        _currentDeviceCtrl = ctrl;
        if (_delegateCurrentDeviceChange != null)
        {
            _delegateCurrentDeviceChange(ctrl);
        }
    }

    public void OnBtnRefitLow()
    {
        Refit(UpgradeType.Upgrade_Low);
    }

    public void OnBtnRefitHigh()
    {
        Refit(UpgradeType.Upgrade_High);
    }

    void Refit(UpgradeType type)
    {
        if (_currentDeviceCtrl == null)
        {
            return;
        }
        string strError = string.Empty;
        GarageViewModel.Instance.RequestRefitCar(ref strError, _currentDeviceCtrl._deviceType, type);
        if (!string.IsNullOrEmpty(strError))
        {
            Toast.MakeText(strError);
        }
    }
}
