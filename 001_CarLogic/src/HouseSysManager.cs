/*
 * Lazily created singleton of house helpers: the grid cell size, layer numbers, raycasts from
 * screen points through Camera.main, placement of UI bars in a 1280×720 reference space, and fixed
 * decoration lists that the edit view uses as data sources. The layer fields are looked up by name
 * when the instance is first created.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseSysManager
{
    private static HouseSysManager _instance;

    /// <summary>
    /// Cell edge in world units, giving 4 cells per unit, the factor MovePos uses.
    /// </summary>
    public static float gridLengthSize = 0.25f;
    // 需要合格遮罩
    public int layerMaskRoad = LayerMask.NameToLayer("Road");
    public int layerMaskWall = LayerMask.NameToLayer("Wall");
    public int layerMaskDecoration = LayerMask.NameToLayer("HomeDecoration");

    public static HouseSysManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HouseSysManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// [3D射线检测] 检查指定的屏幕坐标点是否可以穿过默认层以外的 collider，可以则从屏幕坐标转换为世界坐标
    /// </summary>
    /// <param name="screenPos">屏幕上的坐标点</param>
    /// <param name="vecPos">输出参数：输出存在的坐标点</param>
    /// <param name="layerMask">可选参数：射线检测的层遮罩，默认 -1 表示检测所有碰撞体</param>
    public bool ScreenPosToWorldPos(Vector2 screenPos, out Vector3 vecPos, int layerMask = -1)
    {
        bool result = false;

        // Stays zero, with a false result, when nothing is hit.
        vecPos = Vector3.zero;
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(screenPos);

        // 遮罩检查 如果默认是所以的碰撞体
        if (layerMask == -1)
        {
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
            {
                vecPos = hitInfo.point;
                result = true;
            }
        }
        else
        {
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, layerMask))
            {
                vecPos = hitInfo.point;
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// [3D射线监测] 检查指定的屏幕坐标点是否可以穿过默认层以外的 collider，可以则获取gameObject返回
    /// </summary>
    /// <param name="screenPos">屏幕上的坐标点</param>
    /// <param name="layerMask">可选参数：射线检测的层遮罩，默认 -1 表示检测所有碰撞体</param>
    public GameObject PickObjectByScreenPos(Vector2 screenPos, int layerMask = -1)
    {
        GameObject gObj = null;
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(screenPos);

        // 遮罩检查 如果默认是所以的碰撞体
        if (layerMask == -1)
        {
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
            {
                // The hit collider's GameObject, which can be a child of the object that owns the
                // behaviour.
                gObj = hitInfo.collider.gameObject;
            }
        }
        else
        {
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, layerMask))
            {
                gObj = hitInfo.collider.gameObject;
            }
        }

        return gObj;
    }

    public Vector2 GetPosByScreenPos(Vector2 screenPos, float barWidth, float barHeight, float factorHeight)
    {
        // Screen pixels are scaled to 1280×720 reference units, then factorHeight × Screen.height
        // in real pixels is added. On a 1920×1080 screen, a tap at (1800, 540) with factor 0.5
        // gives v0 1200 and v1 360 + 540 = 900.
        float v0 = screenPos.x / Screen.width * 1280f;
        float v1 = screenPos.y / Screen.height * 720f;
        v1 += Screen.height * factorHeight;

        // Clamps so a bar of the given size stays inside the reference area. With a 300×100 bar,
        // 1200 becomes 1130 and 900 becomes 670; after centring by 640 and 360 the result is (490,
        // 310).
        if (v0 < barWidth / 2f)
        {
            v0 = barWidth / 2f;
        }
        else if (v0 + barWidth / 2f > 1280)
        {
            v0 = 1280f - barWidth / 2f;
        }
        v0 -= 640;

        if (v1 < barHeight / 2f)
        {
            v1 = barHeight / 2f;
        }
        else if (v1 + barHeight / 2f > 720)
        {
            v1 = 720f - barHeight / 2f;
        }
        v1 -= 360;

        // The Vector2 becomes a Vector3 with z 0 and a Vector2 again on return; callers set z
        // themselves.
        Vector3 barPos = new Vector2(v0, v1);
        D.Log("barPos: " + barPos);
        return barPos;
    }

    public Vector2 WorldPosToScreenPos(Vector3 worldPos)
    {
        Vector2 screenPos = Vector2.zero;

        Vector3 posTrans = Camera.main.WorldToScreenPoint(worldPos);
        // The depth from WorldToScreenPoint is dropped.
        screenPos = new Vector2(posTrans.x, posTrans.y);

        return screenPos;
    }
    
    /// <summary>
    /// Every call builds new objects, so callers may change them freely; both entries are marked as
    /// in storage.
    /// </summary>
    public List<DecorationClass> GetStorageDataSources() {
        List<DecorationClass> rList = new List<DecorationClass>();
        DecorationClass dc1 = new DecorationClass();
        dc1.id = "222";
        dc1.isInStorage = true;
        dc1.posY = 0f;
        dc1.gridCountOfPosX = 0;
        dc1.gridCountOfPosZ = 0;
        dc1.gridCountHeight = 4;
        dc1.gridCountWidth = 8;
        dc1.obstacleHeight = 0.5f;
        dc1.obstacleRadio = 0.3f;
        dc1.obstaclePosX.AddRange(new List<float> { 0.4f, -0.4f });

        DecorationClass dc2 = new DecorationClass();
        dc2.id = "111";
        dc2.isInStorage = true;
        dc2.gridCountHeight = 7;
        dc2.gridCountWidth = 4;
        dc2.posY = 0f;
        dc2.gridCountOfPosX = 4;
        dc2.gridCountOfPosZ = 10;
        dc2.obstacleHeight = 0.5f;
        dc2.obstacleRadio = 0.5f;
        dc2.obstaclePosX.AddRange(new List<float> { 0.4f, -0.4f });
        rList.Add(dc2);
        rList.Add(dc1);
        return rList;
    }

    /// <summary>
    /// Two fresh entries each call: the first is not in storage and the second is.
    /// </summary>
    public List<DecorationClass> GetDecDataSources() {
        List<DecorationClass> rList = new List<DecorationClass>();
        DecorationClass dc1 = new DecorationClass();
        dc1.id = "111";
        dc1.isInStorage = false;
        dc1.gridCountHeight = 7;
        dc1.gridCountWidth = 4;
        dc1.posY = 0f;
        dc1.gridCountOfPosX = 6;
        dc1.gridCountOfPosZ = 10;
        dc1.obstacleHeight = 0.5f;
        dc1.obstacleRadio = 0.5f;
        dc1.obstaclePosX.AddRange(new List<float> { 0.4f, -0.4f });
        rList.Add(dc1);

        DecorationClass dc2 = new DecorationClass();
        dc2.id = "222";
        dc2.isInStorage = true;
        dc2.posY = 0f;
        dc2.gridCountOfPosX = 0;
        dc2.gridCountOfPosZ = 0;
        dc2.gridCountHeight = 4;
        dc2.gridCountWidth = 8;
        dc2.obstacleHeight = 0.5f;
        dc2.obstacleRadio = 0.3f;
        dc2.obstaclePosX.AddRange(new List<float> { 0.4f, -0.4f });
        rList.Add(dc2);

        return rList;
    }
}
