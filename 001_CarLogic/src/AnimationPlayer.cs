/*
 * Drives the looping idle animation of a character model that uses Unity's legacy Animation
 * component. Clip names come from an AnimationsConfigContainer looked up for the first child, and
 * are sorted into per-scene lists held in _animGroups, whose order matches the AnimationGroup
 * values 0 to 9. Every frame, Update stops any "Big" clip. Then, once the queued cycle has run out
 * or nothing is playing, OnUpdate picks a new cycle by the current group: lovers playback on two
 * models, a clothes-specific exclusive set, a single standby, a full sequence, or a random
 * standby-then-relax run. Callers set the group with SetCurAnimGroup, and for the lovers groups
 * they must first call SetLover and the Set...Animations methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarLogic;
using Object = UnityEngine.Object;

public class AnimationPlayer : MonoBehaviour
{
    /// <summary>
    /// 动画组
    /// </summary>
    public enum AnimationGroup
    {
        //无动画，为了先获取到动画配置
        None = -1,
        /// <summary>
        /// 选角
        /// </summary>
        ChooseRoleScene,
        /// <summary>
        /// 大厅90%时间展示的动作
        /// </summary>
        MainScene,
        /// <summary>
        /// 商城动作
        /// </summary>
        MallScene,
        /// <summary>
        /// 抢车位动作
        /// </summary>
        RobParkingScene,
        /// <summary>
        /// 个人信息界面动作
        /// </summary>
        PlayerInfo,
        /// <summary>
        /// 多人游戏房间动作
        /// </summary>
        PvpRoom,
        /// <summary>
        /// 会员商城动作
        /// </summary>
        VipMallShow,
        /// <summary>
        /// 会员奖励领取动作
        /// </summary>
        VipBackShow,

		/// <summary>
		/// HandHold and HandHoldMall are chosen by SetCurAnimGroup in place of the requested group
		/// when the model holds an item; their values 8 and 9 index the hand-hold lists.
		/// </summary>
		HandHold,

		HandHoldMall,

		/// <summary>
		/// LoversZone and LoversRoom have no list in _animGroups; OnUpdate sends them to their own
		/// two-model routines before any index lookup.
		/// </summary>
		LoversZone,

		LoversRoom,

        /// <summary>
        /// 不走这个流程
        /// </summary>
        All,
        // The VIP show window's names: with wings the model is shown from the back.
        Sit = VipBackShow,
        /// <summary>
        /// These aliases share the numeric values of VipBackShow and VipMallShow, so they select
        /// the same lists and the same sequence playback.
        /// </summary>
        Ironsight = VipMallShow
    }

    //为保证执行顺序同AnimationGroup定义保持一致
    private List<List<string>> _animGroups;

    /// <summary>
    /// Each group list holds the clips of its standby key first and its action key after, so index
    /// 0 is the first standby clip and later indices are the actions that PlayAnimationsRandom and
    /// PlayAnimationOnce pick from.
    /// </summary>
    private List<string> _chooseRoleSceneAnims = new List<string>();

    private List<string> _mainSceneAnims = new List<string>();

    private List<string> _mallSceneAnims = new List<string>();

    private List<string> _robParkingSceneAnims = new List<string>();

    private List<string> _playerInfoAnims = new List<string>();

    private List<string> _pvpRoomAnims = new List<string>();

    private List<string> _vipMallShowAnims = new List<string>();

    private List<string> _vipBackShowAnims = new List<string>();

    private List<string> _handholdAnims = new List<string>();

    private List<string> _handholdMallAnims = new List<string>();

    /// <summary>
    /// The four lovers lists are filled only through SetLoversZoneAnimations and
    /// SetLoversRoomAnimations, never from the config container.
    /// </summary>
    private List<string> _loversZoneStandby = new List<string>();

    private List<string> _loversZoneRelax = new List<string>();

    private List<string> _loversRoomStandby = new List<string>();

	private List<string> _loversRoomRelax = new List<string>();

    //都个人信息、都别人信息、换装提示3处共用
    private GameObject _go;

    /// <summary>
    /// 外部指定具体动画组
    /// </summary>
    public AnimationGroup _curAnimGroup = AnimationGroup.MainScene;

    /// <summary>
    /// Timer pair: OnUpdate starts a new cycle once Time.time passes _beginTime plus
    /// _animationsLength plus 0.1 s, so each cycle routine that queues clips resets _beginTime and
    /// sums the lengths of what it queues.
    /// </summary>
    private float _beginTime;
    private float _animationsLength;

    /// <summary>
    /// Holds the ';'-split names from the last PlayAnimationByName call, so that
    /// PlayAnimationsLoversZone can replay them per lover while tempBoolIsFrom is set.
    /// </summary>
    public string[] tempAnimation=new string[] { };//情侣区保存动画

    private AnimationsConfigContainer _configContainer;

    private ActorView _actorView;

    private ExclusiveAnimationInfo _exclusiveAnim;

    /// <summary>
    /// Keyed by the DressUpType name; the hand dictionary uses the same names prefixed with
    /// PRE_HAND, matching the config keys used when the model holds something.
    /// </summary>
    private Dictionary<string, List<string>> _dressUpAnims = new Dictionary<string, List<string>>();
    private Dictionary<string, List<string>> _handDressUpAnims = new Dictionary<string, List<string>>();

    /// <summary>
    /// Index 0 is this model's animated object and index 1 is the partner's, as SetLover fills it;
    /// the lovers routines require at least two entries.
    /// </summary>
    private List<GameObject> _lovers = new List<GameObject>();

    /// <summary>
    /// Last random standby index in the lovers zone, used to avoid picking the same clip twice in a
    /// row; -1 means none has been picked yet.
    /// </summary>
    private int _preLoversZoneIndex = -1;

	private const string PRE_HAND = "Hand";

    /// <summary>
    /// 临时变量，用于判断是情侣区，是由PersonInfoWnidnow播放还是由大厅背景播放
    /// </summary>
    public bool tempBoolIsFrom = false;
    /// <summary>
    /// Treats only MallScene as being in the mall, so a holding model gets HandHoldMall there and
    /// HandHold anywhere else.
    /// </summary>
    public void SetCurAnimGroup(AnimationGroup group)
    {
        SetCurAnimGroup(group, group == AnimationGroup.MallScene);
    }

    /// <summary>
    /// 设置动画组
    /// </summary>
    /// <param name="group"></param>
    public void SetCurAnimGroup(AnimationGroup group , bool isInMall)
    {
		// While the model holds an item, any group other than the two lovers groups, including
		// None and All, is replaced by a hand-hold group.
		if(IsHoldingSomething() && 
			group != AnimationGroup.LoversRoom && 
			group != AnimationGroup.LoversZone)
		{
			_curAnimGroup =  isInMall ? AnimationGroup.HandHoldMall : AnimationGroup.HandHold;
			return;
		}
        _curAnimGroup = group;
    }

	/// <summary>
	/// Detects a held item by looking for a child whose name starts with one of the two hold
	/// prefixes, in the list UIHelper.GetChildrenList returns; null entries are skipped.
	/// </summary>
	private bool IsHoldingSomething()
	{
		var childrenList = UIHelper.GetChildrenList(gameObject.transform, true);
		for(int i = 0;i<childrenList.Count;i++)
		{
			if(null != childrenList[i])
			{
				if(childrenList[i].name.StartsWith("otherp_Rhold_hold") ||
					childrenList[i].name.StartsWith("otherp_Lhold_hold")
				)
				{
					return true;
				}
			}
		}
		return false;
	}

    /// <summary>
    /// 初始化动画组
    /// </summary>
    private void InitAnimatioGroups()
    {
        // The config container is looked up by a key derived from the first child, so the model
        // must already be attached as child 0.
        if (_configContainer == null)
        {
            var key = AnimationsManager.GetInstance().GetAnimationsKey(transform.GetChild(0));
            _configContainer = AnimationsManager.GetInstance().GetAnimationsConfigContainer(key);
        }

        // _go is the object carrying the Animation component, and every play method calls into it.
        if (null == _go)
        {
            var animation = GetComponentInChildren<Animation>();
            _go = animation != null ? animation.gameObject : null;
        }
        
        ResetAnimation();
        
        // The lists are filled only once; later calls only refresh the container and _go lookups.
        // Adding standby keys before action keys puts a standby clip at index 0.
        if (_animGroups == null)
        {
            _chooseRoleSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.ChoosePersonStandby));
            _chooseRoleSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.ChoosePersonRelax));

            _mainSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.MainSceneStandby));
            _mainSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.MainSceneRelax));

            _mallSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.MallStandby));
            _mallSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.MallShow));

            _robParkingSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.ParkingStandby));
            _robParkingSceneAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.ParkingAction));

            _playerInfoAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.MainSceneStandby));
            _playerInfoAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.PlayerInfo));

            _pvpRoomAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.MainSceneStandby));
            _pvpRoomAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.GameStart));

            _vipMallShowAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.VipMallShow));

            _vipBackShowAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.VipBackShow));

            _handholdAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.HandHoldOnSb));
            _handholdAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.HandHoldOn));

            _handholdMallAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.HandMallShowSb));
            _handholdMallAnims.AddRange(_configContainer.GetAnimations(AnimationKeysEx.HandMallShow));
            
            // Order must match AnimationGroup values 0 to 9, since lookups index this list by
            // casting the group to int; reordering would shift every group.
            _animGroups = new List<List<string>>
            {
                _chooseRoleSceneAnims,
                _mainSceneAnims,
                _mallSceneAnims,
                _robParkingSceneAnims,
                _playerInfoAnims,
                _pvpRoomAnims,
                _vipMallShowAnims,
                _vipBackShowAnims,
			    _handholdAnims,
				_handholdMallAnims,
			};
            InitDressUpAnims();
        }
    }

    private void InitDressUpAnims()
    {
        // Steps through DressUpType by int from DressUpClothes to WeaponPartners, so every value
        // in that range gets an entry, and the enum name doubles as the config key.
        for (var i = DressUpType.DressUpClothes; i <= DressUpType.WeaponPartners; i++)
        {
            _dressUpAnims[i.ToString()] = _configContainer.GetAnimations(i.ToString());
            _handDressUpAnims[PRE_HAND + i.ToString()] = _configContainer.GetAnimations(PRE_HAND + i.ToString());
        }
    }

    /// <summary>
    /// Loads the config early so that public play methods called before Start can find it; they
    /// also guard against a null container themselves.
    /// </summary>
    private void Awake()
    {
        if (_configContainer == null)
        {
            InitAnimatioGroups();
        }
    }

    void Start()
    {
        //车里都是SkinnedMeshRenderer的OverrideRealtimeBounds_v2使用了quality的值来判断，所以Start或者Awake中设置
        var sRenderer = GetComponent<SkinnedMeshRenderer>();
        if (sRenderer)
        {
            sRenderer.quality = SkinQuality.Bone4;
        }

        var renderList = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (var i = 0; i < renderList.Length; i++)
        {
            if (null != renderList[i])
            {
                renderList[i].quality = SkinQuality.Bone4;
            }
        }

        // ActorView is fetched only here, so until Start has run, IsSatisfyExclusiveAnimation
        // returns false and no exclusive set can play.
        _actorView = GetComponent<ActorView>();
    }

    void Update()
    {
        // CheckPlayBig runs first: stopping a "Big" clip leaves nothing playing, so OnUpdate
        // starts a fresh cycle in the same frame.
        CheckPlayBig();
        OnUpdate();
    }

    void OnEnable()
    {
        ResetAnimation();
    }

    void ResetAnimation()
    {
    }

    /// <summary>
    /// Plays only the first clip configured under animKey, on this model's object, and sets the
    /// timer to that clip's length; a name with no clip on the component plays nothing.
    /// </summary>
    public void PlayAnimationByAnimKey(string animKey)
    {
        if (_configContainer == null)
        {
            InitAnimatioGroups();
        }
        var animName = _configContainer.GetAnimaionByIndex(animKey, 0);
        if (!string.IsNullOrEmpty(animName))
        {
            _beginTime = Time.time;
            var clip = _go.GetComponent<Animation>().GetClip(animName);
            if (null != clip)
            {
                _go.GetComponent<Animation>().Play(animName);
                _animationsLength = clip.length;
            }
        }
    }

	/// <summary>
	/// Picks a random clip for a dress-up type, using the Hand-prefixed dictionary when the model
	/// holds something, and falls back to the clothes key when the type has no clips. Stop clears
	/// any queued cycle first. _beginTime is left unchanged, so OnUpdate times the next cycle from
	/// the earlier start plus this clip's length.
	/// </summary>
	public void PlayDressUpAnimationRandom(DressUpType type)
	{
		var hold = IsHoldingSomething();
		var key = hold ? PRE_HAND + type : type.ToString();
		var dic = hold ? _handDressUpAnims : _dressUpAnims;
		if (!dic.ContainsKey(key) || dic[key].Count == 0)
		{
			key = hold ? AnimationKeysEx.HandDressUpClothes : AnimationKeysEx.DressUpClothes;
		}

        if (dic.ContainsKey(key) && dic[key].Count > 0)
        {
            var index = UnityEngine.Random.Range(0, dic[key].Count);
            var animName = dic[key][index];
            var clip = _go.GetComponent<Animation>().GetClip(animName);
            if (clip != null)
            {
                _go.GetComponent<Animation>().Stop();
                _go.GetComponent<Animation>().Play(animName);
                _animationsLength = clip.length;
            }
            else
            {
                D.LogError(string.Format("Animation {0} not exist", animName));
            }
        }
        else
        {
            D.LogError(string.Format("do not have type {0} and default animations", type));
        }
    }

    /// <summary>
    /// 随机播放
    /// </summary>
    private void PlayAnimationsRandom()
    {
		// None and All are skipped, so with either group set nothing new is queued and OnUpdate
		// retries on the next frame.
		if(_curAnimGroup != AnimationGroup.None &&
			_curAnimGroup != AnimationGroup.All)
		{
			var index = (int)_curAnimGroup;
			if (index >= 0 && index < _animGroups.Count && _animGroups[index].Count > 0)
			{
				_beginTime = Time.time;
				// Random.Range with int bounds excludes the upper bound, so 2 to 5 extra repeats
				// follow the first play, giving 3 to 6 plays of the standby clip. Example: a 2 s
				// standby with 3 extra repeats and a 4 s relax gives 2 + 3×2 + 4 = 12 s of queued
				// time.
				var relsaxNum = UnityEngine.Random.Range(2, 6);

				var anim = _go.GetComponent<Animation>();
				var standyName = _animGroups[index][0];
				anim.PlayQueued(standyName);
				_animationsLength = anim.GetClip(standyName).length;
				for (var i = 0; i < relsaxNum; i++)
				{
					anim.PlayQueued(standyName);
					_animationsLength += anim.GetClip(standyName).length;
				}
				// Relax clips are taken from index 1 onward; a group with only one entry just
				// loops its standby.
				if (_animGroups[index].Count > 1)
				{
					var relaxIndex = UnityEngine.Random.Range(1, _animGroups[index].Count);
					anim.PlayQueued(_animGroups[index][relaxIndex]);
					_animationsLength += anim.GetClip(_animGroups[index][relaxIndex]).length;
				}
			}
			else
			{
				D.LogError("groupIndex is invalid or _animGroups[groupIndex] is empty!");
			}
		}
    }

    /// <summary>
    /// 职业专属动画是否满足
    /// </summary>
    /// <returns></returns>
    private bool IsSatisfyExclusiveAnimation()
    {
        // Side effect: stores the matching exclusive info for PlayAnimationsExclusiveRandom. The
        // check is repeated at each new cycle, so a change of clothes takes effect at the next
        // cycle.
        if (null!=_actorView)
        {
            _exclusiveAnim = AnimationsExclusiveConfig.TryGetAnimationInfo(_actorView.ClothesId);
            return null != _exclusiveAnim;
        }

        return false;
    }

    /// <summary>
    /// 专属动画随机播放
    /// </summary>
    private void PlayAnimationsExclusiveRandom()
    {
        // Needs at least one standby and one relax entry; unlike the group lists, the relax clip
        // may come from any index, including 0.
        if (null != _exclusiveAnim && _exclusiveAnim.StandbyAnims.Count>0 && _exclusiveAnim.RelaxAnims.Count>0)
        {

            var index = UnityEngine.Random.Range(0, _exclusiveAnim.StandbyAnims.Count);
            // As in PlayAnimationsRandom, the chosen standby plays 3 to 6 times in all, followed
            // by one relax clip.
            var relsaxNum = UnityEngine.Random.Range(2, 6);
            _beginTime = Time.time;
            _go.GetComponent<Animation>().PlayQueued(_exclusiveAnim.StandbyAnims[index]);
            _animationsLength = _go.GetComponent<Animation>().GetClip(_exclusiveAnim.StandbyAnims[index]).length;
            for (int i = 0; i < relsaxNum; i++)
            {
                _go.GetComponent<Animation>().PlayQueued(_exclusiveAnim.StandbyAnims[index]);
                _animationsLength += _go.GetComponent<Animation>().GetClip(_exclusiveAnim.StandbyAnims[index]).length;
            }

            var relaxIndex = UnityEngine.Random.Range(0, _exclusiveAnim.RelaxAnims.Count);
            _go.GetComponent<Animation>().PlayQueued(_exclusiveAnim.RelaxAnims[relaxIndex]);
            _animationsLength += _go.GetComponent<Animation>().GetClip(_exclusiveAnim.RelaxAnims[relaxIndex]).length;
        }
        else
        {
            D.LogError("专属动作不可用!");
        }
    }


    /// <summary>
    /// 播放非循环动画
    /// 播放完毕后可选执行回调
    /// </summary>
    public void PlayAnimationOnce(Action<GameObject> finishCallback = null)
    {
        if (_configContainer == null)
        {
            InitAnimatioGroups();
        }
        float animationLength = 0;
        // Only these groups play a one-off action. For any other group, or a list holding just the
        // standby, nothing plays and animationLength stays 0, so the callback is scheduled with no
        // delay.
        if ((_curAnimGroup == AnimationGroup.MallScene ||
             _curAnimGroup == AnimationGroup.PlayerInfo ||
             _curAnimGroup == AnimationGroup.RobParkingScene ||
			_curAnimGroup == AnimationGroup.HandHoldMall ||
             _curAnimGroup == AnimationGroup.PvpRoom ||
             _curAnimGroup == AnimationGroup.ChooseRoleScene) )
        {
            int groupIndex = (int)_curAnimGroup;
            if (groupIndex < _animGroups.Count && _animGroups[groupIndex].Count > 1)
            {
                //排除待机，Element1为待机动作
                var index = UnityEngine.Random.Range(1, _animGroups[(int) _curAnimGroup].Count);
                _beginTime = Time.time;
                // Play, unlike PlayQueued, replaces the current cycle; setting the timer to this
                // clip's length lets OnUpdate resume the group's cycle after the clip ends.
                _animationsLength = _go.GetComponent<Animation>().GetClip(_animGroups[(int)_curAnimGroup][index]).length;
                _go.GetComponent<Animation>().Play(_animGroups[(int)_curAnimGroup][index]);
                animationLength = _animationsLength;
            }
        }
        //动画播放完执行回调
        if (finishCallback != null)
        {
            Singleton<GlobalDelegate>.Instance.View.CallDelay(finishCallback, animationLength, gameObject);
        }
    }


    /// <summary>
    /// 播放单次待机动画
    /// </summary>
    private void PlayAnimationStandbyOnce()
    {
        // For these groups each cycle is a single standby clip queued once, so the model idles on
        // it until PlayAnimationOnce plays an action.
        if (_curAnimGroup == AnimationGroup.PlayerInfo ||
            _curAnimGroup == AnimationGroup.RobParkingScene ||
            _curAnimGroup == AnimationGroup.PvpRoom)
        {
            var index = (int)_curAnimGroup;
            if (index < _animGroups.Count && _animGroups[index].Count > 0)
            {
                _beginTime = Time.time;
                //播放
                _go.GetComponent<Animation>().PlayQueued(_animGroups[index][0]);
                _animationsLength = _go.GetComponent<Animation>().GetClip(_animGroups[index][0]).length;
            }
        }
        else
        {
            D.LogWarning(string.Format("do not support animation group: {0}", _curAnimGroup));
        }
    }

    /// <summary>
    /// 顺序播放带图集的动画
    /// </summary>
    private void PlayAnimationsSequence()
    {
        // Queues every clip of the VIP group in list order and sums their lengths, so the whole
        // sequence runs before OnUpdate restarts it.
        if (_curAnimGroup == AnimationGroup.VipMallShow ||
            _curAnimGroup == AnimationGroup.VipBackShow)
        {
            var index = (int)_curAnimGroup;
            if (index < _animGroups.Count && _animGroups[index].Count > 0)
            {
                _beginTime = Time.time;

                _animationsLength = 0;

                for (int i = 0; i < _animGroups[index].Count; i++)
                {
                    _go.GetComponent<Animation>().PlayQueued(_animGroups[index][i]);
                    _animationsLength += _go.GetComponent<Animation>().GetClip(_animGroups[index][i]).length;
                }
            }
        }
        else
        {
            D.LogWarning(string.Format("do not support animation group: {0}", _curAnimGroup));
        }
    }

    /// <summary>
    /// 检查是否有播放Big动画
    /// </summary>
    private void CheckPlayBig()
    {
        // When the component is playing a clip named Big, the clip is stopped and
        // playAutomatically is turned off, so the component's default clip doesn't start on its
        // own.
        if (null != _go &&
            null != _go.GetComponent<Animation>() &&
            _go.GetComponent<Animation>().IsPlaying("Big"))
        {
            _go.GetComponent<Animation>().Stop();
            _go.GetComponent<Animation>().playAutomatically = false;
        }
    }

    /// <summary>
    /// 核心方法
    /// </summary>
    private void OnUpdate()
    {
        // A cycle ends when its timed length plus 0.1 s has passed, or when the component reports
        // nothing playing. The branch order gives the lovers groups priority over the exclusive
        // set, and the exclusive set priority over every group list.
        if (Time.time - _beginTime >= _animationsLength + 0.1f || !_go.GetComponent<Animation>().isPlaying)
        {
            if (_curAnimGroup == AnimationGroup.LoversZone)
            {
				PlayAnimationsLoversZone();
            }
			else if (_curAnimGroup == AnimationGroup.LoversRoom)
			{
				PlayAnimationsLoversRoom();
			}
            else
			if(IsSatisfyExclusiveAnimation())
            {
                PlayAnimationsExclusiveRandom();
            }
            else
            if (_curAnimGroup == AnimationGroup.PlayerInfo ||
                _curAnimGroup == AnimationGroup.RobParkingScene ||
                _curAnimGroup == AnimationGroup.PvpRoom)
            {
                PlayAnimationStandbyOnce();
            }
            else
            if (_curAnimGroup == AnimationGroup.VipMallShow ||
				_curAnimGroup == AnimationGroup.VipBackShow )
            {
                PlayAnimationsSequence();
            }
            else
            {
                PlayAnimationsRandom();
            }
        }
    }

    /// <summary>
    /// 情侣区和专属房间播放双人动画
    /// </summary>
    /// <param name="lover"></param>
    public void SetLover(GameObject lover)
    {
        // Replaces the pair on each call: first this model's animated object, then the partner's
        // object carrying an Animation, or null if it has none. The play loops skip null slots.
        if (null != _lovers)
        {
            _lovers.Clear();
            _lovers.Add(_go);
            var anim = lover.GetComponentInChildren<Animation>();
            _lovers.Add(anim != null ? anim.gameObject : null);
        }
    }

    /// <summary>
    /// Keeps only the part of each entry before the first ';'. Entries are appended, so each call
    /// adds to the lists already held.
    /// </summary>
    public void SetLoversZoneAnimations(List<string> standby, List<string> relax)
	{
        for (int i = 0; i < standby.Count; i++)
        {
            _loversZoneStandby.Add(standby[i].Split(';')[0]);
        }

        for (int i = 0; i < relax.Count; i++)
        {
            _loversZoneRelax.Add(relax[i].Split(';')[0]);
        }
	}

	/// <summary>
	/// Keeps the caller's lists themselves rather than copies; a null relax argument keeps the
	/// previous relax list.
	/// </summary>
	public void SetLoversRoomAnimations(List<string> standby, List<string> relax = null)
	{
		_loversRoomStandby = standby;
		if(null != relax)
		{
			_loversRoomRelax = relax;
		}
	}

    /// <summary>
    /// 播放单人待机动画
    /// </summary>
    public void PlayAnimationByKeyGroup(string nonHoldKey, string holdKey)
    {
		// Uses the hold key when the model holds something and plays one random clip from it. The
		// cycle timer is not touched, so OnUpdate may replace the clip once the previous cycle's
		// time runs out.
		var key = IsHoldingSomething() ? holdKey : nonHoldKey;
		if (!string.IsNullOrEmpty(key))
		{
			var list = _configContainer.GetAnimations(key);
			if(null != list && list.Count > 0)
			{
				_go.GetComponent<Animation>().Play(list[UnityEngine.Random.Range(0,list.Count)]);
            }
		}
    }

	/// <summary>
	/// 播放指定动画
	/// </summary>
	/// <param name="animName"></param>
	/// <param name="finishCallback">播放完毕后游戏主角切换standby，rest，climb等状态</param>
	public void PlayAnimationByName(string animName, Action<string> finishCallback = null, bool isFromPersonInfoWindow=false)
	{
        float animationLength = 0;

		if (!string.IsNullOrEmpty(animName))
		{
			// A name may list one clip per lover, separated by ';'; the first part is used for
			// lookups, for the callback and for single-model play.
			var animNameList = animName.Split(';');
            tempAnimation = animNameList;
            tempBoolIsFrom = isFromPersonInfoWindow;
			animName = animNameList[0];
            // These three names play their per-lover entries at once and leave tempBoolIsFrom set,
            // so the next lovers-zone cycle replays them; animationLength stays 0 for the
            // callback.
            if (animName == "Qinglv13_01_L" || animName == "Qinglv13_01_R" || animName == "QinglvPoss_03")
            {
                playSameSexAnimation(animNameList);
                tempBoolIsFrom = true;
            }
            else
            {
			    _beginTime = Time.time;

			    if (_curAnimGroup == AnimationGroup.LoversZone || _curAnimGroup == AnimationGroup.LoversRoom)
			    {
                    // In the zone, only names found among the relax clips play directly on both
                    // models; other names go to PlayAnimationsLoversZone as the standby to loop.
                    // In the room, every name plays directly.
                    bool showActionInZone = false;
                    if (_curAnimGroup == AnimationGroup.LoversZone)
                    {
                        for (var i = 0; i < _loversZoneRelax.Count; i++)
                        {
                            if (_loversZoneRelax[i].Equals(animName))
                            {
                                showActionInZone = true;
                                break;
                            }
                        }
                    }
                    if (_curAnimGroup != AnimationGroup.LoversZone || showActionInZone)
				    {
					    for (var i = 0; i < _lovers.Count; i++)
                        {
                            if (null != _lovers[i])
                            {
                                var clip = _lovers[i].GetComponent<Animation>().GetClip(animName);
                                if (null != clip)
                                {
                                    // Each lover plays its own entry; a row of one name plays on
                                    // every lover.
                                    _lovers[i].GetComponent<Animation>().Play(animNameList[i < animNameList.Length ? i : 0]);
                                    _animationsLength = clip.length;
                                    animationLength = clip.length;
                                }
                            }
                        }
                    }
                    else
                    {
                        // animationLength takes the full standby-plus-relax cycle time that this
                        // routine sets.
                        PlayAnimationsLoversZone(animName);
                        animationLength = _animationsLength;
                    }
			    }
			    else
			    {
                    // Any other group plays on this model only; the timer is set to the clip's
                    // length, so the group's cycle resumes after it.
                    if (null != _go)
                    {
                        var clip = _go.GetComponent<Animation>().GetClip(animName);
                        if (null != clip)
                        {
                            _go.GetComponent<Animation>().Play(animName);
                            _animationsLength = clip.length;
                            animationLength = clip.length;
                        }
                    }
                }
            }

			if(null != finishCallback)
			{
				// The callback receives only the first ';' part, not the full string.
				Singleton<GlobalDelegate>.Instance.View.CallDelay(()=>
				{
					finishCallback(animName);
				},animationLength);
			}
		}
	}
    /// <summary>
    /// 播放同性情侣动作
    /// </summary>
    /// <param name="temp"></param>
    public void playSameSexAnimation(string[] temp)
    {
        // Pairs lover i with temp[i]: index 0 plays on this model and index 1 on the partner; the
        // timer takes the length of the last clip found.
        for (int i =0; i < _lovers.Count; i++)
        {
            
            if (null != _lovers[i])
            {
                var clip = _lovers[i].GetComponent<Animation>().GetClip(temp[i]);
                if (null != clip)
                {
                    _lovers[i].GetComponent<Animation>().Play(temp[i]);
                    _animationsLength = clip.length;
                }
            }
        }
    }

	/// <summary>
	/// 播放情侣区动画
	/// </summary>
	private void PlayAnimationsLoversZone(string animName = null)
	{
        // A name stored by PlayAnimationByName is replayed first while tempBoolIsFrom is set; the
        // flag is cleared only in the branch below, once the zone lists and both models are ready.
        if (tempBoolIsFrom)
        {
            _beginTime = Time.time;
            playSameSexAnimation(tempAnimation);
        }
		if (_curAnimGroup == AnimationGroup.LoversZone && _lovers.Count > 1 && null != _loversZoneStandby && null != _loversZoneRelax
			&& _loversZoneStandby.Count > 0 && _loversZoneRelax.Count > 0)
		{
            tempBoolIsFrom = false;
            _beginTime = Time.time;
            var standbyRandom = 0;
            // With a single standby clip, index 0 is used without a random draw.
            if (_loversZoneStandby.Count > 1)
            {
                if (animName == null)
                {
                    standbyRandom = UnityEngine.Random.Range(0, _loversZoneStandby.Count);
                    // Avoids repeating the last standby: with 3 clips, a last index of 2 and a
                    // roll of 2, the pick becomes (2 + 1) % 3 = 0.
                    if (standbyRandom == _preLoversZoneIndex)
                    {
                        standbyRandom = (standbyRandom + 1) % _loversZoneStandby.Count;
                    }
                    _preLoversZoneIndex = standbyRandom;
                }
                else
                {
                    // A named standby is found by exact match; an unknown name leaves index 0, and
                    // _preLoversZoneIndex is not updated on this path.
                    for (int i = 0; i < _loversZoneStandby.Count; i++)
                    {
                        if (animName.Equals(_loversZoneStandby[i]))
                        {
                            standbyRandom = i;
                            break;
                        }
                    }
                }
            }
			// Range(3, 6) gives 3, 4 or 5 plays of the standby in all.
			var relsaxNum = UnityEngine.Random.Range(3, 6);
			_animationsLength = 0;
			for (var i = 0; i < relsaxNum; i++)
			{
                for (int j = 0; j < _lovers.Count; j++)
                {
                    // The first pass uses Play to cut off whatever is running on each model; later
                    // passes queue behind it, so both models stay in step.
                    if (i == 0)
                    {
                        if (null != _lovers[j])
                        {
                            _lovers[j].GetComponent<Animation>().Play(_loversZoneStandby[standbyRandom]);
                        }
                    }
                    else
                    {
                        if (null != _lovers[j])
                        {
                            _lovers[j].GetComponent<Animation>().PlayQueued(_loversZoneStandby[standbyRandom]);
                        }
                    }
                }
                // Cycle length is summed from the clip on _lovers[0], which is this model's
                // object.
                _animationsLength += _lovers[0].GetComponent<Animation>().GetClip(_loversZoneStandby[standbyRandom]).length;
			}
            // One random relax clip, from any index, is queued on both models to end the cycle.
            var relaxIndex = UnityEngine.Random.Range(0, _loversZoneRelax.Count);
            for (int i = 0; i < _lovers.Count; i++)
            {
                if (null != _lovers[i])
                {
                    _lovers[i].GetComponent<Animation>().PlayQueued(_loversZoneRelax[relaxIndex]);
                }
            }
            _animationsLength += _lovers[0].GetComponent<Animation>().GetClip(_loversZoneRelax[relaxIndex]).length;

		}
	}

	/// <summary>
	/// 播放专属房间动画
	/// </summary>
	private void PlayAnimationsLoversRoom()
	{
		// Room cycles queue only the standby clip, 3 to 5 times, on both models; the relax list
		// must be non-null but is not played here. Every call queues behind whatever is running,
		// since no Play call cuts it off.
		if (_curAnimGroup == AnimationGroup.LoversRoom && _lovers.Count > 1
			&& null != _loversRoomStandby
			&& null != _loversRoomRelax
			&& _loversRoomStandby.Count>0)
		{
			_beginTime = Time.time;
			var standbyRandom = UnityEngine.Random.Range(0, _loversRoomStandby.Count);
			var relsaxNum = UnityEngine.Random.Range(3, 6);
			_animationsLength = 0;
			for (var i = 0; i < relsaxNum; i++)
			{
                for (int j = 0; j < _lovers.Count; j++)
                {
                    if (null != _lovers[j])
                    {
                        _lovers[j].GetComponent<Animation>().PlayQueued(_loversRoomStandby[standbyRandom]);
                    }
                }
                _animationsLength += _lovers[0].GetComponent<Animation>().GetClip(_loversRoomStandby[standbyRandom]).length;
			}
		}
	}
}
