/*
 * Handles incoming avatar-service packets by sub-protocol. A picture list is regrouped into
 * per-place maps and handed to RefitAction. Set, like, delete and upload responses show result
 * toasts and invoke the one-shot callbacks that PhotoLibrarySend stored on AvatarSettingModel. Set
 * and like responses also dismiss the loading indicator. Each callback is null-checked first, so a
 * response with no pending request only toasts or is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using NetModule;
using ClientServiceCommon;

public class PhotoLibraryReceive : IModuleReceive {
    #region IModuleReceive Members

    /// <summary>
    /// Returns true for every packet, whatever main protocol it carries; only SERVICE_AVATAR
    /// packets are inspected.
    /// </summary>
    public bool Process(NetPacket pack) {
        int proMain = pack.protocolMain;
        int proSub = pack.protocolSub;
        if (proMain == (int)ProtocolMain.SERVICE_AVATAR) {
            if (proSub == (int)ServiceAvatarSub.PICTURE_LIST_RESP)
            {
                // The four lists are parallel: entry i of names, scores and likeds belongs to the
                // slot places[i].
                List<int> places = pack.GetField<List<int>>("places");
                List<string> names = pack.GetField<List<string>>("names");
                List<int> scores = pack.GetField<List<int>>("scores");
                List<int> likeds = pack.GetField<List<int>>("likeds");
                int popularity = pack.GetField<int>("popularity");
                Dictionary<int, string> namesByPlace = new Dictionary<int, string>();
                Dictionary<int, int> scoresByPlace = new Dictionary<int, int>();
                Dictionary<int, int> likesByPlace = new Dictionary<int, int>();
                // A missing places list yields three empty maps, which are still passed on with
                // popularity. names, scores and likeds must be at least as long as places, and a
                // place repeated in the list makes Dictionary.Add throw.
                if (places != null)
                {
                    for (int i = 0; i < places.Count; i++)
                    {
                        namesByPlace.Add(places[i], names[i]);
                        scoresByPlace.Add(places[i], scores[i]);
                        likesByPlace.Add(places[i], likeds[i]);
                    }
                }
                if (RefitAction.Instance.onReceivephotoLibraryInfos != null)
                {
                    RefitAction.Instance.onReceivephotoLibraryInfos(namesByPlace, scoresByPlace, likesByPlace,popularity);
                }
            }
            else if (proSub == (int)ServiceAvatarSub.SET_AVATAR_RESP)
            {
                int result = pack.GetField<int>("result");
                // Only result 0 runs the settingAvatar callback; codes 1 to 4 only toast, an
                // unknown code shows nothing, and the loading indicator is dismissed in every
                // case.
                switch (result){
                case 0:
                    Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("设置成功"), 2.0f, ToastMark.correct);
                    if(AvatarSettingModel.Instance.settingAvatar != null)
                    {
                        AvatarSettingModel.Instance.settingAvatar ();
                    }
                    break;
                case 1:
                    Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("设置失败，请稍后重试"), 2.0f, ToastMark.correct);
                    break;
                case 2:
                    Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("未达到头像上传等级"), 2.0f, ToastMark.correct);
                    break;
                case 3:
                    // Code 3 fills the upload level and VIP level thresholds from GlobalConfig
                    // into the key text.
                    Toast.MakeKeyText ("{0}级开启或VIP{1}级开启", GlobalConfig.LevelUploadAvatar,GlobalConfig.VipLevelUploadAvatar);
                    break;
                case 4:
                    Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("今日头像设置次数已达上限"), 2.0f, ToastMark.correct);
                    break;
                
                }
                Loading.DismissSimple();
            }

            else if (proSub == (int)ServiceAvatarSub.LIKED_RESP) {
                int result = pack.GetField<int>("result");
                // Only result 0 invokes OnLikesPhoto, ahead of the success toast; codes 1 to 5
                // toast a reason and leave the callback untouched.
                switch (result) {
                    case 0:
                        if(AvatarSettingModel.Instance.OnLikesPhoto != null)
                        {
                            AvatarSettingModel.Instance.OnLikesPhoto();
                        }
                        Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("点赞成功"), 2.0f, ToastMark.correct);
                    break;
                    case 1:
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("不能赞自己的图片"), 2.0f, ToastMark.correct);
                    break;
                    case 2:
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("今日已点赞"), 2.0f, ToastMark.correct);
                    break;
                    case 3:
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("图片已被删除"), 2.0f, ToastMark.correct);
                    break;
                    case 4:
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("今日点赞已达上限"), 2.0f, ToastMark.correct);
                        break;
                    case 5:
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("今日点赞人数过多，请明天再来吧"), 2.0f, ToastMark.correct);
                    break;
                
                }
                Loading.DismissSimple();
            } else if (proSub == (int)ServiceAvatarSub.DEL_RESP) {
                // Delete responses carry only a code, so the callback gets an empty string as the
                // name; there is no toast and no loading dismissal here.
                int rtCode = pack.GetField<int>("rtCode");
                if (AvatarSettingModel.Instance.OnDelPhoto != null) {
                    AvatarSettingModel.Instance.OnDelPhoto(rtCode,string.Empty);
                }
            }
            // This starts a second if chain evaluated after the first; upload responses pass the
            // server's code and picture name straight to the stored callbacks.
            if (proSub == (int)ServiceAvatarSub.APPLY_UPLOAD_AVATAR_RESP) {
                int rtCode = pack.GetField<int>("rtCode");
                string name = pack.GetField<string>("name");
                if (AvatarSettingModel.Instance.OnApplyUploadAvatarResp != null) {
                    AvatarSettingModel.Instance.OnApplyUploadAvatarResp (rtCode,name);
                }
            } else if (proSub == (int)ServiceAvatarSub.UPLOAD_COMPLETED_RESP) {
                // The completion response reads its code from a field named result, unlike the
                // apply response's rtCode.
                int result = pack.GetField<int> ("result");
                string name = pack.GetField<string>("name");
                if (AvatarSettingModel.Instance.OnUploadCompletedResp != null) {
                    AvatarSettingModel.Instance.OnUploadCompletedResp (result,name);
                }
            }

        }
        return true;
    }

    /// <summary>
    /// Nothing to clear: the callbacks live on AvatarSettingModel and empty their own slots after
    /// firing.
    /// </summary>
    public void ClearAllAction() {

    }

    #endregion
}
