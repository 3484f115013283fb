using UnityEngine;

/// <summary>
/// A player card of the cupid fast invite: name, level, glamour, city and signature, the hot sign,
/// and the shot place where the card's 3D view is rendered.
/// </summary>
public class CupidPlayerCard : MonoBehaviour
{
    public UILabel LblName;
    public UILabel LblLevel;
    public UILabel LblGlamour;
    public UILabel LblCity;
    public UILabel LblSignature;
    public GameObject HotSign;
    public ShotPlace shotPlace;

    public void Init(PlayerCard card, bool isHot)
    {
        LblName.text = card.playerName;
        LblLevel.text = UIText.Str("LV{0}", card.level);
        LblGlamour.text = card.glamour.ToString();
        LblCity.text = card.city;
        LblSignature.text = card.signature;
        HotSign.SetActive(isHot);
    }

    public void SetShotPlacePostion(Vector3 pos)
    {
        shotPlace.transform.position = pos;
    }
}
