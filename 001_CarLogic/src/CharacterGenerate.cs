/*
 * Builds a dressed character from a skeleton prefab and clothing prefabs loaded through
 * ResourcesCollect, with one slot per ClothesIdentifier. The constructor starts the loads, and
 * IsDone or IsDoneEx report when they finish. BaseObjectInstance then instantiates the skeleton
 * and indexes its bones by name, and BuildActor assembles the rest. Body, upper body, lower body
 * and shoes are merged into the skeleton's SkinnedMeshRenderer along with their effects and copied
 * components; every other slot becomes a separate object parented to a named bone. ChangeCloth
 * swaps slots and marks what must be rebuilt, and replaced objects are queued and destroyed at the
 * next BuildActor.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using AdditionalMethod;
using CarLogic;

public class CharacterGenerate : BaseGenerate
{
    public CharacterGenerate(string bone, string[] clothes)
    {
        int clothesLength = clothes.Length;
        // For example, bone "Man" loads from "Bone/Man".
        string bonePath = ActorBonePath + bone;

        _clothesPath = new string[clothesLength];
        _boneLoader = ResourcesCollect.GetBaseGenegerateBaseLoad(bonePath, string.Empty, false, false, false);
        // The base class's loader field points at the same bone loader, so base logic sees the
        // skeleton load.
        _baseload = _boneLoader;

        // Every slot starts as null, so the list length equals clothes.Length. Each identifier
        // computed below must be less than that length, because slots are addressed by (int)id.
        _clothesLoader.Clear();
        for (int i = 0; i < clothesLength; ++i)
            _clothesLoader.Add(null);

        for (int i = 0; i < clothesLength; ++i)
        {
            if (string.IsNullOrEmpty(clothes[i]))
                continue;
            // The slot comes from the cloth's path, not from its position in the array, so two
            // entries mapping to one identifier leave only the later one loaded.
            var id = SuitConfig.PicPathToIdentifier(clothes[i]);
            AddCloth(id, clothes[i]);
        }

        // Forces the first BuildActor to merge the skin even if no combined slot was filled.
        _rebuildSkinnedMesh = true;
    }

    public string[] ClothesPath { get { return _clothesPath; } }
    public AsynActorLoad[] ClothesLoader { get { return _clothesLoader.ToArray(); } }

    /// <summary>
    /// The root object is destroyed after the given delay. Every loader is released by name, and
    /// the slot lists are emptied.
    /// </summary>
    public override void OnDestory(float time = 0)
    {
        Object.Destroy(_baseObject, time);
        if (_boneLoader != null)
            ResourcesCollect.RemoveBaseLoad(_boneLoader.Name);

        _boneLoader = null;
        for (int i = 0, imax = _clothesLoader.Count; i < imax; ++i)
        {
            if (_clothesLoader[i] != null)
            {
                ResourcesCollect.RemoveBaseLoad(_clothesLoader[i].Name);
                _clothesLoader[i] = null;
                _clothesPath[i] = string.Empty;
            }
        }
        _clothesLoader.Clear();
        _needDestroyObjs.Clear();
    }

    public override bool IsDone()
    {
        // This is a logical AND over the bone loader and each non-null cloth loader, so a
        // character with no loaders counts as done.
        bool done = true;
        if (_boneLoader != null)
            done = done && _boneLoader.IsDone();
        for (int i = 0, imax = _clothesLoader.Count; i < imax; ++i)
        {
            if (_clothesLoader[i] != null)
                done = done && _clothesLoader[i].IsDone();
        }
        return done;

    }

    /// <summary>
    /// Calls callBack once the bone and every non-null cloth loader report done. The cloth branch
    /// calls next only when the completed count reaches the non-null count. If every slot is null,
    /// that branch calls next at once.
    /// </summary>
    public void IsDoneEx(System.Action callBack)
    {
        Async.Start()
        .Parallel((next) =>
        {
            if (_boneLoader != null)
                _boneLoader.IsDoneEx(next);
        },
        (next) =>
        {
            // The first count is the full slot count, used to walk the list. The second counts
            // only the non-null loaders and is the number of callbacks to wait for.
            int _ClothesLoaderLength = _clothesLoader.Count;
            int _ClothesLoaderLenght = GetclothesLoaderLenght(_clothesLoader);
            if (_ClothesLoaderLenght == 0)
            {
                next();
                return;
            }
            // The counter is captured by every callback below, so all of them share it. With 3
            // loaded slots out of 21, next runs on the third callback only.
            int loadIndex = 0;
            for (int i = 0; i < _ClothesLoaderLength; ++i)
            {
                if (_clothesLoader[i] != null)
                {
                    _clothesLoader[i].IsDoneEx(() =>
                    {
                        loadIndex += 1;
                        if (loadIndex == _ClothesLoaderLenght)
                            next();
                    });
                }
            }
        })
        .Then(() =>
        {
            if (callBack != null)
                callBack();
        });
    }

    //获取不为null的clothesloader的个数
    private int GetclothesLoaderLenght(List<AsynActorLoad> _clothesLoader)
    {
        int lenght = 0;
        for (int i = 0; i < _clothesLoader.Count; i++)
        {
            if (_clothesLoader[i] != null)
                lenght += 1;
        }
        return lenght;
    }

    public override GameObject BaseObjectInstance
    {
        get
        {
            if (_baseObject == null && _boneLoader != null && _boneLoader.BaseLoadObject != null)
            {
                // Built only once: after the first call, _baseObject is set and later reads return
                // it unchanged. Before the bone load has an object, this returns null.
                _boneObj = Object.Instantiate(_boneLoader.BaseLoadObject) as GameObject;
                
                _boneObj.transform.localPosition = Vector3.up * _raiseHeight;
                // The skeleton is wrapped in an empty parent named like the clone, so RaiseHeight
                // can offset it locally while the parent keeps the world position.
                _baseObject = new GameObject(_boneObj.name);
                _baseObject.transform.AddChild(_boneObj.transform);

                // Includes inactive transforms. Bone names must be unique in the skeleton, because
                // Dictionary.Add throws on a repeated key. GetBoneTransform needs this map, so
                // this getter must run before any bone lookup or BuildActor.
                _dicBonesTsf = new Dictionary<string, Transform>();
                Transform[] bones = _boneObj.GetComponentsInChildren<Transform>(true);
                for (int i = 0, imax = bones.Length; i < imax; ++i)
                    _dicBonesTsf.Add(bones[i].name, bones[i]);
            }
            return _baseObject;
        }
        set
        {
            _baseObject = value;
        }
    }

    public float RaiseHeight
    {
        get { return _raiseHeight; }
        set
        {
            // If the skeleton does not exist yet, the stored height is applied when
            // BaseObjectInstance creates it.
            _raiseHeight = value;
            if (_boneObj != null)
                _boneObj.transform.localPosition = Vector3.up * _raiseHeight;
        }
    }

    private void AddCloth(ClothesIdentifier id, string cloth)
    {
        // Assigning the same path again changes nothing. Slots start as null and are cleared to
        // empty, so any non-empty path passes this check.
        if (_clothesPath[(int)id] == cloth)
            return;
        //先删除之前的是为了保证两个相同的贴图时候，贴图可以更新
        RemoveCloth(id);

        _clothesPath[(int)id] = cloth;
        // The folder is the lowercased text before the first underscore, and the file name keeps
        // its case: "Hat_Head01" loads "Cloth/hat/Hat_Head01".
        var path = GetClothesPath(cloth) + cloth;
        _clothesLoader[(int)id] = ResourcesCollect.GetActorGenerateBaseLoad(path, false) as AsynActorLoad;
        // Only the four merged slots affect the combined mesh. Decorations are rebuilt through
        // their missing _dicClothesObj entry instead.
        if (IsSkinnedMesh(id))
        {
            _rebuildSkinnedMesh = true;
        }
    }
    private void RemoveCloth(ClothesIdentifier id)
    {
        AsynActorLoad loader = _clothesLoader[(int)id];
        if (loader != null)
        {
            ResourcesCollect.RemoveBaseLoad(loader.Name);
        }

        if (_dicClothesObj.ContainsKey(id))
        {
            if (_dicClothesObj[id] != null)
            {
                // Objects spawned for this slot are not destroyed here. They are queued for the
                // next BuildActor, and removing the entry lets BuildActor or BuildSkinnedMesh
                // spawn the new ones.
                _needDestroyObjs.AddRange(_dicClothesObj[id]);
            }
            _dicClothesObj.Remove(id);
        }
        _clothesPath[(int)id] = string.Empty;
        _clothesLoader[(int)id] = null;

        if (IsSkinnedMesh(id))
        {
            _rebuildSkinnedMesh = true;
        }

    }

    private string GetClothesPath(string cloth)
    {
        // Split always returns at least one element, so the empty-string return is reached only
        // through that guard.
        string[] result = cloth.ToLower().Split('_');
        if (result.Length > 0)
        {
            return ActorClothPath + result[0] + "/";
        }
        return string.Empty;

    }

    public Transform GetBoneTransform(string boneName)
    {
        // Returns null for an unknown name. It throws if BaseObjectInstance has not yet built the
        // bone map.
        if (_dicBonesTsf.ContainsKey(boneName))
            return _dicBonesTsf[boneName];
        return null;
    }

    public Transform SafeGetBoneTransform(string boneName)
    {
        Transform boneTransform = GetBoneTransform(boneName);
        // Falls back to the root object, so callers always get a transform to parent under.
        return boneTransform ?? BaseObjectInstance.transform;
    }

    private Transform GetDecorationParent(string cloth)
    {
        // The bone comes from the object's name. For a clone named "Hat_Head01(Clone)", the second
        // segment is "Head01(Clone)", and its first run of non-digits gives bone "Head". A name
        // without an underscore goes to the root.
        string[] infos = cloth.Split('_');
        if (infos.Length <= 1)
            return BaseObjectInstance.transform;

        string content = infos[1];
        Regex regex = new Regex(@"\D+");
        content = regex.Match(content).Value;
        return SafeGetBoneTransform(content);
    }

    private bool IsTwoSide(ClothesIdentifier id)
    {
        // For these slots, BuildDecoration attaches each direct child of the prefab to its own
        // bone by name, as well as the prefab root.
        return id == ClothesIdentifier.Fly || id == ClothesIdentifier.Shoulder ||
            id == ClothesIdentifier.Arm || id == ClothesIdentifier.Hold ||
            id == ClothesIdentifier.Waist || id == ClothesIdentifier.Calf;
    }

    private bool IsCombineMesh(ClothesIdentifier id)
    {
        // These four slots are merged into the skeleton's skinned mesh. Every other slot is
        // treated as a decoration.
        return id == ClothesIdentifier.Body || id == ClothesIdentifier.UBody ||
            id == ClothesIdentifier.LBody || id == ClothesIdentifier.Shoes;
    }

    private bool IsSkinnedMesh(ClothesIdentifier id)
    {
        return IsCombineMesh(id);
    }

    private bool IsDecoration(ClothesIdentifier id)
    {
        return !IsCombineMesh(id);
    }

    private List<AsynActorLoad> GetLoaders(bool isCombime)
    {
        // Slots are walked by index and cast to ClothesIdentifier, so the returned loaders follow
        // enum order, and that order decides submesh and material order in the merged mesh.
        List<AsynActorLoad> loader = new List<AsynActorLoad>();
        for (int i = 0, imax = _clothesLoader.Count; i < imax; ++i)
        {
            if (_clothesLoader[i] == null)
                continue;

            if (isCombime)
            {
                if (IsSkinnedMesh((ClothesIdentifier)i))
                    loader.Add(_clothesLoader[i]);
            }
            else
            {
                if (IsDecoration((ClothesIdentifier)i))
                    loader.Add(_clothesLoader[i]);
            }
        }
        return loader;
    }

    private MeshBoneInfo GetCombineMeshInfo()
    {
        List<AsynActorLoad> loader = GetLoaders(true);

        MeshBoneInfo mbInfo = new MeshBoneInfo();
        for (int i = 0; i < loader.Count; ++i)
        {
            AsynActorLoad mesh = loader[i];
            GameObject meshObject = mesh.BaseLoadObject as GameObject;
            SkinnedMeshRenderer[] renderers = meshObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            for (int j = 0, jmax = renderers.Length; j < jmax; ++j)
            {
                SkinnedMeshRenderer renderer = renderers[j];
                // Each submesh becomes its own combine entry, and the loader's full bone run is
                // appended once per entry. Materials are appended once per renderer, so they line
                // up with the submeshes only when each renderer has one material per submesh.
                for (int k = 0; k < renderer.sharedMesh.subMeshCount; ++k)
                {
                    CombineInstance ci;
                    ci = new CombineInstance();
                    ci.mesh = renderer.sharedMesh;
                    ci.subMeshIndex = k;
                    mbInfo.CombineList.Add(ci);

                    mbInfo.BoneList.AddRange(GetCombineBones(mesh));
                }
                mbInfo.MaterialList.AddRange(renderer.sharedMaterials);
            }
        }
        return mbInfo;
    }

    private Transform[] GetCombineBones(AsynActorLoad mesh)
    {
        List<Transform> boneList = new List<Transform>();
        // Bones are looked up by the names the loader carries, not by the renderer's own bones. A
        // name missing from the skeleton is logged and skipped, which shortens that run.
        for (int i = 0, imax = mesh.BoneNames.Length; i < imax; ++i)
        {
            string boneName = mesh.BoneNames[i];
            if (!_dicBonesTsf.ContainsKey(boneName))
            {
                D.LogError("蒙皮的骨骼与骨骼模型的没对上，网格：" + mesh.Name + "    骨骼：" + boneName);
                continue;
            }
            boneList.Add(_dicBonesTsf[boneName]);
        }
        return boneList.ToArray();
    }

    private void BuildSkinnedMesh()
    {
        if (_rebuildSkinnedMesh)
        {
            // The skeleton prefab must carry a SkinnedMeshRenderer on its root. The previous
            // merged mesh is destroyed right away before a new one replaces it.
            SkinnedMeshRenderer smr = _boneObj.GetComponent<SkinnedMeshRenderer>();
            MeshBoneInfo mbInfo = GetCombineMeshInfo();
            if (smr.sharedMesh != null)
                Object.DestroyImmediate(smr.sharedMesh);
            smr.sharedMesh = new Mesh();
            // The false arguments keep each entry as a separate submesh and ignore transform
            // matrices, so the vertices stay in their source mesh space.
            smr.sharedMesh.CombineMeshes(mbInfo.CombineList.ToArray(), false, false);
            smr.materials = mbInfo.MaterialList.ToArray();
            smr.bones = mbInfo.BoneList.ToArray();
            smr.quality = SkinQuality.Bone4;

            for (int i = 0, imax = _clothesLoader.Count; i < imax; ++i)
            {
                ClothesIdentifier id = (ClothesIdentifier)i;
                if (_clothesLoader[i] == null)
                    continue;
                if (IsDecoration(id))
                    continue;
                // An existing entry means the effects were already spawned. RemoveCloth drops the
                // entry when a slot changes, so only new slots get effects on a rebuild.
                if (_dicClothesObj.ContainsKey(id))
                    continue;
                if (_clothesLoader[i].EffectInfos == null)
                    continue;
                _dicClothesObj.Add(id, new List<GameObject>());
                for (int j = 0, jmax = _clothesLoader[i].EffectInfos.Length; j < jmax; ++j)
                {
                    if (_clothesLoader[i].EffectInfos[j] == null)
                        continue;

                    GameObject effect = Object.Instantiate(_clothesLoader[i].EffectInfos[j].EffectObj) as GameObject;
                    // An unknown attach bone falls back to the root, and the effect takes on that
                    // bone's layer.
                    Transform bone = SafeGetBoneTransform(_clothesLoader[i].EffectInfos[j].EffectAttachBone);

                    effect.name = _clothesLoader[i].EffectInfos[j].EffectObj.name;
                    effect.transform.SetParent(bone, false);
                    effect.SetLayer(bone.gameObject.layer);
                    _dicClothesObj[id].Add(effect);
                }
            }
            // Components are copied after the mesh and bones are set, so DynamicBone references
            // can be remapped to the live skeleton.
            AddSkinnedMeshScript();
            _rebuildSkinnedMesh = false;
        }
    }

    private void AddScript<T>(GameObject skinnedRenderer, System.Action<T, T> extendAction) where T : Component
    {
        // Every existing T on the target is removed first, so each rebuild holds only copies from
        // the current merged slots.
        T[] localComponent = skinnedRenderer.GetComponents<T>();
        if (localComponent != null)
        {
            for (int i = 0, imax = localComponent.Length; i < imax; ++i)
            {
                Object.DestroyImmediate(localComponent[i]);
            }
        }


        List<AsynActorLoad> loader = GetLoaders(true);
        for (int i = 0; i < loader.Count; ++i)
        {
            GameObject loaderObject = loader[i].BaseLoadObject as GameObject;
            T[] components = loaderObject.GetComponents<T>();
            if (components == null)
                continue;

            for (int j = 0, jmax = components.Length; j < jmax; ++j)
            {
                T realComponent = skinnedRenderer.AddComponent<T>();

                // Copies each public instance field by name from the prefab's component to the new
                // one. Reference fields still point into the prefab afterwards, which is why
                // extendAction exists.
                FieldInfo[] fieldInfos = realComponent.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                int fCount = fieldInfos.Length;
                System.Type oType = components[j].GetType();

                for (int k = 0; k < fCount; ++k)
                {
                    FieldInfo finfo = oType.GetField(fieldInfos[k].Name);
                    fieldInfos[k].SetValue(realComponent, finfo.GetValue(components[j]));
                }

                if (extendAction != null)
                {
                    extendAction(components[j], realComponent);
                }
            }
        }
    }

    private void AddTextureOffsetScript(GameObject skinnedRenderer)
    {
        AddScript<TextureOffset>(skinnedRenderer, null);
    }
    private void AddDynamicBoneScript(GameObject skinnedRenderer)
    {
        // Remaps DynamicBone's transform references from the prefab's bones to same-named bones in
        // the live skeleton. A missing root or reference object is logged and set to null, and a
        // missing exclusion is logged and dropped.
        AddScript<DynamicBone>(skinnedRenderer, (origin, target) =>
        {
            if (origin.m_Root != null)
            {
                Transform boneTransform = GetBoneTransform(origin.m_Root.name);
                if (boneTransform == null)
                {
                    D.LogError("骨骼丢失，软体脚本无法控制该骨骼：{0}", origin.m_Root.name);
                }
                target.m_Root = boneTransform;
            }

            if (origin.m_Exclusions != null)
            {
                target.m_Exclusions = new List<Transform>();
                for (int j = 0, jmax = origin.m_Exclusions.Count; j < jmax; ++j)
                {
                    Transform boneTransform = GetBoneTransform(origin.m_Exclusions[j].name);
                    if (boneTransform == null)
                    {
                        D.LogError("骨骼丢失，软体脚本无法控制该骨骼：{0}", origin.m_Exclusions[j].name);
                        continue;
                    }
                    target.m_Exclusions.Add(boneTransform);
                }
            }

            if (origin.m_ReferenceObject != null)
            {
                Transform boneTransform = GetBoneTransform(origin.m_ReferenceObject.name);
                if (boneTransform == null)
                {
                    D.LogError("骨骼丢失，软体脚本无法控制该骨骼：{0}", origin.m_ReferenceObject.name);
                }
                target.m_ReferenceObject = boneTransform;
            }
        });
    }

    private void AddSkinnedMeshScript()
    {
        AddTextureOffsetScript(_boneObj);
        AddDynamicBoneScript(_boneObj);
    }

    /// <summary>
    /// Spawns each loaded decoration slot that has no entry yet. Slots with an entry are left as
    /// they are, so repeated calls do not duplicate objects.
    /// </summary>
    private void BuildDecoration()
    {
        for (int i = 0, imax = _clothesLoader.Count; i < imax; ++i)
        {
            ClothesIdentifier id = (ClothesIdentifier)i;
            if (_clothesLoader[i] == null)
                continue;
            if (!IsDecoration(id))
                continue;
            if (_dicClothesObj.ContainsKey(id))
                continue;

            List<GameObject> objs = new List<GameObject>();



            GameObject obj = Object.Instantiate(_clothesLoader[i].BaseLoadObject) as GameObject;
            if (IsTwoSide(id))
            {
                // Children are collected before any reparenting, and each is moved out before the
                // root, so each is attached by its own name.
                for (int j = 0, jmax = obj.transform.childCount; j < jmax; ++j)
                {
                    Transform child = obj.transform.GetChild(j);
                    objs.Add(child.gameObject);
                }
            }
            objs.Add(obj);
            for (int j = 0; j < objs.Count; ++j)
            {
                GameObject cloth = objs[j];
                Transform cloneParentt = GetDecorationParent(cloth.name);
                cloth.transform.parent = cloneParentt;
                // The local transform is reset so the prefab sits exactly at the bone, and the
                // layer follows the bone's layer.
                cloth.transform.localPosition = Vector3.zero;
                cloth.transform.localRotation = Quaternion.identity;
                cloth.transform.localScale = Vector3.one;
                cloth.SetLayer(cloneParentt.gameObject.layer);
            }
            _dicClothesObj.Add(id, objs);
        }
    }

    /// <summary>
    /// Call after the loads are done and BaseObjectInstance has created the skeleton. Queued
    /// objects from removed slots go first, then the merged mesh is rebuilt if marked, then missing
    /// decorations are spawned.
    /// </summary>
    public void BuildActor()
    {
        for (int i = 0; i < _needDestroyObjs.Count; ++i)
            Object.Destroy(_needDestroyObjs[i]);
        _needDestroyObjs.Clear();
        BuildSkinnedMesh();
        BuildDecoration();
    }

    public void ChangeCloth(ClothesIdentifier id, string cloth)
    {
        if (_clothesPath[(int)id] == cloth)
            return;

        // A null or empty cloth only clears the slot. Otherwise AddCloth removes the old cloth
        // itself before loading the new one.
        if (!string.IsNullOrEmpty(_clothesPath[(int)id]))
            RemoveCloth(id);
        if (!string.IsNullOrEmpty(cloth))
            AddCloth(id, cloth);
        if (IsSkinnedMesh(id))
        {
            _rebuildSkinnedMesh = true;
        }
    }

    public void HideAllDressEffect()
    {
        if (_dicClothesObj == null)
            return;

        foreach (var vClothes in _dicClothesObj)
        {
            if(vClothes.Value == null)
                continue;
            var clothes = vClothes.Value;
            for (int i = 0, max = clothes.Count; i < max; i++ )
            {
                // CompareTag checks only each listed object itself, so a tagged child under an
                // untagged decoration stays visible.
                if (null != clothes[i] && clothes[i].CompareTag(GlobalDefines.DressEffectTag))
                {
                    clothes[i].SetActive(false);
                }
            }
        }
    }

    private const string ActorBonePath = "Bone/";
    private const string ActorClothPath = "Cloth/";

    /// <summary>
    /// This is indexed by (int)ClothesIdentifier. Entries start as null and return to empty when a
    /// slot is cleared.
    /// </summary>
    private string[] _clothesPath;

    /// <summary>
    /// 21 is only the initial capacity; the constructor sets the real length.
    /// </summary>
    private List<AsynActorLoad> _clothesLoader = new List<AsynActorLoad>(21);
    private BaseLoad _boneLoader;               

    /// <summary>
    /// Objects spawned for each slot, whether effects of merged slots or decoration instances.
    /// RemoveCloth uses it to queue them for destruction, and BuildActor uses it to avoid spawning
    /// twice.
    /// </summary>
    private Dictionary<ClothesIdentifier, List<GameObject>> _dicClothesObj = new Dictionary<ClothesIdentifier, List<GameObject>>();

    private Dictionary<string, Transform> _dicBonesTsf;
    private List<GameObject> _needDestroyObjs = new List<GameObject>();
    private float _raiseHeight = 0f;
    private GameObject _boneObj;

    /// <summary>
    /// Starts true so the first BuildActor always merges the mesh, even with no merged slot.
    /// </summary>
    private bool _rebuildSkinnedMesh = true;
}
