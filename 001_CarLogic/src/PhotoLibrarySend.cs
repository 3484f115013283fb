/*
 * Builds and sends avatar-service requests through NetManager.GSend. Before sending, most methods
 * put a wrapper delegate into the matching AvatarSettingModel slot. PhotoLibraryReceive calls that
 * wrapper when the response arrives; it forwards to the caller's callback and then empties the
 * slot, so each callback fires at most once. There is one slot per request type, so a second
 * request of a type sent before the first answers replaces the earlier callback.
 */
using UnityEngine;
using ClientServiceCommon;
using NetModule;
using System;

public class PhotoLibrarySend : MonoBehaviour {

    public static void SendApplyUploadAvatarLibrary(int place,Action<int,string> onResponse)
    {
        NetPacket pack = new NetPacket();
        pack.SetField<int>("place", place);
        // The wrapper is installed before sending, so it is already in place whenever the response
        // is processed.
        AvatarSettingModel.Instance.OnApplyUploadAvatarResp=delegate(int retCode,string avatar) {
            if(onResponse != null)
            {
                onResponse(retCode,avatar);
            }
            AvatarSettingModel.Instance.OnApplyUploadAvatarResp=null;
        };
        NetManager.Instance.GSend(pack, (int)ProtocolMain.SERVICE_AVATAR, (int)ServiceAvatarSub.APPLY_UPLOAD_AVATAR);
    }

    public static void SendUploadAvatarLibraryCompleted(int place,string avatar,Action<int,string> onResponse)
    {
        NetPacket pack = new NetPacket();
        pack.SetField<int>("place", place);
        pack.SetField<string>("name", avatar);
        AvatarSettingModel.Instance.OnUploadCompletedResp = delegate(int retCode,string _avatar) {
            if(onResponse != null)
            {
                onResponse(retCode,_avatar);
            }
            AvatarSettingModel.Instance.OnUploadCompletedResp=null;
        };
        NetManager.Instance.GSend(pack, (int)ProtocolMain.SERVICE_AVATAR, (int)ServiceAvatarSub.UPLOAD_COMPLETED);
    }

    /// <summary>
    /// No callback is stored here; the reply is delivered through
    /// RefitAction.Instance.onReceivephotoLibraryInfos as per-place maps.
    /// </summary>
    public static void GetPictureList(int ownerId)
    {
        NetPacket pack = new NetPacket();
        pack.SetField<int>("ownerId", ownerId);
        NetManager.Instance.GSend(pack, (int)ProtocolMain.SERVICE_AVATAR, (int)ServiceAvatarSub.PICTURE_LIST);
    }

    public static void DelPicture(string name,Action<int,string> OnDelPhoto)
    {
        NetPacket pack = new NetPacket();
        pack.SetField<string>("name", name);
        AvatarSettingModel.Instance.OnDelPhoto =delegate(int rtCode,string _avatar) {
            if(OnDelPhoto != null)
            {
                OnDelPhoto(rtCode,_avatar);
            }
            AvatarSettingModel.Instance.OnDelPhoto=null;
        };
        NetManager.Instance.GSend(pack, (int)ProtocolMain.SERVICE_AVATAR, (int)ServiceAvatarSub.DEL);
    }

    public static void SettingAvatar(string name,Action settingAvatar)
    {
        NetPacket pack = new NetPacket();
        pack.SetField<string>("name", name);
        // The receiver calls this only for result 0, so after a failed attempt the wrapper stays
        // installed until the next SettingAvatar call overwrites it.
        AvatarSettingModel.Instance.settingAvatar = delegate(){
            if(settingAvatar != null)
            {
                settingAvatar();
            }
            AvatarSettingModel.Instance.settingAvatar = null;
        };
        NetManager.Instance.GSend(pack, (int)ProtocolMain.SERVICE_AVATAR, (int)ServiceAvatarSub.SET_AVATAR);
    }

    /// <summary>
    /// pleyerId and zoneId are sent as ownerId and ownerZoneId alongside the picture name.
    /// </summary>
    public static void Like(string name, int pleyerId, int zoneId,Action OnLikesPhoto)
    {
        NetPacket pack = new NetPacket();
        pack.SetField<string>("name", name);
        pack.SetField<int>("ownerId", pleyerId);
        pack.SetField<int>("ownerZoneId", zoneId);
        // As with SettingAvatar, only a success response fires and clears this wrapper.
        AvatarSettingModel.Instance.OnLikesPhoto = delegate(){
            if(OnLikesPhoto != null)
            {
                OnLikesPhoto();
            }
            AvatarSettingModel.Instance.OnLikesPhoto = null;
        };
        NetManager.Instance.GSend(pack, (int)ProtocolMain.SERVICE_AVATAR, (int)ServiceAvatarSub.LIKE);
    }
}
