/*
 * Drives a pet model's animation and placement. On enable, a performer registers itself in a
 * static map keyed by pet id and plays a paired special animation if a partner pet is present.
 * Otherwise it plays a queued clip list chosen by the current strategy, and picks a new list
 * whenever the animation has stopped. SetPlace positions the pet from a table row for the place
 * and show type. In the racing place, a fixed-update coroutine eases the pet's offset and yaw
 * using the car view supplied through GetRacingCarView, with a speed-driven distance set in
 * Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(PetView))]
public class PetPerformer : MonoBehaviour
{
    /// <summary>
    /// Enabled performers grouped by pet id and shared by all instances. checkAndShowSpeacailAnim
    /// reads it to find partner pets, and OnDisable removes lists that become empty.
    /// </summary>
    private static Dictionary<int, List<PetPerformer>> _dicAllPetPerfomers = new Dictionary<int, List<PetPerformer>>();

    public enum PetShowType
    {
        None = -1,//无展示样式
        Ground = 0,//地面
        Fly = 1,//飞行
        Specail = 2,//特殊
    }

    public enum PerformPlace
    {
        None = -1,
        MainScene = 0,// 主界面 ***
        RankNormal = 1,
        RankShowLoveLeft = 2,// 排行榜秀恩爱左边
        RankShowLoveRight = 3,// 排行榜秀恩爱右边
        Bag = 4,//背包
        PlayerInfoLeft = 5,//玩家信息左侧（没有使用）
        PlayerInfoRight = 6,//玩家信息右侧（没有使用）
        LoversZoneLeft = 7,//情侣空间左侧
        LoversZoneRight = 8,//情侣空间右侧
        SeasonMain = 9,//赛季界面
        SeasonRank = 10,//赛季排行榜界面
        MallScene = 11,//商城角色界面
        MallCarScene = 12,//商城车辆改装界面
        PVP = 13,//PVP相关界面
        PetHouse = 14,//宠物之家
        PetBag = 15,//宠物背包
        Racing = 16,//单人赛车场景

        CoupleRacingLeft = 17,//双人赛车左侧
        CoupleRacingRight = 18,//双人赛车右侧
        RaceEnd = 19,
        CoupleRaceEndLeft = 20,
        CoupleRaceEndRight = 21,
        PlayerInfoMale = 22,//玩家信息男方一侧 (22, 23: next free values, nothing shows them)
        PlayerInfoFemale = 23,//玩家信息女方一侧
    }

    /// <summary>
    /// rand.Next excludes its upper bound, so the standby clip is queued one to three times.
    /// </summary>
    public const int RandomMinTimes = 1;//随机的时候随机数最小
    public const int RandomMaxTimes = 4;//随机的时候随机数最大
    public const float CarRacingForceBaice = 15766f;

    /// <summary>
    /// Set once a special animation plays; while it is true, OnEnable skips the random queue.
    /// </summary>
    private bool _isShowSpecail = false;//是否播放特殊状态

    [SerializeField]
    private PerformPlace _curPlace = PerformPlace.None;//当前表演地点
    [SerializeField]
    private PetShowType _curShowType = PetShowType.None;//当前展示的类型
    private PetView _curPet = null;//当前宠物模型控制
    private Animation _animation;//当前动画
    private PetAnimationCfg _animCfg;//动画配置表信息
    private System.Random _rand;//随机数控制器
    /// <summary>
    /// Returns the next clip list: randomStrategy by default, or specailStrategy after
    /// SetAnimationStrategy is given a list.
    /// </summary>
    private Func<string[]> _funcAnimationStrategy;//动画队列策略
    private bool _isStartedFollow;
    public PerformPlace CurPlace
    {
        get { return _curPlace; }
        set { _curPlace = value; }
    }

    /// <summary>
    /// 表示的类型
    /// </summary>
    public PetShowType CurShowType
    {
        get { return _curShowType; }
        set { _curShowType = value; }
    }

    /// <summary>
    /// Awake calls SetAnimationStrategy before _animation is assigned, so that call only installs
    /// the default strategy. A missing animation config logs an error and disables the component
    /// before any clips are set up.
    /// </summary>
    public void Awake()
    {
        SetAnimationStrategy(null);
        _curPet = this.gameObject.GetComponent<PetView>();
        _animation = _curPet.Animation;
        _animCfg = TableReader.GetInfo<PetAnimationCfg>(_curPet.ID);
        if (_animCfg == null)
        {
            D.LogError("宠物动画配置表没找到该宠物，id：" + _curPet.ID);
            this.enabled = false;
            return;
        }
        // Makes every clip play once, so isPlaying turns false at the end of a queue and Update
        // can pick the next one.
        onceAllAnimation();
    }

    /// <summary>
    /// 生命周期
    /// </summary>
    public void Start()
    {
        if (_curPet == null)
        {
            return;
        }
        if (!_animCfg.IsVaild())
        {
            return;
        }
    }

    /// <summary>
    /// 生命周期
    /// </summary>
    public void Update()
    {
        if (_curPet == null)
        {
            return;
        }
        if (!_animCfg.IsVaild())
        {
            return;
        }
        if (!_animation.isPlaying)
        {
            RandomAnimation();
        }
        if (_curPlace == PerformPlace.Racing && !_isStartedFollow)
        {
            StartFollow();
        }
        if (GetRacingCarView == null)
            return;
        // A non-zero N2State level fixes the speed at 80, which SetSpeed turns into a distanceZ of
        // -0.8. Otherwise, while not drifting and with throttle at or above 0, the speed is the
        // drop in linear velocity per second since the last frame. For example, velocity going
        // from 30 to 29 over 0.02 s gives 50 and a distanceZ of -0.5; speeding up gives negative
        // values, which clamp to 0.
        if (GetRacingCarView().carState.N2State.Level != 0)
        {
            SetSpeed(80);
        }
        else if (!GetRacingCarView().carState.Drift)
        {
            if (GetRacingCarView().carState.Throttle >= 0)
            {
                SetSpeed((PetSpeedLastTime - GetRacingCarView().carState.LinearVelocity) / Time.deltaTime);
                PetSpeedLastTime = GetRacingCarView().carState.LinearVelocity;
            }
        }
    }

    /// <summary>
    /// 生命周期
    /// </summary>
    public void OnEnable()
    {
        if (_curPet == null)
        {
            return;
        }
        // Seeding with the instance id gives each performer its own random sequence, restarted
        // each time it is enabled.
        _rand = new System.Random(GetInstanceID());
        // Runs before this performer joins the shared map, so it does not find itself among the
        // live performers.
        checkAndShowSpeacailAnim();//查看是否播放宠物行为动画
        if (!_isShowSpecail)
        {
            RandomAnimation();//播放一个随机的动画队列
        }
        if (!_dicAllPetPerfomers.ContainsKey(_curPet.ID))
        {
            _dicAllPetPerfomers[_curPet.ID] = new List<PetPerformer>();
        }
        _dicAllPetPerfomers[_curPet.ID].Add(this);
    }

    /// <summary>
    /// 生命周期
    /// </summary>
    public void OnDisable()
    {
        // Following is stopped before the null check, so the coroutine ends even when no pet view
        // was found.
        StopFollow();
        if (_curPet == null)
        {
            return;
        }
        if (!_dicAllPetPerfomers.ContainsKey(_curPet.ID))
        {
            return;
        }
        if (!_dicAllPetPerfomers[_curPet.ID].Contains(this))
        {
            return;
        }
        _dicAllPetPerfomers[_curPet.ID].Remove(this);
        if (_dicAllPetPerfomers[_curPet.ID].Count <= 0)
        {
            _dicAllPetPerfomers.Remove(_curPet.ID);
        }
    }

    /// <summary>
    /// 设置地点后更新位置
    /// </summary>
    /// <param name="place"></param>
    public void SetPlace(PerformPlace place)
    {
        _curPlace = place;
        UpdatePos();
    }

    /// <summary>
    /// 设置展示信息（同时设置了地点和类型）
    /// </summary>
    /// <param name="place"></param>
    /// <param name="showType"></param>
    public void SetPlace(PerformPlace place, PetShowType showType)
    {
        _curPlace = place;
        _curShowType = showType;
        UpdatePos();
    }

    /// <summary>
    /// 更新位置
    /// </summary>
    public void UpdatePos()
    {
        if (_curPet == null)
        {
            return;
        }
        if (_curPlace == PerformPlace.None)
        {
            return;
        }
        if (_curShowType == PetShowType.None)
        {
            return;
        }
        // The row is looked up by the place's enum name, for example "MainScene", and supplies a
        // position and rotation for each show type.
        PetPlacePosition tmpPosInfo = TableReader.GetInfo<PetPlacePosition>(_curPlace.ToString());
        _curPet.SetPosRotOffset(tmpPosInfo.GetPos(_curShowType), tmpPosInfo.GetRot(_curShowType));
    }

    /// <summary>
    /// 随机一个动画队列
    /// </summary>
    public void RandomAnimation()
    {
        // A racing pet plays the racing clips and ignores the strategy.
        if (_curPet.IsRacing)
        {
            playAnimation(_animCfg.racing);
            return;
        }

        string[] animationClips = null;
        if (_funcAnimationStrategy != null)
        {
            animationClips = _funcAnimationStrategy();
        }
        if (animationClips != null && animationClips.Length > 0)
        {
            playAnimation(animationClips);
        }
    }

    /// <summary>
    /// 动画从头到位只跑一次
    /// </summary>
    private void onceAllAnimation()
    {
        System.Collections.IEnumerator tmpAnimationStates = _animation.GetEnumerator();
        _animation.wrapMode = WrapMode.Once;
        while (tmpAnimationStates.MoveNext())
        {
            AnimationState tmpAnimationState = (AnimationState)tmpAnimationStates.Current;
            tmpAnimationState.clip.wrapMode = WrapMode.Once;
        }
    }

    /// <summary>
    /// 随机策略：默认策略
    /// </summary>
    /// <returns>随机出来的动画队列</returns>
    private string[] randomStrategy()
    {
        // Queues standby one to three times, then one random clip. For example, draws of 2 and 0
        // give [standby, standby, random[0]]. With no random clips configured, the result is null
        // and nothing is queued.
        System.Random rand = _rand;
        List<string> tmpClips = new List<string>();
        int intfRand = rand.Next(RandomMinTimes, RandomMaxTimes);//站立的调用次数
        for (int i = 0; i < intfRand; i++)
        {
            tmpClips.Add(_animCfg.standby);
        }
        if (_animCfg.random.Length <= 0)
        {
            return null;
        }
        int intRand = rand.Next(0, _animCfg.random.Length);
        tmpClips.Add(_animCfg.random[intRand]);
        return tmpClips.ToArray();
    }

    /// <summary>
    /// 随机策略：特殊策略
    /// </summary>
    /// <returns></returns>
    string[] specailList = null;
    /// <summary>
    /// Returns the fixed list set by SetAnimationStrategy, replayed each time the queue ends; with
    /// no list set, it shows a debug message and returns null.
    /// </summary>
    private string[] specailStrategy()
    {
        if (specailList == null)
        {
            MsgBox.ShowDebug("没有指定动画队列喔");
            return null;
        }
        return specailList;
    }

    /// <summary>
    /// 播放一套动画队列
    /// </summary>
    /// <param name="anims">动画队列</param>
    private void playAnimation(params string[] anims)
    {
        if (anims == null)
        {
            return;
        }
        if (anims.Length <= 0)
        {
            return;
        }
        if (_animation == null)
        {
            return;
        }
        // Stopping first drops any clips still queued, so the new list starts right away instead
        // of after the old one.
        _animation.Stop();
        int tmpLen = anims.Length;
        for (int i = 0; i < tmpLen; i++)
        {
            _animation.PlayQueued(anims[i]);
        }
    }

    /// <summary>
    /// 查看并播放宠物有没有关联动画
    /// </summary>
    private void checkAndShowSpeacailAnim()
    {
        if (_curPet == null)
        {
            return;
        }
        //自己放一个特殊动画
        Dictionary<int, string>.Enumerator dicAnimationEnumerator = _animCfg.SpecailAnim.GetEnumerator();
        // The first pass starts this pet's special clip for the first configured partner id that
        // has any live performer. The second pass makes every other live performer whose config
        // names this pet start its own clip, so both sides of a pair react.
        while (dicAnimationEnumerator.MoveNext())
        {
            if (_dicAllPetPerfomers.ContainsKey(dicAnimationEnumerator.Current.Key))
            {
                //找到宠物动作配置表对应宠物的需要播放的动作
                setShowSpeacailAnim(dicAnimationEnumerator.Current.Value);
                break;
            }
        }
        //别人有自己的特殊动画
        Dictionary<int, List<PetPerformer>>.ValueCollection dicValue = _dicAllPetPerfomers.Values;
        Dictionary<int, List<PetPerformer>>.ValueCollection.Enumerator dicValueEnumerator = dicValue.GetEnumerator();
        while (dicValueEnumerator.MoveNext())
        {
            List<PetPerformer> tmpList = dicValueEnumerator.Current;
            int tmpListLen = tmpList.Count;
            for (int i = 0; i < tmpListLen; i++)
            {
                PetPerformer tmpPetPerformer = tmpList[i];
                if (tmpPetPerformer != this && tmpPetPerformer._animCfg.SpecailAnim.ContainsKey(_curPet.ID))
                {
                    tmpPetPerformer.setShowSpeacailAnim(tmpPetPerformer._animCfg.SpecailAnim[_curPet.ID]);
                }
            }
        }
    }

    /// <summary>
    /// 设置宠物特行为动画
    /// </summary>
    /// <param name="name">动画名</param>
    private void setShowSpeacailAnim(string name)
    {
        // Plays one clip without queueing; Update starts a new queue once it ends.
        _isShowSpecail = true;
        _animation.Stop();
        _animation.Play(name);
    }

    /// <summary>
    /// 设置动画队列策略
    /// </summary>
    /// <param name="list">动画队列</param>
    public void SetAnimationStrategy(params string[] list)
    {
        //停止动画并且删除策略
        if (_animation != null)
        {
            _animation.Stop();
        }
        // A null list, including a params call with null, restores randomStrategy. Any array, even
        // an empty one, installs specailStrategy, and an empty list plays nothing. The Stop above
        // lets Update apply the new strategy on the next frame.
        specailList = list;
        if (specailList == null)
        {//如果特别列表指向null那么设置为随机调用策略
            _funcAnimationStrategy = randomStrategy;
        }
        else
        {//如果动画播放队列不需要null那么设置为默认队列调用策略
            _funcAnimationStrategy = specailStrategy;
        }
    }

    /// <summary>
    /// 恢复为默认动画调用策略
    /// </summary>
    public void RestoreDefaultAnimationStrategy()
    {
        SetAnimationStrategy(null);
    }

    /// <summary>
    /// 宠物播放站立动画
    /// </summary>
    public void PlayStandAnimationStrategy()
    {
        // Passes the single standby clip as a one-item list, so the pet repeats standby through
        // the fixed-list strategy.
        SetAnimationStrategy(_animCfg.standby);
    }

    void OnDestroy()
    {
        StopCoroutine("UpdataFollow");
    }

    /// <summary>
    /// Records the current world position and the parent's yaw as the baseline the follow coroutine
    /// compares against. The coroutine is started by name so that StopFollow and OnDestroy can stop
    /// it by name.
    /// </summary>
    public void StartFollow()
    {
        _isStartedFollow = true;
        _lastPoint = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        _lastAngle = transform.parent.rotation.eulerAngles.y;
        StartCoroutine("UpdataFollow");
    }

    public void StopFollow()
    {
        StopCoroutine("UpdataFollow");
        UpdatePos();
        _isStartedFollow = false;
    }

    /// <summary>
    /// Maps speed to a backward offset: distanceZ = clamp(-0.01 × speed, -0.9, 0). For example, 50
    /// gives -0.5, 120 gives -0.9, and a negative speed gives 0.
    /// </summary>
    public void SetSpeed(float speed)
    {
        distanceZ = Mathf.Clamp(speed * -0.01f, -0.9f, 0);
    }

    float distanceZ;
    float distanceY;
    float angleY;
    Vector3 _lastPoint;
    float _lastAngle;
    public delegate CarView GetRacingCarViewDelegate();
    public GetRacingCarViewDelegate GetRacingCarView;
    float PetSpeedLastTime = 0;
    /// <summary>
    /// On each fixed step, eases the pet's offset toward the table position plus distanceY and
    /// distanceZ, and turns its local yaw toward angleY. On every fifth step it re-samples, because
    /// count runs 0 to 4. While drifting, a yaw change of more than 10 degrees sets angleY to ±60;
    /// otherwise angleY is 0. A height drop of more than 1 unit sets distanceY to 0.15, and a rise
    /// of more than 1 unit sets it to -0.4.
    /// </summary>
    System.Collections.IEnumerator UpdataFollow()
    {
        // A None show type falls back to Ground for the position lookup.
        PetShowType tmpPPPS = _curShowType == PetShowType.None ? PetShowType.Ground : _curShowType;
        PetPlacePosition tmpPosInfo = TableReader.GetInfo<PetPlacePosition>(_curPlace);
        Vector3 zeroPoint = tmpPosInfo.GetPos(tmpPPPS);
        int count = 0;
        while (true)
        {
            yield return new WaitForFixedUpdate();
            // Maximum turn per fixed step, in degrees: 1 normally and 0.2 while drifting.
            float lerpTime = 1;
            if (GetRacingCarView().carState.Drift)
                lerpTime = 0.2f;
            if (count > 3)
            {
                var jaja = _lastAngle - transform.parent.rotation.eulerAngles.y;
                if (GetRacingCarView().carState.Drift)
                {
                    if (jaja > 10)
                    {
                        angleY = 60;
                    }
                    else if (jaja < -10)
                    {
                        angleY = -60;
                    }
                    else if (jaja > 9)
                    {
                        angleY = 0;
                    }
                    else if (jaja < -9)
                    {
                        angleY = 0;
                    }
                    else
                    {
                        angleY = 0;
                    }
                }
                else
                {
                    angleY = 0;
                }
                if (_lastPoint.y - transform.position.y > 1)
                {
                    distanceY = 0.15f;
                }
                else if (_lastPoint.y - transform.position.y < -1)
                {
                    distanceY = -0.4f;
                }
                else
                {
                    distanceY = 0;
                }
                _lastPoint = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                _lastAngle = transform.parent.rotation.eulerAngles.y;
                count = 0;
            }
            else
            {
                count++;
            }

            // Moves 0.01 per step while the offset is behind the target in z, and 0.02 otherwise.
            _curPet.PosOffset = Vector3.MoveTowards(_curPet.PosOffset, new Vector3(zeroPoint.x, zeroPoint.y + distanceY, zeroPoint.z + distanceZ), _curPet.PosOffset.z < zeroPoint.z + distanceZ ? 0.01f : 0.02f);
            Quaternion tempLocalEulerAngles = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(new Vector3(0, angleY, 0)), lerpTime);
            transform.localRotation = tempLocalEulerAngles;
        }
    }
}
