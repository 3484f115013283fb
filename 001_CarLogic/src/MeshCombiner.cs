/*
 * Merges several meshes into one mesh drawn with a single material, packing their textures into
 * one square atlas and remapping each part's UVs into its atlas cell. Skinned characters go
 * through GetSkinnedMeshInfo and CombineTexturesForCharacter. Cars go through CombineMeshForCar,
 * which sorts parts by name into two groups and passes each through CombineMesh, GetMeshInfo and
 * one of the two car texture methods. A MeshInfo holds a CombineInstance list and a material list
 * whose entries are paired by index during layout and UV remapping. CreateCombineTextureInfo
 * supplies the layout: one pixel rect per input texture and the atlas extent.
 */
using System.Collections.Generic;
using UnityEngine;


public static class MeshCombiner {
    
    //合并SkinnedMesh
    public static GameObject CombineSkinnedMesh(GameObject objRoot, List<GameObject> bonesRoot, List<Transform> boneList, bool isCombineTexture = true) {

        // Mesh references are collected before the next lines replace the root's sharedMesh, so
        // the root's own submeshes are still in the list.
        MeshInfo meshInfo = GetSkinnedMeshInfo(objRoot);

        SkinnedMeshRenderer rootRenderer = objRoot.GetComponent<SkinnedMeshRenderer>();
        // The fresh empty mesh receives the combined result; the old mesh stays reachable only
        // through the collected CombineInstances.
        rootRenderer.sharedMesh = new Mesh();

        // Without texture combining, submeshes stay separate (mergeSubMeshes false) and keep their
        // own materials, so material i must belong to submesh i.
        if (isCombineTexture) {
            //合并纹理
            CombineTexturesForCharacter(rootRenderer, meshInfo, bonesRoot, boneList);
        }
        else {
            //不合并子网格,不使用变换矩阵
            rootRenderer.sharedMesh.CombineMeshes(meshInfo.CombineList.ToArray(), false, false);
            //赋值骨骼列表
            rootRenderer.bones = boneList.ToArray();
            //赋值材质
            rootRenderer.materials = meshInfo.MaterialList.ToArray();
        }
        
        //剔除无用的骨骼
        SkinnedMeshRenderer[] childRenderers = objRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
        // The root's own renderer is in this array too, so only objects listed in bonesRoot
        // survive; a null bonesRoot skips all removal.
        for (int i = 0; i < childRenderers.Length; i++) {
            if (bonesRoot != null && !bonesRoot.Contains(childRenderers[i].gameObject))
                GameObject.Destroy(childRenderers[i].gameObject);
        }
        return objRoot;
    }



    /// <summary>
    /// Works like CombineSkinnedMesh but takes a caller-supplied MeshInfo, which must be gathered
    /// before this call because the root's sharedMesh is replaced here; child renderers are not
    /// removed.
    /// </summary>
    public static GameObject CombineSkinnedMeshWhenChangeClothes(GameObject objRoot, MeshInfo meshInfo, List<GameObject> bonesRoot, List<Transform> boneList, bool isCombineTexture = true) {

        SkinnedMeshRenderer rootRenderer = objRoot.GetComponent<SkinnedMeshRenderer>();
        rootRenderer.sharedMesh = new Mesh();

        if (isCombineTexture) {
            //合并纹理
            CombineTexturesForCharacter(rootRenderer, meshInfo, bonesRoot, boneList);
        } else {
            //不合并子网格,不使用变换矩阵
            rootRenderer.sharedMesh.CombineMeshes(meshInfo.CombineList.ToArray(), false, false);
            //赋值骨骼列表
            rootRenderer.bones = boneList.ToArray();
            //赋值材质
            rootRenderer.materials = meshInfo.MaterialList.ToArray();
        }

        return objRoot;
    }
    
