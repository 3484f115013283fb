/*
 * Holds, as a lazily created singleton, the callback slots that the photo request methods fill and
 * the avatar packet receiver invokes when responses arrive.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class AvatarSettingModel {

	static AvatarSettingModel _instance;
    private AvatarSettingModel() { }
    public static AvatarSettingModel Instance {
        get { return _instance ?? (_instance = new AvatarSettingModel()); }
    }

    public Action<int,string> OnApplyUploadAvatarResp;
    public Action<int,string> OnUploadCompletedResp;
    public Action<int,string> OnDelPhoto;
    public Action OnLikesPhoto;
    public Action settingAvatar;

    public Action<System.Collections.Generic.List<string>> GetAllPicture;

}
