/*
 * Drives the create-character screen, where the player picks a gender with two toggles and enters
 * a name, typed or requested at random. A gender toggle loads or reuses that gender's model under
 * anchorModel and plays its entry animation. The start button runs the name through trimming,
 * length and content checks, showing a toast and stopping at the first failure. On success it
 * stores the name, sends the create-role request and holds the button for two seconds. OnInit
 * binds widgets by name, publishes the static instance and hooks the random-name reply, and
 * OnRelease unhooks it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Glow11;
using DG.Tweening;
using Random = System.Random;
#region Blank declare and implement
public class UICharacterScene : UIBehaviour
{
    // GAME/CHARACTER Widget
    public UIInput InputPlayerName = null;
    public Transform anchorModel = null;
    public UIToggle toggleMale;
    public UIToggle toggleFemale;
    public UIButton btnStart;

    public Transform labelInputName = null;

    /// <summary>
    /// Set by OnInit. GetInstance returns the most recently initialized scene, or null before any
    /// has been initialized.
    /// </summary>
    private static UICharacterScene instance = null;

    /// <summary>
    /// Gender sent with the random-name and create requests. It starts as girl and only changes
    /// when a gender toggle turns on.
    /// </summary>
    private int _nSelectSex = (int)RoleCategory.Sex.GIRL;

    /// <summary>
    /// _recordTime adds up frame time in Update, and _currentTime keeps its value at the last
    /// create request; together they give PlayGame its 0.2-second spacing.
    /// </summary>
    private float _recordTime = 0;
    private float _currentTime = 0;

    /// <summary>
    /// Cleared after a create request, and set again by the two-second delay in OnBeginButtonClick
    /// or by OnRelease.
    /// </summary>
    private bool canClick = true;

    private string randName;

    /// <summary>
    /// characterBg is the model for the gender last handled by SetModeVisable. The other two cache
    /// each gender's loaded model so that switching back reuses it.
    /// </summary>
    private CharacterGenerate characterBg = null;
    private CharacterGenerate characterBgMale = null;
    private CharacterGenerate characterBgFeMale = null;

    /// <summary>
    /// Lets only the first toggle that turns on request a random name.
    /// </summary>
    private bool _firstOnValChange = true;

    //判断是否是创建角色而打开的角色场景
    public bool isCreateRole = false;

    public UIToggle SkipTutorialToggle;

    /// <summary>
    /// Upper limit for both the raw character count and the Text_Length weighted count.
    /// </summary>
    private const int PlayerNameMaxLen = 15;

    public override void OnInit()
    {
        instance = this;
        isCreateRole = true;
        // GAME/CHARACTER Widget
        if (InputPlayerName == null)
        {
            InputPlayerName = GetTransformByName("InputPlayerName").GetComponent<UIInput>();
        }
        InputPlayerName.value = string.Empty;
        InputPlayerName.defaultText = string.Empty;
        // The input widget limits typing to 12 characters, while the checks elsewhere use
        // PlayerNameMaxLen.
        InputPlayerName.characterLimit = 12;
        if (btnStart == null) {
            btnStart = GetTransformByName("SpriteBegin").GetComponent<UIButton>();
        }

        if (labelInputName == null)
        {
            labelInputName = GetTransformByName("LabelPlayerName");
        }

        // Random-name replies fill the input box, and OnRelease sets this callback back to null.
        CreateRoleAction.Instance.OnReceiveRandomName = SetInputPlayerName;
    }
    public static UICharacterScene GetInstance()
    {
        return instance;
    }
    protected override void OnRegister()
    {
        Transform toogle_male = GetTransformByName("ToggleMale");
        toggleMale = toogle_male.GetComponent<UIToggle>();
        // The sex value is passed through to OnToggleCharacterClick by name, so one handler serves
        // both toggles.
        AddToggleClick(toggleMale, "OnToggleCharacterClick", toogle_male, (int)RoleCategory.Sex.BOY);

        Transform toogle_female = GetTransformByName("ToggleFemale");
        toggleFemale = toogle_female.GetComponent<UIToggle>();
        AddToggleClick(toggleFemale, "OnToggleCharacterClick", toogle_female, (int)RoleCategory.Sex.GIRL);

        AddButtonClick(btnStart, "OnBeginButtonClick");
    }

    private void Update()
    {
        _recordTime = _recordTime + Time.deltaTime;
    }

    public override void OnRelease()
    {
        CreateRoleAction.Instance.OnReceiveRandomName = null;

        isCreateRole = false;
        canClick = true;
    }

    public void SetInputPlayerName(string RandName)
    {
        randName = RandName;
        // The random name is written as both the value and the default text.
        InputPlayerName.value = RandName;
        InputPlayerName.defaultText = RandName;
    }
    // NOTE - 修改人物名字
    public void ChangeInputName()
    {
        // The label text replaces the box content, and then spaces are stripped from it.
        UILabel LabelPlayerName = labelInputName.GetComponent<UILabel>();
        InputPlayerName.value = LabelPlayerName.text;
        InputPlayerName.value = InputPlayerName.value.Trim().Replace(" ", string.Empty);

        var ret = InputPlayerName.value;

        // Below 4 characters only a toast is shown and the short name stays. Over 15 it is cut
        // down, so an 18-character name keeps its first 15.
        if (ret.Length < 4)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthMin"), 2f, ToastMark.correct);
        }
        else if (ret.Length > PlayerNameMaxLen)
        {
            ret = ret.Substring(0, PlayerNameMaxLen);
            InputPlayerName.value = ret;
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthLong"), 2f, ToastMark.correct);
        }
    }

    public void OnSpriteRandNameClick()
    {
        // The reply arrives later through OnReceiveRandomName, which OnInit sets.
        AccountSend.RandomName(_nSelectSex);
    }

    /// <summary>
    /// Counts a character as 2 if the default text encoding needs more than one byte for it, and as
    /// 1 otherwise, so "ab" plus one Chinese character scores 4.
    /// </summary>
    public static int Text_Length(string Text)
    {
        int lenTotal = 0;
        int nLength = Text.Length;
        for (int i = 0; i < nLength; i++)
        {
            byte[] bytes = System.Text.Encoding.Default.GetBytes(Text.Substring(i, 1));
            if (bytes.Length > 1)
            {
                lenTotal += 2;//非英文加2 
            }
            else
                lenTotal++;
        }
        return lenTotal;
    }

    public void OnBeginButtonClick()
    {
        InputPlayerName.value = InputPlayerName.value.Trim();

        var ret = InputPlayerName.value;

        // This first check counts raw characters after trimming only the ends, so inner spaces
        // still count: "a b" passes the 2-character minimum.
        if (ret.Length < 2)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthMin"), 2f, ToastMark.correct);
            return;
        }
        else if (ret.Length > PlayerNameMaxLen)
        {
            ret = ret.Substring(0, PlayerNameMaxLen);
            InputPlayerName.value = ret;
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthLong"), 2f, ToastMark.correct);
            // An over-long name is shortened in the box and the method returns, so the player has
            // to press again to submit it.
            return;
        }
        
        // 临时解决当在选择人物界面长时间不动时,点击角色开始按钮无响应的问题
        if (!canClick && NetManager.GateWay.IsConnected())
        {
            // A pending request blocks the click only while the gateway reports a connection. When
            // disconnected, the click goes ahead even if canClick is false.
            return;
        }

        // Spaces are removed from the box, and text below comes from the box, so the name that
        // is checked and sent has no inner spaces.
        InputPlayerName.value = InputPlayerName.value.Trim().Replace(" ", string.Empty);

        var text = InputPlayerName.value;

        //是否有输入昵称
        if (string.IsNullOrEmpty(text))
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountNotInputInfo"), 2f, ToastMark.correct);
            return;
        }

        // If filtering changed the text, the filtered name is put in the box and nothing is sent;
        // the player confirms by pressing again.
        string idfilten = Singleton<GlobalManager>.Instance.DeleteIllegal(text);

        if (text != idfilten)
        {
            InputPlayerName.value = idfilten;
            Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("Character_InputName_Invalid"));
        }
        else if (Text_Length(text) < 3)
        {
            // A weighted length of 3 to 15 is required: "ab" scores 2 and fails, while one Chinese
            // character plus one letter scores 3 and passes.
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthMin"), 2f, ToastMark.correct);
        }
        else if (Text_Length(text) > PlayerNameMaxLen)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputInfoLengthLong"), 2f, ToastMark.correct);
        }
        else if (CharacterFilter.IsAllPunctuationOrNum(text))
        {
            Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("AccountAllNumError"));
        }
        else if (StringValidEx.IsContainsEmoji(text))
        {
            // Emoji and unsupported text are replaced in the box by the TrimEx result, and the
            // name is not sent.
            InputPlayerName.value = StringValidEx.TrimEx(text);

            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputEmojiError"), 2f, ToastMark.correct);
        }
        else if (StringValidEx.IsNotSupported(text))
        {
            InputPlayerName.value = StringValidEx.TrimEx(text);
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AccountInputNotSupportError"), 2f, ToastMark.correct);
        }
        else
        {
            // The name is stored globally before the request is sent.
            Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerName = text;
            // The model is null if the chosen gender's model has not finished loading yet, and the
            // animation is then skipped.
            CharacterGenerate characterModel = _nSelectSex == (int)RoleCategory.Sex.BOY ? characterBgMale : characterBgFeMale;
            var player = characterModel != null ? characterModel.BaseObjectInstance.GetComponent<AnimationPlayer>() : null;
            if (null != player)
            {
                player.PlayAnimationOnce(obj => {
                    //这里可以进行后续操作
                    return;
                });
            }
            else
            {
                // ok
            }
            // PlayGame may still skip sending if called within 0.2 seconds of the previous
            // request, yet the button is disabled either way.
            PlayGame();

            btnStart.enabled = false;
            canClick = false;
        }

        // Runs after every check that did not return early, including failed ones, and re-enables
        // the button two seconds later. The this != null test skips it if the scene object was
        // destroyed in the meantime.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
        {
            if (this != null)
            {
                btnStart.enabled = true;
                canClick = true;
            }
        }, 2f);
    }

    private bool checkContainEmoji(string text)
    {
        int length = text.Length;

        for (int i = 0; i < length; i++)
        {
            char hs = text[i];

            if (this.isEmojiCharacter(hs))
            {
                return true;
            }
        }

        return false;
    }

    private bool isEmojiCharacter(char codePoint)
    {
        int a = (int)codePoint;
        return (codePoint == 0x0) || (codePoint == 0x9)
            || (codePoint == 0xA) || (codePoint == 0xD)
            || ((codePoint >= 0x20) && (codePoint <= 0xD7FF))
            || ((codePoint >= 0xE000) && (codePoint <= 0xFFFD))
            || ((codePoint >= 0x10000) && (codePoint <= 0x10FFFF));
    }

    //禁用开始按钮
    private IEnumerator SetButtonDisable()
    {
        yield return new WaitForSeconds(0.1f);

        Transform spriteBegin = GetTransformByName("SpriteBegin");
        UIButton btnPlay = spriteBegin.GetComponent<UIButton>();
        if (btnPlay)
            btnPlay.isEnabled = false;
    }

    private void SetMaleAndFemaleEnable(bool bEnable)
    {
        // Turning off both colliders stops clicks on either toggle while a model is being shown or
        // loaded; SetModeVisable turns them back on.
        toggleMale.transform.GetComponent<BoxCollider>().enabled = bEnable;
        toggleFemale.transform.GetComponent<BoxCollider>().enabled = bEnable;
    }


    public void OnToggleCharacterClick(Transform trans, int nSexType)
    {
        UIToggle UIToggle = trans.GetComponent<UIToggle>();

        // Turning a toggle off only hides that gender's model.
        if (UIToggle.value == false)
        {
            SetModeVisable(anchorModel, UIToggle.value, nSexType);
        }
        else
        {
            SetMaleAndFemaleEnable(false);

            // The selection effect is moved to a fixed spot and restarted by deactivating and then
            // reactivating it.
            Transform anchor_test = anchorModel.parent.Find("EffectAnchor/xuanren");
            anchor_test.localPosition = new Vector3(0.46f, -0.17f, -0.51f);
            if (anchor_test != null)
            {
                anchor_test.gameObject.SetActive(false);
                anchor_test.gameObject.SetActive(true);
            }
            SetModeVisable(anchorModel, UIToggle.value, nSexType);

            if (UIToggle.value)
            {
                _nSelectSex = nSexType;

                Singleton<SoundUtily>.Instance.PlaySound(_nSelectSex == (int)RoleCategory.Sex.BOY ? "Audio/Sounds/sound_boy" : "Audio/Sounds/sound_girl", probability:0.5f);
            }

            if (_firstOnValChange)
            {
                OnSpriteRandNameClick();
            }

            _firstOnValChange = false;
        }
    }

    public void SetModeVisable(Transform anchorModel, bool val, int nSexType)
    {
        // Any value other than BOY is treated as girl.
        if (nSexType == (int)RoleCategory.Sex.BOY)
        {
            characterBg = characterBgMale;
        }
        else 
        {
            characterBg = characterBgFeMale;
        }
           
        // A cached model is reused. It gets the choose-role animation group, is placed on the
        // anchor with a zeroed local transform, is shown or hidden according to val, and plays its
        // start animation.
        if (characterBg != null)
        {
            AnimationPlayer ap = characterBg.BaseObjectInstance.gameObject.GetComponent<AnimationPlayer>();
            if (null == ap)
            {
                ap = characterBg.BaseObjectInstance.gameObject.AddComponent<AnimationPlayer>();
            }
            ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.ChooseRoleScene, false);

            characterBg.BaseObjectInstance.transform.parent = anchorModel;
            characterBg.BaseObjectInstance.transform.localPosition = Vector3.zero;
            characterBg.BaseObjectInstance.transform.localScale = Vector3.one;
            characterBg.BaseObjectInstance.transform.localEulerAngles = Vector3.zero;
            characterBg.BaseObjectInstance.SetActive(val);

            SetMaleAndFemaleEnable(true);

            ap.PlayAnimationByAnimKey(AnimationKeysEx.ChoosePersonStart);

        }
        else
        {
            // With no cached model, a load starts only when showing. Hiding a model that never
            // loaded does nothing.
            if (val)
            {
                // Array.Copy throws if the default path arrays hold fewer than 21 entries.
                string[] arrPath = new string[21];
                if ((int)RoleCategory.Sex.BOY == nSexType)
                {
                    Array.Copy(GlobalDefines.DefaultMalePicPath, arrPath, 21);
                }
                else
                {
                    Array.Copy(GlobalDefines.DefaultFemalePicPath, arrPath, 21);
                }

                Singleton<ResourcesManager>.Instance.Character(arrPath, (CharacterGenerate bg, object extra) =>
                {
                    // The toggle colliders come back on only when the load returns, so the player
                    // cannot switch gender mid-load.
                    SetMaleAndFemaleEnable(true);

                    CharacterGenerate cg = bg;
                    cg.BaseObjectInstance.transform.parent = anchorModel;
                    cg.BaseObjectInstance.transform.localPosition = Vector3.zero;
                    cg.BaseObjectInstance.transform.localScale = Vector3.one;
                    cg.BaseObjectInstance.transform.localEulerAngles = Vector3.zero;

                    AnimationPlayer ap = cg.BaseObjectInstance.gameObject.GetComponent<AnimationPlayer>();
                    if (null == ap)
                    {
                        ap = cg.BaseObjectInstance.gameObject.AddComponent<AnimationPlayer>();
                    }
                    ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.ChooseRoleScene, false);

                    ap.PlayAnimationByAnimKey(AnimationKeysEx.ChoosePersonStart);
                    // The loaded model is cached for its gender, so later toggles take the reuse
                    // branch.
                    if (nSexType == (int)RoleCategory.Sex.BOY)
                    {
                        characterBgMale = cg;
                    }
                    else 
                    {
                        characterBgFeMale = cg;
                        cg.BaseObjectInstance.SetActive(true);
                    }
                    
                    // NGUITools.SetLayer gives the model and all its children the anchor's layer.
                    NGUITools.SetLayer(cg.BaseObjectInstance, anchorModel.gameObject.layer);
                }, null);
            }
        }
    }


    public void PlayGame()
    {
        // Example: for requests at 5.00 s and 5.10 s of accumulated time, the second gives 0.10 <
        // 0.2 and returns without sending. Because _recordTime starts at 0, a call within the
        // first 0.2 seconds is skipped too.
        if (_recordTime - _currentTime < 0.2f)
        {
            return;
        }

        AccountSend.CreateRoleActor(InputPlayerName.value, _nSelectSex);
        DataAmbush.OnEvent(AmbushEvent.SelectCharaSendCreate);

        PersonInfoData.m_trueSex = _nSelectSex;

        // A loading indicator is shown, and its callback shows a network-failure toast.
        Loading.ShowSimple(15f, false, () => {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
        });

        // Records the send time for the spacing check above.
        _currentTime = _recordTime;

        D.Log("PlayGame");
    }

    /// <summary>
    /// 启用开始按钮
    /// </summary>
    public void SetButtonEnable()
    {
        // Does nothing if the SpriteBegin child or its button is missing.
        Transform spriteBegin = GetTransformByName("SpriteBegin");
        if (spriteBegin)
        {
            UIButton btnPlay = spriteBegin.GetComponent<UIButton>();
            if (btnPlay)
                btnPlay.isEnabled = true;
        }
    }

    /// <summary>
    /// 跳过引导向导
    /// </summary>
    public void SkipTutorialOnValue()
    {
        // Checking the toggle asks for confirmation. OK sets IsOpenNoviceTest to false, cancel
        // unchecks the toggle again, and unchecking sets IsOpenNoviceTest back to true.
        if (SkipTutorialToggle.value == true)
        {
            string textMsg = Singleton<UIText>.Instance.GetTextValue("UI_TEXT_IS_Skip_Tutorial");
            MsgBox.Show(textMsg, MsgBoxType.OK_CANCEL, (MsgBoxEvent _msgEvent) =>
            {
                if (_msgEvent == MsgBoxEvent.OK)
                {
                    GlobalConfig.IsOpenNoviceTest = false;
                }
                else
                {
                    SkipTutorialToggle.value = false;
                    return;
                }
            });
        }
        else
        {
            GlobalConfig.IsOpenNoviceTest = true;
        }
    }
}

#endregion
