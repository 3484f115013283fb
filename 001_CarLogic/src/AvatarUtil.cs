/*
 * Resolves avatar and photo-library pictures for players and shows them on UI textures. The
 * UITexture overloads show a built-in head on mobile, when uploads are off, on empty avatar ids or
 * on errors. Otherwise they call the callback overload, which tries the AvatarManager memory
 * cache, then a local JPEG under persistentDataPath, then a download from the Avatars root of
 * Aliyun object storage. UIAvatarData on the widget remembers the latest request, so late replies
 * for older requests are ignored. Other players' downloaded library photos are tracked in
 * PlayerPrefs, and the oldest player's folder is deleted once more than 100 are tracked.
 */
using UnityEngine;
using System.IO;
using System;
using System.Linq;
using NetModule;

public class AvatarUtil
{
    private const string ROOT_AVATAR = "Avatars";

    private AvatarUtil()
    {
    }


    private static AvatarUtil _instance;

    public static AvatarUtil Instance
    {
        get
        {
            return _instance ?? (_instance = new AvatarUtil());
        }
    }

    /// <summary>
    /// 获取头像的网络链接
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="avatarID">默认为null</param>
    /// <param name="sex">性别</param>
    /// <param name="mini">小图/大图 （只给系统的）</param>
    /// <returns></returns>
    public string GetAvatarUrl(string playerId, string avatarID, SexType sex, bool mini = true)
	{
		// With no avatar id the URL points at a shared picture named after the sex value, and mini
		// is ignored. Otherwise, for player "42", avatar "a1" and mini, the path ends in
		// Avatars/42/a1_mini.jpg. In both cases the first seven characters of EndPoint are dropped
		// before it is placed after the bucket name.
		string url = string.IsNullOrEmpty(avatarID) ?
			string.Format("http://{0}.{1}/Avatars/{2}.jpg", AliyunSupport.Bucket, AliyunSupport.EndPoint.Remove(0, 7), sex.ToString()) :
			string.Format("http://{0}.{1}/Avatars/{2}/{3}{4}.jpg",
						  AliyunSupport.Bucket, AliyunSupport.EndPoint.Remove(0, 7), playerId, avatarID, (mini ? "_mini" : string.Empty));
		return url;
	}

    /// <summary>
    /// 下载头像文件
    /// </summary>
    /// <param name="avatarKey">/玩家ID/文件名（带后缀_mini的文件名）（Avatars/{0}/{1}_mini.jpg）</param>
    /// <param name="filePathSave">下载地址</param>
    /// <param name="onDownloadFinish">回调响应阿里云服务的回调代码</param>
    public void Download(string avatarKey, string filePathSave, Action<AliYunRepCode> onDownloadFinish)
	{
		// avatarKey is relative to the Avatars root, for example 42/a1_mini.jpg; the result code
		// arrives through onDownloadFinish.
		AliyunUtil.Instance.Download(ROOT_AVATAR, avatarKey, filePathSave, onDownloadFinish);
	}

    /// <summary>
    /// 上传头像文件
    /// </summary>
    /// <param name="avatarKey">Avatars/{0}/{1}_mini.jpg（玩家ID/文件名（带后缀_mini的文件名））</param>
    /// <param name="filePath">路径</param>
    /// <param name="onUploadFinish">回调响应阿里云服务的回调代码</param>
    public void Upload(string avatarKey, string filePath, Action<AliYunRepCode> onUploadFinish)
	{
		AliyunUtil.Instance.Upload(ROOT_AVATAR, avatarKey, filePath, onUploadFinish);
	}

    /// <summary>
    /// 删除头像文件（PlayerCenter.aspx?ID=XXXX）
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="avatar">头像ID</param>
    /// <param name="onDeleteDirFinish">回调响应阿里云服务的回调代码</param>
    public void DeleteDir(string playerId, string avatar, Action<AliYunRepCode> onDeleteDirFinish)
	{
		AliyunSupport.DeleteDir(ROOT_AVATAR, playerId, avatar, onDeleteDirFinish);
	}
	

	#region 获取头像通用接口

	/// <summary>
	/// 保存的头像组件
	/// </summary>
	public static Action<Texture2D> OnAvatarChangeListener = t => { };
	
