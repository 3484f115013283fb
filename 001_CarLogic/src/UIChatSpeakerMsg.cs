/*
 * Renders one super speaker message and reports to ChatSpeakerPool how long it has been on screen.
 * ReBuild clears the old item, records the start time, reads the HornInfo row for the message's
 * SpeakerId and loads that row's background effect asynchronously. Only in the effect callback
 * does it compose the rich text, generate the item under _playItemTsf, set its vertical offset and
 * show the background sprite. CanReplace and IsEnd compare the time since ReBuild with the row's
 * minTime and maxTime, and ChatNoticeView uses them to advance the queue.
 */
using System;
using UnityEngine;

/// <summary>
/// 超级大喇叭单个展示
/// </summary>
public class UIChatSpeakerMsg : MonoBehaviour
{
    [SerializeField]
    protected Transform _playItemTsf;
    [SerializeField]
    protected UISprite _bgSprite;
    [SerializeField]
    protected UIPanel _msgPanel;
    [SerializeField]
    protected UIEventListener _bgEvent;

    public ChatSpeakerMsgDefine MsgDefeine
    {
        get;
        set;
    }

    /// <summary>
    ///  是否能插队
    /// </summary>
    public bool CanReplace
    {
        // Both checks read the HornInfo loaded in ReBuild. For example, with minTime 3 and maxTime
        // 10, another own message may cut in after 3 seconds, and the message ends after 10
        // seconds.
        get { return Time.realtimeSinceStartup - _startTime >= _speakerInfo.minTime; }
    }

    /// <summary>
    /// 是否终结
    /// </summary>
    public bool IsEnd
    {
        get { return Time.realtimeSinceStartup - _startTime >= _speakerInfo.maxTime; }
    }

    public Action OnGuildInviteClick;


    float _startTime;
    HornInfo _speakerInfo;

    Chat_MsgItem_Info _itemObj;

    private GameObject _bgEffect;

    public void ReBuild()
    {
        DeleteMsgItem();

        // The sprite stays hidden until the effect callback has built the new text and set the new
        // spriteName.
        _bgSprite.gameObject.SetActive(false);
        // The start time is taken before the effect loads, so loading time counts toward minTime
        // and maxTime.
        _startTime = Time.realtimeSinceStartup;
        _speakerInfo = HornInfo.GetById(MsgDefeine.SpeakerId);
        buildBgEffect("ResEffects/UI/" + _speakerInfo.effects, _bgSprite, (effect) =>
        {
            // Guards against an effect left by an earlier callback, for example when ReBuild ran
            // twice before the first load returned, so only the latest effect is kept.
            if (_bgEffect != null)
            {
                GameObject.DestroyImmediate(_bgEffect);
                _bgEffect = null;
            }
            _bgEffect = effect;
            int modSize = 25;
            // The line height used for layout is at least 25: a label size of 20 gives 25, and 30
            // gives 30. The font size tag below still uses the raw label size.
            int labelSize = _speakerInfo.GetLabelSize() > modSize ? _speakerInfo.GetLabelSize() : modSize;
            string msg = MsgDefeine.Msg;

            String hexCorlor = _speakerInfo.GetLabelHexColor();
            msg = ChatHelpfulUtil.AddColorStr(msg, hexCorlor);

            // For player messages, each helper is applied to the result of the previous one, so
            // this order sets how the markup nests: colour, invitation prefix, name colon, a
            // platform-dependent privilege tag before or after the name and size, player name,
            // font size, then the SVIP and VIP tags.
            if (MsgDefeine.GetSpeakerUseType() == ChatSpeakerUseType.Player)
            {
                // A guild invitation takes precedence; a room invitation is added only when there
                // is no guild id.
                if (MsgDefeine.GuildId > 0)
                {
                    msg = ChatHelpfulUtil.AddPreGuildInvitation(msg);
                }
                else if (MsgDefeine.RoomInvite != null && MsgDefeine.RoomInvite.RoomId > 0)
                {
                    msg = ChatHelpfulUtil.AddPrePvpInvitation(msg, MsgDefeine.RoomInvite.RoomMode, MsgDefeine.RoomInvite.GameMode, MsgDefeine.RoomInvite.RoomChannel);
                }

                msg = ChatHelpfulUtil.AddPlayerNamecolon(msg);

                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
                {
                    msg = ChatHelpfulUtil.AddQQPrivilegesStr(msg, MsgDefeine.QqPrivilegesPlayerInfo);
                }
                msg = ChatHelpfulUtil.AddPlayerNameStr(msg, -1, MsgDefeine.PlayerName, MsgDefeine.NobleLevel, MsgDefeine.NobleGrade);
                msg = ChatHelpfulUtil.AddFontSizeStr(msg, _speakerInfo.GetLabelSize());

                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
                {
                    msg = ChatHelpfulUtil.AddQQPrivilegesStr(msg, MsgDefeine.QqPrivilegesPlayerInfo);
                }

                if (SvipData.isSvip(MsgDefeine.NobleGrade, MsgDefeine.NobleLevel))
                {
                    msg = ChatHelpfulUtil.AddSVipStr(msg, MsgDefeine.NobleGrade, MsgDefeine.NobleLevel);
                }
                if (MsgDefeine.VipLevel > 0)
                {
                    msg = ChatHelpfulUtil.AddVipStr(msg, MsgDefeine.VipLevel);
                }
            }
            else if (MsgDefeine.GetSpeakerUseType() == ChatSpeakerUseType.System)
            {
                msg = ChatHelpfulUtil.AddSystemIcon(msg);
            }

            // The generator receives the panel's clip width, the line height and this line count
            // of 2.
            int lineCount = 2;
            var isOwner = MsgDefeine.PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;

            _itemObj = Chat_MsgItemGenerator.Generate(true, isOwner, msg, _playItemTsf, new Vector2(_msgPanel.baseClipRegion.z, labelSize), lineCount);
            Vector3 tempPos = _playItemTsf.localPosition;
            // A single line is placed at half the line height, and two or more lines at a full
            // line height. With labelSize 25, y becomes 12.5 or 25.
            if (_itemObj.m_LineCount <= 1)
            {
                tempPos.y = labelSize * 0.5f;
            }
            else
            {
                tempPos.y = labelSize;
            }
            _playItemTsf.localPosition = tempPos;
            _bgSprite.spriteName = _speakerInfo.background;
            _bgSprite.gameObject.SetActive(true);
        });
    }

