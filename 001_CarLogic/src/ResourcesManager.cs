/*
 * Acts as the central loading layer. It wraps BaseGenerate loads in coroutines that wait for
 * completion, loads scenes behind one of two loading screens, instantiates UI windows from prefab
 * bundles, spawns characters and pets, and batches icon, map, car and prefab loads with a per-item
 * callback that flags the last completion. Init must run before any method that starts a
 * coroutine, because the view those coroutines run on is set there. Init also subscribes to scene
 * changes so unused assets can be unloaded. Results always arrive through callbacks, never as
 * return values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;

public class ResourcesManager : Singleton<ResourcesManager> ,IInit
{
	/// <summary>
	/// Set in Init; each coroutine-based loader calls StartCoroutine on it, so calling them before
	/// Init throws a NullReferenceException.
	/// </summary>
	private MonoBehaviour view;

	/// <summary>
	/// Filled by LoadLevelOrPrefab with the scene's prefab asset just before that scene's level
	/// load starts.
	/// </summary>
	public GameObject ScenePrefab;

	public void Init()
	{
		view = Singleton<GlobalDelegate>.Instance.View;
		SceneManager.OnChange += OnSceneChanged;
	}


	public void ClearGenerateCache()
	{
		ResourcesCollect.ReleaseMemory();
	}

	public void ClearMultLangCache()
	{
		ResourcesCollect.ReleaseMultLangMemory();
	}

    void OnSceneChanged(SceneGame preScene, SceneGame currentScene)
    {
        // Skipped when either scene is null; otherwise unused assets are unloaded on leaving
        // Garage, BackPack, Shop or Rank, or on entering Pvp.
        if (preScene != null && currentScene != null)
        {
            if (preScene.Id == SceneId.Garage ||
                preScene.Id == SceneId.BackPack ||
                preScene.Id == SceneId.Shop ||
                preScene.Id == SceneId.Rank ||
                currentScene.Id == SceneId.Pvp)
            {
                Resources.UnloadUnusedAssets();
            }
        }
    }

	public static IEnumerator CreateBaseGenerate(BaseGenerate bg, Action<BaseGenerate, object> loadBaseGenerate, object obj, bool isGameObject)
	{
		// Polls once per frame until the load reports done, then hands the generate and the
		// caller's object to the callback; with a null callback it just ends the wait.
		while (!bg.IsDone())
		{
			yield return null;
		}

		if (isGameObject)
		{
			GameObject go = bg.BaseObjectInstance;
		}

		if (loadBaseGenerate != null)
		{
			loadBaseGenerate(bg, obj);
		}
	}

	IEnumerator loadLevel(string name, float levelWeight = 1.0f, Action onLoadFinish = null)
	{
		AsyncOperation async = Application.LoadLevelAsync(name);
		float lastProgress = 0;
		while (true)
		{
			// Only the change since the last frame is added, scaled by the weight, so this level
			// fills just its share of the shared bar: with weight 0.4 and progress going from 0 to
			// 0.9, 0.36 is added in total.
			float delta = async.progress - lastProgress;
			ResLoading.Progress += delta * levelWeight;
			lastProgress = async.progress;
			if (async.isDone || async.progress >= 1)
				break;
			yield return null;
		}

		// Only a full-weight load closes the loading screen; LoadScene starts this coroutine only
		// for weights of 0.5 or less, so on that path this branch is not taken.
		if (levelWeight >= 1.0f)
		{
			ResLoading.DismissLoading();
		}

		if (onLoadFinish != null)
		{
			onLoadFinish();
		}

		yield return null;
	}

	void loadLevelSimple(string name, Action onLoadFinish = null)
	{
		// Declared before it is assigned so the handler can unsubscribe itself by reference.
		Action onlevelloaded = null;
		onlevelloaded = delegate
		{
			// OnLevelLoaded may fire for other levels; only the requested name ends the wait, and
			// the finish action is handed to Attach rather than called here.
			if (name == Application.loadedLevelName)
			{
				Singleton<GlobalDelegate>.Instance.View.OnLevelLoaded -= onlevelloaded;
				if (onLoadFinish != null)
				{
					Singleton<GlobalDelegate>.Instance.View.Attach(onLoadFinish);
				}
			}
		};

		// The handler is in place before loading begins, since the level load itself is started
		// from the prefab callback.
		Singleton<GlobalDelegate>.instance.View.OnLevelLoaded += onlevelloaded;
		LoadLevelOrPrefab(name);
	}

	//加载场景预制或直接加载场景
	private void LoadLevelOrPrefab(string SceneName)
	{
		// The prefab at ScenePrefabs/<name>Prefab is loaded first; only in its callback is it
		// stored and the level load started, so ScenePrefab is set before the level loads.
		UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/ScenePrefabs/" + SceneName + "Prefab", (go, ud) =>
		{
			ScenePrefab = go;
			Application.LoadLevelAsync(SceneName);
		}, null, false, false);
	}

	IEnumerator SynLoad(BaseGenerate bg, bool isGameObject)
	{
		while (!bg.IsDone())
		{
			yield return 0;
		}

		if (isGameObject)
		{
			GameObject go = bg.BaseObjectInstance;
		}
	}

    /// <summary>
    /// Returns at once while a coroutine polls the load, so check IsDone on the result before using
    /// its objects.
    /// </summary>
    public BaseGenerate CreateBaseSyn(string path, bool mainAsset = true, bool isLocal = true, bool isGameObject = false)
    {
        BaseGenerate bg = new BaseGenerate(path, isLocal, false, false);
        view.StartCoroutine(SynLoad(bg, isGameObject));
        return bg;
    }

	public BaseGenerate CreateBaseSyn(string path, string prefabName, bool mainAsset = true, bool isLocal = true, bool isGameObject = false)
	{
		BaseGenerate bg = new BaseGenerate(path, prefabName, isLocal, false, false);
		view.StartCoroutine(SynLoad(bg, isGameObject));
		return bg;
	}
	/// <summary>
	/// 换装
	/// </summary>
	public void ChangeCloth(string path, CharacterGenerate cg, Action<object> replaceCloth, object obj = null, bool isRelease = false, bool isRemove = false)
	{
		// An empty path logs a warning and returns without calling replaceCloth; cg must be
		// non-null and its instance must carry an ActorView.
		if (string.IsNullOrEmpty(path))
		{
			D.LogWarning("path is empty");
			return;
		}

		ActorView actor = cg.BaseObjectInstance.GetComponent<ActorView>();
		// Removal maps the picture path to a clothes identifier, otherwise the path is put on;
		// both call replaceCloth with obj from the actor's completion callback.
		if(isRemove){
			ClothesIdentifier identity = SuitConfig.PicPathToIdentifier(path);
			actor.RemoveClothes(new ClothesIdentifier[]{identity},()=>{
				if (replaceCloth != null) {
					replaceCloth(obj);
				}
			});
		}else{
			actor.ChangeClothes(new string[] { path },()=>{
				if (replaceCloth != null) {
					replaceCloth(obj);
				}
			});
		}
	}
	/// <summary>
	/// 创建人物角色
	/// </summary>
	/// <param name="BodyPath">Body path.</param>
	/// <param name="loadCharacter">Load character.</param>
	/// <param name="obj">Object.</param>
	public void Character(string[] BodyPath, Action<CharacterGenerate, object> loadCharacter, object obj = null, bool pack = false,bool isRacing=false)
	{
		// Adapts the ActorView callback of the other overload, handing on the actor's
		// ActorGenerate.
		Character(BodyPath, (actor, o) =>
		{
			if (loadCharacter != null)
			{
				loadCharacter(actor.ActorGenerate, o);
			}
		}, obj,isRacing);
	}

	public void Character(string[] BodyPath, Action<ActorView, object> loadCharacter, object obj,bool isRacing=false){
		// IdentityClothes fills this fixed 21-slot array from the body paths, and the sex is read
		// from the filled slots before spawning.
		string[] clothesPath = new string[21];
		ChangeClothesLogic.IdentityClothes(BodyPath, ref clothesPath);
		SexType sex = ChangeClothesLogic.GetSexType(clothesPath);

		ActorManager.Instance.SpawnActor(sex, clothesPath, (actor, o) =>
		{
			if (loadCharacter != null)
			{
				loadCharacter(actor, o);
			}
		}, obj, isRacing,-1);
	}
	public  void Pet(int id, PetPerformer.PerformPlace place,Action<PetView, object> loadPetFinish, object arg = null, bool isRacing = false)
	{
		PetCfgVo petVo = PetData.GetCfgPet (id);
		// An unknown id logs a warning and calls loadPetFinish with a null pet at once, so the
		// callback must be non-null and must accept null.
		if (petVo == null)
		{
			D.LogWarning("宠物id错误，请检查宠物ID是否与宠物表对应, id : {0}",id);
			loadPetFinish(null, arg);
			return;
		}
		float resSize = petVo.resSize;
		// Racing uses the separate race size from the pet config.
		if (isRacing == true)
		{
			resSize = petVo.raceResSize;
		}
		PetManager.instance.SpawnPet (id, petVo.petRes, petVo.skinOrModel, resSize, (pet, obj) =>
		{
			// A PetPerformer is added when missing so the place can always be set, with the ground
			// show type.
			PetPerformer petPerformer = pet.gameObject.GetComponent<PetPerformer> ();
			if (petPerformer == null)
			{
				petPerformer = pet.gameObject.AddComponent<PetPerformer> ();
			}
			petPerformer.SetPlace (place, PetPerformer.PetShowType.Ground);
			loadPetFinish (pet, obj);
		}, arg, isRacing);
	}

	public void CharacterAndPet(string[] BodyPath, int petId, PetPerformer.PerformPlace place, Transform parentTsf, Action<ActorView, PetView, object> loadCallback, object arg, bool isRacing = false)
	{
        // The loads run in sequence: the pet spawn starts only inside the character callback, and
        // the user data passed to the pet is the arg that came back from the character load.
        Character(BodyPath, (actor, obj) =>
		{ 
			// When a parent is given, each model is reparented, its local transform reset with
			// Identity, and its layer set to the parent's.
			if (actor != null && parentTsf != null)
			{
				actor.transform.parent = parentTsf;
				GameObjectTools.Identity(actor.transform);
				GameObjectTools.SetLayer(actor.gameObject, parentTsf.gameObject.layer, true);
			}
			Pet(petId, place, (pet, petObj) =>
            {
                if (pet != null && parentTsf != null)
                {
                    pet.transform.parent = parentTsf;
                    GameObjectTools.Identity(pet.transform);
                    GameObjectTools.SetLayer(pet.gameObject, parentTsf.gameObject.layer, true);
                }
                // Called even when the character or pet is null, so loadCallback must be non-null.
                loadCallback(actor, pet, petObj);
            }, obj, isRacing);
		}, arg, isRacing);
	}

	/// <summary>
	/// 创建多语言资源base包体
	/// </summary>
	public void CreatBaseMultPrefab(string path, Action<BaseGenerate, object> loadBaseGenerate, object obj, bool mainAsset = true, bool local = true, bool isGameObject = true)
	{
		// Only the lower-cased file name without extension is kept, so UI/Shop.prefab becomes
		// MultLang/Prefab combined with shop; the load always runs with local false and the
		// multi-language flag set.
		path = PathExtensions.Combine("MultLang/Prefab", Path.GetFileNameWithoutExtension(path).ToLower());

		CreatBase(path, loadBaseGenerate, obj, mainAsset, false, isGameObject, true);

	}

	/// <summary>
	/// 创建多语言音频资源
	/// </summary>
	public void CreatBaseMultAudio(string path, Action<AudioClip, object> finishedCallback, object userData)
	{
		// Uses the same name reduction under MultLang/Audio, loaded directly as an AudioClip main
		// asset.
		path = PathExtensions.Combine("MultLang/Audio", Path.GetFileNameWithoutExtension(path).ToLower());
		AssetBundleLoader.AsyncLoadMainAsset<AudioClip>(path, finishedCallback, userData);
	}

	/// <summary>
	/// 创建多语言资源base包体
	/// </summary>
	public string CreatBaseMultAtlas(string path, Action<BaseGenerate, object> loadBaseGenerate, object obj, bool mainAsset = true, bool local = true, bool isGameObject = true)
	{
		path = PathExtensions.Combine("MultLang/Atlas", Path.GetFileNameWithoutExtension(path).ToLower());

		CreatBase(path, loadBaseGenerate, obj, mainAsset, false, isGameObject, true);

		// The rewritten path is returned so callers can refer to the atlas by it.
		return path;
	}



	public void CreatBase(string Path, Action<BaseGenerate, object> loadBaseGenerate, object obj = null, bool mainAsset = true, bool local = true, bool isGameObject = true, bool isMultLangLoad = false, bool isDependence = false)
	{
		// Dashes act as separators: a-b-c becomes a/b/c before the BaseGenerate is built.
		Path = Path.Replace("-", "/");
		view.StartCoroutine(CreateBaseGenerate(new BaseGenerate(Path, local, isMultLangLoad, isDependence), loadBaseGenerate, obj, isGameObject));
	}

	public void CreatBase(string Path, string name, Action<BaseGenerate, object> loadBaseGenerate, object obj = null, bool mainAsset = true, bool local = true, bool isGameObject = true, bool isMultLangLoad = false, bool isDependence = false)
	{
		Path = Path.Replace("-", "/");
		view.StartCoroutine(CreateBaseGenerate(new BaseGenerate(Path, name, local, isMultLangLoad, isDependence), loadBaseGenerate, obj, isGameObject));
	}
	
	public void LoadScene(string scene, Action onLoadFinish = null, float levelWeight = 1.0f, bool showLoading = true)
	{
		D.LogWarning("Load Scene " + scene + " weight=" + levelWeight);

		UIPopZ.Release();
		if (levelWeight > 0.5f)	// 此场景被加载后会黑掉，采用这种loading方式
		{
			// Above 0.5 the optional simple loading screen covers a prefab-then-level load; at 0.5
			// or below, ResLoading is shown and the weighted progress coroutine runs.
			if(showLoading) Loading.ShowSimple(-1, true, null);
			loadLevelSimple(scene, onLoadFinish);
		}
		else
		{
			ResLoading.Instance.ShowLoading(3.0f);
			view.StartCoroutine(loadLevel(scene, levelWeight, onLoadFinish));
		}
	}

	public void CreateWindow<_Controller>(string path, Type typeWnd, _Controller ctrl, Action<BaseView> callback) where _Controller : ViewController
	{
		// A missing prefab logs an error and never calls back; with no callback the prefab is not
		// instantiated at all.
		UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (obj, extra) =>
		{
			if (obj == null)
			{
				D.LogError("加载路径错误 = " + path);
				return;
			}
			if (callback != null)
			{
				GameObject shiftWindow = GameObject.Instantiate(obj) as GameObject;

				BaseView window = shiftWindow.GetComponent<BaseView>();
				if (window == null)
				{
					window = shiftWindow.AddComponent(typeWnd) as BaseView;
				}
				// Controller and view are linked in both directions before the callback sees the
				// window.
				window.Controller = ctrl;
				ctrl.View = window;
				callback(window);
			}

		}, null, false, false);
	}

    public void CreateWindow<_View>(string path, ViewController ctrl, Action<UIWindow, ViewController> callback) where _View : UIWindow
    {
        if (string.IsNullOrEmpty(path))
        {
            D.LogError("空字串");
            return;
        }
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (obj, extra) =>
        {
            if (obj == null)
            {
                D.LogError("加载路径错误 = " + path);
                return;
            }
            // Unlike the overload above, the window is instantiated even without a callback, and a
            // null ctrl leaves both links unset.
            GameObject shiftWindow = GameObject.Instantiate(obj) as GameObject;

            _View window = shiftWindow.GetComponent<_View>();
            if (window == null)
            {
                window = shiftWindow.AddComponent<_View>();
            }
            if (window != null && ctrl != null)
			{
                window.Controller = ctrl;
            }
            if (ctrl != null)
			{
				ctrl.View = window;
			}
            if (callback != null)
			{
                callback(window, ctrl);
            }
        }, null, false, false);
    }

    public void CreateWindow(string path, Type type, Action<UIWindow> cb)
    {
        CreateWindow(path, type, UIDepthType.Level1, cb);
    }

	public void CreateWindow<_View>(string path, Action<_View> callback) where _View : UIWindow
	{
		CreateWindow<_View>(path, UIDepthType.Level1, callback);
	}

	public void CreateWindow<_View>(string path, UIDepthType dt = UIDepthType.Level1, Action<_View> callback = null) where _View : UIWindow
	{
		Type type = typeof(_View);
		CreateWindow(path, type, dt, (wnd) =>
		{
			if (callback != null)
			{
				// The as-cast yields null when the window is not a _View, and a failed prefab load
				// also reaches the callback as null.
				_View window = wnd as _View;
				callback(window);
			}
		});
	}

	public void CreateWindow(string path, Type type, UIDepthType dt = UIDepthType.Level1, Action<UIWindow> callback = null)
	{
		// An empty path returns without calling back; a failed prefab load calls back with null,
		// and with no callback nothing is instantiated.
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (obj, extra) =>
		{
			if (callback != null)
			{
				if (obj == null)
				{
					callback(null);
					return;
				}
				GameObject shiftWindow = GameObject.Instantiate(obj) as GameObject;

				UIWindow window = shiftWindow.GetComponent(type) as UIWindow;
				if (window == null)
				{
					window = shiftWindow.AddComponent(type) as UIWindow;
				}
				//depth
				UIPopZ popcom = shiftWindow.GetComponent<UIPopZ>();
				if (popcom == null) { popcom = shiftWindow.AddComponent<UIPopZ>(); }
				// The depth is cast by numeric value from UIDepthType to UIPopZ.Depth, and Reflash
				// then applies it.
				popcom.depth = (UIPopZ.Depth)dt;
				popcom.Reflash();

				callback(window);
			}
		}, null, false, false);
	}

	public void LoadPrefab(string path, Action<GameObject> callback)
	{
		UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path,
			(obj, userData) =>
			{
				// Instantiates even when callback is null.
				GameObject go = GameObject.Instantiate(obj) as GameObject;
				if (callback != null)
					callback(go);
			}, null, false, false);
	}

	public static LoadParams BuildLoadParma(int id, object extra = null)
	{
		LoadParams load = new LoadParams();
		load.id = id;
		load.extra = extra;
		return load;
	}

	public static LoadContent ToIconContent(LoadParams lp)
	{
		if (lp == null)
		{
			D.LogError("vo = null at ToIconContent");
			return null;
		}
		// Looks up the template by id: path is the icon path built from the picture name, and
		// subPath is the picture name itself, which LoadSub uses as the asset name.
		ItemTemplateInfo item =	ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(lp.id);
		var content = new LoadContent() { path = Utils.GetIconPath(item.m_pic), subPath = item.m_pic, extra = lp.extra };
		return content;
	}

	public static LoadContent ToMapContent(LoadParams lp)
	{
		if (lp == null)
		{
			D.LogError("vo = null at ToMapContent");
			return null;
		}
		// An unknown map id yields null, which the batch loaders skip.
		if (!MapConfig.Config.ContainsKey(lp.id))
		{
			return null;
		}
		MapInfo mapinfo = MapConfig.Config[lp.id];
		var content = new LoadContent() { path = Utils.GetIconPath(mapinfo.mapIcon), subPath = mapinfo.mapIcon, extra = lp.extra };
		return content;
	}

	public static LoadContent ToCarCotent(LoadParams lp)
	{
		if (lp == null)
		{
			D.LogError("vo = null at ToIconContent");
			return null;
		}
		// Car content has no subPath, so it goes through Load, which uses only the path.
		string bodyPath = RefitDefine.Instance.GetCarModelPathByTempId(lp.id);
		var content = new LoadContent() { path = bodyPath, extra = lp.extra };
		return content;
	}

	private static LoadContent ToUIPrefabContent(LoadParams lp)
	{
		if (lp == null)
		{
			D.LogError("vo = null at ToIconContent");
			return null;
		}
		var content = new LoadContent() { path = lp.prefab, extra = lp.extra };
		return content;
	}



	public void LoadIcons(LoadParams[] keys, Action<BaseGenerate, object, bool> onEach = null)
	{
		// A null or empty array returns without ever calling onEach.
		if (keys == null || keys.Length <= 0)
			return;

		Queue<LoadContent> que = new Queue<LoadContent>();
		for (int i = 0; i < keys.Length; i++)
		{
			LoadContent content = ToIconContent(keys[i]);
			que.Enqueue(content);
		}
		
		view.StartCoroutine(LoadSub(que, onEach));
	}

	public void LoadIcons(int[] templateIds, IconLoadFunc onEach = null)
	{
		// Each id becomes its own one-item batch, and its array index is passed back so callers
		// can place the texture.
		for (int i = 0; i < templateIds.Length; i++)
		{
			LoadIcon(i, templateIds[i], onEach);
		}
	}

	public void LoadIcon(string fileName, Action<Texture> callback)
	{
		// The positional arguments here set obj true, mainAsset false, local false and
		// isGameObject true; the loaded object is passed on as a Texture, or as null when it is
		// not one.
		Singleton<ResourcesManager>.Instance.CreatBase(PathExtensions.Combine("Icon", fileName), (bg, obj) =>
		{
            Texture tex = bg.BaseLoadObject as UnityEngine.Texture;
            callback(tex);
		}, true, false, false, true);
	}

	public void LoadIcon(int index, int templateId, IconLoadFunc onEach = null)
	{
		// The template id travels as extra and is checked on return, so only this icon's result is
		// acted on.
		LoadParams[] param = new LoadParams[]{new LoadParams(){ id = templateId, extra = templateId }};
		LoadIcons(param, (generate, extra, finished) =>
			{
				if(extra != null && templateId == (int)extra)
				{
					if (finished)
					{
						if (onEach != null)
							onEach(generate.BaseLoadObject as Texture, index, templateId);
					}
					else
					{
						D.LogError("加载图标失败! templateid: {0}", templateId);
						if (onEach != null)
							onEach(null, index, templateId);
					}
				}
			});
	}

	public void LoadMapIcons(LoadParams[] keys, Action<BaseGenerate, object, bool> onEach = null)
	{
		if (keys == null || keys.Length <= 0)
			return;

		Queue<LoadContent> que = new Queue<LoadContent>();
		for (int i = 0; i < keys.Length; i++)
		{
			LoadContent content = ToMapContent(keys[i]);
			que.Enqueue(content);
		}

		view.StartCoroutine(LoadSub(que, onEach));
	}

	public void LoadCars(LoadParams[] keys, Action<BaseGenerate, object, bool> onEach = null)
	{
		if (keys == null || keys.Length <= 0)
			return;

		Queue<LoadContent> que = new Queue<LoadContent>();
		for (int i = 0; i < keys.Length; i++)
		{
			LoadContent content = ToCarCotent(keys[i]);
			que.Enqueue(content);
		}

		view.StartCoroutine(Load(que, onEach));
	}

	public void LoadUIPrefabs(LoadParams[] keys, Action<BaseGenerate, object, bool> onEach = null)
	{
		if (keys == null || keys.Length <= 0)
			return;
		Queue<LoadContent> que = new Queue<LoadContent>();
		for (int i = 0; i < keys.Length; i++)
		{
			LoadContent content = ToUIPrefabContent(keys[i]);
			que.Enqueue(content);
		}
		view.StartCoroutine(Load(que, onEach));
	}

	IEnumerator LoadSub(Queue<LoadContent> que, Action<BaseGenerate, object, bool> onEach = null)
	{
		if (que == null || que.Count <= 0)
			yield return null;

		// len counts loads still pending: a null content drops it at once, each completion drops
		// it again, and the completion reaching zero is flagged as last. With three items and one
		// of them null, the two callbacks get false and then true.
		int len = que.Count;
		// The loop never yields, so every load starts in the same frame; if every content is null,
		// onEach is never called.
		while (que.Count > 0)
		{
			LoadContent item = que.Dequeue();
			if (item == null)
			{
				len--;
				continue;
			}

			// Loads by path plus the asset name from subPath, with local false and the item's
			// extra as user data.
			CreatBase(item.path, item.subPath, (bg, obj) =>
			{
				len--;
				if (onEach != null) onEach(bg, obj, len <= 0);
			}, item.extra, true, false, false, false);
		}
		yield return null;
	}

	IEnumerator Load(Queue<LoadContent> que, Action<BaseGenerate, object, bool> onEach = null)
	{
		if (que == null || que.Count <= 0)
			yield return null;

		int len = que.Count;
		while (que.Count > 0)
		{
			LoadContent item = que.Dequeue();
			if (item == null)
			{
				len--;
				continue;
			}

			// Uses the same countdown as LoadSub, but loads by path only and with local true.
			CreatBase(item.path, (bg, obj) =>
			{
				len--;
				if (onEach != null) onEach(bg, obj, len <= 0);
			}, item.extra, true, true, false, false);
		}
		yield return null;
	}
}

public class SynLoad : BaseLoad
{
	/// <summary>
	/// Both constructors pass false as the last base argument.
	/// </summary>
	public SynLoad(string name, bool isLocal = true, bool isMultLangLoad = false)
		: base(name, isLocal, isMultLangLoad, false)
	{
	}
	public SynLoad(string name, string prefabName, bool isLocal = true, bool isMultLangLoad = false)
		: base(name, prefabName, isLocal, isMultLangLoad, false)
	{
	}
}