    //合并赛车Mesh
    public static bool CombineMeshForCar(Transform[] combinePartArray) {
        // A part's type is the third underscore-separated token of its name; for example a part
        // named a_b_MB joins the main group and adds _MB to that group's object name.
        string[] mainPartArray = new string[] { "MB", "IB", "IF", "ILR", "TT" };
        string[] cCSSPartArray = new string[] {
            "CC",
            "SS",
		};
        //部件列表
        List<Transform> mainPartList = new List<Transform>();
        List<Transform> cCSSPartList = new List<Transform>();
        //合并后加入名称的部分
        string mainPartSuffix = string.Empty;
        string cCSSPartSuffix = string.Empty;
        //获取部件对象
        for (int i = 0; i < combinePartArray.Length; i++) {
            // A name with fewer than two underscores has no token [2], and indexing it throws
            // IndexOutOfRangeException.
            string[] combinePartSplit = combinePartArray[i].name.Split('_');
            //遍历主要部件
            for (int j = 0; j < mainPartArray.Length; j++) {
                if (combinePartSplit[2].Equals(mainPartArray[j])) {
                    mainPartList.Add(combinePartArray[i]);
                    // Suffixes concatenate in input order, so parts MB then IB give the object
                    // name _MB_IB.
                    mainPartSuffix += string.Format("_{0}", mainPartArray[j]);
                    break;
                }
            }
            //遍历CCSS部件
            for (int j = 0; j < cCSSPartArray.Length; j++) {
                if (combinePartSplit[2].Equals(cCSSPartArray[j])) {
                    cCSSPartList.Add(combinePartArray[i]);
                    cCSSPartSuffix += string.Format("_{0}", cCSSPartArray[j]);
                    break;
                }
            }
        }
        //开始合并
        bool isSuccess = false;
        isSuccess = CombineMesh(mainPartList.ToArray(), mainPartSuffix, true);
        // The non-short-circuit & still combines the CC/SS group when the main group returned
        // false; the result is true only if both groups had at least one part.
        isSuccess &= CombineMesh(cCSSPartList.ToArray(), cCSSPartSuffix, false);
        return isSuccess;
    }

    //合并赛车Mesh
    private static bool CombineMesh(Transform[] combinePartArray, string combineObjName, bool isMainParts) {
        //没有此部件
        if (combinePartArray == null || combinePartArray.Length == 0) {
            // An empty group creates no object and reports false to CombineMeshForCar.
            return false;
        }
        //创建组装物体
        GameObject combineObj = new GameObject();
        combineObj.name = combineObjName;
        combineObj.transform.parent = combinePartArray[0].parent;//挂到和combinePartArray[0]同级
        combineObj.transform.localPosition = Vector3.zero;//与combinePartArray[0]的位置相同
        combineObj.transform.localScale = Vector3.one;
        // The CombineMeshes calls below pass useMatrices false, so part transforms are ignored and
        // vertices stay in each mesh's local space; this object's transform alone places the
        // result.
        combineObj.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
        // A new GameObject has only a Transform, so both checks find null and both components are
        // added.
        if (null == combineObj.GetComponent<MeshFilter>()) {
            combineObj.AddComponent<MeshFilter>();
        }
        if (null == combineObj.GetComponent<MeshRenderer>()) {
            combineObj.AddComponent<MeshRenderer>();
        }
        //设置材质
        MeshInfo meshInfo = GetMeshInfo(combinePartArray);
        //设置Mesh
        MeshFilter rootFilter = combineObj.GetComponent<MeshFilter>();
        rootFilter.mesh = new Mesh();
        //合并纹理
        if (isMainParts) {
            CombineTexturesForCarMainParts(rootFilter, meshInfo);
        }
        else {
            CombineTexturesForCarCCSSParts(rootFilter, meshInfo);
        }
        //禁用原来的对象
        for (int i = 0; i < combinePartArray.Length; i++) {
            // The originals are deactivated, not destroyed, so they stay in the hierarchy and
            // reappear if re-enabled.
            combinePartArray[i].gameObject.SetActive(false);
        }
        return true;
    }

    static readonly float MAX_TEXTURE_SIZE = 2048f;

