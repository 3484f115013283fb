using UnityEngine;

/// <summary>
/// Name and rank icon of the car set in carInfo.
/// </summary>
public class UICarInfo : MonoBehaviour
{
    public UILabel LblCarName;
    public UISprite SprCarRank;

    private CarVO _carInfo;

    public CarVO carInfo
    {
        get { return _carInfo; }
        set
        {
            _carInfo = value;
            LblCarName.text = value.CarName;
            SprCarRank.spriteName = GarageViewModel.Instance.GetCarRankIconName(value);
        }
    }
}
