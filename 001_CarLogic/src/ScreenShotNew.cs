/*
 * Renders 3D models into RenderTextures that UI textures then display. Init creates two shared
 * square textures, texRT and carRT; iconRT is a fixed 128×128 texture used for icons. Each camera
 * slot sits in its own strip along world X, offset by gameObjectInterval times a slot index, so
 * the camera, look target, actor and car of one slot stay apart from those of the others.
 * AddCamera and the rank variants store slots in dataList, and the index-based ShowerTexture later
 * points a slot's camera at texRT and places the actor and car there. Every ShowerTexture overload
 * except the car-refit branch draws into the same texRT, so whichever camera last rendered
 * determines what it shows.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

public class ScreenShot : Singleton<ScreenShot>, IInit
{
    #region member

    private const int maxIcon = 10;
    /// <summary>
    /// camera shot_对象间的间隔值
    /// </summary>
    private const int gameObjectInterval = 20;
    /// <summary>
    /// render texture的颜色深度
    /// </summary>
    private const int depthBuffer = 16;
    private static ScreenShot instance;
    /// <summary>
    /// Created lazily by the first call to the icon GetTexture overload and reused by every later
    /// call to that overload.
    /// </summary>
    GameObject cameraShot;

    /// <summary>
    /// 相机的位置
    /// </summary>
    public static Vector3 cameraPos = new Vector3(49.89434f, 0.5784667f, -3.636646f);
    /// <summary>
    /// Advanced before use by the two ShowerTexture overloads that create their own camera;
    /// starting at -1 makes the first slot 0, and it wraps to 0 once it passes maxCount.
    /// </summary>
    static int cameraIndex = -1; //显示车时用
    /// <summary>
    /// Advanced by AddCamera (by 1), AddCameraForRank (by 2) and AddCameraForRankRace (by 3) and
    /// never lowered, so RemoveCamera frees dictionary keys that are not handed out again.
    /// </summary>
    static int index = -1;       //显示人时用
    static int iconIndex = 0;
    /// <summary>
    /// 创建的camera字典 Index&CameraSet
    /// </summary>
    public static Dictionary<int, CameraData> dataList = new Dictionary<int, CameraData>();

    /// <summary>
    /// Shared by every non-refit ShowerTexture call; stays null until Init runs, and those calls
    /// return early with a warning while it is null.
    /// </summary>
    static RenderTexture texRT;
    /// <summary>
    /// Target of the car-refit branch of ShowerTexture only, so a car view and a slot view can be
    /// shown at the same time.
    /// </summary>
    static RenderTexture carRT;

    /// <summary>
    /// GetTexture()返回用
    /// </summary>
    static RenderTexture iconRT = new RenderTexture(128, 128, depthBuffer, RenderTextureFormat.ARGB32);
    /// <summary>
    /// At most one directional light exists at a time; AddLight checks this field before creating
    /// another.
    /// </summary>
    GameObject lightObj;
    /// <summary>
    /// Holds the camera kept by ShowerTexture(UITexture, bool, Vector3) when it is not destroyed;
    /// AddCamera and the rank methods declare locals with the same name and do not set this field.
    /// </summary>
    GameObject newCameraShot;
    /// <summary>
    /// 车的相机
    /// </summary>
    GameObject carCameraShot;

    /// <summary>
    /// Upper bound for cameraIndex, so those overloads use X offsets from 0 up to 1000 × 20 =
    /// 20000.
    /// </summary>
    int maxCount = 1000;
    /// <summary>
    /// Extra offset added to the head-icon camera position in the sex-based GetTexture overload.
    /// </summary>
    Vector3 distance = new Vector3(0f, 0f, 0.5f);
    Vector2 pixel = new Vector2(1024f, 1024f);
    /// <summary>
    /// Rotation applied after LookAt in the index-based ShowerTexture, so it replaces whatever
    /// orientation LookAt produced.
    /// </summary>
    Vector3 camAngle = new Vector3(14.11211f, 359.4788f, 0.1581759f);
    Vector3 maxPixel = new Vector2(1024f, 1024f);
    /// <summary>
    /// Base look point; each slot adds its own X offset, e.g. slot 2 looks at (49.8, -0.3, 0.53).
    /// </summary>
    Vector3 target = new Vector3(9.8f, -0.3f, 0.53f);

    // GetTexture()用
    Vector3 IconCamera = new Vector3(0.4f, 1.25f, 0.87f);
    Vector3 IconTarget = new Vector3(0f, 1.08f, 0f);
    /// <summary>
    /// Starts at -1 so the first car-refit call that increments it uses strip 0.
    /// </summary>
    int carIndex = -1;
    #endregion

    #region method
    /// <summary>
    /// Must run before any non-refit ShowerTexture call. The side is the power of two closest to
    /// the screen height, e.g. 1080 → 1024. Textures are only created while null, so a later call
    /// after a screen-size change keeps the old sizes.
    /// </summary>
    public void Init()
    {
        int size = Mathf.ClosestPowerOfTwo(Screen.height);

        if (texRT == null)
        {
            texRT = new RenderTexture(size, size, depthBuffer, RenderTextureFormat.ARGB32);
        }

        if (carRT == null)
        {
            carRT = new RenderTexture(size, size, depthBuffer, RenderTextureFormat.ARGB32);
        }

    }

    /// <summary>
    /// Points the lazily created camera at a target and renders once into iconRT, then invokes
    /// callback with o synchronously. A zero cameraPos or targetPos means "use the default", so the
    /// exact world origin cannot be requested for either. The model argument does not affect
    /// placement.
    /// </summary>
    public RenderTexture GetTexture(GameObject model, Vector3 cameraPos = new Vector3(), Vector3 targetPos = new Vector3(), Action<object> callback = null, object o = null)
    {
        if (iconRT == null)
        {
            D.LogWarning("IconRT is Null");
            return null;
        }

        if (cameraShot == null)
        {
            cameraShot = new GameObject("cameraShot");
            cameraShot.AddComponent<Camera>();
            cameraShot.GetComponent<Camera>().orthographicSize = 0.15f;
            cameraShot.GetComponent<Camera>().fieldOfView = 20f;

            // Mask 1 selects only layer 0, Unity's Default layer.
            cameraShot.GetComponent<Camera>().cullingMask = 1;
        }

        Vector3 tempCameraPos = cameraPos;
        if (cameraPos == Vector3.zero)
            tempCameraPos = IconCamera;
        cameraShot.transform.position = tempCameraPos;

        Vector3 tempTargetPos = targetPos;
        if (targetPos == Vector3.zero)
            tempTargetPos = IconTarget;
        cameraShot.transform.LookAt(tempTargetPos);

        //渲染到一张贴图中
        cameraShot.GetComponent<Camera>().enabled = false;
        cameraShot.GetComponent<Camera>().targetTexture = iconRT;
        RenderTexture.active = iconRT;
        // The pixel matrix is pushed and popped around Render so GL state outside this call is
        // left as it was.
        GL.PushMatrix();
        GL.LoadPixelMatrix(0.0f, 128, 128, 0.0f);
        cameraShot.GetComponent<Camera>().Render();
        GL.PopMatrix();

        if (callback != null)
            callback.Invoke(o);

        return iconRT;
    }
    /// <summary>
    /// Builds a new camera for each call, renders once into iconRT and destroys the camera 0.01 s
    /// later. With a model, the camera sits at pos + model position + distance + a height offset
    /// chosen by sex: sex 2 gives 0.74, any other value 0.82. Example: pos zero, model at (40,0,0),
    /// sex 2 → camera at (40, 0.74, 0.5). Without a model the camera keeps the new object's default
    /// placement.
    /// </summary>
    public Texture GetTexture(GameObject model, Vector3 pos, Vector3 rot, int sex = 2)
    {
        if (iconRT == null)
        {
            D.LogWarning("IconRT is Null");
            return null;
        }
        GameObject iconShot = new GameObject("cameraShot");
        iconShot.AddComponent<Camera>();
        iconShot.GetComponent<Camera>().orthographic = true;
        iconShot.GetComponent<Camera>().orthographicSize = 0.15f;
        iconShot.GetComponent<Camera>().cullingMask = 1;
        iconShot.GetComponent<Camera>().orthographic = false;
        iconShot.GetComponent<Camera>().fieldOfView = 22f;
        if (model != null)
        {

            Vector3 maleOffset = new Vector3(0, 0.82f, 0);
            Vector3 femaleOffset = new Vector3(0, 0.74f, 0);
            Vector3 characterOffset = maleOffset;
            if (sex == 2)
            {
                characterOffset = femaleOffset;
            }

            iconShot.transform.position = pos + model.transform.position + distance + characterOffset;
            iconShot.transform.rotation = Quaternion.Euler(rot);

        }
        iconShot.GetComponent<Camera>().targetTexture = iconRT;
        iconShot.GetComponent<Camera>().Render();
        RenderTexture.active = iconRT;

        UnityEngine.Object.Destroy(iconShot, 0.01f);
        return iconRT;
    }

    /// <summary>
    /// Returns height divided by width, e.g. 1080/1920 = 0.5625; SetTextureOffset uses it as the
    /// visible UV width.
    /// </summary>
    public float GetScreenScale()
    {
        var cameraScale = (float)Screen.height / (float)Screen.width;
        var scaleRatio = cameraScale;

        return scaleRatio;
    }

    /// <summary>
    /// Creates a camera in the next cameraIndex strip and renders once into texRT, which it also
    /// assigns to UITex. The index advances even when texRT is null and an empty CameraData is
    /// returned. A zero targetPos is replaced by the strip's default target. With isDestory the
    /// camera is disabled before rendering and destroyed afterwards, yet the returned data still
    /// holds the reference; otherwise the camera stays enabled and keeps drawing into texRT.
    /// </summary>
    public CameraData ShowerTexture(UITexture UITex, Action<object> callback, object o, Vector3 targetPos = new Vector3(), bool isDestory = false)
    {
        cameraIndex += 1;
        if (cameraIndex > maxCount)
            cameraIndex = 0;

        var data = new CameraData();

        if (texRT == null)
        {
            D.LogWarning("texRT is Null");
            return data;
        }

        GameObject cameraShot = new GameObject("cameraShot");
        cameraShot.AddComponent<Camera>();

        cameraShot.GetComponent<Camera>().aspect = 1f;

        RenderTexture objT = cameraShot.GetComponent<Camera>().targetTexture;
        // Example: cameraIndex 4 places the camera at cameraPos + (80, 0, 0).
        cameraShot.transform.position = cameraPos + new Vector3(gameObjectInterval * cameraIndex, 0, 0);
        cameraShot.GetComponent<Camera>().fieldOfView = 20f;
        cameraShot.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");

        if (targetPos == Vector3.zero)
            targetPos = target + new Vector3(gameObjectInterval * cameraIndex, 0, 0);
        cameraShot.transform.LookAt(targetPos);
        if (isDestory)
        {
            cameraShot.GetComponent<Camera>().enabled = false;
        }

        cameraShot.GetComponent<Camera>().targetTexture = texRT;
        RenderTexture.active = texRT;
        cameraShot.GetComponent<Camera>().Render();

        UITex.mainTexture = texRT;
        objT = cameraShot.GetComponent<Camera>().targetTexture;

        if (isDestory)
        {
            GameObject.Destroy(cameraShot);
        }

        if (callback != null)
            callback.Invoke(o);

        // 需要保存数据
        data.cameraObject = cameraShot;
        data.targetPos = targetPos;
        data.targetTex = UITex;

        return data;
    }

    /// <summary>
    /// Same slot scheme as the overload above, but it also moves Car and Actor into the slot's
    /// strip so the camera frames them.
    /// </summary>
    public CameraData ShowerTexture(UITexture UITex, GameObject Car, GameObject Actor, bool isDestory = false)
    {
        cameraIndex += 1;
        if (cameraIndex > maxCount)
            cameraIndex = 0;

        var data = new CameraData();

        if (texRT == null)
        {
            D.LogWarning("texRT is Null");
            return data;
        }

        GameObject cameraShot = new GameObject("cameraShot");
        cameraShot.AddComponent<Camera>();

        RenderTexture objT = cameraShot.GetComponent<Camera>().targetTexture;
        cameraShot.transform.position = cameraPos + new Vector3(gameObjectInterval * cameraIndex, 0, 0);
        cameraShot.GetComponent<Camera>().aspect = 1f;
        cameraShot.GetComponent<Camera>().fieldOfView = 20f;
        cameraShot.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
        cameraShot.transform.LookAt(target + new Vector3(gameObjectInterval * cameraIndex, 0, 0));

        cameraShot.GetComponent<Camera>().targetTexture = texRT;
        RenderTexture.active = texRT;
        cameraShot.GetComponent<Camera>().Render();

        UITex.mainTexture = texRT;
        objT = cameraShot.GetComponent<Camera>().targetTexture;

        // 需要保存数据
        data.cameraObject = cameraShot;
        data.targetPos = target;
        data.targetTex = UITex;
        data.index = cameraIndex;

        // The rotation is set before SetCarState so that the centre computed from the mesh
        // reflects the final orientation.
        Car.transform.rotation = Quaternion.Euler(GlobalDefines.carAng);
        // The car's current position minus Utils.GetMeshCenter gives the pivot's offset from that
        // point, so the point is placed at GlobalDefines.carPos plus the slot offset.
        SetCarState(Car.GetComponent<CarView>(), GlobalDefines.carPos + Car.transform.position - Utils.GetMeshCenter(Car.transform) + new Vector3(gameObjectInterval * cameraIndex, 0f, 0f));

        Actor.transform.position = GlobalDefines.actorPos + new Vector3(gameObjectInterval * cameraIndex, 0f, 0f);
        Actor.transform.rotation = Quaternion.Euler(GlobalDefines.actorAng);

        if (isDestory)
        {
            // Renders a second time because the first render ran before the car and actor were
            // moved; without it texRT would not show them in place before the camera is destroyed.
            cameraShot.GetComponent<Camera>().Render();
            GameObject.Destroy(cameraShot);
        }

        return data;
    }

    // 用于Rank
    public void SetCameraMove(Vector3 pos, CameraData data)
    {
        // Expects data from a ShowerTexture or AddCamera call whose camera still exists; it keeps
        // the camera aimed at the stored target after moving it.
        data.cameraObject.transform.position = pos;
        data.cameraObject.transform.LookAt(data.targetPos);
    }

    /// <summary>
    /// 在块添加光源
    /// </summary>
    public void AddLight(float x=54.50128f, float y=56.8f, float z=3.100044f)
    {
        // Creates the light only if none exists, so the angles passed to later calls are ignored
        // while a light is alive. Unity's overloaded null check treats a destroyed light as null,
        // which lets this method create the light again after RemoveLight.
        if (lightObj == null)
        {
            lightObj = new GameObject("light");
            lightObj.transform.rotation = Quaternion.Euler(new Vector3(x, y, z));
            Light light = lightObj.AddComponent<Light>();
            light.type = LightType.Directional;
            light.intensity = 0.4f;
        }
    }

    /// <summary>
    /// 在块删除光源
    /// </summary>
    public void RemoveLight()
    {
        if (lightObj != null)
        {
            UnityEngine.Object.Destroy(lightObj);
        }
    }

    /// <summary>
    /// 增加相机
    /// </summary>
    /// <returns>相机角色所在的下标, 用于设置贴图与3d模型</returns>
    public int AddCamera()
    {
        // Ensures the shared light exists, then creates a camera in a new strip. The camera has no
        // targetTexture until the index-based ShowerTexture assigns texRT. Dictionary.Add would
        // throw on a repeated key; because index only grows, keys stay unique.
        AddLight();
        index += 1;

        GameObject newCameraShot = new GameObject("cameraShot");
        newCameraShot.AddComponent<Camera>();

        RenderTexture objT = newCameraShot.GetComponent<Camera>().targetTexture;
        newCameraShot.transform.position = cameraPos + new Vector3(gameObjectInterval * index, 0, 0);
        newCameraShot.GetComponent<Camera>().fieldOfView = 20f;
        newCameraShot.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
        newCameraShot.GetComponent<Camera>().aspect = 1f;

        var targetPos = target + new Vector3(gameObjectInterval * index, 0, 0);
        newCameraShot.transform.LookAt(target + new Vector3(gameObjectInterval * index, 0, 0));

        var cameraData = new CameraData();
        cameraData.index = index;
        cameraData.targetPos = targetPos;
        cameraData.cameraObject = newCameraShot;
        cameraData.actorAng = Quaternion.Euler(GlobalDefines.actorAng);
        // Stores the actor pose for this strip so ShowerTexture can place an actor without
        // recomputing it.
        cameraData.actorPos = GlobalDefines.actorPos + new Vector3(gameObjectInterval * index, 0f, 0f);

        dataList.Add(index, cameraData);

        return index;
    }

    /// <summary>
    /// 移除一个相机
    /// </summary>
    /// <param name="index"> 相机角色所在的下标 </param>
    public void RemoveCamera(int index)
    {
        // Removing any camera also removes the shared light, even if other slots still use it.
        if (lightObj != null)
        {
            UnityEngine.Object.Destroy(lightObj);
        }

        if (dataList.ContainsKey(index))
        {
            // Destroys the slot's camera before dropping the entry; an unknown index is ignored.
            UnityEngine.Object.DestroyObject(dataList[index].cameraObject);
            dataList.Remove(index);
        }

        // Also destroys the camera kept by ShowerTexture(UITexture, bool, Vector3), whatever index
        // was passed.
        if (newCameraShot != null)
        {
            UnityEngine.Object.Destroy(newCameraShot);
            newCameraShot = null;
        }
    }

    //排位赛使用人物，跟车
    public int AddCameraForRank()
    {
        // Advances index by 2, e.g. from 0 to 2, so the new strip skips one slot; unlike
        // AddCamera, this method does not call AddLight.
        index += 1;
        index += 1;
        GameObject newCameraShot = new GameObject("cameraShot");
        newCameraShot.AddComponent<Camera>();

        RenderTexture objT = newCameraShot.GetComponent<Camera>().targetTexture;
        newCameraShot.transform.position = cameraPos + new Vector3(gameObjectInterval * index, 0, 0);
        newCameraShot.GetComponent<Camera>().fieldOfView = 20f;
        newCameraShot.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
        newCameraShot.GetComponent<Camera>().aspect = 1f;

        var targetPos = target + new Vector3(gameObjectInterval * index, 0, 0);
        newCameraShot.transform.LookAt(target + new Vector3(gameObjectInterval * index, 0, 0));

        var cameraData = new CameraData();
        cameraData.index = index;
        cameraData.targetPos = targetPos;
        cameraData.cameraObject = newCameraShot;
        cameraData.actorAng = Quaternion.Euler(GlobalDefines.actorAng);
        cameraData.actorPos = GlobalDefines.actorPos + new Vector3(gameObjectInterval * index, 0f, 0f);

        dataList.Add(index, cameraData);

        return index;
    }

    //排位赛使用人物，跟车
    public int AddCameraForRankRace()
    {
        // Advances index by 3, e.g. from 2 to 5; otherwise it builds the slot exactly as
        // AddCameraForRank does.
        index += 1;
        index += 1;
        index += 1;
        GameObject newCameraShot = new GameObject("cameraShot");
        newCameraShot.AddComponent<Camera>();

        RenderTexture objT = newCameraShot.GetComponent<Camera>().targetTexture;
        newCameraShot.transform.position = cameraPos + new Vector3(gameObjectInterval * index, 0, 0);
        newCameraShot.GetComponent<Camera>().fieldOfView = 20f;
        newCameraShot.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
        newCameraShot.GetComponent<Camera>().aspect = 1f;

        var targetPos = target + new Vector3(gameObjectInterval * index, 0, 0);
        newCameraShot.transform.LookAt(target + new Vector3(gameObjectInterval * index, 0, 0));

        var cameraData = new CameraData();
        cameraData.index = index;
        cameraData.targetPos = targetPos;
        cameraData.cameraObject = newCameraShot;
        cameraData.actorAng = Quaternion.Euler(GlobalDefines.actorAng);
        cameraData.actorPos = GlobalDefines.actorPos + new Vector3(gameObjectInterval * index, 0f, 0f);

        dataList.Add(index, cameraData);

        return index;
    }



    /// <summary>
    /// 获取渲染贴图
    /// </summary>
    /// <param name="UITex">UITexture 组件对象</param>
    /// <param name="actor"> 角色对象 </param>
    /// <param name="car"> 车辆对象 </param>
    /// <param name="index"> 种类 </param>
    /// <param name="carOffset"> 偏移量 </param>
    /// <param name="isCarRefit"> 是否绘制车改造，为true不需要index </param>
    public RenderTexture ShowerTexture(UITexture UITex, GameObject actor, GameObject car, int index, Vector3 carOffset = new Vector3(), bool isCarRefit = false, Vector3 rotation = new Vector3(), Vector3 pos = new Vector3(), bool isAddIndex = true)
    {
        // Two modes. With isCarRefit, the shared carCameraShot moves into the carIndex strip, its
        // rotation is set to rotation (or camAngle when rotation is zero), and the car is placed
        // in that strip; index is ignored and carRT is returned. Otherwise the existing slot at
        // index is pointed at texRT and the actor and car are moved into that slot's strip.
        // Neither mode calls Render; the enabled cameras draw into their textures every frame. An
        // unknown index logs a warning and returns null.
        if (texRT == null)
        {
            D.LogWarning("texRT is Null");
            return null;
        }

        // 车
        if (isCarRefit)
        {
            if (carCameraShot == null)
            {
                carCameraShot = new GameObject("cameraShot");
                carCameraShot.AddComponent<Camera>();
            }

            // carIndex either moves to the next strip or restarts at strip 0: -1 → 0 → 1, and any
            // call with isAddIndex false sets it to 0.
            if (isAddIndex)
                carIndex = carIndex + 1;
            else
                carIndex = 0;

            RenderTexture carObjT = carCameraShot.GetComponent<Camera>().targetTexture;
            Vector3 ShowObjPos = cameraPos;
            // A zero pos means "use cameraPos"; any other value replaces the base before the strip
            // offset is added.
            if (pos != new Vector3())
            {
                ShowObjPos = pos;
            }
            carCameraShot.transform.position = ShowObjPos + new Vector3(gameObjectInterval * carIndex, 0, 0);
            carCameraShot.GetComponent<Camera>().fieldOfView = 20f;
            carCameraShot.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
            carCameraShot.GetComponent<Camera>().aspect = 1f;

            var carTargetPos = target + new Vector3(gameObjectInterval * carIndex, 0, 0);
            carCameraShot.transform.LookAt(target + new Vector3(gameObjectInterval * carIndex, 0, 0));

            Vector3 camRotOffset = camAngle;
            if (rotation != new Vector3())
            {
                camRotOffset = rotation;
            }
            // This rotation overwrites the LookAt above, so carTargetPos does not determine where
            // the camera points.
            carCameraShot.GetComponent<Camera>().transform.rotation = Quaternion.Euler(camRotOffset);

            carCameraShot.GetComponent<Camera>().targetTexture = carRT;
            RenderTexture.active = carRT;

            UITex.mainTexture = carRT;
            carObjT = carCameraShot.GetComponent<Camera>().targetTexture;

            if (car != null)
            {
                // The car is placed in the carIndex strip, not the index strip, so it lines up
                // with carCameraShot.
                SetCarState(car.GetComponent<CarView>(), GlobalDefines.carPos + new Vector3(gameObjectInterval * carIndex, 0f, 0f) + car.transform.position - Utils.GetMeshCenter(car.transform) + carOffset);
            }
            return carRT;
        }

        if (dataList.ContainsKey(index))
        {
            RenderTexture objT = dataList[index].cameraObject.GetComponent<Camera>().targetTexture;
            // 设置相机旋转
            dataList[index].cameraObject.GetComponent<Camera>().transform.rotation = Quaternion.Euler(camAngle);
            dataList[index].cameraObject.GetComponent<Camera>().targetTexture = texRT;

            RenderTexture.active = texRT;
            UITex.mainTexture = texRT;

            objT = dataList[index].cameraObject.GetComponent<Camera>().targetTexture;

            if (actor != null)
            {
                // The actor receives the pose stored by AddCamera for this slot.
                actor.transform.position = dataList[index].actorPos;
                actor.transform.rotation = dataList[index].actorAng;
            }

            if (car != null)
            {
                SetCarState(car.GetComponent<CarView>(), GlobalDefines.carPos + new Vector3(gameObjectInterval * index, 0f, 0f) + car.transform.position - Utils.GetMeshCenter(car.transform) + carOffset);
            }
            return texRT;
        }

        D.LogWarning("No camera");
        return null;
    }

    /// <summary>
    /// 获取渲染贴图
    /// </summary>
    /// <param name="mainTexture"> 目标纹理 </param>
    /// <param name="isDestory"> 是否在渲染之后摧毁相机 </param>
    /// <param name="pos"> 相机的偏位 </param>
    public RenderTexture ShowerTexture(UITexture mainTexture, bool isDestory = false, Vector3 pos = new Vector3())
    {
        // Keeps at most one camera created by this overload: the previous one is destroyed before
        // a new one is built. The camera sits at cameraPos + pos with its default rotation and
        // renders once into texRT. When kept, it stays in newCameraShot and continues drawing into
        // texRT each frame; mainTexture may be null.
        if (texRT == null)
        {
            D.LogWarning("texRT is Null");
            return null;
        }

        // A kept camera from the last call would go on drawing into the same texRT.
        if (newCameraShot != null)
        {
            UnityEngine.Object.Destroy(newCameraShot);
        }

        GameObject cameraShot = new GameObject("CameraShow");
        cameraShot.transform.position = cameraPos + pos;
        cameraShot.AddComponent<Camera>();
        cameraShot.GetComponent<Camera>().fieldOfView = 20f;
        cameraShot.GetComponent<Camera>().aspect = 1f;
        cameraShot.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Default");
        cameraShot.GetComponent<Camera>().targetTexture = texRT;

        if(mainTexture != null)
            mainTexture.mainTexture = texRT;
        RenderTexture.active = texRT;
        cameraShot.GetComponent<Camera>().Render();

        if (isDestory)
        {
            UnityEngine.Object.Destroy(cameraShot);
        }
        else
        {
            newCameraShot = cameraShot;
        }

        return texRT;
    }

    // 设置贴图Offset
    public void SetTextureOffset(UITexture mainTexture)
    {
        // Makes the visible UV width equal to height/width and centres it horizontally: on
        // 1920×1080, width 0.5625 and x = (1 − 0.5625)/2 = 0.21875.
        var rect = mainTexture.uvRect;
        rect.width = Singleton<ScreenShot>.Instance.GetScreenScale();
        rect.x = (1 - rect.width)/2;
        mainTexture.uvRect = rect;
    }

    public static void SetCarModel(GameObject car)
    {
        if (car == null)
        {
            return;
        }
        // Places the car using GlobalDefines without any slot offset, i.e. in strip 0.
        car.transform.rotation = Quaternion.Euler(GlobalDefines.carAng);
        SetCarState(car.GetComponent<CarView>(), GlobalDefines.carPos + car.transform.position - Utils.GetMeshCenter(car.transform));
    }

    public static void SetActorModel(GameObject actor)
    {
        if (actor == null)
        {
            return;
        }
        actor.transform.position = GlobalDefines.actorPos;
        actor.transform.rotation = Quaternion.Euler(GlobalDefines.actorAng);
    }

    /// <summary>
    /// Turns off CarView and makes the Rigidbody kinematic so neither the script nor physics moves
    /// the car after it is placed at pos. A zero pos places it at the origin. A null carView logs a
    /// warning and returns.
    /// </summary>
    public static void SetCarState(CarView carView, Vector3 pos = new Vector3(), float rotSpeed = 0)
    {
        if (carView == null)
        {
            D.LogWarning("Null CarView");
            return;
        }
        carView.enabled = false;
        carView.GetComponent<Rigidbody>().isKinematic = true;
        carView.transform.position = pos;

        Utils.SetCarColor(carView.transform, 0);

        // The light from GlobalManager is attached only when this named child is absent, so an
        // existing light is not duplicated.
        var lightTrans = carView.transform.FindChild("CarLight(Clone)(Clone)");
        GameObject globalLight = null;
        if (lightTrans == null)
        {
            globalLight = GlobalManager.Instance.CloneGlobalLight;
        }
        if (globalLight != null)
        {
            // The light is re-parented under the car and aligned with its rotation and scale.
            globalLight.transform.parent = carView.transform;
            globalLight.transform.localPosition = Vector3.zero;
            globalLight.transform.rotation = carView.transform.rotation;
            globalLight.transform.localScale = carView.transform.lossyScale;
        }

        if (rotSpeed != 0)
        {
            var rotComp = carView.GetComponent<SimpleRotate>();
            if (rotComp == null)
            {
                rotComp = carView.gameObject.AddComponent<SimpleRotate>();
            }
            // A spin from -180° to 180° covers 2π radians, so Duration = 2π / rotSpeed; e.g.
            // rotSpeed π gives 2 seconds. A rotSpeed of 0 leaves any existing SimpleRotate
            // untouched.
            rotComp.Duration = Mathf.PI / rotSpeed * 2;
            rotComp.From = new Vector3(0, -180, 0);
            rotComp.To = new Vector3(0, 180, 0);
        }

    }
    public static void SetShowCamera(Camera cam, Vector3 lookTarget)
    {
        if (cam != null)
        {
            var cameraTrans = cam.transform;
            // Example: lookTarget (0,0,0) puts the camera at (0, 1.2, 2.2), above and behind the
            // target, looking at it.
            cameraTrans.position = lookTarget + new Vector3(0, 1.2f, 2.2f);
            cameraTrans.LookAt(lookTarget);
        }
    }

    /// <summary>
    /// 更新头像服装渲染
    /// </summary>
    /// <param name="clothes"> 头像服装 </param>
    /// <param name="headIcon"> 目标texture </param>
    /// <param name="num"> 服装最大渲染数量 </param>
    public static void UpdateHeadIcon(string[] clothes, UITexture headIcon, PlayerData playerData, int index = 0, int num = 3)
    {
        // Takes at most num clothing entries from the start of clothes: 5 entries with num 3 use
        // the first 3. The request goes to ResourcesManager with LoadHeadIcon as the callback and
        // a HeadIconData as its state.
        var listAssets = new List<string>();
        int assetsNum = clothes.Length < num ? clothes.Length : num;
        for (int i = 0; i < assetsNum; i+=1)
        {
            listAssets.Add(clothes[i]);
        }

        var data = new HeadIconData();
        data.index = index;
        data.headIcon = headIcon;
        data.playerData = playerData;

        Singleton<ResourcesManager>.Instance.Character(listAssets.ToArray(), LoadHeadIcon, data, false, false);
    }

    public static void LoadHeadIcon(CharacterGenerate cg, object o)
    {
        // o must be the HeadIconData built by UpdateHeadIcon; the cast throws for any other type.
        var data = (HeadIconData)o;
        int index = data.index;
        var headIcon = data.headIcon;
        var playerData = data.playerData;
        // Each index gets its own X position, 20 units apart, so models for different head icons
        // do not overlap.
        var createPos = new Vector3(20f * index, 0f, 0f);
        cg.BaseObjectInstance.transform.position = createPos;
        // Renders with the camera turned 180° about Y and stores the returned iconRT in both the
        // UI texture and playerData.
        headIcon.mainTexture = playerData.headIcon = Instance.GetTexture(cg.BaseObjectInstance, Vector3.zero, new Vector3(0f, 180f, 0f), playerData.Sex);
        cg.OnDestory(0.1f);
    }

    #endregion
}

/// <summary>
/// State object carried through the ResourcesManager callback from UpdateHeadIcon to LoadHeadIcon.
/// </summary>
public class HeadIconData
{
    /// <summary>
    /// 角色位置下标
    /// </summary>
    public int index;
    public UITexture headIcon;
    public PlayerData playerData;
}

public class ScreenShotControl : MonoBehaviour
{
    #region member
    #endregion


    #region method
    #endregion
}