	//处理人物的合并绘图
	static void CombineTexturesForCharacter(SkinnedMeshRenderer rootRenderer, MeshInfo meshInfo, List<GameObject> bonesRoot, List<Transform> boneList) {

        //实例化一个数组容器
        Texture2D[] texArray = new Texture2D[meshInfo.MaterialList.Count];
        // A material whose main texture is not a Texture2D yields null here.
        for (int i = 0; i < texArray.Length; i++) {
            texArray[i] = meshInfo.MaterialList[i].mainTexture as Texture2D;
        }

        //创建合并纹理的信息
        CombineTextureInfo combineInfo = CreateCombineTextureInfo(texArray);
        Rect[] rectArray = combineInfo.Rects;
        // The atlas is square, with a side equal to the larger layout extent; a 768 by 512 layout
        // gives a 768x768 atlas.
        float maskSize = Mathf.Max(combineInfo.MaxWidth, combineInfo.MaxHeight);

        //创建渲染贴图
        RenderTexture rtex = new RenderTexture((int)(maskSize), (int)(maskSize), 16, RenderTextureFormat.Default);

        //暂时设置一个循环数组最大界限
        int maxLoop = Mathf.Min(rectArray.Length, texArray.Length, meshInfo.CombineList.Count);
        //遍历所有纹理
        for (int i = 0; i < maxLoop; i++) {

            // A null texture skips the UV remap; CreateCombineTextureInfo lays out only the others.
            if (null != texArray[i]) {
                //复制分割后的贴图
                Utils.BlitAtlas(texArray[i], rtex, rectArray[i], maskSize, i == 0);
                //原始UV坐标
                Vector2[] oldUVsCoor = meshInfo.CombineList[i].mesh.uv;
                Vector2[] newUVsCoor = new Vector2[oldUVsCoor.Length];
                // Layout rects measure y downward from the atlas top while UV v runs upward, hence
                // the flip. For maskSize 1024 and rect (512, 0, 512, 256), u 0 maps to 0.5, v 0 to
                // 0.75 and v 1 to 1.0, the top-right strip.
                for (int j = 0; j < oldUVsCoor.Length; j++) {
                    //计算UV坐标
                    newUVsCoor[j].Set(
                        (rectArray[i].x + (oldUVsCoor[j].x * rectArray[i].width)) / maskSize,
                        ((maskSize - rectArray[i].height - rectArray[i].y) + (oldUVsCoor[j].y * rectArray[i].height)) / maskSize
                    );
                }
                // Submesh entries share the renderer's asset mesh, so each gets its own copy to
                // keep its rect.
                CombineInstance combine = meshInfo.CombineList[i];
                combine.mesh = Object.Instantiate(combine.mesh);
                combine.mesh.uv = newUVsCoor;
                meshInfo.CombineList[i] = combine;
            }
        }
        //合并子网格,不使用变换矩阵
        rootRenderer.sharedMesh.CombineMeshes(meshInfo.CombineList.ToArray(), true, false);
        //赋值骨骼列表
        rootRenderer.bones = boneList.ToArray();

        //替换材质
        Material mat = new Material(meshInfo.MaterialList[0]);
        rootRenderer.materials = new Material[] { mat };
        mat.mainTexture = Utils.ToTexture2D(rtex, true);
	}

