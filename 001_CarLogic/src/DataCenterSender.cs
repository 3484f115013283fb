using System.Collections.Generic;

/// <summary>
/// Posts analytics events to the ambush (data center) URL. Setting URL to empty makes it read the
/// zone's configured URL again on the next send.
/// </summary>
public class DataCenterSender : Singleton<DataCenterSender>, IInit
{
    private string _url = string.Empty;

    public string URL
    {
        get
        {
            if (string.IsNullOrEmpty(_url))
            {
                _url = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.AmbushUrl;
            }
            return _url;
        }
        set { _url = value; }
    }

    public void Init()
    {
    }

    public void SendToServer(int eventId, string eventName, Dictionary<string, string> dataDic)
    {
        if (string.IsNullOrEmpty(URL))
        {
            return;
        }
        Dictionary<string, string> postParams = dataDic != null ? new Dictionary<string, string>(dataDic) : new Dictionary<string, string>();
        postParams["eventId"] = eventId.ToString();
        postParams["eventName"] = eventName;
        HttpUtil.PostDatas(URL, postParams, (status, bytes) => { }, null, false);
    }
}
