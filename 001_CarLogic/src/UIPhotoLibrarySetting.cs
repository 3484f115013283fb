/*
 * Uploads a picture chosen or taken on the phone into one numbered slot of the player's photo
 * library. Show asks the server to open an upload for the slot. On success it hooks the native
 * photo callback, and the album or camera button then starts the platform crop plugin and hides
 * the panel. When a file comes back, OnTakePhotoFinish runs a chained sequence: upload the full
 * image and a mini copy to Aliyun, build a texture from the cached mini, report completion to the
 * server, then fetch all picture names and pass them to DeleteDir.
 */
using System;
using System.IO;
using UnityEngine;
using CarRaceGlobal;

public class UIPhotoLibrarySetting : MonoBehaviour
{
    /// <summary>
    /// Set in Show and read at the end of the upload chain: the player whose directory goes to
    /// DeleteDir, the slot reported to the server, and the window whose picture list is refreshed.
    /// </summary>
    private PlayerData _playerData;
    private int _index;
    private UIPersonInfoWindow _personinfo;

    public void Show(PlayerData playerData, int index, UIPersonInfoWindow personinfo)
    {
        _playerData = playerData;
        _personinfo = personinfo;
        _index = index;
        gameObject.SetActive(true);
        // The overlay is dismissed in the reply callback whatever the return code.
        Loading.ShowSimple(3f);
        PhotoLibrarySend.SendApplyUploadAvatarLibrary(index, (retCode, avatar) =>
        {	
            D.Log("请求开始修改图片 retCode:"+ retCode);
            Loading.DismissSimple();
            if (retCode == 0)
            {
                // Only on retCode 0 is the native callback wired, capturing the avatar name the
                // server returned so the upload uses it as the stored file name.
                UnityPlayerMessgeReceiver.Create().OnTakePhotoFinish = filePath => OnTakePhotoFinish(avatar, filePath);
            }
            else
            { 
            }
        });
    }

    public void OnAlbumClick()
    {
        this.ChangeAvatarEvent("choosePhoto");
    }

    public void OnTakePhotoClick()
    {
        this.ChangeAvatarEvent("takePhoto");
    }

    /// <summary>
    /// On non-mobile platforms it only shows a toast and leaves the panel open. Otherwise the event
    /// string goes to the Android or iOS crop plugin and the panel hides at once, while the file
    /// arrives later through the callback wired in Show.
    /// </summary>
    private void ChangeAvatarEvent(string @event)
    {
        D.Log("点击了获取照片按钮：" + @event);

        if (!Application.isMobilePlatform)
        {
            Toast.MakeKeyText("只有手机平台能支持换图片噢");
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidPlugins.CallImageCrop(@event);
        }
        else
        {
            IOSPlugins.CallImageCrop(@event);
        }
        gameObject.SetActive(false);
    }

    public void OnDestroy()
    {
        AliyunSupport.OnUIAvatarSettingDestroy();
    }

    private void OnTakePhotoFinish(string avatar, string filePath)
    {
        var playerId = GlobalData.Instance.PlayerInfo.PlayerId;
        Texture2D _tex = null;
        // Stays up across the chain; it is dismissed on server retCode 0 or 2, otherwise its
        // auto-dismiss callback shows a network toast.
        Loading.ShowSimple(8f, onAutoDismiss: delegate()
        {
            Toast.MakeKeyText("网络不稳定，请稍候重试");
        });
        Async.Start()
            .Then((next) =>
            {
                D.Log("开始上传自定义图片到阿里云");
                filePath = filePath.Replace("file://", string.Empty);
                // Key is player id, slash, avatar name: player 1001 with avatar "a3" uploads to
                // "1001/a3.jpg". next() is invoked only on Success.
                AvatarUtil.Instance.Upload(playerId + "/" + avatar + ".jpg", filePath, (code) =>
                {
                    D.Log("图片上传阿里云, 结果：" + code);
                    if (code == AliYunRepCode.Success)
                    {
                        next();
                    }
                    else
                    {
                        D.LogError("上传图片出错");
                    }
                });
            })
            .Then((next) =>
            {
                AvatarUtil.SaveAvatarTexture(playerId, avatar, filePath, true);
                // The mini file is expected beside the original: "/data/p.jpg" maps to
                // "/data/p_mini.jpg", uploaded as "1001/a3_mini.jpg".
                var miniPicPath = filePath.Replace(".jpg", "_mini.jpg");
                AvatarUtil.Instance.Upload(playerId + "/" + avatar + "_mini.jpg", miniPicPath, (code) =>
                {
                    D.Log("上传小图片回调：" + code);
                    if (code == AliYunRepCode.Success)
                    {
                        string _cachePath = AvatarUtil.SaveAvatarTexture(playerId, avatar, miniPicPath, true, isPhotosLibrary: true);
                        D.Log("生成图片成功回调");
                        TextureHelper.CreateTexture(_cachePath,
                            playerId, avatar, true, (t, path) =>
                        {
                            _tex = t;
                            next();
                        });
                    }
                    else
                    {
                        D.LogError("上传小图片出错");
                    }
                });
            })
            .Then((next) =>
            {
                // retCode 0 refreshes the info window's list, shows the review notice and
                // continues; retCode 2 is the daily upload cap and only shows a toast.
                PhotoLibrarySend.SendUploadAvatarLibraryCompleted(_index, avatar, (retCode, _avatar) =>
                {
                    D.Log("告诉服务器上传自定义图片成功， retCode=" + retCode + ", _avatar = " + _avatar);
                    if (retCode == 0)
                    {
                        Loading.DismissSimple();
                        if (_personinfo != null)
                        {
                            _personinfo.GetPictureList();
                        }
                        MsgBox.Show(UIText.Str("图片上传成功，我们将在24小时内对图片进行审查，如有违规将予以删除，情节严重将予以封号"), MsgBoxType.OK_ONLY);
                        next();

                    }
                    else if (retCode == 2) // 上限
                    {
                        Toast.MakeText(UIText.Str("已达到每日上传图片上限"), 2f, ToastMark.correct);
                        Loading.DismissSimple();
                    }
                    else
                    {
                        D.LogError("上传操作非法");
                    }
                });
            })
            .Then(() =>
            {
                AccountSend.GetAllPictureName((names) =>
                {
                    // Names are joined with semicolons, e.g. ["a3","a5"] gives "a3;a5", and sent
                    // with the player's id to DeleteDir; the panel hides only on Success.
                    String pictures = String.Join(";", names.ToArray());
                    AvatarUtil.Instance.DeleteDir(_playerData.PlayerId.ToString(), pictures, (code) =>
                    {
                        if (code == AliYunRepCode.Success)
                        {
                            D.Log("Upload照片成功");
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


        // Cleared right after the chain starts, so a later photo result is not routed here until
        // Show wires it again.
        UnityPlayerMessgeReceiver.Create().OnTakePhotoFinish = null;
    }

    public void OnCancelClick()
    {
        // Cancel and back just hide the panel; nothing Show requested is reverted.
        this.gameObject.SetActive(false);
    }
    public void BackBtnsClick()
    {
        gameObject.SetActive(false);
    }
}
