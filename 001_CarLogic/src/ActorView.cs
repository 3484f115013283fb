/*
 * Drives one character built by CharacterGenerate: it keeps the confirmed outfit, rebuilds the
 * mesh after clothing changes and records the shop template id of each worn item. Each clothing
 * operation copies the paths into a working array and lets ChangeClothesLogic adjust them. It then
 * ends in SetupClothes, which pushes every slot into the generator and starts one shared coroutine
 * that waits for loading and calls BuildMesh. Callbacks queued while a rebuild is pending all run
 * once, after the next BuildMesh. Init must run before any other member, since it sets the
 * generator, the animation and the clothes cache.
 */
using AdditionalMethod;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Actor视图控制
/// </summary>
public class ActorView : AbstractView
{
    private bool _rebuildMesh = true;
    private CharacterGenerate _generate;
    private Animation _animation;
    private List<Action> _buildMeshFinish = new List<Action>();
    private Coroutine _waitBuildMeshCoroutine;
    private string[] _currentClothesCache;
    private SexType _sex;
    private bool _isRacing;
    /// <summary>
    /// Holds one entry per clothing slot, 21 in all like _tmpClothes; int.MinValue marks a slot
    /// with no item, which is also what BuildMesh writes for empty paths.
    /// </summary>
    private List<int> _clothesId = new List<int>(Enumerable.Repeat(int.MinValue, 21).ToArray());
    /// <summary>
    /// Created per instance and used as this actor's key in ActorManager.
    /// </summary>
    private Guid _uniqueID = Guid.NewGuid();

    public SexType Sex { get { return _sex; } }
    public bool IsRacing { get { return _isRacing; } }
    public Guid UniqueID { get { return _uniqueID; } }
    public object UserData { get; set; }

    public CharacterGenerate ActorGenerate { get { return _generate; } }
    public Animation ActorAnimation { get { return _animation; } }

    public List<int> ClothesId { get { return _clothesId; } }

    /// <summary>
    /// 这段是需要临时用的，用的时候拷贝当前的衣服序列，然后把需要更新的更新掉，指向
    /// 这个临时列表，如果确认试换装，则需要把当前的临时列表更新到当前列表缓存。
    /// 如果放弃试换装，则需要把当前列表还原到临时列表中。更新Mesh则指向当前的临时
    /// 缓存表。
    /// </summary>
    private string[] _tmpClothes = new string[21];

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Stops the pending rebuild on the shared view that runs it and releases the generator.
    /// _buildMeshFinish is set to null, so queued callbacks are skipped. Finally this actor is
    /// removed from ActorManager.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        if (_waitBuildMeshCoroutine != null)
        {
            Singleton<GlobalDelegate>.Instance.View.StopCoroutine(_waitBuildMeshCoroutine);
        }
        _waitBuildMeshCoroutine = null;

        if (_generate != null)
        {
            _generate.OnDestory(0);
        }
        _generate = null;
        _buildMeshFinish = null;

