/*
 * Loads either a character or a pet into a display prefab in an IMGUI demo, then lets the user
 * change clothes, toggle rotation and play animations. drawMenu switches on _actorView: while it
 * is null the load controls are drawn, and once a load callback assigns it the decoration controls
 * replace them. Loading takes two asynchronous steps. The display prefab is created first, and its
 * callback creates the player or pet under the prefab's "Place" child, whose own callback then
 * sets _actorView. Reset destroys both the actor and the prefab, which brings back the load
 * controls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ChangeClothDemo : DemoBase
{
    /// <summary>
    /// Reassigned to the camera found inside the display prefab on each load.
    /// </summary>
    public static Camera ShowPlaceCamera = null;
    /// <summary>
    /// 功能分为角色和装饰，二者不能同时显示
    /// </summary>
    private AbstractView _actorView;

    private bool _isRacing;

    private BaseGenerate _bgGenerate;

    /// <summary>
    /// Receives exactly 21 entries copied from the male or female defaults.
    /// </summary>
    private string[] _playerClothes = new string[21];
    private string _dress = string.Empty;
    private string _animation = string.Empty;
    /// <summary>
    /// Each character load appends four groups: main-scene relax, mall show, victory sit and racing
    /// ready; random play picks a group and then a clip.
    /// </summary>
    private List<string[]> _animationsList = new List<string[]>();
    /// <summary>
    /// Typed as text; "1" selects the male defaults and any other number the female ones, while
    /// non-numeric text makes int.Parse throw.
    /// </summary>
    private string _sex = "1";
    private string _petId = "0";

    private bool _isRotate=true;

    public ChangeClothDemo(AbstractView v)
        : base(v)
    {

    }

    protected override void drawMenu()
    {
        base.drawMenu();
        GUILayout.BeginVertical();
        if (_actorView == null)
        {
            loadModel();
        }
        else
        {
            loadDecoration();
        }
        GUILayout.EndVertical();
    }

    private void loadModel()
    {
        // 0 means nothing was pressed, 1 character and 2 pet; the callback captures this local, so
        // it still knows which one to create when it runs later.
        int buttonDown = 0;

        drawPropLine("性别", ref _sex);

        _isRacing = GUILayout.Toggle(_isRacing, "比赛中");

        if (GUILayout.Button("加载人物"))
        {
            buttonDown = 1;
            if (int.Parse(_sex) == 1)
            {
                Array.Copy(GlobalDefines.DefaultMalePicPath, _playerClothes, 21);
            }
            else
            {
                Array.Copy(GlobalDefines.DefaultFemalePicPath, _playerClothes, 21);
            }

            ChangeClothesLogic.IdentityClothes(ref _playerClothes);
        }

        GUILayout.Space(20f);

        drawPropLine("宠物id", ref _petId);

        if (GUILayout.Button("加载宠物"))
        {
            buttonDown = 2;
        }

        if (buttonDown != 0)
        {
            // The loading indicator is hidden by the character callback, by the pet callback
            // through the global key, or by the missing-prefab branch.
            Loading.ShowSimple();

            ResourcesManager.Instance.CreatBase(
                "Public/UI/Prefabs/ShowClothes",
                (bg, obj) =>
                {
                    _bgGenerate = bg;
                    if (bg.BaseObjectInstance != null)
                    {
                        ShowPlaceCamera = bg.BaseObjectInstance.GetComponentInChildren<Camera>();
                        var place = bg.BaseObjectInstance.transform.FindChild("Place");
                        if (buttonDown == 1)
                        {
                            createPlayer(place);
                        }
                        else if (buttonDown == 2)
                        {
                            createPet(place);
                        }
                    }
                    else
                    {
                        MsgBox.Show("喂喂喂，不要把我的prefab搞没了好不好");
                        Loading.DismissSimple();
                    }
                });
        }
    }

    private void createPet(Transform parent)
    {
        // A non-numeric pet id makes int.Parse throw before any pet is requested.
        int id = int.Parse(_petId);

        ResourcesManager.Instance.Pet(id, PetPerformer.PerformPlace.MainScene, (pet, arg) =>
        {
            _actorView = pet;
            pet.transform.parent = parent;
            pet.transform.Identity();

            Loading.DismissImmediate(LoadingKey.Global);
        });
    }

    private void createPlayer(Transform parent)
    {
        ResourcesManager.Instance.Character(
            _playerClothes,
            (actor, userData) =>
            {
                _actorView = actor;
                actor.transform.parent = parent;
                actor.transform.Identity();
                Loading.DismissSimple();

                if (null != _actorView)
                {
                    // An empty key means the character has no animation config, so no groups are
                    // added.
                    string key = CarLogic.AnimationsManager.GetInstance().GetAnimationsKey(_actorView.gameObject.transform);
                    if (!string.IsNullOrEmpty(key))
                    {
                        AnimationsConfigContainer results = CarLogic.AnimationsManager.GetInstance().GetAnimationsConfigContainer(key);
                        _animationsList.Add(results.GetAnimations(
                            AnimationKeysEx.MainSceneRelax
                            ).ToArray());
                        _animationsList.Add(results.GetAnimations(
                            AnimationKeysEx.MallShow
                            ).ToArray());
                        _animationsList.Add(results.GetAnimations(
                            AnimationKeys.RacingVictorySit
                            ).ToArray());
                        _animationsList.Add(results.GetAnimations(
                            AnimationKeys.RacingReady
                            ).ToArray());
                    }
                }
            },
            null,
            _isRacing);
    }

    private void loadDecoration()
    {
        _isRotate = GUILayout.Toggle(_isRotate, "Rotation");
        if (_actorView != null)
        {
            // Searched on the actor and its parents; enabled is written only when it differs from
            // the toggle.
            TweenRotationBy trb = _actorView.GetComponentInParent<TweenRotationBy>();
            if (trb != null && trb.enabled != _isRotate)
            {
                trb.enabled = _isRotate;
            }
        }

        if (GUILayout.Button("Reset"))
        {
            if (_actorView != null)
            {
                GameObject.Destroy(_actorView.gameObject);
            }
            _actorView = null;

            if (_bgGenerate != null)
                _bgGenerate.OnDestory();
            _bgGenerate = null;
        }

        // Dress controls apply only to characters, not pets.
        if (_actorView is ActorView)
        {
            ActorView actorView = _actorView as ActorView;
            _dress = GUILayout.TextArea(_dress);
            if (GUILayout.Button("load Dress"))
            {
                // At least three '_'-separated parts are required; e.g. "a_b_c" passes and "a_b"
                // is ignored.
                string[] criteria = _dress.Split('_');
                if (criteria.Length >= 3)
                {
                    ClothesIdentifier temp = SuitConfig.PicPathToIdentifier(_dress);
                    actorView.ChangeClothes(new string[] { _dress });
                }
            }

            if (GUILayout.Button("remove Dress"))
            {
                string[] criteria = _dress.Split('_');
                if (criteria.Length >= 3)
                {
                    ClothesIdentifier temp = SuitConfig.PicPathToIdentifier(_dress);
                    actorView.RemoveClothes(new ClothesIdentifier[] { temp });
                }
            }
        }

        _animation = GUILayout.TextArea(_animation);

        // Text typed in the box is played by name first; if it is empty, e.g. with four groups,
        // Next(4) picks a group and a second Next picks a clip index within it.
        if (GUILayout.Button("play Animation"))
        {
            Animation anim = _actorView.GetComponentInChildren<Animation>();
            if (_animation.Length > 0)
            {
                anim.Play(_animation);
            }
            else if (_animationsList.Count > 0)
            {
                System.Random rand = new System.Random();
                int groupIndex = rand.Next(_animationsList.Count);
                int clipIndex = rand.Next(_animationsList[groupIndex].Length);
                anim.Play(_animationsList[groupIndex][clipIndex]);
            }
        }

        if (GUILayout.Button("play Face Animation"))
        {
        }
    }

}
