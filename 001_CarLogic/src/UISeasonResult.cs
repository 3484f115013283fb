/*
 * Shows last season's final rank each time the panel is enabled. The badge sprite and description
 * are always set, while step, front and back textures are set only for rank ids above 1. The rank
 * effect shows for ids 2 and up and the no-rank sprite otherwise, then
 * ChampionRaceSend.RequestShowLastSeasonRank is called.
 */
using UnityEngine;

public class UISeasonResult : MonoBehaviour {
    public GameObject ChampionQualifying;
    public UILabel lblTitle;
    public UISprite spriteQualifying;
    public MeshRenderer stepsRender;
    public MeshRenderer frontRender;
    public MeshRenderer backRender;
    public GameObject effectQualify;
    public GameObject spriteQualifyNone;

    private void OnEnable()
    {
        SeasonRankInfo qualifyInfo = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.LastSeasonRank;
        // With no last-season rank recorded, nothing is updated and no request is sent.
        if (qualifyInfo == null)
        {
            return;
        }

        spriteQualifying.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(qualifyInfo);
        lblTitle.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(qualifyInfo);
        if (qualifyInfo.id > 1)
        {
            stepsRender.enabled = qualifyInfo.steps == 0 ? false : true;
            Singleton<MatchConfig>.Instance.SetSeasonStepTexture(qualifyInfo, (tx) =>
            {
                stepsRender.material.SetTexture("_MainTex", tx);
            });

            Singleton<MatchConfig>.Instance.SetSeasonRankTexture(qualifyInfo, (tx) =>
            {
                frontRender.material.SetTexture("_MainTex", tx);
            }, false);

            Singleton<MatchConfig>.Instance.SetSeasonRankTexture(qualifyInfo, (tx) =>
            {
                backRender.material.SetTexture("_AlphaTex", tx);
            }, true);
        }
        effectQualify.SetActive(qualifyInfo.id >= 2? true: false);
        spriteQualifyNone.SetActive(qualifyInfo.id < 2 ? true : false);
        ChampionRaceSend.RequestShowLastSeasonRank();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closing hides this panel and shows the ChampionQualifying object in its place.
    /// </summary>
    public void OnCloseButtonClick()
    {
        this.gameObject.SetActive(false);
        ChampionQualifying.SetActive(true);
    }
}