	/// <summary>
	/// 获取图片库的照片
	/// </summary>
	/// <param name="player">要下载照片关联的玩家</param>
	/// <param name="avatar">要下载照片的key</param>
	/// <param name="textureAvatar">展示贴图的UI对象</param>
	/// <param name="miniPictrue">是否下载小图（用于图压缩）</param>
	/// <param name="isPhotosLibrary">是否是其它玩家的资源（图片库照片或个人）</param>
	public static void GetPhotoLibraryTexture(PlayerData player, string avatar, UITexture textureAvatar, bool miniPictrue = true, bool isPhotosLibrary = false)
	{
		var playerId = player.PlayerId;
		var sex = (SexType)player.Sex;
		GetAvatarTexture(playerId, avatar, sex, textureAvatar, miniPictrue, isPhotosLibrary);
	}
	/// <summary>
	/// 获取指定玩家的头像
	/// </summary>
	/// <param name="player"></param>
	/// <param name="textureAvatar"></param>
	/// <param name="miniPictrue"></param>
	/// <param name="isPhotosLibrary">是否是其它玩家的资源（图片库照片或个人）</param>
	public static void GetAvatarTexture(PlayerData player, UITexture textureAvatar, bool miniPictrue = true, bool isPhotosLibrary = false)
	{
		var playerId = player.PlayerId;
		var avatar = player.Avatar;
		var sex = (SexType)player.Sex;
		GetAvatarTexture(playerId, avatar, sex, textureAvatar, miniPictrue, isPhotosLibrary);

	}   
	