    public void DeleteMsgItem()
    {
        if (_playItemTsf)
        {
            // Children are destroyed from the last index down because DestroyImmediate removes
            // each one from the hierarchy at once.
            int count = _playItemTsf.childCount;
            for (int i = count - 1; i >= 0; i--)
            {
                GameObject.DestroyImmediate(_playItemTsf.GetChild(i).gameObject);
            }
        }
        if (_bgEffect != null)
        {
            GameObject.DestroyImmediate(_bgEffect);
            _bgEffect = null;
        }
    }

    protected void onBgClick(GameObject obj)
    {
        // Uses the same precedence as ReBuild: a guild id first, then a room invite; any other
        // message does nothing on click.
        if (MsgDefeine.GuildId > 0)
        {
            ChatHelpfulUtil.ChatToGuild(MsgDefeine.GuildId);
        }
        else if (MsgDefeine.RoomInvite != null && MsgDefeine.RoomInvite.RoomId > 0)
        {
            ChatHelpfulUtil.ChatToPvp(MsgDefeine.RoomInvite);
        }
    }

    protected void buildBgEffect(string effectPath, UIWidget basic, Action<GameObject> callback)
    {
        // An empty path calls back at once with null, so the text is still built without an
        // effect.
        if (string.IsNullOrEmpty(effectPath))
        {
            callback(null);
            return;
        }
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(effectPath, (effect, data) =>
        {
            if (effect != null)
            {
                // The effect is parented to the widget and given a RenderQueueUtilEx tied to that
                // widget with offset 1; the component is added if the prefab lacks one.
                GameObject effectObj = GameObject.Instantiate(effect) as GameObject;
                effectObj.transform.SetParent(basic.transform, false);
                Assets.Scripts.Custom.Utils.RenderQueueUtilEx render = effectObj.GetComponent<Assets.Scripts.Custom.Utils.RenderQueueUtilEx>();
                if (render == null)
                {
                    render = effectObj.AddComponent<Assets.Scripts.Custom.Utils.RenderQueueUtilEx>();
                }
                render.basicWidget = basic;
                render.offsetQueue = 1;

                callback(effectObj);
            }
            else
            {
                callback(null);
            }
        });
    }
}
