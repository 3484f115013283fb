/*
 * Merges a role record for the current user into a JSON account list kept by the Android plugin
 * layer, then writes the list back. SaveAccountInfo returns early unless the account-saving flag
 * is set. Otherwise it encodes "serverId_roleId" with the constant key, reads the stored text, has
 * AddAccountInfo merge the new role into it, and saves the result. The stored value is an array of
 * entries, each holding a userId and a roleInfo array of records built by CreateRoleInfo. UID is
 * the user id the merge matches on.
 */
using UnityEngine;
using LitJson;

using System.Security.Cryptography; 



public static class AccountUtil
{
    public static string UID;
    public static string Token;
    public static string UID_NoPrefix = string.Empty;

    public static void SaveAccountInfo(string serverId,string roleId,string roleName,string roleLevel, string channelId)
    {
		if (!bellera.BelleRaUtil.getInstance().NeedSaveAccount){
			return;
		}
		
        // For serverId "3" and roleId "1001" the encoded source is "3_1001".
        string source = serverId + "_" + roleId;
		string code = AndroidPlugins.EnCode(source, EncryptKey);
        string accountInfo = AndroidPlugins.ReadAccountInfo();
		
        string newAccountInfo = AddAccountInfo(accountInfo, UID, serverId, roleId, roleName, roleLevel, code, channelId);
        AndroidPlugins.SaveAccountInfo(newAccountInfo);

        D.Log("=======save account info=====" + newAccountInfo);
    }

    /// <summary>
    /// Returns the merged JSON text. Non-empty content is indexed as an array. Every entry whose
    /// userId equals userId gets the role updated in place if one of its roles has the same roleId;
    /// otherwise the role is appended to that entry. If no entry matched, a new user entry with one
    /// role is appended. Empty or null content starts a new list holding just that entry. Example:
    /// an entry for "u1" holding role "r1", given u1 and r2, ends with roles r1 and r2.
    /// </summary>
    private static string AddAccountInfo(string content,string userId, string serverId, string roleId,string roleName, string roleLevel,string code, string channelId)
    {
        JsonData orignJson;
        if (!string.IsNullOrEmpty(content))
        {
            orignJson = JsonData.Parse(content);

            bool isUserExist = false;
            
            for (int i = 0; i < orignJson.Count; i++)
            {
                JsonData items = orignJson[i];
                if (items["userId"].ToString() != userId)
                {
                    continue;
                }

                isUserExist = true;
                bool isRoleExist = false;

                JsonData roles = items["roleInfo"];
                for (int j = 0; j < roles.Count; j++)
                {
                    JsonData roleInfo = roles[j];
                    if (roleInfo["roleId"].ToString() != roleId)
                    {
                        continue;
                    }

                    isRoleExist = true;
                    roleInfo["serverId"] = serverId;
                    roleInfo["roleName"] = roleName;
                    roleInfo["roleLevel"] = roleLevel;
                    roleInfo["code"] = code;
                    roleInfo["channelId"] = channelId;
                }

                // Skips the append so an updated role is not added a second time.
                if (isRoleExist) continue;

                JsonData roleInfo1 = CreateRoleInfo(serverId, roleId, roleName, roleLevel,code, channelId);
                roles.Add(roleInfo1);
            }

            if (!isUserExist)
            {
                JsonData items = new JsonData();
                JsonData roleInfos = new JsonData();
                JsonData roleInfo = CreateRoleInfo(serverId, roleId, roleName, roleLevel, code, channelId);
                roleInfos.Add(roleInfo);
                items["userId"] = userId;
                items["roleInfo"] = roleInfos;
                orignJson.Add(items);
            }
        }
        else
        {
            orignJson = new JsonData();

            JsonData items = new JsonData();
            JsonData roleInfos = new JsonData();
            JsonData roleInfo = CreateRoleInfo(serverId, roleId, roleName, roleLevel, code, channelId);
            roleInfos.Add(roleInfo);
            items["userId"] = userId;
            items["roleInfo"] = roleInfos;
            orignJson.Add(items);
        }

        return orignJson.ToJson();
    }

    const string EncryptKey = "@$%xx#";

    private static JsonData CreateRoleInfo(string serverId,string roleId,string roleName,string roleLevel,string code,string channelId)
    {
        JsonData roleInfo = new JsonData();
        roleInfo["roleId"] = roleId;
        roleInfo["serverId"] = serverId;
        roleInfo["roleName"] = roleName;
        roleInfo["roleLevel"] = roleLevel;
        roleInfo["code"] = code;
        roleInfo["channelId"] = channelId;

        return roleInfo;
    }
}
