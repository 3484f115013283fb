/*
 * Boots the first scene. Awake sets the frame rate, screen resolution, command-line login data and
 * version name, and creates a persistent object holding a VideoController. Start then runs a
 * strict callback chain that loads the file list, the asset bundle MD5 file, the pre-config
 * bundle, UI dependency data and all shaders; each step starts only when the previous one reports
 * success. Only after that chain finishes do the resource-loading and UI-loading coroutines start,
 * and the UI coroutine instantiates the prefab named in the serialized field.
 */
using System;
using System.Collections;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class SceneInit : MonoBehaviour
{
    /// <summary>
    /// Name of the UI prefab loaded and instantiated at the end of startup; if it is left empty,
    /// Start logs an error and none of the loading chain runs.
    /// </summary>
    [SerializeField]
    private string _scenePrefabName;

    private Thread mThread;
    private GameObject mVideoGo;
    private VideoController mVideoCtr;

    void Awake()
    {
        // Runs first in Awake, so it completes before Start begins any file or bundle loading.
        FileTool.initLocalFileMd5List();//初始化本地md5信息
		
		Debug.Log("=========Awake=========");
        Application.targetFrameRate = 30;
		Debug.Log("=========Awake=========1");
		GameManager.Instrance.InitScreenResolution();
        Debug.Log("=========Awake=========2");
		ParsingtCommandLineArg();
        Debug.Log("=========Awake=========3");
		AssetPath.VERSION_NAME = SystemInfoUtil.GetVersionName();
		Debug.Log("=========Awake=========4");
		// The video object is marked DontDestroyOnLoad, so it and its VideoController survive
		// later scene loads.
		mVideoGo = new GameObject();
        mVideoGo.name = "PlayLogoVideo";
        DontDestroyOnLoad(mVideoGo);
        mVideoCtr = mVideoGo.AddComponent<VideoController>();        
    }

    void Start()
    {
		Debug.Log("=========Start=========");
		// The SDK pipe is connected before the prefab-name check, so it happens even when the rest
		// of startup is skipped.
		if (EnvUtil.IsSdk())
		{
			QQConnect.SdkClient_ConncetPipe(TencentLoginInfo.Instrance.CmdString);
		}
		Debug.Log("=========Start=========2");
		if (string.IsNullOrEmpty(_scenePrefabName))
        {
            D.LogError("_scenePrefabName is Null");
            return;
        }
		Debug.Log("=========Start=========3");
		// Each stage starts only from the previous stage's callback, so a stage that fails and
		// never calls back stops everything after it; LoadPreConfig is one such stage.
		StartCoroutine(
                FileConfig.LoadFile(
                    () =>
                    {
                        StartCoroutine(FileConfig.LoadAssetBundleMD5File(() =>
                        {

                            StartCoroutine(LoadPreConfig(() =>
                            {
                                UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => 
                                {
                                    Singleton<StaticResourceManager>.Instance.LoadAllShaders(()=>
									{
										// These two coroutines start together, and neither waits
										// for the other.
										StartCoroutine(InstanceResLoading());
                                        StartCoroutine(InitObjLoading());
                                    });
                                });
                            }));                            
                        }));
                    }
                )
       );
    }

    private IEnumerator PlaySplashScreenVideo(object go )
    {
        yield return new WaitForEndOfFrame();
        GameObject mGo = go as GameObject;

        VideoTools.PlayLogoVideo("Video/heroLoginVideo.mp4", mVideoCtr, () => 
        {
            D.Log("video.PlayEndAction()");
            UIMouse.Create();
        });
    }

    private IEnumerator BackGroundDownLoadRes()
    {
        yield return new WaitForEndOfFrame();
        string url = string.Format(AssetUrl.PackageBundleUrl + "/zip/{0}.txt?v={1}", FileConfig.ZipFileName, DateTime.UtcNow.ToFileTimeUtc().ToString());
        string downLoadUrl = string.Format(Application.persistentDataPath + "/{0}/", FileConfig.ResVersion);
        stWelverenHttpClient.AsyncDownloadZip(url, downLoadUrl, "zhCN", null);
    }

    private IEnumerator LoadPreConfig(Action callBack)
    {
		Debug.Log("=========LoadPreConfig=========");
		string fileName = string.Empty;
        fileName = FileConfig.GetAssetBundleName("Xml/preConfigs.assetbundle");
		Debug.Log("=========LoadPreConfig=========1" + fileName);
		// The query value is the current UTC file time, so each request URL differs from the last.
		String preConfigPath = string.Format(AssetUrl.PackageBundleUrl + "/Xml/" + fileName + "?v={0}", DateTime.UtcNow.ToFileTimeUtc().ToString());
        D.Log("configPath ==> " + preConfigPath);
 
        WWW www = new WWW(preConfigPath);
        yield return www;

        // On failure only an error is logged and the callback is skipped, so the chain in Start
        // halts here.
        if (string.IsNullOrEmpty(www.error))
        {
            TextAsset languageContent = www.assetBundle.LoadAsset("l10n_code") as TextAsset;
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent(languageContent.text));

            TextAsset sceneConfig = www.assetBundle.LoadAsset("scenes_config") as TextAsset;
            GlobalDefines.SceneConfigContent = sceneConfig.text;
            if (callBack != null)
            {
                callBack();
            }
        }
        else
        {
            D.LogError("配置文件 preConfigs.assetbundle 加载失败");
        }

        www.Dispose();
        www = null;
    }

    private IEnumerator LanguageCNConfig(Action callBack)
    {
        String configPath = string.Format(AssetUrl.PackageBundleUrl + "{0}/{1}?v={2}", "Xml", "l10n_code.bytes", DateTime.UtcNow.ToFileTimeUtc().ToString());

        D.Log("LanguageCNConfig configPath: " + configPath);
        WWW www = new WWW(configPath);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent(www.text));
            if (callBack != null)
            {
                callBack();
            }
        }
        else
        {
            D.LogError("配置文件 l10n_code.bytes 加载失败");
        }
        www.Dispose();
        www = null;
        StopCoroutine("LanguageCNConfig");
    }

    private IEnumerator InitObjLoading()
    {
        Debug.Log("=========InitObjLoading=========");
		// All the work happens in nested callbacks; the coroutine itself ends at once with yield
		// break.
		Utils.InitUIRoot(()=>
		{
            Singleton<Loading>.Instance.InitOBjLoading(() =>
            {
                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(_scenePrefabName, (go, ud) =>
                {
                    // A null result from the async prefab load is ignored, and nothing is
                    // instantiated.
                    if (null == go) {
                        return;
                    }
                    GameObject ins = GameObject.Instantiate(go);
                    ins.ResetLocalTransform();
                });

                Utils.InitUIRoot(() =>
                {
                    Singleton<Toast>.Instance.InitOBjToast(null);
                });

                // These run right after the prefab load is requested, without waiting for it to
                // finish.
                PvpInvitationAlert.InitObject();

                MallTableControl.InitObject();
            });
        });

        yield break;
    }

    private IEnumerator InstanceResLoading()
    {
        ResLoading.InitInstance(null);
        yield break;
    }

	/// <summary>
    /// 解析命令行参数
    /// </summary>
	private void ParsingtCommandLineArg()
    {
        // Index 0 holds the program path, so only the first real argument, at index 1, is passed
        // on and any later ones are ignored; for game.exe X Y only X is parsed.
        string[] strArgs = Environment.GetCommandLineArgs();
        if (strArgs != null && strArgs.Length > 1)
        {
            Debug.Log("=========ParsingtCommandLineArg=========");
			TencentLoginInfo.Instrance.ParsingLoginParam(strArgs[1]);
        }
    }

    void OnDestroy()
    {
        if (mThread != null)
        {
            mThread.Abort();
            mThread = null;

        }
    }
}
