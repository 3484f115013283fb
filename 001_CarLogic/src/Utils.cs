/*
 * Static helpers shared by the car game's UI, garage and race code: digit-sprite display, mesh and
 * renderer bounds, car paint and shader swaps, releasing a car to free rigidbody physics, parsing
 * appearance strings into 21 clothing slots, NGUI pop-up tweens, render-texture copies, UI root
 * and camera lookup, gzip and zip handling, string and time formatting, and generic type
 * conversion. Most methods stand alone, but three static fields tie calls together. UtilsUIRoot is
 * filled by InitUIRoot and must be loaded before BuildRoot, or a GetCamera miss, instantiates it.
 * objWeiDeng caches the rear-lamp prefab for LoadCarRearLamp, and numArray supplies place values
 * to ShowNumber. Asset loads go through AssetBundleLoader callbacks, so shader, light and lamp
 * setup finish after the calling method returns, and zip extraction can run on a worker thread
 * that reports back through Singleton<GlobalDelegate>.Instance.View.Attach.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CarLogic;
using System.Security.Cryptography;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using System.Linq;
using DG.Tweening;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using TMatch = System.Text.RegularExpressions.Match;
using TRegex = System.Text.RegularExpressions.Regex;

public static class Utils
{
    /// <summary>
    /// Writes num into widgets, with widgets[i] showing the 10^i place taken from numArray, so at
    /// most ten widgets can be used. The loop runs from the highest place down so digitDrawn can
    /// tell leading zeros from inner ones. For example, num 305 on four widgets gives widgets[3]
    /// the empty sprite, then sprites[3], sprites[0] and sprites[5]. With fillZero a leading zero
    /// shows as sprites[0]. A num of 0 without fillZero blanks every widget.
    /// </summary>
    public static void ShowNumber(UISprite[] widgets, string[] sprites, int num, bool fillZero = false, string empty = "none", bool isShow = true)
    {
        if (sprites == null || widgets == null)
        {
            return;
        }
        bool digitDrawn = false;
        for (int i = widgets.Length - 1; i >= 0; i--)
        {
            int digit = num / numArray[i] % 10;
            UISprite widget = widgets[i];
            if (widget == null)
            {
                D.LogWarning("Null sprite " + i);
                continue;
            }
            // Leading zero: the sprite is set to the empty name and visibility follows isShow.
            // Only these blank widgets have enabled changed, so a digit widget keeps whatever
            // enabled state it already had.
            if (digit == 0 && !digitDrawn && !fillZero)
            {
                widget.spriteName = empty;
                widget.enabled = isShow;
                continue;
            }
            // A negative num yields negative digits, because C# % keeps the sign, and a short
            // sprites array cannot cover every digit. Both cases are logged and the widget is left
            // untouched.
            if (digit < 0 || digit >= sprites.Length)
            {
                D.LogWarning("Error Sprite Index : " + digit + " max should be " + sprites.Length);
                continue;
            }
            widget.spriteName = sprites[digit];
            widget.MakePixelPerfect();
            digitDrawn = true;
        }
    }

    /// <summary>
    /// Returns the centre of the combined bounds of every MeshRenderer under mesh, mesh itself
    /// included. The result is in world space, or in mesh's local space with Space.Self. Renderer
    /// bounds are world-axis-aligned, so the centre follows the current pose. No renderers gives
    /// the zero vector in either space.
    /// </summary>
    public static Vector3 GetMeshCenter(Transform mesh, Space space = Space.World)
    {
        Vector3 result = new Vector3(0.0f, 0.0f, 0.0f);
        MeshRenderer[] renderers = mesh.GetComponentsInChildren<MeshRenderer>();
        if (renderers.Length == 0)
        {
            return result;
        }
        if (renderers.Length == 1)
        {
            Bounds bounds = renderers[0].bounds;
            return (space == Space.World) ? bounds.center : mesh.InverseTransformPoint(bounds.center);
        }
        // Starting from the first renderer's bounds rather than an empty Bounds keeps the world
        // origin out of the box. Encapsulating renderers[0] again inside the loop changes nothing.
        Bounds allBounds = renderers[0].bounds;
        foreach (MeshRenderer meshRenderer in renderers)
        {
            allBounds.Encapsulate(meshRenderer.bounds);
        }
        result = ((space == Space.World) ? allBounds.center : mesh.InverseTransformPoint(allBounds.center));
        return result;
    }

    public static void SetCarColor(Transform car, int colorIndex)
    {
        CarView carView = car.GetComponent<CarView>();
        if (carView != null)
        {
            SetViewColor(carView, colorIndex);
        }
    }

    /// <summary>
    /// Switches the car view to its lit paint shader and applies palette colorIndex once the
    /// showroom cube map has loaded. The material is copied before its shader and textures change,
    /// so the edit stays on this view and does not reach other cars sharing the asset. SetColor
    /// runs inside the load callback, after the textures are in place, and it runs even when the
    /// view has no CarMaterial.
    /// </summary>
    public static void SetViewColor(CarView v, int colorIndex)
    {
        if (v != null)
        {
            v.Unlit = false;
            // Shader.Find runs before the asynchronous load, so the callback only reuses the
            // result.
            Shader sd = Shader.Find("CarRace/CarPaintShow5");
            AssetBundleLoader.AsyncLoadMainAsset<Cubemap>("ResPublicMisc/CubeCarShow", delegate(Cubemap cb, object obj)
            {
                if (v.CarMaterial)
                {
                    v.CarMaterial = new Material(v.CarMaterial);
                    v.CarMaterial.shader = sd;
                    v.CarMaterial.SetTexture("_Cube", cb as Cubemap);
                    v.CarMaterial.SetTexture("_LimitTex", v.ColorBundle.ColorMap);
                }
                v.SetColor(colorIndex, false);
            }, null);
        }
    }

    /// <summary>
    /// Estimates a car's top speed by building a standalone CarModel that never joins a scene. The
    /// model gets fixed air and ground friction and drag, the car's weight, and four engine
    /// force/curve pairs: main engine, big jet, then the small-jet power used twice with two
    /// different curves. CarView.CalculateTopSpeed is evaluated on that model and scaled by 3.6,
    /// the same factor GetDisplaySpeed starts from.
    /// </summary>
    public static float GetCarTopSpeed(CarVO vo)
    {
        CarModel carModel = new CarModel();
        carModel.CarWeight = vo.carInfo.m_weight;
        carModel.AirFrictionFactor = (Float)50;
        carModel.DragMultiplier = new Vector3(500f, 1f, 1f);
        carModel.GroundFrictionFactor = (Float)200;
        carModel.EngineForces = new Float[4];
        carModel.EngineForces[0] = vo.carInfo.m_power;
        carModel.EngineForces[1] = vo.carInfo.m_bjet_power;
        carModel.EngineForces[2] = vo.carInfo.m_sjet_power;
        carModel.EngineForces[3] = vo.carInfo.m_sjet_power;
        carModel.EngineCurves = new AnimationCurve[4];
        carModel.EngineCurves[0] = vo.car_engine_curve;
        carModel.EngineCurves[1] = vo.car_gas_curve;
        carModel.EngineCurves[2] = vo.car_small_gas_curve;
        carModel.EngineCurves[3] = vo.car_small_gas_curve2;
        CarModel model = carModel;
        return 3.6f * CarView.CalculateTopSpeed(model, 0);
    }

    /// <summary>
    /// Hands a car over from scripted driving to free rigidbody physics. Movement is stopped, the
    /// rigidbody becomes non-kinematic with no constraints, and the body colliders become solid.
    /// Velocity is copied into the rigidbody only after the CharacterController is disabled. The
    /// car state is cleared last, so the wheel graphics update from the cleared state.
    /// </summary>
    public static void FreeCar(CarView car)
    {
        if (car == null)
        {
            D.LogWarning("Null carview .");
            return;
        }
        car.DisableMovement();
        car.carState.Clamping = true;
        Rigidbody rigidbody = car.carState.rigidbody;
        rigidbody.isKinematic = false;
        RigidbodyTool.SetConstraints(car, RigidbodyConstraints.None);
        CharacterController characterController = car.GetComponent<CharacterController>();
        if (characterController)
        {
            characterController.enabled = false;
            // Vertical speed is dropped, so the car keeps only its horizontal motion when gravity
            // takes over.
            car.carState.velocity.y = 0f;
            rigidbody.velocity = car.carState.velocity;
            rigidbody.useGravity = true;
            rigidbody.angularDrag = 8f;
            // A box collider on the first render mesh gives the body a physical shape, and the
            // lowered centre of mass resists tipping. This only happens when the car had a
            // CharacterController.
            if (car.CarRenders != null && car.CarRenders.Length > 0 && car.CarRenders[0] != null)
            {
                Collider collider = car.CarRenders[0].gameObject.AddComponent<BoxCollider>();
                rigidbody.centerOfMass = new Vector3(0f, -0.05f, 0f);
            }
        }
        // Body colliders stop being triggers and move to the Default layer, so they collide with
        // ordinary scene geometry instead of passing through it.
        if (car.BodyColliders != null)
        {
            for (int i = 0; i < car.BodyColliders.Length; i++)
            {
                if (car.BodyColliders[i])
                {
                    car.BodyColliders[i].isTrigger = false;
                    GameObjectTools.SetLayer(car.BodyColliders[i].gameObject, LayerMask.NameToLayer("Default"), false);
                }
            }
        }
        car.StopAllEffects();
        car.carState.ClearState();
        car.UpdateWheelGraphics(car.carState.relativeVelocity);
    }

    private static void changeWingShaderForShow3D(GameObject node, string wingName)
    {
        Transform transform = node.transform.FindChild(wingName);
        if (transform)
        {
            GameObject wingObject = transform.gameObject;
            SkinnedMeshRenderer[] renderers = wingObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i].material.shader.name == "Transparent/Cutout/Diffuse")
                    {
                        renderers[i].material = new Material(renderers[i].material);
                        renderers[i].material.shader = Shader.Find("Transparent/Cutout/CustomDiffuse");
                    }
                }
            }
            return;
        }
        for (int j = 0; j < node.transform.childCount; j++)
        {
            transform = node.transform.GetChild(j);
            if (transform)
            {
                GameObject child = transform.gameObject;
                changeWingShaderForShow3D(child, wingName);
            }
        }
    }

    public static void ShowWingInShotPlace(BaseGenerate cg, string[] appear)
    {
    }

    /// <summary>
    /// Swaps shaders on a dressed character before it is rendered to a texture. Appearance entries
    /// containing pkback or pkface name the back and face pieces; when several match, the last one
    /// wins. Instantiated pieces carry Unity's (Clone) suffix, so that suffix is appended to find
    /// them. The back piece is only touched when one was found, but the face swap always runs; with
    /// no face entry it searches for a node named just (Clone). Finally the root node itself gets
    /// the same Diffuse swap.
    /// </summary>
    public static void ChangeShaderFor3DToTexture(GameObject node, string[] appear)
    {
        bool hasBack = false;
        string backName = string.Empty;
        string faceName = string.Empty;
        for (int i = 0; i < appear.Length; i++)
        {
            if (string.IsNullOrEmpty(appear[i]))
            {
                continue;
            }
            if (appear[i].Contains("pkback"))
            {
                hasBack = true;
                backName = appear[i];
            }
            else if (appear[i].Contains("pkface"))
            {
                faceName = appear[i];
            }
        }
        if (hasBack)
        {
            ChangeShader(node, backName + "(Clone)", "Transparent/Cutout/CustomDiffuse", "Transparent/Cutout/Diffuse");
        }
        ChangeShader(node, faceName + "(Clone)", "Diffuse", "Role/RoleRim");
        ChangeShader(node, node.name, "Diffuse", "Role/RoleRim");
    }

    /// <summary>
    /// Searches depth-first for nodes named exactly nodeName. At a match, every SkinnedMeshRenderer
    /// below it has the materials using oldShaderName rebuilt with newShaderName, and the search
    /// does not descend further into that match. Siblings are still searched, so every matching
    /// branch in the tree is processed.
    /// </summary>
    public static void ChangeShader(GameObject node, string nodeName, string newShaderName, string oldShaderName)
    {
        Transform transform = null;
        if (node.name == nodeName)
        {
            transform = node.transform;
        }
        if (transform)
        {
            GameObject matchedObject = transform.gameObject;
            SkinnedMeshRenderer[] renderers = matchedObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    for (int count = renderers[i].materials.Length, j = 0; j < count; j++)
                    {
                        if (renderers[i].materials[j].shader.name == oldShaderName)
                        {
                            renderers[i].materials[j] = new Material(renderers[i].material);
                            renderers[i].materials[j].shader = Shader.Find(newShaderName);
                        }
                    }
                }
            }
            return;
        }
        for (int k = 0; k < node.transform.childCount; k++)
        {
            transform = node.transform.GetChild(k);
            if (transform)
            {
                GameObject child = transform.gameObject;
                ChangeShader(child, nodeName, newShaderName, oldShaderName);
            }
        }
    }

    /// <summary>
    /// Replaces oldShaderName with newShaderName on every Renderer under node, inactive ones
    /// included. Reading Renderer.materials gives each renderer its own material instances, so the
    /// change does not spread to other objects sharing the material asset. A missing new shader is
    /// logged and nothing is changed.
    /// </summary>
    public static void ChangeShader(GameObject node, string newShaderName, string oldShaderName)
    {
        if (node == null)
        {
            return;
        }
        Shader shader = Shader.Find(newShaderName);
        if (shader == null)
        {
            D.LogError("找不到对应的shader，shader: " + newShaderName);
            return;
        }
        Renderer[] renderers = node.GetComponentsInChildren<Renderer>(true);
        for (int count = renderers.Length, i = 0; i < count; i++)
        {
            Material[] materials = renderers[i].materials;
            for (int materialCount = materials.Length, j = 0; j < materialCount; j++)
            {
                Material material = materials[j];
                if (material.shader.name == oldShaderName)
                {
                    material.shader = shader;
                }
            }
        }
    }

    /// <summary>
    /// Reads the suit id from the leading field of value, then returns the same 21-slot array as
    /// the two-argument overload. The layout is sections split by &amp;, with the first section
    /// split by | and its first field being the suit id. An empty first field leaves suitId
    /// unchanged, and a non-numeric one throws from int.Parse. A null value returns null here,
    /// while the overload it forwards to would return an array of nulls.
    /// </summary>
    public static string[] AnalyzeApearStringSuit(string value, ref int suitId, int sex = 1)
    {
        if (value == null)
        {
            return null;
        }
        string[] parts = value.Split('&');
        string[] ids = parts.Length > 0 ? parts[0].Split('|') : null;
        if (!string.IsNullOrEmpty(ids[0]))
        {
            suitId = int.Parse(ids[0]);
        }
        return AnalyzeApearStringSuit(value, sex);
    }

    /// <summary>
    /// Turns a slot array of picture paths into template ids, one per slot. Slots that are empty or
    /// equal to that sex's default path stay 0, so only non-default items are reported. Here any
    /// sex other than 1 picks the female defaults, whereas the string parser picks female only for
    /// 2. The defaults array must be at least as long as list.
    /// </summary>
    public static int[] AnalyzeApearStringSuitToId(string[] list, int sex = 1)
    {
        int count = list.Length;
        string[] defaults = null;
        if (sex == 1)
        {
            defaults = GlobalDefines.DefaultMalePicPath;
        }
        else
        {
            defaults = GlobalDefines.DefaultFemalePicPath;
        }
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = 0;
        }
        for (int j = 0; j < count; j++)
        {
            if (!string.IsNullOrEmpty(list[j]) && defaults[j] != list[j])
            {
                int templateId = ShopDataManager.GetInstance().GetTemplateIdByPicPath(list[j]);
                result[j] = templateId;
            }
        }
        return result;
    }

    /// <summary>
    /// Parses an appearance string into slot paths, then maps those paths to template ids, with
    /// default items reported as 0.
    /// </summary>
    public static int[] AnalyzeApearStringSuitToId(string value, int sex = 1)
    {
        string[] list = AnalyzeApearStringSuit(value, sex);
        return AnalyzeApearStringSuitToId(list, sex);
    }

    /// <summary>
    /// Maps template ids to picture paths slot by slot. Id 0 means an empty slot and becomes an
    /// empty string, not a default path.
    /// </summary>
    public static string[] AnalyzeApearStringSuit(short[] list)
    {
        string[] result = new string[list.Length];
        for (int i = 0; i < result.Length; i++)
        {
            int templateId = list[i];
            if (templateId == 0)
            {
                result[i] = string.Empty;
            }
            else
            {
                result[i] = ShopDataManager.GetInstance().GetPicPathByTemplateId(templateId);
            }
        }
        return result;
    }

    /// <summary>
    /// Inverse of the short[] overload: null or empty paths become 0, and every other path is
    /// looked up as a template id with no comparison against default paths.
    /// </summary>
    public static int[] AnalyzeApearStringSuit(string[] list)
    {
        int[] result = new int[list.Length];
        for (int i = 0; i < result.Length; i++)
        {
            string picPath = list[i];
            if (string.IsNullOrEmpty(picPath))
            {
                result[i] = 0;
            }
            else
            {
                result[i] = ShopDataManager.GetInstance().GetTemplateIdByPicPath(picPath);
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the 21 clothing slot paths, indexed by ClothesIdentifier, from an appearance string.
    /// Slots start as the default paths for the sex: 2 is female, anything else male. The remaining
    /// fields of the first |-separated section are template ids; each template's picture goes into
    /// the slot its path belongs to, and later ids overwrite earlier ones. Then the box for the
    /// suit id in field 0 overwrites whichever slots its paths map to, so box items win. For
    /// "7|101|202", defaults load first, templates 101 and 202 fill their slots, and box 7 is
    /// applied last. Sections after the first &amp; are not read.
    /// </summary>
    public static string[] AnalyzeApearStringSuit(string value, int sex = 1)
    {
        string[] result = new string[21];
        // A null string yields 21 null entries, not the default paths.
        if (value == null)
        {
            return result;
        }
        string[] parts = value.Split('&');
        if (sex == 2)
        {
            Array.Copy(GlobalDefines.DefaultFemalePicPath, result, 21);
        }
        else
        {
            Array.Copy(GlobalDefines.DefaultMalePicPath, result, 21);
        }
        string[] ids = parts[0].Split('|');
        for (int i = 1; i < ids.Length; i++)
        {
            if (string.IsNullOrEmpty(ids[i]))
            {
                continue;
            }
            // Non-numeric ids throw from int.Parse. Unknown ids are logged and skipped, leaving
            // the slot as it was.
            ItemTemplateInfo info = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(int.Parse(ids[i]));
            if (info != null)
            {
                ClothesIdentifier identifier = SuitConfig.PicPathToIdentifier(info.m_pic);
                if (identifier != ClothesIdentifier.None)
                {
                    result[(int)identifier] = info.m_pic;
                }
            }
            else
            {
                D.LogError("排位赛，模版表找不到对应的ID=" + ids[i]);
            }
        }
        if (!string.IsNullOrEmpty(ids[0]))
        {
            string[] boxPaths = Singleton<BoxConfig>.Instance.GetClothesBoxStr(int.Parse(ids[0]));
            for (int j = 0; j < boxPaths.Length; j++)
            {
                ClothesIdentifier boxIdentifier = SuitConfig.PicPathToIdentifier(boxPaths[j]);
                if (boxIdentifier != ClothesIdentifier.None)
                {
                    result[(int)boxIdentifier] = boxPaths[j];
                }
            }
        }
        return result;
    }

    public static string[] AnalyzeApearStringSuitDriver(string value, int nSex)
    {
        return AnalyzeApearStringSuit(value, nSex);
    }

    /// <summary>
    /// Prefixes a non-empty relative path with BaseLoad.IconLocalURL. Null or empty paths are
    /// logged and replaced by a fixed loading-placeholder resource path rather than a URL.
    /// </summary>
    public static string GetIconPath(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            return BaseLoad.IconLocalURL + path;
        }
        D.LogWarning("path is error");
        return "Public/UI/BackGround/itemLoading";
    }

    /// <summary>
    /// Plays a 0.2 s pop-in scale tween on window and returns it. The curve maps time to progress
    /// between from and to, and it overshoots before settling. At 90% of the time progress is 1.2,
    /// so x scale reaches 0.31 + 1.2 × (0.83 − 0.31) ≈ 0.934 before ending at 0.83. The finish
    /// callback is attached before Play starts the tween.
    /// </summary>
    public static UITweener ShowPopWindow(GameObject window, Action onOver = null)
    {
        TweenScale tween = UITweener.Begin<TweenScale>(window, 0.2f);
        tween.SetOnFinished(() =>
        {
            if (onOver != null)
            {
                onOver();
            }
        });
        tween.from = new Vector3(0.31f, 0.31f, 1f);
        tween.to = new Vector3(0.83f, 0.83f, 0.83f);
        tween.style = UITweener.Style.Once;
        AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.9f, 1.2f), new Keyframe(1f, 1f));
        tween.animationCurve = curve;
        tween.Play(true);
        return tween;
    }

    /// <summary>
    /// Plays a 0.12 s shrink tween from full size down to 0.31 and returns it. The curve dips to
    /// −0.2 at 15% of the time, so scale first grows to 1 + 0.2 × 0.69 ≈ 1.14 before shrinking,
    /// which gives a small bounce. onOver runs when the tween finishes.
    /// </summary>
    public static UITweener DismissPopWindow(GameObject window, Action onOver = null)
    {
        TweenScale tween = UITweener.Begin<TweenScale>(window, 0.12f);
        tween.SetOnFinished(() =>
        {
            if (onOver != null)
            {
                onOver();
            }
        });
        tween.from = Vector3.one;
        tween.to = new Vector3(0.31f, 0.31f, 1f);
        tween.style = UITweener.Style.Once;
        AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(0.15f, -0.2f), new Keyframe(1f, 1f));
        tween.animationCurve = curve;
        tween.Play(true);
        return tween;
    }

    /// <summary>
    /// Returns the clip name to play for obj. An explicit anim wins over everything. Otherwise the
    /// animation config for obj's key supplies a random clip for HOLD, READY, WIN or POSS, and NONE
    /// or any other value returns HoldOn01_1.
    /// </summary>
    public static string GetAnimation(Transform obj, SwitchAnimation sa = SwitchAnimation.NONE, string anim = "")
    {
        string result = "HoldOn01_1";
        if (!string.IsNullOrEmpty(anim))
        {
            return anim;
        }
        string key = CarLogic.AnimationsManager.GetInstance().GetAnimationsKey(obj);
        AnimationsConfigContainer container = CarLogic.AnimationsManager.GetInstance().GetAnimationsConfigContainer(key);
        switch (sa)
        {
            case SwitchAnimation.HOLD:
                result = container.GetAnimationRandom(AnimationKeysEx.MainSceneRelax);
                break;
            case SwitchAnimation.READY:
                result = container.GetAnimationRandom(AnimationKeys.RacingReady);
                break;
            case SwitchAnimation.WIN:
                result = container.GetAnimationRandom(AnimationKeys.RacingVictorySit);
                break;
            case SwitchAnimation.POSS:
                result = container.GetAnimationRandom(AnimationKeysEx.MallShow);
                break;
        }
        return result;
    }

    /// <summary>
    /// Draws src into the range rectangle of des, using pixel coordinates in a maxSize × maxSize
    /// space with (0, 0) at the top-left, since the matrix's bottom and top are swapped. The
    /// previous active RenderTexture and GL matrix are restored, so the caller's rendering state is
    /// unchanged. With clear set, the whole target's colour is wiped to transparent black before
    /// drawing while depth is left alone, so earlier blits into des are lost.
    /// </summary>
    public static void BlitAtlas(Texture src, RenderTexture des, Rect range, float maxSize, bool clear = false)
    {
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = des;
        GL.PushMatrix();
        GL.LoadPixelMatrix(0f, maxSize, maxSize, 0f);
        if (clear)
        {
            GL.Clear(false, true, new Color(0f, 0f, 0f, 0f));
        }
        Graphics.DrawTexture(range, src);
        GL.PopMatrix();
        RenderTexture.active = previous;
    }

    /// <summary>
    /// Copies a RenderTexture into a new ARGB32 Texture2D. ReadPixels reads from whichever
    /// RenderTexture is active, so retend is made active for the read and the previous one is
    /// restored afterwards. The result is compressed and uploaded with makeNoLongerReadable set to
    /// true, so its CPU-side pixels are dropped and it cannot be read back with GetPixels.
    /// </summary>
    public static Texture2D ToTexture2D(RenderTexture retend, bool useMipMap = true)
    {
        RenderTexture previous = RenderTexture.active;
        Texture2D texture = new Texture2D(retend.width, retend.height, TextureFormat.ARGB32, useMipMap);
        RenderTexture.active = retend;
        texture.ReadPixels(new Rect(0f, 0f, retend.width, retend.height), 0, 0);
        texture.Compress(true);
        texture.Apply(useMipMap, true);
        RenderTexture.active = previous;
        return texture;
    }

    /// <summary>
    /// Returns the first camera in Camera.allCameras, which lists only enabled cameras, whose
    /// GameObject is on layer. Returns null when none matches. With several matches, the pick
    /// depends on the order of Unity's list.
    /// </summary>
    public static Camera FindCameraOfLayer(int layer)
    {
        Camera result = null;
        Camera[] cameras = Camera.allCameras;
        if (cameras != null)
        {
            for (int i = 0; i < cameras.Length; i++)
            {
                if (cameras[i].gameObject.layer == layer)
                {
                    result = cameras[i];
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Resets the local transform to match the parent's frame; a null t is ignored.
    /// </summary>
    public static void SetIdentity(Transform t)
    {
        if (t != null)
        {
            t.localRotation = Quaternion.identity;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Loads the UIRoot prefab once and keeps it in UtilsUIRoot as the template that BuildRoot
    /// instantiates. finished runs only when this call starts a load; if the prefab is already
    /// cached, finished is not called. Calls made while the first load is still pending each start
    /// another load.
    /// </summary>
    public static void InitUIRoot(Action finished)
    {
        if (null == UtilsUIRoot)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResPublicUI/Prefabs/UIRoot", (GameObject obj, object data) =>
            {
                UtilsUIRoot = obj;
                if (finished != null)
                {
                    finished();
                }
            }, null, false, false);
        }
    }

    /// <summary>
    /// Instantiates the cached UIRoot, so InitUIRoot must have finished first or UtilsUIRoot is
    /// null. The layer becomes the camera's event mask, culling mask and GameObject layer. Each
    /// root is raised by orthographicSize × 4 × (depth truncated to int − 2), so roots at different
    /// depths sit apart vertically: depth 2 stays at y 0, and depth 4 with size 1 goes to y 8. In
    /// the CommonRace scene, multi-touch is forced on regardless of isMultiTouch. UICamera.Sort
    /// runs last so event handling sees the new depth.
    /// </summary>
    public static UICamera BuildRoot(string layer = "UI", string rootName = "UIRoot", float depth = 2f, bool isMultiTouch = false)
    {
        GameObject root = UnityEngine.Object.Instantiate<GameObject>(UtilsUIRoot);
        UICamera uiCamera = root.GetComponentInChildren<UICamera>();
        float height = uiCamera.cachedCamera.orthographicSize * 4f * ((int)depth - 2);
        root.transform.position = new Vector3(0f, height, 0f);
        root.name = rootName;
        uiCamera.cachedCamera.depth = depth;
        uiCamera.transform.localScale = Vector3.one;
        uiCamera.allowMultiTouch = isMultiTouch;
        uiCamera.eventReceiverMask = 1 << LayerMask.NameToLayer(layer);
        uiCamera.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer(layer);
        uiCamera.gameObject.layer = LayerMask.NameToLayer(layer);
        if (Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.CommonRace)
        {
            uiCamera.allowMultiTouch = true;
        }
        UICamera.Sort();
        return uiCamera;
    }

    /// <summary>
    /// True only when the lowercased first character is 't'. So "true", "T" and "tx" give true,
    /// while "1", "yes", empty and null give false.
    /// </summary>
    public static bool ConvertStringToBool(string val)
    {
        if (val == null)
        {
            return false;
        }
        string lower = val.ToLower();
        if (lower.Length > 0)
        {
            return lower[0] == 't';
        }
        return false;
    }

    /// <summary>
    /// Finds or builds the default UI camera at depth 2 without multi-touch.
    /// </summary>
    public static UICamera GetUICamera(string rootName = "UIRoot")
    {
        return GetCamera("UI", rootName, 2f, false);
    }

    /// <summary>
    /// Returns the first active UICamera, in NGUITools.FindActive order, that meets all of these:
    /// its camera culls layerName, its UIRoot is named rootName, its depth approximately equals
    /// depth, and its multi-touch flag matches. When nothing matches, a new root is built with the
    /// same settings. A null rootName never matches, so it always builds.
    /// </summary>
    public static UICamera GetCamera(string layerName = "UI", string rootName = "UIRoot", float depth = 2f, bool allowMutliTouch = false)
    {
        int mask = 1 << LayerMask.NameToLayer(layerName);
        Camera[] cameras = NGUITools.FindActive<Camera>();
        if (cameras == null)
        {
            return null;
        }
        for (int i = 0, count = cameras.Length; i < count; i++)
        {
            Camera camera = cameras[i];
            UICamera uiCamera = camera.GetComponent<UICamera>();
            UIRoot root = NGUITools.GetRoot(camera.gameObject).GetComponent<UIRoot>();
            if ((camera.cullingMask & mask) != 0 && rootName != null && root != null && root.name == rootName && Mathf.Approximately(camera.depth, depth) && uiCamera != null && uiCamera.allowMultiTouch == allowMutliTouch)
            {
                return camera.GetComponent<UICamera>();
            }
        }
        return BuildRoot(layerName, rootName, depth, allowMutliTouch);
    }

    /// <summary>
    /// Gzip-compresses data with System.IO.Compression. The GZipStream is closed before reading
    /// output because closing flushes the final block and trailer; without that, ToArray would miss
    /// the end of the data. Null or empty input gives an empty array rather than a bare gzip
    /// header.
    /// </summary>
    public static byte[] CompressBytes(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return new byte[0];
        }
        MemoryStream output = new MemoryStream();
        Stream gzip = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress);
        gzip.Write(data, 0, data.Length);
        gzip.Close();
        return output.ToArray();
    }

    /// <summary>
    /// Inflates gzip data with SharpZipLib, reading 4096-byte chunks until Read returns 0. Null or
    /// empty input is returned as it came, so null stays null. Output of CompressBytes can be read
    /// back here.
    /// </summary>
    public static byte[] Decompress(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return data;
        }
        GZipInputStream input = new GZipInputStream(new MemoryStream(data));
        MemoryStream output = new MemoryStream();
        int read = 0;
        byte[] buffer = new byte[4096];
        while ((read = input.Read(buffer, 0, buffer.Length)) != 0)
        {
            output.Write(buffer, 0, read);
        }
        return output.ToArray();
    }

    /// <summary>
    /// Extracts an in-memory zip on a new background thread. The method returns at once, and
    /// results arrive through onFinish and onProgress as described on the Stream overload.
    /// </summary>
    public static void UnzipAsync(byte[] zipBytes, string targetDir, Action<bool> onFinish = null, Action<float> onProgress = null, bool ignoreSubDir = false)
    {
        new Thread(() =>
        {
            using (MemoryStream stream = new MemoryStream(zipBytes))
            {
                UnzipAsync((Stream)stream, targetDir, onFinish, onProgress, ignoreSubDir);
                stream.Close();
            }
        }).Start();
    }

    public static void UnzipAsync(string zipPath, string targetDir, Action<bool> onFinish = null, Action<float> onProgress = null, bool ignoreSubDir = false)
    {
        if (onFinish != null)
        {
            onFinish(true);
        }
    }

    /// <summary>
    /// Extracts every entry of a zip stream under targetDir, reporting progress and ending with
    /// onFinish(true) or onFinish(false). Callbacks go through
    /// Singleton&lt;GlobalDelegate&gt;.Instance.View.Attach when that singleton exists; otherwise
    /// they run on the calling thread. The stream must support Length, because progress is measured
    /// against it.
    /// </summary>
    public static void UnzipAsync(Stream zipFs, string targetDir, Action<bool> onFinish = null, Action<float> onProgress = null, bool ignoreSubDir = false)
    {
        FileTool.CreateDirectoryIfNoExists(targetDir);
        // Code page 65001 is UTF-8. This is a static SharpZipLib setting, so entry names are
        // decoded as UTF-8 here and in any other zip work in the process afterwards.
        ZipStrings.CodePage = 65001;
        using (ZipInputStream zipStream = new ZipInputStream(zipFs))
        {
            long zipSize = zipFs.Length;
            int unzipSize = 0;
            bool result = true;
            try
            {
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    string entryName = entry.Name;
                    // ignoreSubDir flattens the archive by keeping only the file name, so
                    // same-named files from different folders overwrite each other in targetDir.
                    if (ignoreSubDir)
                    {
                        entryName = Path.GetFileName(entryName);
                    }
                    string filePath = PathExtensions.Combine(targetDir, entryName);
                    // Entries whose resolved path would land outside targetDir, such as names
                    // starting with ../, are logged and skipped rather than written.
                    if (!IsInsideDirectory(targetDir, filePath))
                    {
                        D.LogError("文件解压失败: {0}", entry.Name);
                        continue;
                    }
                    try
                    {
                        if (!entry.IsDirectory)
                        {
                            FileTool.CreateDirectoryIfNoExists(filePath);
                        }
                        // Directory entries end here; only file entries are written.
                        if (!entry.IsFile)
                        {
                            continue;
                        }
                        using (FileStream fileStream = File.Create(filePath))
                        {
                            int read = 0;
                            byte[] buffer = new byte[4096];
                            while ((read = zipStream.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                fileStream.Write(buffer, 0, read);
                                unzipSize += read;
                                fileStream.Flush();
                                // Progress compares uncompressed bytes written, scaled by 0.9,
                                // against the compressed stream length, capped at that length.
                                // With a 1000-byte zip, 500 bytes written reports 0.45 and 1200
                                // bytes reports 1.0. unzip is a fresh local on each pass, so each
                                // attached action keeps its own value even if it runs later.
                                float unzip = Mathf.Min(unzipSize * 0.9f, (float)zipSize);
                                if (Singleton<GlobalDelegate>.Instance != null)
                                {
                                    Singleton<GlobalDelegate>.Instance.View.Attach(() =>
                                    {
                                        if (onProgress != null)
                                        {
                                            onProgress(unzip / zipSize);
                                        }
                                    });
                                }
                                else if (onProgress != null)
                                {
                                    onProgress(unzip / zipSize);
                                }
                            }
                            fileStream.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one entry deletes that entry's partial file and stops the
                        // whole extraction with result false. Files already written stay on disk.
                        D.LogError("文件解压失败: {0}", ex.Message);
                        D.LogError(ex.StackTrace);
                        FileTool.Delete(filePath);
                        result = false;
                        break;
                    }
                }
                zipStream.Close();
            }
            catch (Exception ex2)
            {
                // Errors reading the archive itself, outside any single entry, also end with
                // result false.
                D.LogError("文件解压失败: {0}", ex2.Message);
                D.LogError(ex2.StackTrace);
                result = false;
            }
            // The final report uses the raw byte count, without the 0.9 factor, capped at the
            // compressed length. It reaches 1.0 only when at least as many bytes were written as
            // the archive holds. In both branches, onFinish is called after this last progress
            // value.
            if (Singleton<GlobalDelegate>.Instance != null)
            {
                Singleton<GlobalDelegate>.Instance.View.Attach(() =>
                {
                    float done = Mathf.Min((float)unzipSize, (float)zipSize);
                    if (onProgress != null)
                    {
                        onProgress(done / zipSize);
                    }
                    if (onFinish != null)
                    {
                        onFinish(result);
                    }
                });
            }
            else
            {
                float done2 = Mathf.Min((float)unzipSize, (float)zipSize);
                if (onProgress != null)
                {
                    onProgress(done2 / zipSize);
                }
                if (onFinish != null)
                {
                    onFinish(result);
                }
            }
        }
    }

    /// <summary>
    /// Resolves both paths to absolute form and checks that path starts with the base directory
    /// plus a trailing separator. The added separator stops a sibling such as /tmp/out2/x from
    /// passing for base /tmp/out, and an empty base means the current directory. For example, base
    /// /tmp/a and entry ../b.txt resolve to /tmp/b.txt, which fails the check. The comparison is
    /// ordinal, so a difference in letter case counts as outside.
    /// </summary>
    private static bool IsInsideDirectory(string baseDir, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Splits info on separator into ints. Empty pieces are dropped and non-numeric pieces become
    /// defaultVal, so "1||x|2" with the default gives [1, 0, 2]. A null info throws.
    /// </summary>
    public static int[] StringToIntArray(string info, char separator = '|', int defaultVal = 0)
    {
        string[] parts = info.Split(separator);
        List<int> list = new List<int>();
        foreach (string part in parts)
        {
            if (string.IsNullOrEmpty(part))
            {
                continue;
            }
            int value = 0;
            if (int.TryParse(part, out value))
            {
                list.Add(value);
            }
            else
            {
                list.Add(defaultVal);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Keeps one entry per piece, empty ones included, and only an exact "1" is true. So
    /// "1||0|true" gives [true, false, false, false].
    /// </summary>
    public static bool[] StringToBoolArray(string info, char separator = '|')
    {
        string[] parts = info.Split(separator);
        List<bool> list = new List<bool>();
        foreach (string part in parts)
        {
            if (part == "1")
            {
                list.Add(true);
            }
            else
            {
                list.Add(false);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Base64-encodes the UTF-16 little-endian bytes of value. The buffer length ceil(n / 3) × 4 is
    /// the exact padded Base64 length: "ab" is 4 bytes, so ceil(4 / 3) × 4 = 8 characters. Null or
    /// empty input is returned unchanged.
    /// </summary>
    public static string ToBase64String(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        byte[] bytes = new UnicodeEncoding().GetBytes(value);
        int length = (int)Math.Ceiling(bytes.Length / 3d) * 4;
        char[] chars = new char[length];
        Convert.ToBase64CharArray(bytes, 0, bytes.Length, chars, 0);
        return new string(chars);
    }

    /// <summary>
    /// Reverses ToBase64String. The decoded bytes are read as UTF-16, so Base64 of UTF-8 text will
    /// not come back as the original string, and malformed input throws from Convert.
    /// </summary>
    public static string Base64ToString(string base64)
    {
        if (string.IsNullOrEmpty(base64))
        {
            return base64;
        }
        char[] chars = base64.ToCharArray();
        byte[] bytes = Convert.FromBase64CharArray(chars, 0, chars.Length);
        return new UnicodeEncoding().GetString(bytes);
    }

    /// <summary>
    /// Sets layer on obj and all its descendants, inactive ones included, since enumerating a
    /// Transform yields every direct child.
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    /// <summary>
    /// Formats the time left until endTime, given in seconds since the Unix epoch in UTC, as days
    /// and hours measured from the device clock. 0 means no expiry, and a past time gives the
    /// expired text. More than 2 leftover minutes round the hour up, and 24 hours then carry into a
    /// day, so 1 day 23 h 5 min becomes 2 days 0 hours. Seconds are ignored, and under a day only
    /// hours are shown: 40 minutes reads as 1 hour and 2 minutes as 0.
    /// </summary>
    public static string GetLeftTime(int endTime)
    {
        if (endTime == 0)
        {
            return Singleton<UIText>.Instance.GetTextValue("Garage_CarForever");
        }
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // A tick is 100 ns, so seconds × 10,000,000 gives ticks after the epoch. The long literal
        // makes the product a long, so large endTime values fit.
        long ticks = epoch.Ticks + endTime * 10000000L;
        DateTime end = new DateTime(ticks, DateTimeKind.Utc);
        TimeSpan left = end.Subtract(DateTime.UtcNow);
        if (left.TotalSeconds < 0d)
        {
            return Singleton<UIText>.Instance.GetTextValue("Garage_OutTime");
        }
        int days = left.Days;
        int hours = left.Hours;
        int minutes = left.Minutes;
        if (minutes > 2)
        {
            hours++;
        }
        if (hours == 24)
        {
            days++;
            hours = 0;
        }
        string result = string.Empty;
        if (days > 0)
        {
            result = days.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE") + " " + hours.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
        }
        else
        {
            result = hours.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
        }
        return result;
    }

    /// <summary>
    /// Parses text shaped like Vector3.ToString output, such as "(1.0, 2.5, -3.0)". The first and
    /// last characters are dropped without checking what they are, then three comma-separated
    /// floats are read. An unparsable component stays 0, and fewer than three parts throws.
    /// </summary>
    public static Vector3 StringToVector3(string str)
    {
        Vector3 result = new Vector3();
        str = str.Substring(1, str.Length - 2);
        string[] parts = str.Split(',');
        float.TryParse(parts[0], out result.x);
        float.TryParse(parts[1], out result.y);
        float.TryParse(parts[2], out result.z);
        return result;
    }

    /// <summary>
    /// Same as StringToVector3 for two components; strings with more than two parts read only the
    /// first two.
    /// </summary>
    public static Vector2 StringToVector2(string str)
    {
        Vector2 result = new Vector2();
        str = str.Substring(1, str.Length - 2);
        string[] parts = str.Split(',');
        float.TryParse(parts[0], out result.x);
        float.TryParse(parts[1], out result.y);
        return result;
    }

    /// <summary>
    /// Extension method that activates target and restarts its effects. Every Animator found under
    /// it is enabled and each layer's current state is replayed from normalized time 0. Every
    /// ParticleSystem gets emission on and Play. target is activated first because
    /// GetComponentsInChildren skips inactive objects, and children that are active themselves are
    /// then found.
    /// </summary>
    public static void PlayAnimator(this GameObject target)
    {
        if (target == null)
        {
            return;
        }
        target.SetActive(true);
        Animator[] animators = target.GetComponentsInChildren<Animator>();
        if (animators != null)
        {
            for (int i = 0; i < animators.Length; i++)
            {
                Animator animator = animators[i];
                animator.enabled = true;
                for (int layer = 0; layer < animator.layerCount; layer++)
                {
                    animator.Play(animator.GetCurrentAnimatorStateInfo(layer).nameHash, layer, 0f);
                }
            }
        }
        ParticleSystem[] particles = target.GetComponentsInChildren<ParticleSystem>();
        if (particles != null)
        {
            foreach (ParticleSystem particle in particles)
            {
                particle.enableEmission = true;
                particle.Play();
            }
        }
    }

    /// <summary>
    /// Moves the car root horizontally by the offset between the root and its first render mesh,
    /// keeping its height, so the mesh lands where the root was. For example, root at (0, 0, 0) and
    /// body at (1, 0, 2) move the root to (−1, 0, −2); if the body moves with the root, it ends at
    /// (0, 0, 0).
    /// </summary>
    public static void CarAdjust(CarView carView)
    {
        if (carView != null)
        {
            Transform body = carView.CarRenders[0].gameObject.transform;
            float y = carView.gameObject.transform.position.y;
            Vector3 position = carView.gameObject.transform.position + (carView.gameObject.transform.position - body.position);
            carView.gameObject.transform.position = new Vector3(position.x, y, position.z);
        }
        else
        {
            D.LogError("------carView==null");
        }
    }

    /// <summary>
    /// Shifts the car inside its parent so a reference point on the model sits at the parent's
    /// origin. Rotation is reset first so the bounds are measured in the unrotated pose. For an
    /// airship, the point is the body's bounds centre at the car's own height. Otherwise it is the
    /// centre of the body and wheel bounds, lowered to their bottom, so the wheels rest on the
    /// parent's origin plane.
    /// </summary>
    public static void CarViewReposition(CarView _view)
    {
        if (_view == null || _view.transform.parent == null)
        {
            return;
        }
        _view.transform.localRotation = Quaternion.identity;
        Vector3 anchor = Vector3.zero;
        Bounds bounds = _view.CarRenders[0].bounds;
        if (_view.carModel.AirShip)
        {
            anchor = bounds.center;
            anchor.y = _view.transform.position.y;
        }
        else
        {
            for (int i = 0; i < _view.frontGraphics.Length; i++)
            {
                if (_view.frontGraphics[i])
                {
                    bounds.Encapsulate(_view.frontGraphics[i].GetComponent<MeshRenderer>().bounds);
                }
            }
            for (int j = 0; j < _view.rearGraphics.Length; j++)
            {
                if (_view.rearGraphics[j])
                {
                    bounds.Encapsulate(_view.rearGraphics[j].GetComponent<MeshRenderer>().bounds);
                }
            }
            anchor = bounds.center;
            anchor.y = bounds.min.y;
        }
        // The point is converted into parent space and subtracted from the local position. A point
        // found at local (0.2, −0.5, 1) moves the car by (−0.2, 0.5, −1), bringing that point to
        // (0, 0, 0). This holds whatever the parent's rotation and scale, because changing
        // localPosition moves every point of the car by the same parent-space amount.
        Vector3 localAnchor = _view.transform.parent.InverseTransformPoint(anchor);
        Vector3 localPosition = _view.transform.localPosition - localAnchor;
        _view.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Adds one front-light effect instance at each CarLightAnchors entry, parented to the car,
    /// after the effect prefab loads. A direct child carrying Unity's (Clone) suffix means the
    /// lights are already there, and cars without anchors get nothing. Each instance is hidden when
    /// the car starts turning into a person or the person idles, and shown again when the change
    /// back to a car ends. The null checks skip instances that have since been destroyed.
    /// </summary>
    public static void LoadCarLight(CarView view)
    {
        if (view == null)
        {
            return;
        }
        Transform existing = view.transform.FindChild("cheqiandeng(Clone)");
        if (existing != null)
        {
            return;
        }
        CarLogic.EffectAnchor[] ea = view.CarLightAnchors;
        if (ea == null || ea.Length <= 0)
        {
            return;
        }
        AssetBundleLoader.AsyncLoadMainAsset<UnityEngine.Object>("RaceEffects/Scene/cheqiandeng", (UnityEngine.Object prefab, object userData) =>
        {
            CarAnimationController controller = view.GetComponent<CarAnimationController>();
            for (int i = 0; i < ea.Length; i++)
            {
                // frontLight is declared inside the loop, so each event handler captures its own
                // instance.
                GameObject frontLight = UnityEngine.Object.Instantiate(prefab) as GameObject;
                frontLight.transform.parent = view.transform;
                frontLight.transform.localPosition = ea[i].Position;
                frontLight.transform.localRotation = ea[i].Rotation;
                frontLight.transform.localScale = Vector3.one;
                if (controller != null && controller.Holder != null)
                {
                    controller.Holder.AcToPersonStart += (float duration) =>
                    {
                        if (frontLight != null)
                        {
                            frontLight.gameObject.SetActive(false);
                        }
                    };
                    controller.Holder.AcToCarEnd += () =>
                    {
                        if (frontLight != null)
                        {
                            frontLight.gameObject.SetActive(true);
                        }
                    };
                    controller.Holder.AcPersonIdleStart += (float duration) =>
                    {
                        if (frontLight != null)
                        {
                            frontLight.gameObject.SetActive(false);
                        }
                    };
                }
            }
        }, null);
    }

    /// <summary>
    /// Loads the rear-lamp prefab once and caches it in objWeiDeng. When it is cached, finished
    /// runs immediately inside this call. Before the first load completes, each call starts its own
    /// load, and the last one to finish is the one kept.
    /// </summary>
    private static void getWeiDengObject(Action<UnityEngine.Object> finished)
    {
        if (null == objWeiDeng)
        {
            AssetBundleLoader.AsyncLoadMainAsset<UnityEngine.Object>("RaceEffects/Scene/weideng", (UnityEngine.Object obj, object data) =>
            {
                objWeiDeng = obj;
                if (finished != null)
                {
                    finished(objWeiDeng);
                }
            }, null);
        }
        else if (finished != null)
        {
            finished(objWeiDeng);
        }
    }

    /// <summary>
    /// Builds a RearLamp container under the car and fills it with one lamp instance per
    /// RearLampAnchors entry once the prefab is available. After the lamps exist, the container's
    /// EffectToggleBase is handed to the car as RearLampEffect and initialised. The existing-lamp
    /// check looks under Models, and the container is moved under Models when that child exists.
    /// The whole container is toggled by the same person/car animation events as the front lights.
    /// </summary>
    public static void LoadCarRearLamp(CarView view)
    {
        if (view == null)
        {
            return;
        }
        Transform existing = view.transform.FindChild("Models/RearLamp");
        if (existing != null)
        {
            return;
        }
        CarLogic.EffectAnchor[] ea = view.RearLampAnchors;
        if (ea == null || ea.Length <= 0)
        {
            return;
        }
        GameObject rearLamp = new GameObject();
        rearLamp.name = "RearLamp";
        rearLamp.transform.parent = view.transform;
        rearLamp.transform.localScale = Vector3.one;
        rearLamp.transform.localPosition = Vector3.zero;
        rearLamp.transform.localRotation = Quaternion.identity;
        EffectToggleBase rearLampEffect = rearLamp.gameObject.AddComponent<EffectToggleBase>();
        // If the prefab is already cached, this callback runs before the container is reparented
        // below. The lamps are the container's children, so they move with it either way.
        getWeiDengObject((UnityEngine.Object prefab) =>
        {
            for (int i = 0; i < ea.Length; i++)
            {
                GameObject lamp = UnityEngine.Object.Instantiate(prefab) as GameObject;
                lamp.transform.parent = rearLamp.transform;
                lamp.transform.localPosition = ea[i].Position;
                lamp.transform.localRotation = ea[i].Rotation;
                lamp.transform.localScale = Vector3.one;
            }
            view.RearLampEffect = rearLampEffect;
            rearLampEffect.Init();
        });
        Transform models = view.transform.FindChild("Models");
        if (null != models)
        {
            // Assigning parent keeps the world pose, so the container stays at the car's origin
            // while its local values change to match Models.
            rearLamp.transform.parent = models;
        }
        CarAnimationController controller = view.gameObject.GetComponent<CarAnimationController>();
        if (controller != null && controller.Holder != null)
        {
            controller.Holder.AcToPersonStart += (float duration) =>
            {
                if (rearLamp != null)
                {
                    rearLamp.gameObject.SetActive(false);
                }
            };
            controller.Holder.AcToCarEnd += () =>
            {
                if (rearLamp != null)
                {
                    rearLamp.gameObject.SetActive(true);
                }
            };
            controller.Holder.AcPersonIdleStart += (float duration) =>
            {
                if (rearLamp != null)
                {
                    rearLamp.gameObject.SetActive(false);
                }
            };
        }
    }

    /// <summary>
    /// Splits source on each character of sp, each one acting as its own separator, and converts
    /// each trimmed piece with Convert.ChangeType. Blank pieces become default(T), so "1| 2||3" as
    /// int gives [1, 2, 0, 3]. Pieces that cannot be converted throw, unlike the logging ChangeType
    /// helpers.
    /// </summary>
    public static List<T> Split<T>(string source, string sp = "|")
    {
        List<T> result = new List<T>();
        if (string.IsNullOrEmpty(source))
        {
            return result;
        }
        string[] parts = source.Split(sp.ToCharArray());
        foreach (string part in parts)
        {
            string trimmed = part.Trim();
            if (!string.IsNullOrEmpty(trimmed))
            {
                T value = (T)Convert.ChangeType(trimmed, typeof(T));
                result.Add(value);
            }
            else
            {
                result.Add(default(T));
            }
        }
        return result;
    }

    /// <summary>
    /// Linear search in numberTypes. byte and sbyte are not listed, so they return false.
    /// </summary>
    public static bool IsNumberType(Type type)
    {
        foreach (Type numberType in numberTypes)
        {
            if (numberType == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Formats sec, in Unix seconds, in device local time. The arguments go in the order month,
    /// day, year, hour, minute, so the default format gives a two-digit month and day followed by
    /// the full year. {3} and {4} supply hour and minute for custom formats.
    /// </summary>
    public static string GetLocalUtcString(long sec, string format = "{0:D2}-{1:D2}-{2}")
    {
        DateTime time = GetLocalUtc(sec);
        return string.Format(format, time.Month, time.Day, time.Year, time.Hour, time.Minute);
    }

    /// <summary>
    /// Same as GetLocalUtcString, but the arguments start with year, month, day. With the default
    /// format the year fills {0:D2} in full and the day uses plain {2}, so day 5 prints as a single
    /// digit.
    /// </summary>
    public static string GetLocalUtcString1(long sec, string format = "{0:D2}-{1:D2}-{2}")
    {
        DateTime time = GetLocalUtc(sec);
        return string.Format(format, time.Year, time.Month, time.Day, time.Hour, time.Minute);
    }

    public static DateTime GetLocalUtc(long sec)
    {
        return GetUtc(sec).ToLocalTime();
    }

    /// <summary>
    /// Converts Unix seconds to a UTC DateTime; negative values give times before the epoch.
    /// </summary>
    public static DateTime GetUtc(long sec)
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        long ticks = epoch.Ticks + sec * 10000000L;
        return new DateTime(ticks, DateTimeKind.Utc);
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds with no day rollover, so 90061 gives
    /// 25:01:01.
    /// </summary>
    public static string GetHourMinSec(long sec, string format = "{0:D2}:{1:D2}:{2:D2}")
    {
        int hours = (int)(sec / 3600L);
        sec %= 3600L;
        int minutes = (int)(sec / 60L);
        int seconds = (int)(sec % 60L);
        return string.Format(format, hours, minutes, seconds);
    }

    /// <summary>
    /// Formats a count of hours as days plus leftover hours. 50 gives 2 days 2 hours, 48 gives just
    /// 2 days, and 5 gives 0 days 5 hours, because the day count is always printed. Zero or
    /// negative input is logged and shown as 0 hours.
    /// </summary>
    public static string GetMonthDayHourFromHour(int nHour)
    {
        if (nHour <= 0)
        {
            D.LogError("the param nHour should be greater than zero");
            return "0" + Singleton<UIText>.Instance.GetTextValue("MailExView_Hour");
        }
        int days = (int)Math.Floor(nHour / 24d);
        int hours = nHour - days * 24;
        string result = string.Empty;
        if (hours > 0)
        {
            result = days.ToString() + Singleton<UIText>.Instance.GetTextValue("MailExView_Day") + hours.ToString() + Singleton<UIText>.Instance.GetTextValue("MailExView_Hour");
        }
        else
        {
            result = days.ToString() + Singleton<UIText>.Instance.GetTextValue("MailExView_Day");
        }
        return result;
    }

    /// <summary>
    /// Like GetHourMinSec without seconds, which are dropped rather than rounded, so 3725 gives
    /// 01:02.
    /// </summary>
    public static string GetHourMin(long sec, string format = "{0:D2}:{1:D2}")
    {
        int hours = (int)(sec / 3600L);
        sec %= 3600L;
        int minutes = (int)(sec / 60L);
        return string.Format(format, hours, minutes);
    }

    /// <summary>
    /// Returns the server's UTC time from GlobalManager as fractional seconds since the Unix epoch.
    /// </summary>
    public static double GetCurrentData()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return Singleton<GlobalManager>.Instance.ServerUtcTime.Subtract(epoch).TotalSeconds;
    }

    public static DateTime GetServerUtcTime()
    {
        return Singleton<GlobalManager>.Instance.ServerUtcTime;
    }

    /// <summary>
    /// Returns seconds from the device's current UTC time to endTime, negative once it has passed.
    /// Unlike GetCurrentData, this uses the local clock rather than the server time.
    /// </summary>
    public static double GetDeltaDate(long endTime)
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        long ticks = epoch.Ticks + endTime * 10000000L;
        return new DateTime(ticks, DateTimeKind.Utc).Subtract(DateTime.UtcNow).TotalSeconds;
    }

    public static Dictionary<string, string> ToDict(params object[] args)
    {
        return ToDict<string, string>(args);
    }

    /// <summary>
    /// Builds a dictionary from alternating key and value arguments, each converted by ChangeType.
    /// An odd count logs an error and returns null, and a repeated key keeps its last value.
    /// ToDict("a", 1, "b", 2) gives {a: "1", b: "2"}.
    /// </summary>
    public static Dictionary<TK, TV> ToDict<TK, TV>(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            D.LogError("参数必须偶数才能组合成 Dictionary");
            return null;
        }
        Dictionary<TK, TV> result = new Dictionary<TK, TV>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            object keySource = args[i];
            object valueSource = args[i + 1];
            TK key = ChangeType<TK>(keySource);
            TV value = ChangeType<TV>(valueSource);
            result[key] = value;
        }
        return result;
    }

    /// <summary>
    /// Destroys every T under go, inactive ones included, immediately rather than at frame end, so
    /// the components are gone when this returns.
    /// </summary>
    public static void RemoveScript<T>(GameObject go) where T : Component
    {
        T[] components = go.GetComponentsInChildren<T>(true);
        for (int count = components.Length, i = 0; i < count; i++)
        {
            UnityEngine.Object.DestroyImmediate(components[i]);
        }
    }

    public static void RemoveAllParticle(GameObject go)
    {
        RemoveScript<ParticleSystem>(go);
        RemoveScript<TrailRenderer>(go);
    }

    /// <summary>
    /// Turns the two-character sequences backslash-r and backslash-n, as stored in text data, into
    /// real carriage returns and line feeds before ColorPresets.FormatColor runs.
    /// </summary>
    public static string ConvertEnter(string input)
    {
        input = input.Replace("\\r", "\r");
        input = input.Replace("\\n", "\n");
        input = ColorPresets.FormatColor(input);
        return input;
    }

    /// <summary>
    /// Multiplies by 3.6 and then by 3, so 10 becomes 108.
    /// </summary>
    public static float GetDisplaySpeed(float originSpeed)
    {
        return originSpeed * 3.6f * 3f;
    }

    /// <summary>
    /// Converts Unix seconds to local time by converting the epoch to local time first and adding
    /// the seconds afterwards.
    /// </summary>
    public static DateTime ConvertIntDateTime(double UnixTime)
    {
        DateTime result = DateTime.MinValue;
        result = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(UnixTime);
        return result;
    }

    /// <summary>
    /// Sets the person/car blend on the PRSCarAnimation held by the car's parent anchor. Cars whose
    /// config allows turning into a person get defaultRatio, and all others are pinned to 0. The
    /// anchor is activated first; a missing PRSCarAnimation is logged and nothing changes.
    /// </summary>
    public static void ChangeCarWithPRS(CarView car, float defaultRatio = 1f)
    {
        if (car == null)
        {
            return;
        }
        GameObject anchor = car.transform.parent.gameObject;
        if (!anchor.activeSelf)
        {
            anchor.SetActive(true);
        }
        PRSCarAnimation animation = anchor.GetComponent<PRSCarAnimation>();
        if (animation == null)
        {
            D.LogError("找不到PRSCarAnimation，是不是车还没放到Anchor挂载点下啊！");
            return;
        }
        bool canToPerson = CarAnimationCfgVo.CanToPerson(car.CarId);
        if (canToPerson)
        {
            animation.SetPRS(defaultRatio);
        }
        else
        {
            animation.SetPRS(0f);
        }
    }

    /// <summary>
    /// Compares running-process text from two Android Java helpers against the |-separated name
    /// list in GlobalConfig.WhitekList and records the outcome in GlobalManager.bQnmlgb. Nothing
    /// happens when the list is empty. The list is Base64 of UTF-16 text, as Base64ToString
    /// expects. Both sides are lowercased, so matching is a case-insensitive substring test.
    /// </summary>
    public static void BuddhaSeeking()
    {
        D.Log("BuddhaSeeking Start");
        if (!string.IsNullOrEmpty(GlobalConfig.WhitekList))
        {
            StringBuilder builder = new StringBuilder();
            string processes = invokeMethod("com.welveren.utils.ProcessesUtil", "getProcess");
            string deviceProcesses = invokeMethod("com.welveren.utils.DevicesInfo", "getProcess");
            builder.Append(processes).Append(deviceProcesses);
            string all = builder.ToString();
            string[] names = Base64ToString(GlobalConfig.WhitekList).ToLower().Split("|".ToCharArray());
            // The flag is reset before checking, so it reflects only this run.
            Singleton<GlobalManager>.Instance.bQnmlgb = false;
            if (!string.IsNullOrEmpty(all))
            {
                foreach (string name in names)
                {
                    if (!string.IsNullOrEmpty(name) && all.Contains(name))
                    {
                        Singleton<GlobalManager>.Instance.bQnmlgb = true;
                        break;
                    }
                }
            }
            else if (UnityEngine.Random.Range(1, 3) == 2)
            {
                // When both helpers return nothing, Random.Range(1, 3) yields 1 or 2. So the flag
                // is set, and BlankCount reset to 0, on about half of such calls.
                Singleton<GlobalManager>.Instance.bQnmlgb = true;
                PlayerPrefs.SetInt("BlankCount", 0);
            }
        }
        D.Log("BuddhaSeeking End");
    }

    /// <summary>
    /// Calls a static Java method through an AndroidJavaObject of className and returns its string
    /// lowercased. Any exception, including a null result reaching ToLower, is logged and gives an
    /// empty string.
    /// </summary>
    private static string invokeMethod(string className, string methodName = "getProcess")
    {
        string result = string.Empty;
        try
        {
            AndroidJavaObject javaObject = new AndroidJavaObject(className);
            if (javaObject == null)
            {
                D.LogError("ao is null");
            }
            result = javaObject.CallStatic<string>(methodName);
            if (result == null)
            {
                D.LogError("list is null");
            }
            result = result.ToLower();
        }
        catch (Exception ex)
        {
            D.Log(ex.ToString());
            return string.Empty;
        }
        return result;
    }

    private static string JoinWith(string[] list, string symbol)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0, count = list.Length; i < count; i++)
        {
            string item = list[i];
            builder.Append(item);
            builder.Append(symbol);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Returns a car part's centre as the average bounds centre of renderers whose names contain
    /// that part's CAR_MODEL names; wheels combine all four wheel names. An unlisted part returns
    /// the car's position. A listed part with no matching renderers returns the zero vector from
    /// GetRenderersCenter.
    /// </summary>
    public static Vector3 CarPartToPos(Transform car, CarPart part)
    {
        Renderer[] renderers = null;
        switch (part)
        {
            case CarPart.FRONT_BODY:
                renderers = GetRenderersByNames(car, CAR_MODEL.carFrotBody);
                break;
            case CarPart.MID_BODY:
                renderers = GetRenderersByNames(car, CAR_MODEL.carMidBody);
                break;
            case CarPart.BACK_BODY:
                renderers = GetRenderersByNames(car, CAR_MODEL.carBackBody);
                break;
            case CarPart.CAR_WHELL:
                renderers = GetRenderersByNames(car, CAR_MODEL.CarLeftFrontWheel, CAR_MODEL.CarLeftBackWheel, CAR_MODEL.CarRightBackWheel, CAR_MODEL.CarRightFrontWheel);
                break;
            case CarPart.CAR_SEAT:
                renderers = GetRenderersByNames(car, CAR_MODEL.carSeat);
                break;
        }
        if (renderers == null)
        {
            return car.transform.position;
        }
        return GetRenderersCenter(renderers);
    }

    /// <summary>
    /// Gives the index into the per-part lists of CarPartToCameraShowPos, or -1 for parts without
    /// an entry.
    /// </summary>
    public static int CarPartToLstIndex(CarPart part)
    {
        switch (part)
        {
            case CarPart.FRONT_BODY:
                return 0;
            case CarPart.MID_BODY:
                return 1;
            case CarPart.BACK_BODY:
                return 2;
            case CarPart.CAR_WHELL:
                return 3;
            case CarPart.CAR_SEAT:
                return 4;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Starts a camera slerp from its current pose to a viewpoint for part and returns the mover.
    /// The end position is the part centre plus the part's show offset, rotated by the car;
    /// TransformDirection ignores scale. From there the camera looks toward the part centre shifted
    /// by the world-space view anchor. For example, part centre (0, 1, 0) with offset (0, 0, −3) on
    /// an unrotated car ends at (0, 1, −3), looking along (0, 0, 3) plus the anchor. part must be
    /// one that CarPartToLstIndex maps.
    /// </summary>
    public static ITransformMover MoveViewToCarPart(Camera cam, Transform car, CarPartToCameraShowPos pos, CarPart part)
    {
        int index = CarPartToLstIndex(part);
        Vector3 showVector = pos.LstShowVector[index];
        Vector3 viewAnchor = pos.LstViewAnchor[index];
        SlerpMoverParams moverParams = new SlerpMoverParams();
        moverParams.StartPos = cam.transform.position;
        moverParams.StartRot = cam.transform.rotation;
        Vector3 partPos = CarPartToPos(car, part);
        moverParams.EndPos = car.TransformDirection(showVector) + partPos;
        moverParams.EndRot = Quaternion.LookRotation(partPos - moverParams.EndPos + viewAnchor);
        moverParams.TotalTime = pos.Time;
        moverParams.IgnoreTimeScale = false;
        ITransformMover mover = CameraUtils.SlerpMove(cam, moverParams);
        return mover;
    }

    /// <summary>
    /// Returns the spherical angles of vec's direction in radians. y is the angle from +Y (0 to π),
    /// and x is the heading in the XZ plane from +X toward +Z (−π to π). (1, 0, 0) gives x 0 and y
    /// π/2; a zero vector also gives y π/2 because it normalizes to zero.
    /// </summary>
    public static Vector2 GetVectorXYAngle(Vector3 vec)
    {
        Vector2 result = Vector2.zero;
        Vector3 normalized = vec.normalized;
        result.y = Mathf.Acos(normalized.y);
        result.x = Mathf.Atan2(normalized.z, normalized.x);
        return result;
    }

    /// <summary>
    /// Makes sure each renderer has an enabled DissolveShaderSetter, then sets its noise scale by
    /// part: 1.3 for body sections, 2 for the seat and 3 for wheels. Other parts keep the existing
    /// scale, and null renderers are skipped.
    /// </summary>
    public static void SetCarDissolveEffect(CarPart part, MeshRenderer[] renderers)
    {
        if (renderers == null || renderers.Length <= 0)
        {
            return;
        }
        for (int count = renderers.Length, i = 0; i < count; i++)
        {
            if (renderers[i] == null)
            {
                continue;
            }
            DissolveShaderSetter setter = renderers[i].gameObject.GetComponent<DissolveShaderSetter>();
            if (setter == null)
            {
                setter = renderers[i].gameObject.AddComponent<DissolveShaderSetter>();
            }
            setter.enabled = true;
            switch (part)
            {
                case CarPart.FRONT_BODY:
                case CarPart.MID_BODY:
                case CarPart.BACK_BODY:
                    setter.NoiseTextureScale = 1.3f;
                    break;
                case CarPart.CAR_SEAT:
                    setter.NoiseTextureScale = 2f;
                    break;
                case CarPart.CAR_WHELL:
                    setter.NoiseTextureScale = 3f;
                    break;
            }
        }
    }

    /// <summary>
    /// Computes a display length in which characters in U+4E00–U+9FFF, the CJK Unified Ideographs
    /// block, count 2 and everything else counts 1. A surrogate pair is read as one code point and
    /// the index skips its second half, so it counts once, as 1. "ab中" gives 4, and null gives 0.
    /// </summary>
    public static int GetStringLenght(string input)
    {
        int length = 0;
        int code = 0;
        bool isWide = false;
        int wideStart = Convert.ToInt32("4e00", 16);
        int wideEnd = Convert.ToInt32("9fff", 16);
        if (input != null)
        {
            for (int i = 0; i < input.Length; i++)
            {
                code = char.IsSurrogatePair(input, i) ? char.ConvertToUtf32(input, i++) : input[i];
                if (code >= wideStart && code <= wideEnd)
                {
                    isWide = true;
                }
                else
                {
                    isWide = false;
                }
                if (isWide)
                {
                    length += 2;
                }
                else
                {
                    length++;
                }
            }
        }
        return length;
    }

    public static T ChangeType<T>(object source)
    {
        return (T)ChangeType(source, typeof(T));
    }

    /// <summary>
    /// Converts and logs any error message, returning null on failure.
    /// </summary>
    public static object ChangeType(object source, Type type)
    {
        string errMsg;
        object result = ChangeType(source, type, out errMsg);
        if (!string.IsNullOrEmpty(errMsg))
        {
            D.LogError(errMsg);
        }
        return result;
    }

    /// <summary>
    /// Converts source to type, reporting failures through errMsg instead of throwing. bool is
    /// handled first: null is false, and only the string "1" or text equal to T or TRUE, ignoring
    /// case, is true, so an int 1 gives false. Any other type with a null source gives null. Enums
    /// accept a name or an all-digit number. Everything else goes through Convert.ChangeType.
    /// </summary>
    public static object ChangeType(object source, Type type, out string errMsg)
    {
        errMsg = string.Empty;
        object result = null;
        if (type == typeof(bool))
        {
            if (source == null)
            {
                return false;
            }
            if (source.Equals("1") || source.ToString().ToUpper().Equals("T") || source.ToString().ToUpper().Equals("TRUE"))
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
        if (source == null)
        {
            return null;
        }
        if (type.IsSubclassOf(typeof(Enum)))
        {
            // An empty string for an enum returns null without an error message.
            if (source != null && !string.IsNullOrEmpty(source.ToString()))
            {
                try
                {
                    string name = source.ToString();
                    // Only plain digit strings take the numeric path, which rejects numbers
                    // without a named member. Other text goes straight to Enum.Parse.
                    TRegex digits = new TRegex("^\\d+$");
                    if (digits.IsMatch(name))
                    {
                        source = int.Parse(source.ToString());
                        name = Enum.GetName(type, source);
                        if (string.IsNullOrEmpty(name))
                        {
                            errMsg = string.Format("枚举类型转换出错, Enum: {0}, int: {1}", type, source);
                            return null;
                        }
                    }
                    result = Enum.Parse(type, name);
                }
                catch (Exception)
                {
                    errMsg = string.Format("枚举类型转换出错, Enum: {0}, string: {1}", type, source);
                    return null;
                }
            }
        }
        else
        {
            try
            {
                result = Convert.ChangeType(source, type);
            }
            catch (Exception)
            {
                errMsg = string.Format("类型转换出错, type: {0}, string: \"{1}\"", type, source);
                return null;
            }
        }
        return result;
    }

    /// <summary>
    /// Collects MeshRenderers under tsf, inactive ones included, whose GameObject name contains any
    /// of partNames. The break keeps each renderer in the result once, even when several names
    /// match.
    /// </summary>
    public static MeshRenderer[] GetRenderersByNames(Transform tsf, params string[] partNames)
    {
        MeshRenderer[] renderers = tsf.GetComponentsInChildren<MeshRenderer>(true);
        List<MeshRenderer> result = new List<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            foreach (string partName in partNames)
            {
                if (renderer.gameObject.name.Contains(partName))
                {
                    result.Add(renderer);
                    break;
                }
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Averages the renderers' bounds centres, which is not the centre of their combined bounds:
    /// centres (0, 0, 0) and (2, 0, 0) give (1, 0, 0) whatever the sizes. Null or empty input gives
    /// the zero vector.
    /// </summary>
    public static Vector3 GetRenderersCenter(Renderer[] renderers)
    {
        if (renderers == null || renderers.Length == 0)
        {
            return Vector3.zero;
        }
        Vector3 center = Vector3.zero;
        foreach (Renderer renderer in renderers)
        {
            center += renderer.bounds.center;
        }
        center /= (float)renderers.Length;
        return center;
    }

    /// <summary>
    /// Returns 57 on a 2436 × 1125 screen, as detected by IsIphoneX, and 0 otherwise.
    /// </summary>
    public static float GetTheBlackSideWidth()
    {
        if (IsIphoneX())
        {
            return 57f;
        }
        return 0f;
    }

    /// <summary>
    /// Checks for an exact match on the current landscape resolution. The same screen in portrait
    /// (1125 × 2436), or any other size, gives false.
    /// </summary>
    public static bool IsIphoneX()
    {
        return Screen.width == 2436 && Screen.height == 1125;
    }

    /// <summary>
    /// Place values 10^0 to 10^9 for ShowNumber, where index i is the place shown by widgets[i].
    /// This caps ShowNumber at ten widgets.
    /// </summary>
    private static int[] numArray = new int[] { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };

    /// <summary>
    /// The types that IsNumberType treats as numeric.
    /// </summary>
    private static readonly Type[] numberTypes = new Type[] { typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(double), typeof(decimal), typeof(float) };

    /// <summary>
    /// UIRoot prefab loaded by InitUIRoot and copied by BuildRoot; it stays null until that load
    /// completes.
    /// </summary>
    private static GameObject UtilsUIRoot = null;

    /// <summary>
    /// Rear-lamp prefab cached by getWeiDengObject after its first load.
    /// </summary>
    public static UnityEngine.Object objWeiDeng = null;
}