	/// <summary>
	/// 获取用户头像
	/// </summary>
	/// <param name="playerId">指定玩家</param>
	/// <param name="avatar"></param>
	/// <param name="textureAvatar"></param>
	/// <param name="miniPictrue"></param>
	/// <param name="isPhotosLibrary">是否是其它玩家的资源（图片库照片或个人）</param>
	public static void GetAvatarTexture(int playerId, string avatar, SexType sex, UITexture textureAvatar, bool miniPictrue = true, bool isPhotosLibrary = false)
	{
		try
		{
			// On mobile platforms no custom picture is loaded: the widget is cleared and gets the
			// error texture for library photos, or the sex-based default head otherwise.
			if (Application.isMobilePlatform)
			{
				textureAvatar.mainTexture = null;
				if (isPhotosLibrary)
				{
					PlayerHeadMaker.GetInstance().setHeadErrorTexture(textureAvatar);
				}
				
				if (!isPhotosLibrary)
				{
					PlayerHeadMaker.GetInstance().setHeadTexture(textureAvatar, sex);
				}
				return;
			}

			// Recording the player and avatar of the latest request on the widget lets the
			// callback below drop replies that belong to an earlier request for the same widget.
			var avatarData = textureAvatar.gameObject.GetComponent<UIAvatarData>() ?? textureAvatar.gameObject.AddComponent<UIAvatarData>();

			avatarData.PlayerId = playerId;
			avatarData.Avatar = avatar;
			D.Log("加载头像，PlayerId：" + playerId + ",Avatar:" + avatar);

			// The same fallback as above applies when avatar uploading is switched off in the
			// global config, or when the player has no avatar id.
			if (!GlobalConfig.IsOpenUploadAvatar)
			{
				textureAvatar.mainTexture = null;
				if (isPhotosLibrary)
				{
					PlayerHeadMaker.GetInstance().setHeadErrorTexture(textureAvatar);
				}
				
				if (!isPhotosLibrary)
				{
					PlayerHeadMaker.GetInstance().setHeadTexture(textureAvatar, sex);
				}
				return;
			}

			if (string.IsNullOrEmpty(avatar))
			{
				textureAvatar.mainTexture = null;
				if (isPhotosLibrary)
				{
					PlayerHeadMaker.GetInstance().setHeadErrorTexture(textureAvatar);
				}
				
				if (!isPhotosLibrary)
				{
					PlayerHeadMaker.GetInstance().setHeadTexture(textureAvatar, sex);
				}
				return;
			}
			GetAvatarTexture(playerId, avatar, (texture2d, filePath) =>
							 {
								 if (textureAvatar == null)
								 {
									 D.Log("头像UI对象为空");
									 return;
								 }
								 // A null texture, as passed after a failed download, falls back
								 // to the built-in head.
								 if (texture2d == null)
								 {
									 textureAvatar.mainTexture = null;  //避免保留上一次图片（请求最后返回就会错乱）
									 if (isPhotosLibrary)
									 {
										 PlayerHeadMaker.GetInstance().setHeadErrorTexture(textureAvatar);
									 }
									 
									 if (!isPhotosLibrary)
									 {
										 PlayerHeadMaker.GetInstance().setHeadTexture(textureAvatar, sex);
									 }
									 D.Log("没有自定义的头像，只能用自带的头像");
									 return;
								 }

								 // The reply is shown only if its file path contains both the
								 // player id and the avatar id currently stored on the widget;
								 // otherwise a newer request has replaced it.
								 var uiAvatarData = textureAvatar.GetComponent<UIAvatarData>();

								 //如果不是弄当前对象用到的头像，不用显示
								 if (!filePath.Contains(uiAvatarData.PlayerId.ToString())
									|| !filePath.Contains(uiAvatarData.Avatar))
								 {
									 D.Log("避免请求加载太快加载了上一次请求的头像");
									 return;
								 }

								 textureAvatar.mainTexture = texture2d;
								 // Library photo widgets are switched on only once a real picture
								 // has arrived.
								 if (isPhotosLibrary)
								 {
									 textureAvatar.gameObject.SetActive(true);
								 }
							 }
							, miniPictrue, isPhotosLibrary);
		}
		catch (Exception e)
		{
			// Any exception while setting up the load leaves the widget with the built-in head.
			D.Log(@"下载头像出现无法解释的bug" + e);
			textureAvatar.mainTexture = null;
			if (isPhotosLibrary)
			{
				PlayerHeadMaker.GetInstance().setHeadErrorTexture(textureAvatar);
			}
			
			if (!isPhotosLibrary)
			{
				PlayerHeadMaker.GetInstance().setHeadTexture(textureAvatar, sex);
			}
		}
	}
	
	
	/// <summary>
	/// 获取Facebook头像
	/// </summary>
	/// <param name="avatar"></param>
	/// <param name="sex"></param>
	/// <param name="textureAvatar"></param>
	public static void GetAvatarTextureFacebook( string avatar, SexType sex, UITexture textureAvatar)
	{
		try
		{
			// Facebook avatars do not go through AvatarManager or the avatars folders; an empty id
			// shows the default head for the given sex.
			if (string.IsNullOrEmpty(avatar))
			{
				textureAvatar.mainTexture = null;
				PlayerHeadMaker.GetInstance().setHeadTexture(textureAvatar, sex);
			
				return;
			}
			
			HttpUtil.LoadImageFromCacheOrDownloadFacebook(avatar, (tex) => 
			                                              {
															  // The widget may have been destroyed before the
															  // image arrives, so it is checked before use.
															  if (textureAvatar != null)
															  {
																  textureAvatar.mainTexture = tex;
																	
															  }
			                                              }, false, false);
		}
		catch (Exception e)
		{
			D.LogError(@"下载头像出现无法解释的bug" + e);
			textureAvatar.mainTexture = null;
			PlayerHeadMaker.GetInstance().setHeadTexture(textureAvatar, sex);
		}
	}
	#endregion
	
	/// <summary>
	/// 获取指定玩家的Avatar 注（性别需要后续添加）
	/// </summary>
	public static void GetAvatarTexture(PlayerData player, Action<Texture2D, string> onGetTextureFinish, bool miniPictrue, bool isPhotosLibrary = false)
	{
		// Convenience overload that takes the id and current avatar from PlayerData; sex is not
		// used on this path.
		var playerId = player.PlayerId;
		var avatar = player.Avatar;

		GetAvatarTexture(playerId, avatar, onGetTextureFinish, miniPictrue, isPhotosLibrary);
	}

    #region 头像照片图片库处理

    /// <summary>
    /// Avatars are stored under avatars/{playerId}/ and photo-library pictures under
    /// avatarsLibrary/{playerId}/, with {avatar}.jpg for the full picture and {avatar}_mini.jpg for
    /// the small one.
    /// </summary>
    private static readonly string _photosDirTpl = Application.persistentDataPath + "/avatars/{0}";
    private static readonly string _photoPathTpl = Application.persistentDataPath + "/avatars/{0}/{1}.jpg";
    private static readonly string _miniPhotoPathTpl = Application.persistentDataPath + "/avatars/{0}/{1}_mini.jpg";

