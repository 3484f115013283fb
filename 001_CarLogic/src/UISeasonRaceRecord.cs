/*
 * Shows qualifying records in a wrap table. Each enable requests the first page of up to
 * c_SeasonRecordPageCount records. The reply callback copies the data into _records and resizes
 * the table. The table then calls OnItemChange to fill each visible row from _records.
 */
using UnityEngine;

/// <summary>
/// Qualifying record page: on show it requests the first page of season records and lists map,
/// car, rank and points.
/// </summary>
public class UISeasonRaceRecord : MonoBehaviour
{
    public UIWrapTable WrapTable;

    private ChampionSeasonRecordItem[] _records = new ChampionSeasonRecordItem[0];

    public bool Visable
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    void OnEnable()
    {
        WrapTable.OnItemChange = OnItemChange;
        MatchRaceData data = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
        data.ReqQualifyingRecord(0, MatchRaceData.c_SeasonRecordPageCount, () =>
        {
            // A null reply becomes an empty array, so the table is sized to zero rows.
            _records = data.SeasonRecordData ?? new ChampionSeasonRecordItem[0];
            WrapTable.UpdateWrapTable(_records.Length);
        });
    }

    void OnItemChange(int index, Transform tran)
    {
        ChampionSeasonRecordItem item = _records[index];
        MapInfo map = Singleton<MapConfig>.Instance.GetMap(item.mapId);
        // A map id that is missing from MapConfig shows an empty name.
        tran.Find<UILabel>("LabelMap").text = map != null ? map.mapName : string.Empty;
        tran.Find<UILabel>("LabelCar").text = new CarVO { car_id = item.carId }.CarName;
        tran.Find<UILabel>("LabelRank").text = item.raceRank.ToString();
        tran.Find<UILabel>("LabelPoint").text = item.racePoint.ToString();
    }

    public void OnBtnClose()
    {
        Visable = false;
    }
}