    //处理赛车主要部件的合并绘图
    static void CombineTexturesForCarMainParts(MeshFilter rootFilter, MeshInfo meshInfo) {
        //主贴图列表
        List<Texture2D> texMainList = new List<Texture2D>();
        //Mask贴图列表
        List<Texture2D> texLimitList = new List<Texture2D>();

        //实例化一个数组容器
        for (int i = 0; i < meshInfo.MaterialList.Count; i++) {
            // _MainTex and _LimitTex are stored at the same index, so both atlases can share the
            // main texture's layout.
            Texture2D mainTexture = meshInfo.MaterialList[i].GetTexture("_MainTex") as Texture2D;
            //LimitTex
            Texture2D limitTexture = meshInfo.MaterialList[i].GetTexture("_LimitTex") as Texture2D;
            texMainList.Add(mainTexture);
            texLimitList.Add(limitTexture);
        }
        
        //创建合并纹理的信息
        CombineTextureInfo combineInfoMain = CreateCombineTextureInfo(texMainList.ToArray());
        CombineTextureInfo combineInfoLimit = CreateCombineTextureInfo(texLimitList.ToArray());
        // Only the main layout's rects are used, so each limit texture is drawn into the same cell
        // as its part's main texture.
        Rect[] rectArray = combineInfoMain.Rects;
        float maskSize = Mathf.Max(combineInfoMain.MaxWidth, combineInfoMain.MaxHeight);

        //创建渲染贴图
        RenderTexture rtexMain = new RenderTexture((int)(maskSize), (int)(maskSize), 16, RenderTextureFormat.Default);
        // Both render textures take the main atlas size.
        RenderTexture rtexLimit = new RenderTexture((int)(maskSize), (int)(maskSize), 16, RenderTextureFormat.Default);

        //原始UV列表
        List<Vector2[]> oldUVsCoorList = new List<Vector2[]>(meshInfo.CombineList.Count);
        //暂时设置一个循环数组最大界限
        int maxLoop = Mathf.Min(rectArray.Length, texMainList.Count, meshInfo.CombineList.Count);
        //遍历所有纹理
        for (int i = 0; i < maxLoop; i++) {
            // A part's limit texture is blitted only when its main texture exists.
            if (null != texMainList[i]) {
                //复制分割后的贴图
                Utils.BlitAtlas(texMainList[i], rtexMain, rectArray[i], maskSize, i == 0);
                //Limit贴图
                Utils.BlitAtlas(texLimitList[i], rtexLimit, rectArray[i], maskSize, i == 0);
                //原始UV坐标
                Vector2[] oldUVsCoor = meshInfo.CombineList[i].mesh.uv;
                oldUVsCoorList.Add(oldUVsCoor);
                Vector2[] newUVsCoor = new Vector2[oldUVsCoor.Length];
                for (int j = 0; j < oldUVsCoor.Length; j++) {
                    //计算UV坐标
                    newUVsCoor[j].Set(
                        (rectArray[i].x + (oldUVsCoor[j].x * rectArray[i].width)) / maskSize,
                        ((maskSize - rectArray[i].height - rectArray[i].y) + (oldUVsCoor[j].y * rectArray[i].height)) / maskSize
                    );
                }
                // Unlike the character path, the new UVs are written into the collected mesh
                // itself, which GetMeshInfo took from each part's MeshFilter.mesh instance.
                meshInfo.CombineList[i].mesh.uv = newUVsCoor;
            }
        }

        //原始Cube
        Cubemap oldCube = meshInfo.MaterialList[0].GetTexture("_Cube") as Cubemap;

        //合并子网格,不使用变换矩阵
        rootFilter.mesh.CombineMeshes(meshInfo.CombineList.ToArray(), true, false);
        //替换材质
        Material mat = new Material(meshInfo.MaterialList[0]);
        rootFilter.GetComponent<MeshRenderer>().materials = new Material[] { mat };
        mat.SetTexture("_MainTex", Utils.ToTexture2D(rtexMain, true));
        mat.SetTexture("_LimitTex", Utils.ToTexture2D(rtexLimit, true));
        mat.SetTexture("_Cube", oldCube);
    }

    //处理赛车CCSS部件的合并绘图
    static void CombineTexturesForCarCCSSParts(MeshFilter rootFilter, MeshInfo meshInfo) {
        //实例化一个数组容器
        List<Texture2D> texList = new List<Texture2D>();
        for (int i = 0; i < meshInfo.MaterialList.Count; i++) {
            Texture2D mainTexture = meshInfo.MaterialList[i].GetTexture("_MainTex") as Texture2D;
            // One entry per part, so index i lines up with mesh i; CreateCombineTextureInfo lays
            // out a shared texture once.
            texList.Add(mainTexture);
        }
        Texture2D[] texArrayT = texList.ToArray();

        //创建合并纹理的信息
        CombineTextureInfo combineInfo = CreateCombineTextureInfo(texArrayT);
        Rect[] rectArray = combineInfo.Rects;
        float maskSize = Mathf.Max(combineInfo.MaxWidth, combineInfo.MaxHeight);

        //创建渲染贴图
        RenderTexture rtex = new RenderTexture((int)(maskSize), (int)(maskSize), 16, RenderTextureFormat.Default);

        //原始UV列表
        List<Vector2[]> oldUVsCoorList = new List<Vector2[]>(meshInfo.CombineList.Count);
        //暂时设置一个循环数组最大界限
        int maxLoop = Mathf.Min(rectArray.Length, texArrayT.Length, meshInfo.CombineList.Count);
        //遍历所有纹理
        for (int i = 0; i < maxLoop; i++) {
            if (null != texArrayT[i]) {
                //复制分割后的贴图
                Utils.BlitAtlas(texArrayT[i], rtex, rectArray[i], maskSize, i == 0);
                //原始UV坐标
                Vector2[] oldUVsCoor = meshInfo.CombineList[i].mesh.uv;
                oldUVsCoorList.Add(oldUVsCoor);
                Vector2[] newUVsCoor = new Vector2[oldUVsCoor.Length];
                for (int j = 0; j < oldUVsCoor.Length; j++) {
                    //计算UV坐标
                    newUVsCoor[j].Set(
                        (rectArray[i].x + (oldUVsCoor[j].x * rectArray[i].width)) / maskSize,
                        ((maskSize - rectArray[i].height - rectArray[i].y) + (oldUVsCoor[j].y * rectArray[i].height)) / maskSize
                    );
                }
                // As in the main-parts method, UVs are rewritten on each part's mesh gathered by
                // GetMeshInfo.
                meshInfo.CombineList[i].mesh.uv = newUVsCoor;
            }
        }
        //合并子网格,不使用变换矩阵
        rootFilter.mesh.CombineMeshes(meshInfo.CombineList.ToArray(), true, false);
        //替换材质
        Material mat = new Material(meshInfo.MaterialList[0]);
        rootFilter.GetComponent<MeshRenderer>().materials = new Material[] { mat };
        // Only _MainTex is replaced; all other properties come from the first part's material.
        mat.SetTexture("_MainTex", Utils.ToTexture2D(rtex, true));
    }