    private static readonly string _libraryPhotosDirTpl = Application.persistentDataPath + "/avatarsLibrary/{0}";
    private static readonly string _libraryPhotoPathTpl = Application.persistentDataPath + "/avatarsLibrary/{0}/{1}.jpg";
    private static readonly string _libraryMiniPhotoPathTpl = Application.persistentDataPath + "/avatarsLibrary/{0}/{1}_mini.jpg";

    /// <summary>
    /// 根据玩家ID和头像ID获取头像（带下载逻辑）
    /// </summary>
    /// <param name="playerId">玩家的id号</param>
    /// <param name="avatar">头像的id号</param>
    /// <param name="onGetTextureFinish">获取照片完毕后回调</param>
    /// <param name="miniPictrue">小图标记（true 拿小图；false 拿大图）</param>
    /// <param name="isPhotosLibrary">大图小图标记（true 大图默认存储目录avatarsLibrary）</param>
    public static void GetAvatarTexture(int playerId, string avatar, Action<Texture2D, string> onGetTextureFinish, bool miniPictrue, bool isPhotosLibrary = false)
    {
        // An empty avatar id returns without invoking onGetTextureFinish, so callers get no reply
        // at all.
        if (string.IsNullOrEmpty(avatar))
        {
            D.Log("头像为空");
            return;
        }
        // Example: player 42, avatar a1, mini, not library gives
        // persistentDataPath/avatars/42/a1_mini.jpg; with isPhotosLibrary it is
        // avatarsLibrary/42/a1_mini.jpg. This path is also handed to the callback, where it serves
        // to match the reply to its request.
        var photoPath = isPhotosLibrary
                            ? string.Format(miniPictrue ? _libraryMiniPhotoPathTpl : _libraryPhotoPathTpl, playerId, avatar)
                            : string.Format(miniPictrue ? _miniPhotoPathTpl : _photoPathTpl, playerId, avatar);

        // A memory hit answers synchronously and returns before the old-file cleanup below runs.
        if (AvatarManager.Instance.HasAvatar(playerId, avatar, miniPictrue))
        {
            D.Log("加载的头像已经存在于内存中，可以直接使用");
            onGetTextureFinish(AvatarManager.Instance.GetTexture(playerId, avatar, miniPictrue), photoPath);
            return;
        }

        D.Log("加载的头像不存在于内存中，需要进行文件加载");

        if (File.Exists(photoPath))
        {
            D.Log("本地存在图片，加载：" + photoPath);
            D.Log("正在加载图片 objName=" + playerId + "/" + avatar);
            // Turning the file into a texture and calling back are left to TextureHelper.
            TextureHelper.CreateTexture(photoPath, playerId, avatar, miniPictrue, onGetTextureFinish);
        }
        else
        {
            var suffix = miniPictrue ? "_mini.jpg" : ".jpg";
            // The remote object name mirrors the local layout relative to the Avatars root, e.g.
            // 42/a1_mini.jpg, and the download is written straight to photoPath.
            string objName = playerId + "/" + avatar + suffix;
            D.Log("本地不存在图片，下载：" + photoPath);
            D.Log("正在下载图片 objName=" + objName);
           
			Instance.Download(objName, photoPath, (AliYunRepCode code) =>
			{     
			      D.Log("下载文件结果：" + code + " objName=" + objName);
			      if (code == AliYunRepCode.OK)
			      {
			          TextureHelper.CreateTexture(photoPath, playerId, avatar, miniPictrue, onGetTextureFinish);
        
			          //处理缓存，看下载的图片是否是自己已经下载的图片，如果是他人的则进行缓存
			          if(isPhotosLibrary){
			              // Only library photos are recorded in the cache list, and CheakCache
			              // ignores the local player's own id.
			              CheakCache(playerId);
			          }
			      }
			      else
			      {
			          D.Log("下载文件失败");
			          // On failure the callback still fires with a null texture, so the UI can
			          // fall back to a default head.
			          onGetTextureFinish(null, photoPath);
			      }
			});
		
		        
        }

        //删除老的头像文件
        var dir = isPhotosLibrary
                      ? string.Format(_libraryPhotosDirTpl, playerId, avatar)
                      : string.Format(_photosDirTpl, playerId, avatar);

        // Cleanup applies only to the avatars folder. Every file in avatars/{playerId} other than
        // {avatar}.jpg and {avatar}_mini.jpg is deleted, so after a player changes avatar only the
        // current pair remains.
        if (!isPhotosLibrary && Directory.Exists(dir))
        {
            var files = Directory.GetFiles(dir);
            for (int i = 0, count = files.Length; i < count; i++)
            {
                string file = files[i];
                D.Log("发现已有照片:" + file);
                var miniPath = string.Format(_miniPhotoPathTpl, playerId, avatar);
                var photoPath1 = string.Format(_photoPathTpl, playerId, avatar);

                if (Path.GetFileName(file) != Path.GetFileName(photoPath1) && Path.GetFileName(file) != Path.GetFileName(miniPath))
                {
                    D.Log("删除旧照片：" + file);
                    File.Delete(file);
                }
            }
        }
    }
	
	
	
