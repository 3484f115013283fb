/*
 * Lists the places where treasures can be obtained and jumps to the one clicked. Each entry of
 * ModelJumpList is an index into translateSceneList; the entry's label shows the scene's title and
 * its click pushes that scene. Init fills the list and subscribes to scene changes, and any scene
 * change releases the window.
 */
using UnityEngine;




public class UITreasureGotPathWindow : UIWindow {
    protected UIRepeat repeat;
    protected UIScrollView scrollView;

    private TreasureData _TheTreasureData;
    private TreasureData TheTreasureData {
        get {
            if (_TheTreasureData == null) {
                _TheTreasureData = TreasureData.Data;
            }
            return _TheTreasureData;
        }
    }

    public override void Init() {
        base.Init();
        repeat = transform.Find("Window_anim_1/RootContent/_ScrollView").gameObject.GetComponent<UIRepeat>();
        // The same object carries both the repeater and the scroll view.
        scrollView = transform.Find("Window_anim_1/RootContent/_ScrollView").gameObject.GetComponent<UIScrollView>();
        UpdateUI();

        SceneManager.OnChangeToScene -= OnChangeToScene;
        SceneManager.OnChangeToScene += OnChangeToScene;
    }

    public override void Release() {
        base.Release();
        SceneManager.OnChangeToScene -= OnChangeToScene;
    }

    private void OnChangeToScene(SceneGame to) {
        Release();
    }

    private void UpdateUI() {
        int[] jumpModels = TheTreasureData.ModelJumpList;
        repeat.OnReachCallBack = delegate(GameObject target, int index) {
                                     UIMLabel lb = target.transform.Find("LabelName").GetComponent<UIMLabel>();
                                     UIMButton btn = target.GetComponent<UIMButton>();
                                     int raceId = jumpModels[index];
                                     string scName = GetRaceName(raceId);
                                     lb.text = scName;
                                     NGUIEvent.AddClick(btn, () => {
                                         bool isSucc = JumpRace(raceId);
                                         // After a successful jump the window releases itself.
                                         // Otherwise a toast names the place as the current one.
                                         if (isSucc) {
                                             Release();
                                         } else {
                                             Toast.MakeText("已经在" + scName, 2f, ToastMark.correct);
                                         }
                                     });
                                 };
        // After the list is refilled, the scroll view's position is reset.
        repeat.OnResetFinishCallBack = delegate() {
                                           if(scrollView != null) {
                                               scrollView.ResetPosition();
                                           }
                                         };
        repeat.Count = jumpModels.Length;
    }

    /// <summary>
    /// Indexed by race id. Index 0 is None and also catches ids that are out of range.
    /// </summary>
    private static SceneId[] translateSceneList = new SceneId[] {SceneId.None, SceneId.Season, SceneId.Pvp,
                                                               SceneId.TheLoveOfCupid, SceneId.Cops, SceneId.Champion};

    /// <summary>
    /// For example, id 2 returns the Pvp scene's title, while id 9 is out of range, falls back to 0
    /// and returns "none".
    /// </summary>
    private static string GetRaceName(int raceId) {
        if (raceId < 0 || raceId >= translateSceneList.Length) {
            raceId = 0;
        }
        SceneId sceneId = translateSceneList[raceId];
        if (sceneId == SceneId.None) {
            return "none";
        }

        SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(sceneId);

        return scene.Title;
    }

    /// <summary>
    /// Returns false for None or when the current scene's parent is already the target. Otherwise
    /// it pushes the scene and returns true.
    /// </summary>
    private static bool JumpRace(int raceId) {
        if (raceId < 0 || raceId >= translateSceneList.Length) {
            raceId = 0;
        }
        SceneId sceneId = translateSceneList[raceId];
        if (sceneId == SceneId.None) {
            return false;
        }

        SceneGame curScene = Singleton<SceneManager>.Instance.CurrentScene;
      	if(curScene.ParentSceneId == sceneId) {
      		return false;
      	}

        Singleton<SceneManager>.Instance.AutoPush(sceneId, 0, false);
        return true;
    }

    protected override void OnWindowClose() {
        Release();
    }
}