    //创建纹理切割信息(拼接纹理)
    static CombineTextureInfo CreateCombineTextureInfo(Texture2D[] texArray) {

        //去除重复贴图
        Dictionary<string, Texture2D> dictTexMap = new Dictionary<string, Texture2D>();
        // Textures are deduplicated by name, not by reference, so two distinct textures sharing a
        // name get one cell, that of the first one seen; nulls are dropped.
        for (int i = 0; i < texArray.Length; i++) {
            if (null != texArray[i] && !dictTexMap.ContainsKey(texArray[i].name)) {
                dictTexMap[texArray[i].name] = texArray[i];
            }
        }
        //纹理数组
        Texture2D[] matTexArray = new List<Texture2D>(dictTexMap.Values).ToArray();

        //1.计算最终绘制成正方形的行列数
        int rowV = (int)Mathf.Sqrt(matTexArray.Length) + 1;
        int columnV = rowV;

        //创建输出的分割信息
        CombineTextureInfo combineInfo = new CombineTextureInfo(0, 0, null);
        //创建键值对，保存每张贴图的Rect列表
        Dictionary<string, Rect> imageRectDict = new Dictionary<string, Rect>();

        float xPos = 0;//起始X坐标
        //从第一列的第一张开始计算
        for (int i = 0; i < columnV; i++) {
            float yPos = 0;//每列从顶部开始
            float maxHeight = 0, maxWidth = 0;//当前列的纹理最大高度和最大宽度
            //列里面的贴图计算,来确定下列起始X坐标.多余的部分用空白补充
            for (int j = 0; j < rowV; j++) {
                // Index j*columnV+i fills column i from top to bottom; with 4 textures and side 3,
                // column 0 holds indices 0 and 3, and columns 1 and 2 hold one each.
                if (j * columnV + i >= matTexArray.Length) {
                    break;
                }
                int index = j * columnV + i;
                string resName = matTexArray[index].name;
                // Rects are in pixels at each texture's full size, with no scaling or padding.
                Rect rInfo = new Rect(xPos, yPos, matTexArray[index].width, matTexArray[index].height);
                imageRectDict.Add(resName, rInfo);

                yPos += rInfo.height;
                maxHeight = maxHeight > rInfo.y + rInfo.height ? maxHeight : rInfo.y + rInfo.height;
                maxWidth = maxWidth > rInfo.x + rInfo.width ? maxWidth : rInfo.x + rInfo.width;
            }
            //当前整张合成纹理的图片高度值不能小于上面计算出来的最大高度
            combineInfo.MaxHeight = combineInfo.MaxHeight > maxHeight ? combineInfo.MaxHeight : maxHeight;
            // Each column starts where the widest texture of the previous column ends. With a
            // 512x512 texture first and a 256x256 second, the 512 sits at (0,0) and the 256 at
            // (512,0), giving MaxWidth 768 and MaxHeight 512.
            xPos = maxWidth;
            //下一列在上一列最大宽度处开始
            combineInfo.MaxWidth = combineInfo.MaxWidth > maxWidth ? combineInfo.MaxWidth : maxWidth;
        }
        combineInfo.Rects = new Rect[texArray.Length];
        //保存Rect
        for (int i = 0; i < texArray.Length; i++) {
            // Each input slot, including duplicates, gets the rect of its name, so Rects stays
            // parallel to the input array. A null slot keeps an empty rect.
            if (null != texArray[i]) {
                combineInfo.Rects[i] = imageRectDict[texArray[i].name];
            }
        }

        return combineInfo;

    }