    /// <summary>
    /// 保存头像文件
    /// </summary>
    public static string SaveAvatarTexture(int playerId, string avatar, string filePath, bool miniPictrue = false, bool isPhotosLibrary = false)
    {
        D.Log("保存头像图片");
        // Creates the player's folder if needed, then moves the file at filePath to the same path
        // GetAvatarTexture looks for, and returns that path.
        var photosDir = isPhotosLibrary ? string.Format(_libraryPhotosDirTpl, playerId) : string.Format(_photosDirTpl, playerId);

        if (!Directory.Exists(photosDir))
        {
            Directory.CreateDirectory(photosDir);
        }


        var photoPath = isPhotosLibrary
                            ? string.Format(miniPictrue ? _libraryMiniPhotoPathTpl : _libraryPhotoPathTpl, playerId, avatar)
                            : string.Format(miniPictrue ? _miniPhotoPathTpl : _photoPathTpl, playerId, avatar);
        D.Log("保存头像图片，从" + filePath + " 移动到 " + photoPath);
        FileTool.Move(filePath, photoPath);

        return photoPath;
    }

    /// <summary>
    /// 删除老的图片资源（图片库，缓存超出限制，保留最近的图片资源）
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    public static void CheakCache(int playerId)
    {
        // The local player's own photos are never tracked or evicted.
        if (playerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
            return;
        // The list is stored per server and per local player as player ids joined by ';', ordered
        // from least to most recently downloaded.
        var keyValue = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "PhotoLibrary";
        if (PlayerPrefs.HasKey(keyValue))
        {
            var cacheList = new System.Collections.Generic.List<string>(PlayerPrefs.GetString(keyValue).Split(';'));
            // A new id is appended; once the list exceeds PhotoCacheNumber, e.g. at the 101st id,
            // the folder of the id at the front is deleted and that id is removed. A known id is
            // moved to the end instead, marking it as most recent.
            if (!cacheList.Contains(playerId.ToString()))
            {
                cacheList.Add(playerId.ToString());
                if (cacheList.Count > PhotoCacheNumber)
                {
                    CleanPhotoCache(int.Parse(cacheList[0]));
                    cacheList.RemoveAt(0);
                }
            }
            else
            {
                cacheList.Remove(playerId.ToString());
                cacheList.Add(playerId.ToString());
            }
			// Distinct removes any repeated ids before the list is saved back.
			cacheList = cacheList.Distinct().ToList();
            PlayerPrefs.SetString(keyValue, string.Join(";", cacheList.ToArray()));
        }
        else
        {
            var cacheList = new System.Collections.Generic.List<string>();
            cacheList.Add(playerId.ToString());
            PlayerPrefs.SetString(keyValue, string.Join(";", cacheList.ToArray()));
        }
    }

    /// <summary>
    /// 清理缓存
    /// </summary>
    public static void CleanPhotoCache(int playerId)
    {
        // Deletes the player's whole avatarsLibrary folder, with every picture size in it; the
        // AvatarManager memory cache is not touched.
        var photosDir = string.Format(_libraryPhotosDirTpl, playerId);
        D.Log("开始清理缓存");
        if (Directory.Exists(photosDir))
        {
            D.Log("缓存目录已找到");
            Directory.Delete(photosDir, true);
            D.Log("缓存删除执行完成");
        }
    }

    #endregion

    /// <summary>
    /// 图片库照片保留数量
    /// </summary>
    private const int PhotoCacheNumber = 100;
}