        Singleton<ActorManager>.Instance.DestroyActor(_uniqueID);
    }

    protected IEnumerator WaitForBuildMesh()
    {
        // Waits until the generator has loaded; _rebuildMesh turning false ends the wait early.
        // The first frame is always waited, so the routine never ends inside StartCoroutine and
        // the handle stored after it is cleared below.
        yield return null;
        while (_rebuildMesh && _generate != null && !_generate.IsDone())
        {
            yield return null;
        }
        // The handle is cleared before BuildMesh, so a finish callback that calls SetupClothes
        // starts a new wait instead of being dropped.
        _waitBuildMeshCoroutine = null;
        if (_generate != null)
        {
            BuildMesh();
        }
    }

    protected void BuildMesh()
    {
        // Clearing the flag first means a later SetupClothes sets it again and forces the next
        // wait.
        _rebuildMesh = false;
        _generate.BuildActor();
        float height = ChangeClothesLogic.GetClothesHeight(_generate.ClothesPath, _isRacing);
        _generate.RaiseHeight = height;

        if (_buildMeshFinish != null)
        {
            // Callbacks are copied and the list is cleared before they run. A callback that queues
            // another change is then kept for the next build, instead of running now or changing
            // the list during the loop.
            Action[] callbacks = _buildMeshFinish.ToArray();
            _buildMeshFinish.Clear();
            for (int i = 0; i < callbacks.Length; i++)
            {
                if (callbacks[i] != null)
                {
                    callbacks[i]();
                }
            }
        }
        // Each non-empty path is mapped to a template id through ShopDataManager; for example, an
        // empty slot 3 leaves _clothesId[3] at int.MinValue.
        for (int i = 0; i < _generate.ClothesPath.Length; i++)
        {
            if (!string.IsNullOrEmpty(_generate.ClothesPath[i]))
            {
                _clothesId[i] = ShopDataManager.GetInstance().GetTemplateIdByPicPath(_generate.ClothesPath[i]);
            }
            else
            {
                _clothesId[i] = int.MinValue;
            }
        }
    }

    
    /// <summary>
    /// When isTry is false, each path is also stored in _currentClothesCache, which RestoreTry
    /// returns to, so clothesPath must then fit that cache. A try leaves the cache untouched.
    /// </summary>
    protected void SetupClothes(string[] clothesPath, bool isTry, Action finishCallback)
    {
        _rebuildMesh = true;
        // 更新试换装缓存到对应的槽位
        int len = clothesPath.Length;
        for (int i = 0; i < len; i++)
        {
            _generate.ChangeCloth((ClothesIdentifier)i, clothesPath[i]);

            if (!isTry)
            {
                _currentClothesCache[i] = clothesPath[i];
            }
        }

        if (finishCallback != null)
        {
            _buildMeshFinish.Add(finishCallback);
        }

        // Only one wait runs at a time; later calls just queue their callback and set _rebuildMesh
        // again.
        if (_waitBuildMeshCoroutine == null)
        {
            _waitBuildMeshCoroutine = Singleton<GlobalDelegate>.Instance.View.StartCoroutine(WaitForBuildMesh());
        }
    }

    #region // public stuff
    public void Init(SexType sex, bool isRacing, CharacterGenerate generate)
    {
        _sex = sex;
        _isRacing = isRacing;
        _generate = generate;
        // The Animation is taken from the first child of the generated root object.
        _animation = generate.BaseObjectInstance.transform.GetChild(0).GetComponent<Animation>();
        _currentClothesCache = new string[generate.ClothesPath.Length];
        // This copy is the confirmed outfit that RestoreTry goes back to.
        Array.Copy(generate.ClothesPath, _currentClothesCache, generate.ClothesPath.Length);
        _rebuildMesh = true;
        _waitBuildMeshCoroutine = Singleton<GlobalDelegate>.Instance.View.StartCoroutine(WaitForBuildMesh());
    }

    public void Release()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public void HideAllDressEffect()
    {
        if (_generate != null)
        {
            _generate.HideAllDressEffect();
        }
    }

    public string[] GetCurrentClothes()
    {
        return _generate.ClothesPath;
    }

    /// <summary>
    /// Works on a copy of the worn paths in _tmpClothes, so _currentClothesCache keeps the
    /// confirmed outfit until ConfirmTry.
    /// </summary>
    public void TryClothes(string[] clothesPath, Action finishCallback = null)
    {
        // 拷贝已经存在的资源路径
        Array.Copy(_generate.ClothesPath, _tmpClothes, _generate.ClothesPath.Length);
        // 换装逻辑操作
        ChangeClothesLogic.ChangeClothes(_sex, clothesPath, ref _tmpClothes);

        // 更新Mesh并在更新完后执行回调
        SetupClothes(_tmpClothes, true, finishCallback);
    }

    public void ConfirmTry()
    {
        // The generator's current paths, including any tried items, become the confirmed outfit.
        Array.Copy(_generate.ClothesPath, _currentClothesCache, _generate.ClothesPath.Length);
    }

    public void RestoreTry(Action finishCallback = null)
    {
        // 关掉了当前缓存，也变更给当前缓存，所以确认的资源不用动。
        // 指向当前缓存，最后执行完成的回调
        SetupClothes(_currentClothesCache, false, finishCallback);
    }

    /// <summary>
    /// Replaces the whole outfit rather than merging with what is worn; RemoveUnnecessaryClothes
    /// adjusts the copy before it is applied.
    /// </summary>
    public void ResetClothes(string[] clothesPath, bool isTry, Action finishCallback)
    {
        Array.Copy(clothesPath, _tmpClothes, clothesPath.Length);
        ChangeClothesLogic.RemoveUnnecessaryClothes(ref _tmpClothes);
        SetupClothes(_tmpClothes, isTry, finishCallback);
    }

    public void ChangeClothes(string[] clothesPath, Action finishCallback = null)
    {
        Array.Copy(_generate.ClothesPath, _tmpClothes, _generate.ClothesPath.Length);
        ChangeClothesLogic.ChangeClothes(_sex, clothesPath, ref _tmpClothes);
        SetupClothes(_tmpClothes, false, finishCallback);
    }

    public void RemoveClothes(ClothesIdentifier[] clothesId, Action finishCallback = null)
    {
        Array.Copy(_generate.ClothesPath, _tmpClothes, _generate.ClothesPath.Length);
        ChangeClothesLogic.TakeOffClothes(_sex, clothesId, ref _tmpClothes);
        SetupClothes(_tmpClothes, false, finishCallback);
    }

    public void RemoveClothes(string[] clothesPath, Action finishCallback = null)
    {
        // Converts each path to a ClothesIdentifier through SuitConfig and then removes by slot
        // through the other overload.
        int len = clothesPath.Length;
        ClothesIdentifier[] cids = new ClothesIdentifier[len];
        for (int i = 0; i < len; i++)
        {
            ClothesIdentifier cid =  SuitConfig.PicPathToIdentifier(clothesPath[i]);
            cids[i] = cid;
        }

        RemoveClothes(cids, finishCallback);
    }

    /// <summary>
    /// Looks the bone up through the generator: female actors use Rhold and all others use Lhold.
    /// </summary>
    public Transform GetRaceHandEffectTsf()
    {
        if (_sex == SexType.female)
        {
            return _generate.SafeGetBoneTransform("Rhold");
        }
        else
        {
            return _generate.SafeGetBoneTransform("Lhold");
        }
    }

    /// <summary>
    /// Makes the same bone-name choice from the given sex, but searches the transforms returned by
    /// GetChildren(true) on this object instead of asking the generator.
    /// </summary>
    public Transform GetRaceHandEffectTsf(SexType sex)
    {
        if (sex == SexType.female)
        {
            return transform.GetChildren(true).Find(tsf => tsf.name == "Rhold");
        }
        else
        {
            return transform.GetChildren(true).Find(tsf => tsf.name == "Lhold");
        }
    }

    #endregion
}
