using LitJson;

namespace HeroSdk
{
    /// <summary>
    /// The current role's data as the JSON string the helper plug-in takes in RoleInfoSubmit.
    /// </summary>
    public class HeroHelperRoleInfo
    {
        public override string ToString()
        {
            PlayerData player = PlayerData.Data;
            JsonData json = new JsonData();
            json["roleId"] = player.PlayerId.ToString();
            json["roleName"] = player.PlayerName;
            json["roleLevel"] = player.Level.ToString();
            json["vipLevel"] = player.VipLevel.ToString();
            json["diamond"] = player.Diamond.ToString();
            json["serverId"] = player.ServerId.ToString();
            return json.ToJson();
        }
    }
}
