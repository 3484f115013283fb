/*
 * Shows a player's avatar in a large view and, depending on whose profile it is, offers either a
 * custom-avatar upload or a report of that avatar. Show decides the mode and the button
 * visibility. OnChangeClick either reports or calls doUploadAvatar, which asks the server for an
 * upload slot and, on approval, reveals the album and camera buttons and registers a
 * photo-finished callback. That callback runs OnTakePhotoFinish, a four-step chain that uploads
 * the full and small images, updates the cached avatar id, tells the server the upload finished,
 * then calls DeleteDir with the player's picture names before showing the new texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAvatarSetting : MonoBehaviour
{
    public GameObject RootButtons;
    public GameObject RootBigPicture;
    public UITexture TextureAvatar;
    public UITexture TextureBigPicture;

    /// <summary>
    /// True when the profile shown belongs to the logged-in player; it picks both the button label
    /// and what OnChangeClick does.
    /// </summary>
    private bool _isShowingMyInfo;
    /// <summary>
    /// Profile passed to the latest Show; the report path and the upload chain both read it, and
    /// the chain writes the new avatar id into it.
    /// </summary>
    private PlayerData _playerData;
    public UILabel LblBtnAvatarChange;
    public GameObject GoBtnUpload;
    /// <summary>
    /// True when the current scene's parent is the main scene; only used to decide whether the
    /// own-profile upload button appears.
    /// </summary>
    private bool _inPersonInfoScene;

    public void Awake()
    {

    }

    public void Show(PlayerData playerData)
    {
        // With uploads switched off, the panel is not activated and no fields are set.
        if (!GlobalConfig.IsOpenUploadAvatar)
        {
            return;
        }

        gameObject.SetActive(true);
        AvatarUtil.GetAvatarTexture(playerData.PlayerId, playerData.Avatar, (SexType)playerData.Sex, TextureBigPicture,
            false, false);

        // Compares against the global logged-in player's id: viewing id 1001 while logged in as
        // 1001 gives upload mode, and any other id gives report mode.
        _isShowingMyInfo = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId == playerData.PlayerId;
        LblBtnAvatarChange.text = _isShowingMyInfo ? UIText.Str("上传头像") : UIText.Str("举报");
        _playerData = playerData;
        _inPersonInfoScene = Singleton<SceneManager>.Instance.CurrentScene.ParentSceneId == SceneId.Main;

        // The button is hidden on mouse input. On touch it shows for every other player's profile
        // (report), but for one's own only when the parent scene is the main scene.
        GoBtnUpload.gameObject.SetActive(!GlobalConfig.IsUsingMouse && (!_isShowingMyInfo || _inPersonInfoScene));
    }

    public void OnEnable()
    {
        // Each activation starts from the big picture with the album and camera buttons hidden;
        // doUploadAvatar reveals them.
        RootButtons.SetActive(false);
        RootBigPicture.SetActive(true);
    }

    public void OnChangeClick()
    {
        //上传头像暂时只支持触屏设备
        if(GlobalConfig.IsUsingMouse)
        {
            return;
        }
        if (_isShowingMyInfo)
        {
            doUploadAvatar();
        }
        else
        {
            ReportWindow.ReportHead(_playerData.PlayerName, _playerData.PlayerId, _playerData.ServerId);
        }
    }

    /// <summary>
    /// On Android below API level 23 the upload starts directly. Otherwise it checks read access to
    /// external storage and, if that is missing, requests it, with the answer delivered to
    /// ckPermissionsBack.
    /// </summary>
    public void chkUploadAvatarPermissions()
    {
        String androidSystemVersion = AndroidFuntion.getAndroidSystemVersion();
        if (androidSystemVersion.ToInt32() < 23)
        {
            doUploadAvatar();
            return;
        }
        String MPermission = "android.permission.READ_EXTERNAL_STORAGE";
        String havePermission = AndroidFuntion.getHavePermission(MPermission);
        if(havePermission == "true")
        {
            doUploadAvatar();
            return;
        }

        // The game object name and the method name are passed as strings, so renaming this object
        // or ckPermissionsBack breaks the callback.
        AndroidFuntion.getPermission(this.gameObject.name, "ckPermissionsBack", MPermission);
        return;

    }

    /// <summary>
    /// Only the exact string "true" starts the upload; any other value shows the permission-error
    /// toast.
    /// </summary>
    public void ckPermissionsBack(string isHavePermission)
    {
        if (isHavePermission == "true")
        {
            doUploadAvatar();
            return;
        }
        else
        {
            //Tips提示获取权限失败
            Toast.MakeKeyText("UploadAvatarPermissionErr");
            return;
        }
    }

    public void doUploadAvatar()
    {
        // This loading indicator is dismissed in the server reply, whatever the return code.
        Loading.ShowSimple(3, true);
        AccountSend.SendApplyUploadAvatar((retCode, avatar) =>
        {
            D.Log("请求开始修改头像 retCode:" + retCode);
            Loading.DismissSimple();
            // Code 0 allows the upload and carries the avatar id to use. Code 1 shows the level or
            // VIP requirement from GlobalConfig, and 2 shows the daily-limit toast. Any other code
            // shows nothing.
            switch (retCode)
            {
                case 0:
                    RootButtons.SetActive(true);
                    // The avatar id from this reply is captured in the closure, so the finished
                    // photo is stored under it.
                    var receiver = UnityPlayerMessgeReceiver.Create();
                    receiver.OnTakePhotoFinish = (filePath) =>
                    {
                        OnTakePhotoFinish(avatar, filePath);
                    };
                    break;
                case 1:
                    Toast.MakeKeyText("{0}级开启或VIP{1}级开启", GlobalConfig.LevelUploadAvatar, GlobalConfig.VipLevelUploadAvatar);
                    break;
                case 2:
                    Toast.MakeKeyText("今日头像上传次数已达上限");
                    break;
            }
        });
    }

    public void OnAlbumClick()
    {
        ChangeAvatarEvent("choosePhoto");
    }

    public void OnTakePhotoClick()
    {
        ChangeAvatarEvent("takePhoto");
    }

    /// <summary>
    /// Shared by the album and camera buttons; the event string selects the mode passed to
    /// AndroidPlugins.CallImageCrop.
    /// </summary>
    private void ChangeAvatarEvent(string @event)
    {
        D.Log("点击了获取照片按钮：" + @event);
        // Non-mobile platforms only get a toast, and the panel stays open.
        if (!Application.isMobilePlatform)
        {
            Toast.MakeKeyText("只有手机平台能支持换头像噢");
            return;
        }

        AndroidPlugins.CallImageCrop(@event);
        gameObject.SetActive(false);
    }

    public void OnDestroy()
    {
        AliyunSupport.OnUIAvatarSettingDestroy();
    }

    /// <summary>
    /// Each Then step continues only when its go() is called. A failed upload, a failed small-image
    /// upload or a nonzero server reply logs an error and stops the chain at that step.
    /// </summary>
    private void OnTakePhotoFinish(string avatar, string filePath)
    {
        var playerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        Texture2D textureLoad = null;
        // Eight-second loading indicator with a network-unstable toast as its callback; the
        // success path dismisses it in the third step.
        Loading.ShowSimple(8f, true, () => { Toast.MakeKeyText("网络不稳定，请稍候重试"); });
        Async.Start()
            .Then(go =>
            {
                D.Log("开始上传自定义图片到阿里云");
                filePath = filePath.Replace("file://", string.Empty);
                // The remote key is "<playerId>/<avatar>.jpg", so player 1001 with avatar abc
                // gives "1001/abc.jpg".
                AvatarUtil.Instance.Upload(playerId + "/" + avatar + ".jpg",
                    filePath, (AliYunRepCode code) =>
                    {
                        D.Log("图片上传阿里云, 结果：" + code);
                        if(code == AliYunRepCode.OK)
                        {
                            go();
                        }
                        else
                        {
                            D.LogError("上传头像出错");
                        }
                    });
            })
            .Then(go =>
            {
                // The avatar id is written both to the logged-in player's global info and to the
                // profile being viewed, so both show the new picture.
                var playerInfo = (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo); //自己的
                playerInfo.Avatar = avatar;

                _playerData.Avatar = avatar; //查看某一玩家信息

                AvatarUtil.SaveAvatarTexture(playerId, avatar,
                    filePath, false, false);

                // The small image is looked for beside the full one: "/tmp/abc.jpg" becomes
                // "/tmp/abc_mini.jpg". Every ".jpg" in the path is replaced.
                string miniPicPath = filePath.Replace(".jpg", "_mini.jpg");
                AvatarUtil.Instance.Upload(playerId + "/" + avatar + "_mini.jpg",
                 miniPicPath, (AliYunRepCode code) =>
                 {
                     D.Log("上传小头像回调：" + code);
                     if(code == AliYunRepCode.OK)
                     {
                         string destPath = AvatarUtil.SaveAvatarTexture(playerId, avatar, miniPicPath, true, false);
                         D.Log("生成图片成功回调");
                         // The loaded texture is kept in textureLoad for the last step, which
                         // assigns it to TextureAvatar.
                         TextureHelper.CreateTexture(destPath, playerId, avatar, true, (Texture2D t, string path) =>
                         {
                             textureLoad = t;
                             go();
                         });
                     }
                     else
                     {
                         D.LogError("上传小头像出错");
                     }

                 });

            })
            .Then(go =>
            {
                AccountSend.SendUploadAvatarCompleted(avatar, (retCode, _avatar) =>
                {
                    D.Log("告诉服务器上传自定义头像成功， retCode=" + retCode + ", _avatar = " + _avatar);
                    if(retCode == 0)
                    {
                        Loading.DismissSimple();
                        MsgBox.Show(UIText.Str("头像上传成功，我们将在24小时内对头像进行审查，如有违规将予以删除，情节严重将予以封号"), MsgBoxType.OK_ONLY);
                        go();
                    }
                    else
                    {
                        D.LogError("上传操作非法");
                    }
                    
                });

            }).Then(() =>
            {
                AccountSend.GetAllPictureName(delegate (List<string> names)
                {
                    // Names are joined with semicolons, so ["a","b"] becomes "a;b", and passed to
                    // DeleteDir for the viewed player's folder.
                    string photoNames = string.Join(";", names.ToArray());
                    AvatarUtil.Instance.DeleteDir(_playerData.PlayerId.ToString(), photoNames, (AliYunRepCode code) =>
                    {
                        if (code == AliYunRepCode.OK)
                        {
                            D.Log("Upload照片成功");
                            Toast.Debug("上传成功，头像ID：" + avatar);

                            // Only after DeleteDir reports OK does the avatar texture change and
                            // the panel close.
                            TextureAvatar.mainTexture = textureLoad;
                            gameObject.SetActive(false);

                            D.Log("图片到此加载完成");
                        }
                        else
                        {
                            D.LogError("删除照片失败");
                        }
                    });

                });

            });

        UnityPlayerMessgeReceiver.Create().OnTakePhotoFinish = null;
    }

    public void OnCancelClick()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Hides only the album and camera buttons and leaves the panel open.
    /// </summary>
    public void BackBtnsClick()
    {
        RootButtons.SetActive(false);
    }


}