    //获取骨骼动画网格信息
    static MeshInfo GetSkinnedMeshInfo(GameObject objRoot) {

        //实例化合并信息对象
        MeshInfo meshInfo = new MeshInfo(new List<CombineInstance>(), new List<Material>());

        //设置组装信息列表,材质列表
        SkinnedMeshRenderer[] skinnedMeshRenderers = objRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Renderers without a mesh are skipped. Each renderer adds one entry per submesh plus its
        // whole material array, so the two lists pair up only when each renderer has as many
        // materials as submeshes.
        for (int i = 0; i < skinnedMeshRenderers.Length; i++) {
            if (null != skinnedMeshRenderers[i] && null != skinnedMeshRenderers[i].sharedMesh) {
                meshInfo.CombineList.AddRange(CreateCombinesBySkinnedMeshRenderer(skinnedMeshRenderers[i]));
                meshInfo.MaterialList.AddRange(skinnedMeshRenderers[i].materials);
            }
        }

        return meshInfo;
    }

    //获取网格信息
    static MeshInfo GetMeshInfo(Transform[] transformArray) {

        //实例化合并信息对象
        MeshInfo meshInfo = new MeshInfo(new List<CombineInstance>(), new List<Material>());

        for (int i = 0; i < transformArray.Length; i++) {
            // Each part must have both a MeshFilter and a MeshRenderer; adding one entry of each
            // per part keeps the lists aligned.
            MeshFilter meshFilter = transformArray[i].GetComponent<MeshFilter>();
            meshInfo.CombineList.Add(CreateCombineByMeshFilter(meshFilter));
            MeshRenderer meshRenderer = transformArray[i].GetComponent<MeshRenderer>();
            meshInfo.MaterialList.Add(meshRenderer.sharedMaterial);
        }

        return meshInfo;
    }

    //获取网格信息
    static MeshInfo GetMeshInfo(GameObject objRoot) {

        //实例化合并信息对象
        MeshInfo meshInfo = new MeshInfo(new List<CombineInstance>(), new List<Material>());

        //设置Mesh列表
        MeshFilter[] meshFilters = objRoot.GetComponentsInChildren<MeshFilter>();
        // Filters and renderers are gathered in separate passes, so list positions line up only
        // when every child with one component also has the other.
        for (int i = 0; i < meshFilters.Length; i++) {
            meshInfo.CombineList.Add(CreateCombineByMeshFilter(meshFilters[i]));
        }

        //设置材质列表
        MeshRenderer[] meshRenderers = objRoot.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++) {
            meshInfo.MaterialList.Add(meshRenderers[i].sharedMaterial);
        }

        return meshInfo;
    }

    //通过SkinnedMeshRenderer创建Combine对象
    public static List<CombineInstance> CreateCombinesBySkinnedMeshRenderer(SkinnedMeshRenderer meshRenderer) {

        //实例化网格对象列表
        List<CombineInstance> combineList = new List<CombineInstance>();

        //网格数量
        int meshCount = meshRenderer.sharedMesh.subMeshCount;
        // Every entry references the same shared mesh and differs only in subMeshIndex; a mesh
        // with 3 submeshes yields 3 entries.
        for (int i = 0; i < meshCount; i++) {
            //添加到骨骼动画组装列表
            CombineInstance combineInstance;
            combineInstance = new CombineInstance();
            combineInstance.mesh = meshRenderer.sharedMesh;
            combineInstance.subMeshIndex = i;
            combineList.Add(combineInstance);
        }

        return combineList;
    }

    //通过MeshFilter创建Combine对象
    static CombineInstance CreateCombineByMeshFilter(MeshFilter meshRenderer) {

        // subMeshIndex stays 0, so only the first submesh of each part is combined; transform is
        // unset because every CombineMeshes call here passes useMatrices false.
        return new CombineInstance {
            mesh = meshRenderer.mesh
        };
    }

    public static List<Transform> GetTransformListByName(GameObject rootObj, string[] nameList) {

        Transform[] trans = rootObj.GetComponentsInChildren<Transform>();
        List<Transform> transList = new List<Transform>();

        // The result follows nameList order, taking the first Transform in the hierarchy with each
        // name. Names not found are skipped, so the list can be shorter than nameList, and a
        // repeated name adds the same Transform again.
        foreach (string item in nameList) {
            foreach (Transform i in trans) {
                if (i.name.Equals(item)) {
                    transList.Add(i);
                    break;
                }
            }
        }
        return transList;
    }
}
