/*
 * A shared panel listing the guild members who have applied to dismiss the captain, with a button
 * to add the player's own application and a countdown. The static Show loads the prefab
 * asynchronously the first time. On every call it re-parents, resets and activates the shared
 * instance and stores the close callback. Activation runs OnEnable and then UIContent, which
 * requests the applicant list, fills the wrap table through OnItemChange, sets the applied state
 * and starts the hourglass. OnClickApply sends the application and refreshes on success. OnDisable
 * stops the timer and reports whether the player has applied, and OnDestroy clears the static
 * instance so the next Show loads it again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIDismissGuildCaptain : MonoBehaviour
{
    GameObject RootTween;
    UIWrapTable Wraptable;
    UIButton BtnClose;
    UIButton BtnApply;
    UILabel LblLeftTime; 
    UILabel LblApplied;
    GameObject LeftTime;
    GameObject GoNoItem;

    #region Static Method
    const string _hourGlassName = "GuildDismissCaptainHourGlass";
    /// <summary>
    /// Static, so every Show call reuses one panel until it is destroyed.
    /// </summary>
    static GameObject _instance;
    bool _isApplied;
    public static void Show(Transform parent, System.Action<bool> onCloseDismissCaptain)
    {
        // Runs only once _instance exists, either straight away or after the asynchronous load
        // returns.
        Action callback = () =>
        {
            _instance.transform.parent = parent;
            _instance.SetActive(true);
            // The world position and the local scale are reset on each show, so the panel does not
            // inherit the parent's offset.
            _instance.transform.position = Vector3.zero;
            _instance.transform.localScale = Vector3.one;

            _instance.GetComponent<UIDismissGuildCaptain>()._onCloseDismissCaptain = onCloseDismissCaptain;
        };

        if (_instance == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/SocialityScene/GuildPrefabs/DismissCaptain", (obj, data) =>
            {
                _instance = GameObject.Instantiate(obj) as GameObject;
                callback();
            });
        }
        else
        {
            callback();
        }
    }
    #endregion

    #region Unity Method
    void Awake()
    {
        // Child lookups go through RootTween. The time label is the child of the LabelLeftTime
        // object of the same name, and that parent is toggled as a whole.
        RootTween = this.Find<GameObject>("RootTween");
        Wraptable = RootTween.Find<UIWrapTable>("WrapTable");
        BtnClose = RootTween.Find<UIButton>("ButtonClose");
        BtnApply = RootTween.Find<UIButton>("ButtonApply");
        LblApplied = RootTween.Find<UILabel>("LabelIsApplied");
        LblLeftTime = RootTween.Find<UILabel>("LabelLeftTime/LabelLeftTime");
        LeftTime = RootTween.Find<GameObject>("LabelLeftTime");
        GoNoItem = RootTween.Find<GameObject>("LabelNoItem");

        // Hooked up in Awake so it is in place before UIContent first fills the table.
        Wraptable.OnItemChange = OnItemChange;

        BtnApply.onClick.Add(new EventDelegate(OnClickApply));
        BtnClose.onClick.Add(new EventDelegate(OnClickClose));
    }

    void OnItemChange(int index, Transform target)
    {
        UITexture TextureAvatar = target.Find<UITexture>("TextureAvatar");
        UILabel LblName = target.Find<UILabel>("LabelPlayerName");
        UILabel LblLevel = target.Find<UILabel>("LabelOfficial");
        UISprite SprSeason = target.Find<UISprite>("SpriteSeasonIntegral");
        UILabel LblLvlInfo = target.Find<UILabel>("LabelLevel");
        UILabel LblLastLogin = target.Find<UILabel>("LabelLastLogin");
        UILabel LblIntegral = target.Find<UILabel>("LabelIntegral");
        UILabel LblVip = target.Find<UILabel>("LabelVIPLevel");
        UISprite sprSvip = target.Find<UISprite>("SpriteSVip");

        // membersApplied is assigned in UIContent before UpdateWrapTable asks for rows, so index
        // stays within the list.
        GuildMemberVO memberVO = membersApplied[index];

        AvatarUtil.GetAvatarTexture(memberVO.player_id, memberVO.avatar, (SexType)memberVO.player_sex, TextureAvatar, miniPictrue: true);
        LblName.text = memberVO.player_name;
        LblLevel.text = GuildDefine.GetOfficialLevel(memberVO.office_level);
        string sprName = GuildDefine.GetChampionSeasonIconName(memberVO.qualifyRank);
        SprSeason.spriteName = sprName;
        LblLvlInfo.text = memberVO.player_level.ToString();
        LblLastLogin.text = GuildDefine.GetLastLoginInfoHours(memberVO.member_status);
        LblLastLogin.color = memberVO.LastLoginColor();
        LblIntegral.text = memberVO.member_integral.ToString();
        // The VIP label is hidden at level 0, but its text is still written.
        LblVip.gameObject.SetActive(memberVO.vipLevel > 0);
        LblVip.text = memberVO.vipLevel.ToString();
        string svipName = SvipData.svipIcon(memberVO.svipGrade,memberVO.svipLevel);
        sprSvip.gameObject.SetActive(SvipData.isSvip(memberVO.svipGrade,memberVO.svipLevel));
        sprSvip.spriteName = svipName;
    }

    void OnClickApply()
    {
        // Once applied, no request is sent and only a toast appears.
        if (!_isApplied)
        {
            // The second step, UIContent, runs only when next() is called, which happens only on
            // success. After an error the list is not refreshed.
            Async.Start().Then((next) =>
            {
                GuildSendData.ApplyDismissCaptain((result) =>
                {
                    if (result == 0)
                    {
                        Toast.MakeText(UIText.Instance.GetTextValue("申请罢免成功!"), 2f, ToastMark.correct);
                        _isApplied = true;
                        next();
                    }
                    else
                    {
                        GuildErrorKey.HandleErrorKey(result);
                    }
                });
            }).Then(UIContent);
        }
        else
        {
            Toast.MakeKeyText("已申请成功");
        }
    }

    void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        UIContent();
    }

    void UIContent()
    {
        // The response carries a result code, the members, a recall state whose value 2 marks the
        // player as already applied, and a countdown that is multiplied by 60 below.
        GuildSendData.GetDismisserList(CarRaceGlobal.GlobalData.Instance.PlayerInfo.GuildID, (result, members, recall, countDown) =>
        {
            if (result == 0)
            {
                this.membersApplied = members;
                Wraptable.UpdateWrapTable(members.Count);
                LeftTime.SetActive(countDown > 0);
                GoNoItem.SetActive(membersApplied.Count <= 0);
                // The server's state overrides the local flag, and the applied label and the apply
                // button are always shown opposite to each other.
                _isApplied = recall == 2;
                LblApplied.gameObject.SetActive(_isApplied);
                BtnApply.gameObject.SetActive(!_isApplied);
                if (countDown > 0)
                {
                    // countDown times 60 is passed as seconds and counted down in 60-second ticks:
                    // a countDown of 90 starts at 5400.
                    HourGlass.Start(_hourGlassName, countDown * 60, (seconds) =>
                    {
                        // "second" holds the minutes within the hour: 5400 seconds give minute 90,
                        // second 30 and hour 1, so the text shows 1 and 30.
                        int minute = seconds / 60;
                        int second = minute % 60;
                        int hour = minute / 60;
                        LblLeftTime.text = string.Format(UIText.Instance.GetTextValue("[#4]{0}小时{1}分钟[-]"), hour, second);
                    }, () =>
                    {
                        // When the countdown runs out, the whole guild scene is reset.
                        UIGuildScene.Instance.ResetSceneGuild();
                    }, reverse: true, interval: 60);
                }
            }
            else
            {
                GuildErrorKey.HandleErrorKey(result);
            }
        });
    }

    void OnDisable()
    {
        // The named timer is stopped so it stops writing to the label while the panel is hidden.
        // The callback is invoked unchecked, so Show must have set it.
        HourGlass.Stop(_hourGlassName);
        _onCloseDismissCaptain(_isApplied);
    }

    void OnDestroy()
    {
        membersApplied = null;
        // Clearing the static reference makes the next Show load the prefab again instead of
        // touching a destroyed object.
        _instance = null;
    }
    #endregion
    List<GuildMemberVO> membersApplied;
    Action<bool> _onCloseDismissCaptain;
}
