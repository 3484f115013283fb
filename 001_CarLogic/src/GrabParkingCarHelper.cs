/*
 * Wraps a CarVO built from a car id and returns the display name and level-icon data for it. The
 * name joins CarName and quality with "-", and R1 cars show no level icon.
 */
using UnityEngine;
using CarRaceGlobal;

public class GrabParkingCarHelper
{
    private GrabParkingCarHelper()
    {
        
    }
    public GrabParkingCarHelper(int carId)
    {
       _carVO = new CarVO();
       _carVO.car_id = carId;
    }
    private CarVO _carVO;

    public string getCarName()
    {
        return _carVO.CarName +"-" + _carVO.carInfo.m_carQuality;
    }

    public bool isNeedShowCarLevelIcon()
    {
        CarLevelClass carLevel = _carVO.carLevel;
        if (carLevel == CarLevelClass.R1)
        {
            return false;
        }
        return true;
    }

    public string getCarLevelIconName()
    {
        CarLevelClass carLevel = _carVO.carLevel;
        // GarageViewModel resolves the icon name for the level, so this view and the garage use
        // the same icon.
        return GarageViewModel.Instance.GetCarLevelIconName(carLevel);
    }
}
