/*
 * Plain data classes for rankings: one leaderboard row, award and reward descriptions, and
 * ShadowFileInfo, which is also built from server JSON. ParseList turns a JSON array into a
 * dictionary keyed by role id and reads each element with Parse.
 */
using System.Collections.Generic;
using LitJson;
using Glow11;
using UnityEngine;

// 排行榜排名条目信息结构
public class RankItemVo {
    public int rankPlayerId; // 排行玩家ID
    public int rankType;
    public int rankIndex; // 条目序号（1，2，3，...）
    public int rankScore; // 排行分数
    public int rankLevel; // 排行等级
    public int vip;
    public int logoId;
    public int svipGrade;
    public int svipLevel;
    /// <summary>
    /// Defaults to empty rather than null.
    /// </summary>
    public string rankPlayerName = string.Empty;
    public SexType sex = SexType.male; // 排行玩家性别
    public QQPrivilegesPlayerInfo QqPrivilegesPlayerInfo = new QQPrivilegesPlayerInfo();
    public int rankFereId;
    public string rankFereName = string.Empty;
    public SexType rankFereSex = SexType.male;
    public int vip2;
    public string avatar = string.Empty;
    public int fereSvipGrade;
    public int fereSviplevel;
    public QQPrivilegesPlayerInfo fereQqPrivilegesPlayerInfo = new QQPrivilegesPlayerInfo();
    public int qualifyRank = 1; // 排位赛段位
}

public class RankAwardInfoVo {
    public int From;
    public int To;
    public int BoxId;
    public int rankType;
    public string reward = string.Empty;
}

public class RankRewardVo {
    public int templateId;
    public int count;
    public int validate;
}

public class ShadowFileInfo {
    public int RoleId;
    public string File; // 文件名占位，排行下载是使用影子文件id代替
    public int Score;
    public int FileSize;
    public int coinCount;
    public int Reward;
    public bool Active;

    public static Dictionary<int, ShadowFileInfo> ParseList(JsonArray datas) {
        var ret = new Dictionary<int, ShadowFileInfo>();
        foreach (JsonData data in datas) {
            ShadowFileInfo item = Parse(data);
            int key = item.RoleId;
            // A role id that appears twice keeps the later element, so the result has at most one
            // entry per role.
            if (ret.ContainsKey(key)) {
                ret[key] = item;
            }
            else {
                ret.Add(key, item);
            }
        }

        return ret;
    }

    public static ShadowFileInfo Parse(JsonData data) {
        var info = new ShadowFileInfo();
        info.RoleId = JsonDataEx.Get<int>(data, "role_id");
        info.File = JsonDataEx.Get<string>(data, "file");
        info.Score = JsonDataEx.Get<int>(data, "score");
        // The JSON keys differ from the field names here: FileSize comes from "size" and coinCount
        // from "cost".
        info.FileSize = JsonDataEx.Get<int>(data, "size");
        info.coinCount = JsonDataEx.Get<int>(data, "cost");
        info.Reward = JsonDataEx.Get<int>(data, "reward");
        // Active is true only for exactly 1; 0, 2 or any other number reads as inactive.
        info.Active = JsonDataEx.Get<int>(data, "active") == 1;

        return info;
    }
}
