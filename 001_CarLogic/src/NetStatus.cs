/*
 * Shows the device's network type and measured delay as a signal icon and a coloured millisecond
 * label. Awake looks up the sprites and the label by child name under its parent. Update then
 * polls Unity's reachability every few frames and builds a sprite name from the network type plus
 * a delay band read from NetStatusData. In WithoutInfo mode, a button toggles the info point and
 * ResetShowInfo hides it.
 */
using UnityEngine;
using CarRaceGlobal;
public class NetStatus : MonoBehaviour
{
    #region ui control

    GameObject NetInfopoint;
    UISprite netSprite;

    UISprite netSpriteSmall;

    UIAnchorCamera anchor;
    GameObject InfoBox;
    UILabel LabelNetStatus;
    #endregion
    #region median parameter
    private const float NetFine = 120.0f;
    private const float NetMide = 220.0f;
    private const float NetBad = 220.0f;

    private const string cellularNet = "Common2_shuju_background_Normal";
    private const string wifiNet = "Common2_wifi_background_Normal";
    private const string noNet = "NoNet";
    #endregion
    public Infomode NetStatusInfomode = Infomode.HaveInfo;
    #region self-function
    void Awake()
    {
        #region ui componet init
        // Any depth of 99 or more is set to exactly 99, so this panel's depth stays at or below
        // 99.
        if (this.transform.parent.parent.GetComponent<UIPanel>().depth >= 99) 
        {
            this.transform.parent.parent.GetComponent<UIPanel>().depth = 99;
        }
        // Expects siblings named NetInfopoint, SpriteNetBig and Info, with SpriteNetSmall and
        // LabelNetStatus under Info.
        NetInfopoint = this.transform.parent.FindChild("NetInfopoint").gameObject;
        netSprite = this.transform.parent.FindChild("SpriteNetBig").GetComponent<UISprite>();
        InfoBox = this.transform.parent.FindChild("Info").gameObject;
        netSpriteSmall = InfoBox.transform.FindChild("SpriteNetSmall").GetComponent<UISprite>();
        LabelNetStatus = InfoBox.transform.FindChild("LabelNetStatus").GetComponent<UILabel>();

        #endregion
        Init();
    }
    public void Init(Infomode infomode = Infomode.Default)
    {
    }
    /// <summary>
    /// The counter is static, so all NetStatus instances share it and each one's Update advances
    /// it.
    /// </summary>
    public static int frameCount = 0;
    void Update()
    {
        // Refreshes on the first frame, then resets to 1 and increments to 2. The next refresh
        // comes when the counter reaches 10, nine frames later.
        if (frameCount % 10 == 0)
        {
            NetEnum netStatus = getNetStatus();
            setNetStatusSprite(netStatus);
            frameCount = 1;
        }
        frameCount++;

    }
    NetEnum getNetStatus()
    {
        // Any reachability value not matched below leaves NoNet.
        NetEnum netStatus = NetEnum.NoNet ;

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            netStatus = NetEnum.cellular;
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            netStatus = NetEnum.wifi;
        else if (Application.internetReachability == NetworkReachability.NotReachable)
                netStatus = NetEnum.NoNet;

        return netStatus;
    }

    /// <summary>
    /// View
    /// </summary>
    /// <param name="netStatus"></param>
   void setNetStatusSprite(NetEnum netStatus)
    {
        string spriteName = string.Empty;
        // With no network, the name is always the wifi sprite with suffix 4, and the label keeps
        // its last colour.
        if (netStatus == NetEnum.NoNet)
        {
            spriteName = (netStatus == NetEnum.cellular ? cellularNet : wifiNet + "4");
        }
        else if (netStatus == NetEnum.cellular || netStatus == NetEnum.wifi)
        {
            spriteName = (netStatus == NetEnum.cellular ? cellularNet : wifiNet);
            // Delay bands are: below 120 ms gives suffix 1 and green, below 220 ms gives suffix 2
            // and orange, otherwise suffix 3 and red. For example, a 150 ms wifi delay gives the
            // wifi name plus 2.
            if (NetStatusData.Instance.TimeDelay < NetFine)
            {
                spriteName += '1';
                LabelNetStatus.color = new Color((float)5 / 255, (float)221 / 255, (float)12 / 255);
            }
            else if(NetStatusData.Instance.TimeDelay <NetMide)
            {
                spriteName += '2';
                LabelNetStatus.color = new Color((float)255 / 255, (float)153 / 255, (float)34 / 255); ;
            }
            else
            {
                spriteName += '3';
                LabelNetStatus.color = new Color((float)255 / 255, (float)80 / 255, (float)57 / 255);
            }
           
        }
        // The shown delay is clamped to 0..999, so a 1500 ms delay reads 999ms.
        LabelNetStatus.text = Mathf.Clamp((int)NetStatusData.Instance.TimeDelay, 0, 999).ToString() + "ms";
        // Both sprites are set only when the big sprite's name changes, which keeps the two in
        // step.
        if (netSprite.spriteName != spriteName)
        {
            netSprite.spriteName = spriteName;
            netSpriteSmall.spriteName = spriteName;
        }
    }

    public void SetVisible(bool bVisible)
    {
        NGUITools.SetActive(NetInfopoint, bVisible );
    }

    public void OnShowInfoButtonDown()
    {
        // Only WithoutInfo mode toggles the info point; other modes ignore the button.
        if (NetStatusInfomode == Infomode.WithoutInfo)
        {
            SetVisible(!NetInfopoint.activeInHierarchy);
        }
    }

    public void ResetShowInfo()
    {
        if (NetStatusInfomode == Infomode.WithoutInfo)
        {
            SetVisible(false);
        }
    }
    #endregion

}
