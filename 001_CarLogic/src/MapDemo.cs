/*
 * Debug menu that tears down the cars and current map and loads another map in one of three ways:
 * as a Unity scene, by path name, or by numeric id looked up in MapConfig. Name and id loads go
 * through SpeedRaceLoader.LoadPath. Its completion callback records the new map root, clears the
 * block flag, dismisses the loading UI and applies the map's skybox. It also copies the
 * RaceItemParametersCfg table into RaceItemFactory. The menu can also load weather for the active
 * path, toggle fog and play a scene BGM picked by index.
 */
using UnityEngine;
using CarLogic;
using CarRaceLogic;

public class MapDemo : DemoBase {

    GameObject _currentMap;
    string _mapId = "1";
    bool _loadByMapName = false;
    string _mapName = string.Empty;
    bool _loadSceneMap = false;
    string _mapSceneName = string.Empty;
    string _bgmIndex = "0";

    public MapDemo(AbstractView v) : base(v)
    {
        if (RacePathManager.ActiveInstance != null)
        {
            // The root of the active path's hierarchy is taken as the map, so DestroyCurrentMap
            // removes all of it.
            _currentMap = RacePathManager.ActiveInstance.transform.root.gameObject;
        }
    }

    protected override void drawMenu()
    {
        base.drawMenu();

        GUILayout.BeginHorizontal();
        _loadByMapName = GUILayout.Toggle(_loadByMapName, "Load Map By Name");
        if (_loadByMapName)
        {
            drawPropLine("Map Name: ", ref _mapName);
        }
        else
        {
            drawPropLine("Map ID: ", ref _mapId);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        _loadSceneMap = GUILayout.Toggle(_loadSceneMap, "Load Map Scene");
        if (_loadSceneMap)
        {
            drawPropLine("Map Scene Name: ", ref _mapSceneName);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        drawLoadMap();
        GUILayout.EndHorizontal();
          GUILayout.BeginHorizontal();
        drawLoadWeather();
        RenderSettings.fog = GUILayout.Toggle(RenderSettings.fog, "Show Fog");
        GUILayout.EndHorizontal();
        drawBGM();
    }

    void drawBGM()
    {
        GUILayout.BeginHorizontal();
        drawPropLine("BGM Index: ", ref _bgmIndex);
        int bgmIndex;
        // Playback happens only when the index text parses as an int; a non-empty name from
        // GameBgmsConfig is loaded from under Audio/SceneBGM/.
        if (_bgmIndex != null && GUILayout.Button("Play BGM") && int.TryParse(_bgmIndex, out bgmIndex))
        {
            string bgm = GameBgmsConfig.GetSceneBGM(bgmIndex);
            if (!string.IsNullOrEmpty(bgm))
            {
                Singleton<GlobalManager>.Instance.PlayBgMusicByName(PathExtensions.Combine(new string[] { "Audio/SceneBGM/", bgm }));
            }
        }
        GUILayout.EndHorizontal();
    }

    void loadMapById(string id)
    {
        // Parses the _mapId field; an unparsable id, or one MapConfig returns no info for, loads
        // nothing.
        if (!_mapId.IsNullOrEmpty())
        {
            int tmp = 0;
            if (int.TryParse(_mapId, out tmp))
            {
                MapInfo mapInfo = Singleton<MapConfig>.Instance.GetMap(tmp);
                if (mapInfo != null)
                {
                    loadMap(mapInfo.pathName);
                }
            }
        }
    }

    private void drawLoadMap()
    {
        if (GUILayout.Button("Load Map"))
        {
            // Cars and the current map are destroyed before any load, even if the chosen load then
            // finds nothing. A scene load takes precedence over a load by name, and a load by name
            // over a load by id.
            DestroyCars();
            DestroyCurrentMap();
            if (_loadSceneMap)
            {
                loadMapLevel(_mapSceneName);
            }
            else if (_loadByMapName)
            {
                loadMap(_mapName);
            }
            else
            {
                loadMapById(_mapId);
            }
        }
    }

    private void drawLoadWeather()
    {
        if (GUILayout.Button("Load Weather"))
        {
            speedRaceLoader.LoadWeatherForMap(RacePathManager.ActiveInstance, null);
        }
    }

    private void DestroyCars()
    {
        CarView[] cars = GameObject.FindSceneObjectsOfType(typeof(CarView)) as CarView[];
        if (cars != null)
        {
            foreach (CarView cv in cars)
                GameObject.Destroy(cv.gameObject);
        }
    }

    private void DestroyCurrentMap()
    {
        if (_currentMap != null)
        {
            GameObject.Destroy(_currentMap);
            _currentMap = null;
        }
    }
    private void loadMapLevel(string levelName)
    {
        if (view)
        {
            // The demo view and the camera are marked to survive the scene change, so the menu and
            // camera remain after it.
            GameObject.DontDestroyOnLoad(view.gameObject);
        }
        if (CameraController.Current != null)
        {
            GameObject.DontDestroyOnLoad(CameraController.Current.gameObject);
        }
        Application.LoadLevel(levelName);
        RacePathManager rpm = RacePathManager.ActiveInstance;
        if (rpm != null && CameraController.Current != null)
        {
            CameraController.Current.SetSkybox(rpm.SkyboxMaterial);
        }
    }

    void loadMap(string name)
    {
        if (null != _currentMap && name.Equals(_currentMap.name))//fix double loading when load same
            return;

        _mapName = name; //更新地图的名字
        // Stays set until the path callback fires.
        block = true;
        // The callback is stored before LoadPath starts so the completion lambda below can call
        // it, passing the active path manager's GameObject or null.
        speedRaceLoader.LoadPathFinish = (go) =>
        {
            if (go == null)
            {
                // On a null result the menu is unblocked and the loading UI dismissed, while
                // _currentMap is left unchanged.
                D.LogWarning("Null Path GameObject.RacePathManager.ActiveInstance=" + RacePathManager.ActiveInstance);
                block = false;
                Loading.DismissSimple();
                return;
            }

            _currentMap = go;
            block = false;

            Loading.DismissSimple();

            RacePathManager rpm = RacePathManager.ActiveInstance;

            if (rpm != null && CameraController.Current != null)
            {
                CameraController.Current.SetSkybox(rpm.SkyboxMaterial);
            }
            var ids = TableReader.GetInfos<RaceItemParametersCfg>();
            for (int i = 0; i < ids.Count; i++)
            {
                var row = ids[i];
                RaceItemParameters param = new RaceItemParameters();
                // Each row's Type string must match a RaceItemId name exactly, since Enum.Parse
                // throws otherwise and the rows after it are not applied.
                param.ID = (RaceItemId)System.Enum.Parse(typeof(RaceItemId), row.Type);
                param.LifeTime = (Float)row.LifeTime;
                param.AffectedTime = (Float)row.AffectedTime;
                param.Params = row.Params;
                RaceItemFactory.SetItemParameters(param.ID, param);
            }
            // This runs after the loop, so a table row for id -99, if present, is already in the
            // factory when it is read here.
            var paramDefaultItemBox = RaceItemFactory.GetItemParameters((RaceItemId)(-99));
            RaceConfig.ItemboxResetTime = paramDefaultItemBox.AffectedTime; //更新减速时间
        };

        if (view)
        {
            GameObject.DontDestroyOnLoad(view.gameObject);
        }
        if (CameraController.Current != null)
        {
            GameObjectTools.DontDestroyOnLoad(CameraController.Current.gameObject, true);
        }

        // The loaded bundle argument is not used; completion is reported only through
        // LoadPathFinish.
        SpeedRaceLoader.LoadPath(name, (ab) =>
        {
            if (speedRaceLoader.LoadPathFinish != null)
            {
                speedRaceLoader.LoadPathFinish(RacePathManager.ActiveInstance == null ? null : RacePathManager.ActiveInstance.gameObject);
            }
        });
    }
}
