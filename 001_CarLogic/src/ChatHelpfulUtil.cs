/*
 * Static helpers for the chat system, grouped into four jobs. They map colour settings to chat
 * colour enums and wrap text in colour markup. They build tagged message strings such as guild,
 * VIP, rank, player-link, invitation and voice tags. They handle chat-link jumps to a guild page
 * or a PVP room, and they classify, filter and send channel messages. The class holds no state of
 * its own; it reads shared singletons (GlobalData, SceneManager, UIText) and the static chat
 * tables. ChatToPvp pauses other popups and relies on ResumeChatToPvpGoto to undo that pause,
 * either on the next scene entry or after a delay.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using Glow11;

/// <summary>
/// 聊天相关公用方法
/// </summary>
public class ChatHelpfulUtil
{
    /// 将世界的配表（配成枚举值）转换成聊天的配表（并没有配成枚举值，Color里直接配的值）。
    public static Chat_Color_Define WorldMsgColorToChatColor(Chat_Color_WorldMsg worldColor)
    {
        // Commond, Blue, Green, Pink and Purple keep their names. None and any unlisted value fall
        // through to White, so the result is always a defined chat colour.
        switch (worldColor)
        {
            case Chat_Color_WorldMsg.Commond:
                return Chat_Color_Define.Commond;

            case Chat_Color_WorldMsg.Blue:
                return Chat_Color_Define.Blue;

            case Chat_Color_WorldMsg.Green:
                return Chat_Color_Define.Green;

            case Chat_Color_WorldMsg.Pink:
                return Chat_Color_Define.Pink;

            case Chat_Color_WorldMsg.Purple:
                return Chat_Color_Define.Purple;

            default:
                return Chat_Color_Define.White;
        }
    }

    /// 得到聊天里真实的颜色定义
    public static Chat_Color_Define GetClientColorDefine(string color)
    {
        // Starts as None so that a colour string not found in the table ends up as White through
        // WorldMsgColorToChatColor.
        Chat_Color_WorldMsg m_MsgColor = Chat_Color_WorldMsg.None;
        // Linear search over the trumpet table, comparing each entry's Key string with the given
        // colour. The first matching entry in enumeration order wins.
        Dictionary<Chat_Color_WorldMsg, ChatPropData.TrumpetDataInfo>.Enumerator e = ChatPropData.DicSeverTrumpetKey.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.Value.Key == color)
            {
                m_MsgColor = e.Current.Key;
                break;
            }
        }
        return WorldMsgColorToChatColor(m_MsgColor);
    }

    /// <summary>
    /// Wraps msg in the ChatColor prefix for the chosen colour and closes it with COLOR_END.
    /// Commond uses the yellow prefix. Any enum value without a case returns msg unchanged, with no
    /// markup.
    /// </summary>
    public static string SetupStrColor(Chat_Color_Define color, string msg)
    {
        switch (color)
        {
            case Chat_Color_Define.Black:
                {
                    msg = ChatColor.World_Black + msg + ChatColor.COLOR_END;
                    break;
                }

            case Chat_Color_Define.Blue:
                {
                    msg = ChatColor.World_Blue + msg + ChatColor.COLOR_END;
                    break;
                }

            case Chat_Color_Define.Green:
                {
                    msg = ChatColor.World_Green + msg + ChatColor.COLOR_END;
                    break;
                }

            case Chat_Color_Define.Pink:
                {
                    msg = ChatColor.World_Pink + msg + ChatColor.COLOR_END;
                    break;
                }

            case Chat_Color_Define.Purple:
                {
                    msg = ChatColor.World_Purple + msg + ChatColor.COLOR_END;
                    break;
                }

            case Chat_Color_Define.White:
                {
                    msg = ChatColor.World_White + msg + ChatColor.COLOR_END;
                    break;
                }

            case Chat_Color_Define.Commond:
                {
                    msg = ChatColor.World_Yellow + msg + ChatColor.COLOR_END;
                    break;
                }
        }
        return msg;
    }

    public static string SetupStrColor(string color, string msg)
    {
        // COLOR_START is a format string that takes the colour text as its {0} argument. The
        // caller must supply the colour in the form that the markup expects.
        return string.Format(ChatColor.COLOR_START, color) + msg + ChatColor.COLOR_END;
    }

    /// 通过段位logo得到icon图片名称
    public static string GetSpritenameByRank(int rankLogo)
    {
        // Stays empty for any logo value not listed below, so callers get an empty sprite name
        // rather than an error.
        string spriteName = string.Empty;
        switch (rankLogo)
        {
            // The 1xx and 3xx logos share the crown sprites and the 2xx and 4xx logos share the
            // cup sprites. In each group the last digit 1 to 4 picks gold, silver, bronze or jade.
            case 101:
                spriteName = "new-gold-crown";
                break;

            case 102:
                spriteName = "new-silver-crown";
                break;

            case 103:
                spriteName = "new-bronze-crown";
                break;

            case 104:
                spriteName = "new-jade-crown";
                break;

            case 201:
                spriteName = "new-gold-cup";
                break;

            case 202:
                spriteName = "new-silver-cup";
                break;

            case 203:
                spriteName = "new-bronze-cup";
                break;

            case 204:
                spriteName = "new-jade-cup";
                break;

            case 301:
                spriteName = "new-gold-crown";
                break;

            case 302:
                spriteName = "new-silver-crown";
                break;

            case 303:
                spriteName = "new-bronze-crown";
                break;

            case 304:
                spriteName = "new-jade-crown";
                break;

            case 401:
                spriteName = "new-gold-cup";
                break;

            case 402:
                spriteName = "new-silver-cup";
                break;

            case 403:
                spriteName = "new-bronze-cup";
                break;

            case 404:
                spriteName = "new-jade-cup";
                break;
        }

        return spriteName;
    }

    //获得当前字符，可以显示的长度
    public static string GetStrWithLimitWidth(string str, float maxWidth, UILabel label, out int strWidth)
    {
        // Takes characters from the start of str while the running pixel width stays within
        // maxWidth. It returns the prefix that fits and reports its width through strWidth.
        string strResult = string.Empty;
        float currWidth = 0f;

        UnityEngine.Font dynamicFont = label.bitmapFont.dynamicFont;

        //请求更新字符纹理
        dynamicFont.RequestCharactersInTexture(str, label.fontSize, UnityEngine.FontStyle.Normal);

        for (int c = 0; c < str.Length; c++)
        {
            char currChar = str[c];
            float width = getCharWidth(dynamicFont, currChar, label.fontSize);
            // Greedy cut: the first character that would overflow ends the scan, even if a
            // narrower character follows. Example: widths 10, 12 and 9 with maxWidth 25 keep the
            // first two (22); the third would make 31.
            if (width + currWidth > maxWidth)
            {
                break;
            }
            else
            {
                currWidth += width;
                strResult += currChar;
            }
        }

        // Adds 0.5 and truncates, so 22.4 reports 22 and 22.5 reports 23. This is correct because
        // the width is never negative.
        strWidth = (int)(currWidth + 0.5);//四舍五入
        return strResult;
    }

    private static float getCharWidth(UnityEngine.Font font, char c, int fontSize)
    {
        // A width under 0.01 means the font gave no usable glyph data. The font size is then used
        // as an estimate of the character's width.
        UnityEngine.CharacterInfo charInfo = new UnityEngine.CharacterInfo();
        font.GetCharacterInfo(c, out charInfo, fontSize, UnityEngine.FontStyle.Normal);
        if (charInfo.width < 0.01f)
        {
            charInfo.width = fontSize;
        }
        return charInfo.width;
    }

    /// <summary>
    /// Cuts input so it holds at most length visible units. A valid face tag counts as one unit and
    /// any other character counts as one. The tag markup is never split in the middle.
    /// </summary>
    public static string GetInputLimitStr(string input, int length = 40)
    {
        int totalCount = 0;
        int curCount = 0;
        int i = 0;
        while (i < input.Length)
        {
            // Only a "<Face:" that starts exactly at position i begins a tag check; text elsewhere
            // is counted character by character.
            if (input.IndexOf("<Face:", i) == i)
            {
                int faceStrHolder = 0;
                int faceEndIndex = input.IndexOf('>', i);
                if (faceEndIndex != -1 && faceEndIndex > i)
                {
                    // The candidate runs from '<' to the first '>' after it, with both included.
                    // ChatFaceInfos decides whether it is a real face.
                    string possibleFaceStr = input.Substring(i, faceEndIndex - i + 1);
                    if (ChatFaceInfos.IsFaceStr(possibleFaceStr))
                    {
                        // The whole tag counts once. Example: with length 3, "ab<Face:x>c" counts
                        // a, b and then the tag (if accepted) as 3, so "ab<Face:x>" is returned.
                        faceStrHolder = faceEndIndex - i + 1;
                        ++curCount;
                        i += faceStrHolder;
                    }
                    else
                    {
                        // A rejected candidate passes over its '<' without counting it, and the
                        // characters after it are then counted one by one.
                        ++i;
                    }
                }
                else
                {
                    ++i;
                }
            }
            else
            {
                ++i;
                ++curCount;
            }
            // totalCount holds the end index of everything consumed so far, which becomes the
            // substring length. With empty input it stays 0 and an empty string is returned.
            totalCount = i;
            // The check comes after a step, so even a length of zero or less consumes one unit
            // before the loop stops.
            if (curCount >= length)
            {
                break;
            }
        }
        return input.Substring(0, totalCount);
    }

    public static string AddFontSizeStr(string msg, int size)
    {
        string s = msg;
        // Only an opening size tag is added; no closing tag is written, so the size applies to the
        // rest of the text.
        s = "<FontS:" + size.ToString() + ">" + msg;
        return s;
    }

    public static string AddColorStr(string msg, string color)
    {
        string s = msg;
        // The colour text is placed raw inside the start tag. The message is closed with
        // "<ColorEnd:0>", unlike the ChatColor markup used by SetupStrColor.
        s = "<ColorStart:" + color + ">" + msg + "<ColorEnd:0>";
        return s;
    }

    public static string AddGuildLogoStr(string msg, int guildLogo)
    {
        string s = string.Empty;

        int guildId = guildLogo;

        // Ids of zero or below mean no guild, so the message is returned unchanged.
        if (guildId <= 0)
        {
            s = string.Empty;
        }
        else
        {
            s = "<Guild:" + guildId.ToString() + ">";
        }

        return s + msg;
    }

    public static string AddVipStr(string msg, int vip)
    {
        string s = string.Empty;
        int vipLevel = vip;

        // A VIP level of zero or below adds no tag.
        if (vipLevel <= 0)
        {
            s = string.Empty;
        }
        else
        {
            s = "<Vip:" + vipLevel.ToString() + ">";
        }

        return s + msg;
    }

    public static string AddQQPrivilegesStr(string msg, QQPrivilegesPlayerInfo qqPrivilegesPlayerInfo)
    {
        string s = string.Empty;
        // Players without privileges get no tag. Otherwise the platform from GetPf picks whether
        // the blue or the yellow fields are written.
        if (!QQPrivilegesTools.IsHasPrivileges(qqPrivilegesPlayerInfo))
        {
            s = string.Empty;
        }
        else if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
        {
            // The tag holds four comma-separated values in a fixed order: the VIP flag, the yearly
            // flag, the level and the high-tier flag.
            s = "<qqVip:" + qqPrivilegesPlayerInfo.isBlueVip + "," + qqPrivilegesPlayerInfo.isBlueYearVip + "," + qqPrivilegesPlayerInfo.blueVipLevel + "," + qqPrivilegesPlayerInfo.isBlueHighVip + ">";
        }
        else
        {
            s = "<qqVip:" + qqPrivilegesPlayerInfo.isYellowVip + "," + qqPrivilegesPlayerInfo.isYellowYearVip + "," + qqPrivilegesPlayerInfo.yellowVipLevel + "," + qqPrivilegesPlayerInfo.isYellowHighVip + ">";
        }

        return s + msg;
    }

    public static string AddSVipStr(string msg, int nobleGrade, int nobleLevel)
    {
        string s = string.Empty;

        // The tag is added only when SvipData accepts the grade and level pair; it holds the grade
        // first, then the level.
        if (!SvipData.isSvip(nobleGrade, nobleLevel))
        {
            s = string.Empty;
        }
        else
        {
            s = "<SVip:" + nobleGrade.ToString() + "," + nobleLevel.ToString() + ">";
        }

        return s + msg;
    }

    public static string AddRankStr(string msg, int rank)
    {
        int rankLevel = rank;
        string s = string.Empty;

        // A rank of zero or below adds no tag.
        if (rankLevel <= 0)
        {
            s = string.Empty;
        }
        else
        {
            s = "<Rank:" + rankLevel.ToString() + ">";
        }

        return s + msg;
    }

    public static string AddPlayerNamecolon(string msg)
    {
        string nameColor = ChatColor.MSG_PLAYERNAME;
        // Writes a colon in the player-name colour before msg, matching the colouring of
        // AddPlayerNameStr.
        return nameColor + ":" + ChatColor.COLOR_END + msg;
    }

    public static string AddPlayerNameStr(string msg, int id, string name, int nobleLevel, int nobleGrade)
    {
        // Players who pass the SVIP check get their name coloured from SvipData instead of the
        // default MSG_PLAYERNAME colour.
        bool isSvipColor = SvipData.isSvip(nobleGrade, nobleLevel);
        string nameColor = ChatColor.MSG_PLAYERNAME;
        if (isSvipColor)
        {
            UnityEngine.Color color = SvipData.SvipNameColor(SceneId.None);
            string result = ColorToString(color);
            // An eight-digit hex colour keeps only its first six digits, so "FFAA00FF" becomes
            // "FFAA00" before it is placed in COLOR_START.
            if (result.Length == 8)
            {
                result = result.Remove(6, 2);
            }
            nameColor = string.Format(ChatColor.COLOR_START, result);
        }
        // The ID tag comes before the link tag, and both sit inside the name colour. COLOR_END
        // closes the colour before msg is appended.
        return nameColor + "<ID=" + id + "><LinkPlayer1:" + name + ">" + ChatColor.COLOR_END + msg;
    }

    public static string AddSystemIcon(string msg)
    {
        // Marks the message with the channel icon tag for channel 5.
        return "<Channel:5>" + msg;
    }

    public static string AddPreGuildInvitation(string msg)
    {
        string s = msg;
        // Uses -1 as the guild id in the Invite tag. AddGuildInvitation writes a real id instead.
        s = "<Invite:-1>" + msg;
        return s;
    }

    public static string GetPVPPlayMode(RoomMode roomMode, GameMode gameMode)
    {
        // Appends the room-mode text and then the game-mode text. Unlisted modes add nothing, so
        // the result may hold one part or be empty.
        string playModeStr = string.Empty;
        switch (roomMode)
        {
            case RoomMode.Single:
                playModeStr += Singleton<UIText>.Instance.GetTextValue("CAR_ROOMMODE_SINGLE");
                break;

            case RoomMode.TeamFreendom:
                playModeStr += Singleton<UIText>.Instance.GetTextValue("CAR_ROOMMODE_TEAM");
                break;

            default:
                break;
        }

        switch (gameMode)
        {
            case GameMode.Item:
                playModeStr += Singleton<UIText>.Instance.GetTextValue("GameHall_Mode_Item");
                break;

            case GameMode.Speed:
                playModeStr += Singleton<UIText>.Instance.GetTextValue("GameHall_Mode_Speed");
                break;

            default:
                break;
        }
        return playModeStr;
    }

    public static string GetChannalName(RoomChannel channel)
    {
        // Returns localized channel names. Any unlisted channel gives an empty string, which
        // leaves the "(channel-mode)" prefix in AddPrePvpInvitation with an empty first part.
        switch (channel)
        {
            case RoomChannel.NewBee:
                //新手
                return Singleton<UIText>.Instance.GetTextValue("PvpScenePrefab_PvpGameHallPrefab_RootLeftTop_RootNewBee_ToggleNewBeeRoom_LabelName");

            case RoomChannel.Low:
                //初级
                return Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_PvpScenePrefab_PvpGameHallPrefab_RootCenter_RootNewBee_ToggleLowRoom_LabelName");

            case RoomChannel.Middle:
                //中级
                return Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_PvpScenePrefab_PvpGameHallPrefab_RootCenter_RootNewBee_ToggleMiddleRoom_LabelName");

            case RoomChannel.Master:
                //高级
                return Singleton<UIText>.Instance.GetTextValue("PvpScenePrefab_PvpGameHallPrefab_RootLeftTop_RootNewBee_ToggleMasterRoom_LabelName");

            default:
                return string.Empty;
        }
    }

    //<EnterRoom:房间id>，这是个服务器垃圾节点，导致要再做一个ReplaceChan来兼容
    public static string AddPrePvpInvitation(string msg, RoomMode roomMode, GameMode gameMode, RoomChannel channel)
    {
        string s = msg;
        // Result layout:
        // "<PvpInvite:-1><Outline:000000,color:ffffff>(channel-mode)<OutlineEnd:0>msg". The
        // outlined part is the channel name and the play mode joined by a dash.
        s = string.Format("<PvpInvite:-1><Outline:000000,color:ffffff>({0}-{1})<OutlineEnd:0>{2}", GetChannalName(channel),GetPVPPlayMode(roomMode, gameMode),msg);
        return s;
    }

    public static string AddGuildInvitation(string msg, int guildId)
    {
        string s = msg;
        // The same guild id goes into both tags, with Invite before msg and Apply after it.
        s = "<Invite:" + guildId + ">" + msg + "<Apply:" + guildId + ">";
        return s;
    }

    public static string AddPvpInvitation(string msg, int roomId, RoomMode roomMode, GameMode gameMode, RoomChannel channel)
    {
        // The EnterRoom tag with the real room id is appended after the whole pre-invitation text.
        return AddPrePvpInvitation(msg, roomMode, gameMode, channel) + string.Format("<EnterRoom:{0}>", roomId);
    }

    public static string AddSpeakerIcon(string msg, int speakerId)
    {
        return "<Speaker:" + speakerId + ">" + msg;
    }

    public static string AddVoiceMsg(string msg, int length, string key, string text)
    {
        return string.Format("{0}<*Speech*:length:{1},key:{2}*Speech*/>{3}", msg, length, key, text);
    }

    public static string ColorToString(UnityEngine.Color color)
    {
        // NGUI packs the colour into an int and formats it as eight hex digits.
        int colorValue = NGUIMath.ColorToInt(color);
        return NGUIMath.DecimalToHex32(colorValue);
    }

    public static UnityEngine.Color StringToColor(string str)
    {
        // Only exact six-digit RGB strings are parsed. Null, empty or other lengths log an error
        // and return black. A non-hex character makes int.Parse throw.
        if (string.IsNullOrEmpty(str) || str.Length != 6)
        {
            D.LogError("颜色字段解析出错：" + str);
            return UnityEngine.Color.black;
        }

        var r = int.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        var g = int.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        var b = int.Parse(str.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        // Each pair becomes a 0 to 1 channel. "FF8000" gives 255, 128 and 0, which is about (1,
        // 0.502, 0); alpha keeps the Color default.
        return new UnityEngine.Color(r / 255f, g / 255f, b / 255f);
    }

    #region 聊天跳转：公会
    public static void ChatToGuild(int guildId)
    {
        // Checks run in order: a valid id, the system unlock, no running focus task, the busy
        // state of the current scene and the blocked parent scenes. Only the last step jumps.
        if (guildId <= 0)
        {
            return;
        }

        string showSysMsg;
        bool unlock = TipManager.IsSystemOpen(SystemLimitType.Guild, out showSysMsg);

        if (!unlock)
        {
            Toast.MakeText(showSysMsg, 2, ToastMark.correct);
            return;
        }

        if (TipManager.IsRuningFocus())
        {
            Toast.MakeKeyText("TipManager_FocusRuning");
            return;
        }

        SceneId parentSceneId = Singleton<SceneManager>.Instance.CurrentScene.ParentSceneId;
        var sceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;
        // These checks use the current scene's own Id and return silently while a spin, a gamble
        // or a new-car animation is playing.
        if (sceneId == SceneId.Roulette)
        {
            if (Singleton<RouletteViewModel>.Instance.isRouletting)
            {
                return;
            }
        }
        else if (sceneId == SceneId.Gamble)
        {
            if (GambleViewCtrl.IsGambling)
            {
                return;
            }
        }
        else if (sceneId == SceneId.ShowNewCar)
        {
            if (ShowNewCarViewCtrl.IsShowAni)
            {
                return;
            }
        }
        //Pvp里不检测
        if (parentSceneId == SceneId.TheLoveOfCupid
            || parentSceneId == SceneId.Champion
            || parentSceneId == SceneId.Cops)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Current_scene_cannot_jump"), 2, ToastMark.correct);
            return;
        }

        GuildDefine.GoToGuildRank(guildId);
    }
    #endregion

    #region 聊天跳转：pvp
    private static void ResumeChatToPvpGoto()
    {
        // Undoes the three pauses made by ChatToPvp, using the same reason string, and removes
        // itself from OnEnterScene so it runs only once.
        PvpInvitationAlert.Resume("聊天跳转到PVP");
        GuildDefine.ResumeGoToGuildRank("聊天跳转到PVP");
        SceneLovers.Resume("聊天跳转到PVP");
        SceneGame.OnEnterScene -= ResumeChatToPvpGoto;
    }

    /// <summary>
    /// This overload matches the OnEnterScene event signature. It does the same resume work and
    /// then stops the delayed resume so the work is not repeated later.
    /// </summary>
    private static void ResumeChatToPvpGoto(SceneGame game)
    {
        PvpInvitationAlert.Resume("聊天跳转到PVP");
        GuildDefine.ResumeGoToGuildRank("聊天跳转到PVP");
        SceneLovers.Resume("聊天跳转到PVP");
        SceneGame.OnEnterScene -= ResumeChatToPvpGoto;
        Singleton<GlobalDelegate>.Instance.View.StopCallFunc(ResumeChatToPvpGoto);
    }

    public static void ChatToPvp(PvpInviteData data)
    {
        // A null invite or a room id of zero or below is ignored, as is an invite the local player
        // sent to themselves.
        if (data == null || data.RoomId <= 0)
        {
            return;
        }

        if (Singleton<GlobalData>.Instance.PlayerInfo.PlayerId == data.PlayerId)
        {
            return;
        }

        if (GlobalConfig.IsOpenNewFeature && !TipManager.CanPVPFocus())
        {
            Toast.MakeKeyText("FocusProgress_Pvp");
            return;
        }

        // A non-empty string from the channel data means the player cannot enter that channel, and
        // the string is shown as the reason.
        string str = Singleton<PVPChannelData>.Instance.GetStringPvpRoomChoose(data.RoomChannel);
        if (!string.IsNullOrEmpty(str))
        {
            Toast.MakeText(str, 2f, ToastMark.correct);
            return;
        }
        if (MatchRaceData.Data.IsSeasonRaceMatching)
        {
            Toast.MakeText(UIText.Str("正在排位赛匹配中，无法跳转"), 2f, ToastMark.correct);
            return;
        }
        SceneId sceneId = Singleton<SceneManager>.Instance.CurrentScene.ParentSceneId;
        if (sceneId == SceneId.TheLoveOfCupid
          || sceneId == SceneId.Season
          || sceneId == SceneId.SeasonRoom
          || sceneId == SceneId.Champion
          || sceneId == SceneId.Cops)
        {
            Toast.MakeText(UIText.Str("当前场景无法跳转"), 2f, ToastMark.correct);
            return;
        }

        // Joining the room the player is already in only shows a toast, so the quit-and-rejoin
        // steps below are skipped.
        if (PvpUtil.IsInPvpRoom()
            && Singleton<GlobalData>.Instance.RoomDataTmp != null
            && Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo != null
            && Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.roomId > 0
            && Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.roomId == data.RoomId)
        {
            Toast.MakeText(UIText.Str("已在该房间中"), 2f, ToastMark.correct);
            return;
        }

        // Pauses the PVP invite alert, guild jumps and the lovers scene so they do not interrupt
        // the jump. The same reason string must be passed to Resume.
        PvpInvitationAlert.Pause("聊天跳转到PVP");
        GuildDefine.PauseGoToGuildRank("聊天跳转到PVP", string.Empty);
        SceneLovers.Pause("聊天跳转到PVP");

        // Removing before adding keeps at most one subscription when ChatToPvp runs more than
        // once.
        SceneGame.OnEnterScene -= ResumeChatToPvpGoto;
        SceneGame.OnEnterScene += ResumeChatToPvpGoto;
        Singleton<GlobalDelegate>.Instance.View.StopCallFunc(ResumeChatToPvpGoto);
        // A fallback resume after 3 seconds covers a join that never changes scene, so the paused
        // features do not stay paused.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(ResumeChatToPvpGoto, 3f);

        if (PvpUtil.IsInPvpRoom()
            && Singleton<GlobalData>.Instance.RoomDataTmp != null
            && Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo != null
            && Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.roomId > 0)
        {
            // Any current room is left before the join request below is sent.
            RoomHallSend.QuitRoom(Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.roomId);
        }


        // Cupid rooms use their own team-room request and need no password; every other mode goes
        // through the room hall with the invite password.
        if (data.RoomMode == RoomMode.Cupid)
        {
            TheLoveOfCupidSend.EnterTeamRoom(data.RoomId);
        }
        else
        {
            RoomHallSend.InviteEnterRoom(data.RoomId, data.Password);
        }
    }
    #endregion

    #region 聊天跳转：公会邀请
    public static void ChatGuildInvite(int playerId)
    {
        // Always invites into the local player's own guild. Friendship only chooses the list type
        // sent with the invite.
        int guildId = Singleton<GlobalData>.Instance.PlayerInfo.GuildID;
        bool isFriend = FriendManager.GetInstance().checkIsFriend(playerId);

        if (isFriend)
        {
            GuildSendData.SendGuildInvitation(playerId, guildId, FriendListType.Friend);
        }
        else
        {
            GuildSendData.SendGuildInvitation(playerId, guildId, FriendListType.Online);
        }
    }
    #endregion

    #region 预加载聊天field
    public static void PreLoadChatMsg(ChannelMsgDefine define)
    {
        // Message objects are not pre-spawned while the parent scene is CommonRace.
        if (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.CommonRace)
        {
            Singleton<ChatMsgGameObjectPool>.Instance.SpawnMsg(define, null, true);
        }
    }
    #endregion

    #region 将协议转化成系统内部使用
    /// <summary>
    /// 转换喇叭类型
    /// </summary>
    public static ChatSpeakerType ConvertSpeakerType(int type)
    {
        // Protocol values 1 to 3 map to big, super and system speakers. Any other value logs an
        // error and returns None, which callers must handle.
        switch (type)
        {
            case 1: return ChatSpeakerType.BigSpeaker;
            case 2: return ChatSpeakerType.SuperSpeaker;
            case 3: return ChatSpeakerType.System;
            default: D.LogError("喇叭类型错误"); return ChatSpeakerType.None;
        }
    }

    public static ChatSpeakerUseType ConvertSpeakerUseType(int useType)
    {
        // Protocol values 1 and 2 map to player and system use; others log an error and give None.
        switch (useType)
        {
            case 1: return ChatSpeakerUseType.Player;
            case 2: return ChatSpeakerUseType.System;
            default: D.LogError("喇叭用途错误"); return ChatSpeakerUseType.None;
        }
    }
    #endregion

    #region 发送聊天消息
    /// <summary>
    /// 发送消息
    /// </summary>
    public static void SendMsg(ChatChannelType type, string msg)
    {
        // This define carries sender details for the channel sends. The World case ignores it and
        // sends only the raw text.
        SendChannelMsgDefine define = new SendChannelMsgDefine();
        define.m_Msg = msg;
        define.m_MsgType = 0;
        define.m_PlayerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
        define.m_PlayerName = Singleton<GlobalData>.Instance.PlayerInfo.PlayerName;
        define.m_ToPlayerId = 0;
        define.m_ToServerId = 0;

        switch (type)
        {
            case ChatChannelType.World:
                Chat_NetSender.SendWorldMsg(msg);
                break;
            case ChatChannelType.Current:
            case ChatChannelType.LoverRoom:
                // "-1" marks that no room channel is set; in that case a toast is shown and
                // nothing is sent.
                if (Chat_ChannelLogic.Instance.m_CurrChannelID != "-1")
                {
                    define.m_ChannelStr = Chat_ChannelLogic.Instance.m_CurrChannelID;
                    Chat_NetSender.SendChannelMsgCurrent(define);
                }
                else
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_NotInRoom"), 2, ToastMark.correct);
                }
                break;
            case ChatChannelType.Champion:
                {
                    define.m_ChannelStr = Chat_MsgItem_Regex.m_Regex_CurrChannel_Champion;
                    Chat_NetSender.SendChannelMsg(define);
                }
                break;
            case ChatChannelType.Cops:
                {
                    define.m_ChannelStr = Chat_MsgItem_Regex.m_Channel_Cops;
                    Chat_NetSender.SendChannelMsg(define);
                }
                break;
            case ChatChannelType.Guild:
                // Guild messages go to the channel "guild_" plus the guild id, so guild 42 uses
                // "guild_42". A guild id of zero or below sends nothing and shows no toast.
                if (GuildDefine.HadGuild())
                {
                    int guildId = Singleton<GlobalData>.Instance.PlayerInfo.GuildID;
                    if (guildId > 0)
                    {
                        define.m_ChannelStr = "guild_" + guildId.ToString();
                        Chat_NetSender.SendGuildChannelMsg(define);
                    }
                }
                else
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_NoGuild"), 2, ToastMark.correct);
                }
                break;
            // Private, System and any other channel types are not sent by this method.
            default:
                break;
        }
    }
    #endregion

    #region 几个静态方法供Ui使用
    public static bool CanVoiceByChannel(ChatChannelType type)
    {
        switch (type)
        {
            case ChatChannelType.World:
                return GlobalConfig.IsOpenChatVoiceSwitchWrold;
            case ChatChannelType.Private:
                return GlobalConfig.IsOpenChatVoiceSwitchPrivate;
            case ChatChannelType.Guild:
                return GlobalConfig.IsOpenChatVoiceSwitchGuild;
            case ChatChannelType.Current:
                return GlobalConfig.IsOpenChatVoiceSwitchRoom;
            default:
                // LoverRoom, Champion and Cops all share the lover voice switch; every other
                // unlisted channel returns false.
                if (IsPlayMode(type))
                {
                    return GlobalConfig.IsOpenChatVoiceSwitchLover;
                }
                return false;
        }
    }

    public static bool IsInBlackList(int playerID)
    {
        return ChatSystem.GetInstance().IsInBlackList(playerID);
    }

    public static void CheckSendPrivate(int playerId, int serverId, Action callBack)
    {
        // The loading overlay times out after 3 seconds with a network-failure toast if no reply
        // dismisses it first.
        Loading.ShowSimple(3f, false, () => Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct));
        Chat_NetSender.CheckCanPrivateChatBack(playerId, serverId, delegate(object obj)
        {
            Loading.DismissSimple();
            int i = (int)obj;
            // Reply codes: 0 runs the callback, 1 asks the player to turn off their stranger-chat
            // block, 2 means the target blocks strangers, and 3 shows an unavailable notice. Other
            // codes only close the loading overlay.
            switch (i)
            {
                case 0:
                    callBack();
                    break;

                case 1:
                    MsgBox.Show(UIText.Str("您当前不能接收陌生玩家的私聊信息，如若要向陌生玩家私聊，需要关闭该设置，是否关闭？"), MsgBoxType.OK_CANCEL, (MsgBoxEvent msgEvent) =>
                    {
                        if (msgEvent == MsgBoxEvent.OK)
                        {
                            // After turning the setting off, the whole check runs again, so the
                            // callback runs only once the server replies 0.
                            Chat_NetSender.UpdatePrivateOff(false, null);
                            CheckSendPrivate(playerId, serverId, callBack);
                        }
                    });
                    break;

                case 2:
                    Toast.MakeText(UIText.Str("对方拒绝接收陌生玩家的私聊信息"), 2, ToastMark.correct);
                    break;

                case 3:
                    Toast.MakeText(UIText.Str("数据互通暂时无法使用"), 2, ToastMark.correct);
                    break;
            }
        });
    }


    #endregion

    #region 解析消息
    /// <summary>
    /// 解析频道
    /// </summary>
    public static ChatChannelType GetChatChannelType(ChannelMsgDefine define)
    {
        ChatChannelType type = ChatChannelType.None;
        // Message type 1 is tested before any channel id. A type-1 message whose channel id is
        // neither "0" nor "2" therefore stays None.
        if (define.m_MsgType == 1)
        {
            //私聊
            if (define.m_ChannelId == "0")
            {
                type = ChatChannelType.Private;
            }
            else if (define.m_ChannelId == "2")
            {
                type = ChatChannelType.Private;
            }
        }
        else if (define.m_ChannelId == "1")
        {
            // On channel "1", message types 5 and 6 are system notices and all other types are
            // world chat.
            if (define.m_MsgType == 5 || define.m_MsgType == 6)
            {
                type = ChatChannelType.System;
            }
            else
            {
                type = ChatChannelType.World;
            }
        }
        else if (Chat_MsgItem_Regex.m_Regex_CurrChannel_Room.IsMatch(define.m_ChannelId))
        {
            type = ChatChannelType.Current;
        }
        else if (Chat_MsgItem_Regex.m_Regex_CurrChannel_Guild.IsMatch(define.m_ChannelId))
        {
            type = ChatChannelType.Guild;
        }
        else if (Chat_MsgItem_Regex.m_Regex_CurrChannel_LoverRoom.IsMatch(define.m_ChannelId))
        {
            type = ChatChannelType.LoverRoom;
        }
        else if (Chat_MsgItem_Regex.m_Regex_CurrChannel_Champion == define.m_ChannelId)
        {
            type = ChatChannelType.Champion;
        }
        else if (Chat_MsgItem_Regex.m_Channel_Cops == define.m_ChannelId)
        {
            type = ChatChannelType.Cops;
        }

        return type;
    }

    public static ChatChannelType GetCurPlayMode()
    {
        // Only the parent scene is checked, so sub-scenes of these modes report the same channel.
        switch (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id)
        {
            case SceneId.TheLoveOfCupid: return ChatChannelType.LoverRoom;
            case SceneId.Cops: return ChatChannelType.Cops;
            case SceneId.Champion: return ChatChannelType.Champion;
            default: return ChatChannelType.None;
        }
    }

    public static bool IsPlayModeScene()
    {
        switch (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id)
        {
            case SceneId.TheLoveOfCupid:
            case SceneId.Cops:
            case SceneId.Champion:
                return true;
            default:
                return false;
        }
    }

    public static bool IsPlayMode(ChatChannelType type)
    {
        switch (type)
        {
            case ChatChannelType.LoverRoom:
            case ChatChannelType.Champion:
            case ChatChannelType.Cops:
                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// 是否丢弃消息
    /// </summary>
    public static bool WillDiscardChatMsg(ChannelMsgDefine define)
    {
        // Drop rules in order: every System-type message, world messages of type 4, senders in the
        // blacklist, and Champion or Cops channel messages when the parent scene is not that mode.
        ChatChannelType type = ChatHelpfulUtil.GetChatChannelType(define);
        if (type == ChatChannelType.System)
        {
            D.LogError("系统公告跑了旧协议，叫服务器修改");
            return true;
        }

        if (type == ChatChannelType.World && define.m_MsgType == 4)
        {
            D.LogError("喇叭协议跑了旧协议，叫服务器修改");
            return true;
        }

        if (ChatHelpfulUtil.IsInBlackList(define.m_PlayerId))
        {
            D.Log("收到玩家{0}的聊天消息，但玩家在聊天黑名单中。", define.m_PlayerId);
            return true;
        }

        SceneId sceneID = Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id;

        // Champion and Cops messages are dropped unless the parent scene is the matching mode, so
        // they never show up in another scene.
        if (Chat_MsgItem_Regex.m_Regex_CurrChannel_Champion == define.m_ChannelId && sceneID != SceneId.Champion)
        {
            return true;
        }

        if (Chat_MsgItem_Regex.m_Channel_Cops == define.m_ChannelId && sceneID != SceneId.Cops)
        {
            return true;
        }

        return false;
    }

    /// 返回第二个标签页要显示的频道聊天
    public static ChatChannelType GetChatChannel(int subId)
    {
        // Sub ids 1 to 8 map to World, Private, Guild, System, Current, LoverRoom, Champion and
        // Cops. Any other id falls back to World.
        ChatChannelType channel = ChatChannelType.World;

        if (subId == 1)
        {
            channel = ChatChannelType.World;
        }
        else if (subId == 2)
        {
            channel = ChatChannelType.Private;
        }
        else if (subId == 3)
        {
            channel = ChatChannelType.Guild;
        }
        else if (subId == 4)
        {
            channel = ChatChannelType.System;
        }
        else if (subId == 5)
        {
            channel = ChatChannelType.Current;
        }
        else if (subId == 6)
        {
            channel = ChatChannelType.LoverRoom;
        }
        else if (subId == 7)
        {
            channel = ChatChannelType.Champion;
        }
        else if (subId == 8)
        {
            channel = ChatChannelType.Cops;
        }
        else
        {
            channel = ChatChannelType.World;
        }

        return channel;
    }

    /// 得到进入游戏界面后，聊天输入框开始时默认频道id
    public static int GetChatDefaultChannelId()
    {
        int defaultChannelId = 0;

        SceneGame scene = Singleton<SceneManager>.Instance.CurrentScene.ParentScene;
        // && binds tighter than ||, so this reads as (Pvp with subId 6) or SeasonRoom. Either case
        // gives id 5, which GetChatChannel maps to Current.
        if (scene.Id == SceneId.Pvp && scene.subId == 6 || scene.Id == SceneId.SeasonRoom)
        {
            defaultChannelId = 5;
        }
        else if (scene.Id == SceneId.TheLoveOfCupid)
        {
            // The ids 6, 7 and 8 follow GetChatChannel's numbering (LoverRoom, Champion, Cops),
            // and the fallback 1 is World.
            defaultChannelId = 6;
        }
        else if (scene.Id == SceneId.Champion)
        {
            defaultChannelId = 7;
        }
        else if (scene.Id == SceneId.Cops)
        {
            defaultChannelId = 8;
        }
        else
        { 
            defaultChannelId = 1;
        }

        return defaultChannelId;
    }
    #endregion
}
