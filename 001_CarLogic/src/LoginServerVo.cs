/*
 * Holds one game server entry built from server-list JSON: its id, name, load, state, service URLs
 * and a list of login endpoints. Parse fills the fields and appends each login host and port.
 * SetLoginServer then hands out those endpoints in turn, starting at the index the JSON gave.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class LoginServerVo
{
    /// <summary>
    /// One login endpoint, made of a host and a port.
    /// </summary>
    private class UrlPort
    {
        public string URL = string.Empty;
        public int Port = 0;
        public UrlPort(string url, int port)
        {
            URL = url;
            Port = port;
        }
    }

    public string ServerName = string.Empty;

    [System.Obsolete("这个值是无效的, 并没有什么卵用")]
    public string ZoneName = string.Empty;

	public int ServerId = -1;
	public ServerState State = ServerState.NONE;
    public string countPerPage;
    public string OrderUrl;
    public string ShadowUrl;
    public string IapReceiptUrl;
    public string ConfigUrl;
    public ServerLoad Load;
    public string customStateName;
    private List<UrlPort> Servers = new List<UrlPort>();
    /// <summary>
    /// The next endpoint to hand out. Parse sets it from loginIdx, and SetLoginServer wraps it into
    /// range before each use.
    /// </summary>
    private int index = 0;

    #region Server Choose
    public string Key { get { return ServerName; } }

    public void RandomServers()
    {
        D.Log("loginIdx:\t" + index + "\tCount:\t" + Servers.Count);
    }

    public void AddServer(string url, int port)
    {
        Servers.Add(new UrlPort(url, port));
    }

    public void SetLoginServer(out string url, out int port)
    {
        // Round-robin: with 3 endpoints and loginIdx 4, 4 % 3 = 1 returns Servers[1] and leaves
        // index at 2. The next calls return Servers[2], then index 3 wraps to 0. At least one
        // endpoint must have been added first, since modulo by zero throws.
        index %= Servers.Count;

        UrlPort curUrl = Servers[index];
        url = curUrl.URL;
        port = curUrl.Port;
        index++;
    }
    #endregion

    public string GetServerStateText()
    {
        switch (this.State)
        {
            case ServerState.FULL:
                return Singleton<UIText>.Instance.GetTextValue("LoginView_ServerZoneState_FULL");
            case ServerState.NEW:
                return Singleton<UIText>.Instance.GetTextValue("LoginView_ServerZoneState_NEW");
            case ServerState.RECOMMEND:
                return Singleton<UIText>.Instance.GetTextValue("LoginView_ServerZoneState_RECOMMEND");
            case ServerState.MAINTENANCE:
                return Singleton<UIText>.Instance.GetTextValue("LoginView_ServerZoneState_MAINTENANCE");
            case ServerState.TESTING:
                return Singleton<UIText>.Instance.GetTextValue("LoginView_ServerZoneState_TESTING");
            // States without their own text, such as CUSTOM and NONE, return an empty string.
            default:
                return string.Empty;
        }
    }

    public override string ToString()
    {
        string str = string.Empty;
        // Builds one line per login endpoint, which is appended after the name and state.
        for (int i = 0; i < Servers.Count; i++)
            str += "Url:\t" + Servers[i].URL + "\tPort:\t" + Servers[i].Port + "\n";
        return string.Format(@"ServerName:{0}
                            ServerState:{1}
                            List:{2}", ServerName, State, str);
    }

    public void Parse(JsonData server)
    {
        ServerId = server.Get<int>("id");
        ServerName = server.Get<string>("name");
        // Enum.Parse throws on a name that matches no ServerLoad member; the same holds for state
        // below.
        Load = (ServerLoad)System.Enum.Parse(typeof(ServerLoad), server.Get<string>("load"));

        JsonData services = server.GetJsonData("services");
        OrderUrl = services.Get<string>("order");
        ShadowUrl = services.Get<string>("shadow");
        // The config entry is optional. Without it, ConfigUrl keeps its previous value, which is
        // null on a new object.
        if (services.ContainsKey("config"))
        {
            ConfigUrl = services.GetJsonData("config").Get<string>("file");
        }
        IapReceiptUrl = services.Get<string>("iapReceiptUrl");
        State = (ServerState)System.Enum.Parse(typeof(ServerState), server.Get<string>("state"));
        if (State == ServerState.CUSTOM)
        {
            customStateName = server.Get<string>("customStateName");
        }

        JsonArray logins = server.Get<JsonArray>("logins");
        index = server.Get<int>("loginIdx");
        // Endpoints are appended to the existing list, so parsing twice on one object keeps the
        // earlier endpoints as well.
        for (int j = 0; j < logins.Count; j++)
        {
            string url = (logins[j] as JsonData).Get<string>("host");
            int port = (logins[j] as JsonData).Get<int>("port");
            AddServer(url, port);
        }
    }
}
