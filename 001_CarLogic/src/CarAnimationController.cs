/// <summary>
/// Drives a car model's legacy Animation component through a small status machine fed by a per-car
/// config, item callbacks from the car state, and clip events. SetCarView, run from Awake and
/// OnEnable, looks up the config by car id, subscribes onAffectedByItem, and finds the Animation
/// above the first renderer. SetAnimation then attaches a CarAnimationEventHolder, injects clip
/// events and listens for transformation starts. Public Play methods and item callbacks change
/// Status and start clip sequences. Update, when nothing plays and the car is not racing, plays the
/// idle loop for the current status, or a random sequence once a rolled wait has passed since the
/// last status change.
/// </summary>
public class CarAnimationController : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Internal state that picks which idle loop and which random pool Update uses.
    /// </summary>
    protected enum CarAnimStatus
    {
        /// <summary>
        /// Value before RestoreStatus runs with a config; PlayIdle and RandomAnimation do nothing
        /// for it.
        /// </summary>
        None = -1,
        Normal = 0,
        ToPerson = 1,
        Racing = 2,
        RaceShow = 3,
        RaceEnd = 4,
        BigGas = 5,
        SmallGas = 6,
    }

    /// <summary>
    /// Requests that PlayAnimation(CarAnimType) maps to clip-name lists in the config.
    /// </summary>
    public enum CarAnimType
    {
        Reset = 0,
        OpenBigGas = 1,
        CloseBigGas = 2,
        OpenSmallGas = 3,
        CloseSmallGas = 4,
        ToPerson = 5,
        PersonIdle = 6,
        ToCar = 7,
        CarIdle = 8,
        RaceStart = 9,
        RaceEnd = 10,
    }

    /// <summary>
    /// Bounds in seconds for the wait before a random animation; OnEnable may replace them from the
    /// config parameters.
    /// </summary>
    protected float _miniRandomTime = 8f;
    protected float _maxRandomTime = 16f;
    protected System.Random _rand = new System.Random();

    protected CarAnimStatus _status = CarAnimStatus.None;
    /// <summary>
    /// Wait rolled by the LastStatusChangeTime setter and compared in CanPlayRandom.
    /// </summary>
    protected float _curRandomTime = 0f;
    protected float _lastStatusChangeTime = 0f;
    /// <summary>
    /// Set by the transformation clip events so the next random pick avoids a sequence that opens
    /// with a transformation clip.
    /// </summary>
    protected bool _isLastPlayEvolution = false;
    /// <summary>
    /// Index of the previous random pick, -1 before the first, used to avoid playing the same
    /// sequence twice in a row.
    /// </summary>
    protected int _lastRandomIndex = -1;

    protected float LastStatusChangeTime
    {
        get { return _lastStatusChangeTime; }
        set
        {
            _lastStatusChangeTime = value;
            // Each write re-rolls the wait uniformly in the bounds; with 8 and 16 and NextDouble
            // returning 0.25 the wait is 8 + 0.25 * 8 = 10 seconds.
            _curRandomTime = _miniRandomTime + (float)_rand.NextDouble() * (_maxRandomTime - _miniRandomTime);
        }
    }

    protected CarAnimStatus Status
    {
        get { return _status; }
        set
        {
            _status = value;
            // Every status change through this setter restarts the random countdown; writes to
            // _status directly skip that.
            LastStatusChangeTime = UnityEngine.Time.time;
        }
    }

    protected UnityEngine.Animation _animation;
    protected CarView _view;
    protected CarAnimationCfgVo _cfgVo;
    protected CarAnimationEventHolder _holder;

    public CarAnimationEventHolder Holder
    {
        get { return _holder; }
    }

    protected bool _isRacing = false;

    public bool IsRacing
    {
        get { return _isRacing; }
        set { _isRacing = value; }
    }

    protected void Awake()
    {
        SetCarView(GetComponent<CarView>());
    }

    protected void Start()
    {
        RestoreStatus();
    }

    /// <summary>
    /// Checks run in order: no Animation, a clip still playing, or racing all leave the current
    /// animation alone.
    /// </summary>
    protected void Update()
    {
        if (_animation == null)
            return;

        if (_animation.isPlaying)
            return;

        if (IsRacing)
            return;

        if (CanPlayRandom())
        {
            RandomAnimation(Status);
        }
        else
        {
            PlayIdle(Status);
        }
    }

    protected void OnEnable()
    {
        // Re-running SetCarView with the same view removes and re-adds the item handler, so it is
        // never subscribed twice, and refetches config and Animation.
        SetCarView(_view);
        RestoreStatus();

        if (_cfgVo == null)
            return;

        // float.Parse throws on text it cannot read. The wait rolled in RestoreStatus above still
        // used the previous bounds; these apply from the next roll.
        if (_cfgVo.parameters.Length > 0 && !string.IsNullOrEmpty(_cfgVo.parameters[0]))
        {
            _miniRandomTime = float.Parse(_cfgVo.parameters[0]);
        }
        if (_cfgVo.parameters.Length > 1)
        {
            _maxRandomTime = float.Parse(_cfgVo.parameters[1]);
        }
    }

    /// <summary>
    /// Puts the car into its resting pose. Out of a race it plays the person or car idle depending
    /// on the config's CanToPerson; in a race it sets Racing and plays nothing.
    /// </summary>
    protected void RestoreStatus()
    {
        if (_cfgVo == null)
            return;

        LastStatusChangeTime = UnityEngine.Time.time;

        if (IsRacing == false)
        {
            if (_cfgVo.CanToPerson())
            {
                PlayAnimation(CarAnimType.PersonIdle);
                // Assigned directly because LastStatusChangeTime was already stamped above.
                _status = CarAnimStatus.ToPerson;
            }
            else
            {
                PlayAnimation(CarAnimType.CarIdle);
                _status = CarAnimStatus.Normal;
            }
        }
        else
        {
            _status = GetDefaultStatus();
        }
    }

    protected CarAnimStatus GetDefaultStatus()
    {
        return IsRacing ? CarAnimStatus.Racing : CarAnimStatus.Normal;
    }

    /// <summary>
    /// Goes through the Status setter, so returning to the default also restarts the random
    /// countdown.
    /// </summary>
    protected void RecoveryStatus()
    {
        Status = GetDefaultStatus();
    }

    /// <summary>
    /// Drops the item handler while disabled; OnEnable subscribes it again through SetCarView.
    /// </summary>
    protected void OnDisable()
    {
        if (_view != null)
        {
            CarLogic.CarCallBack cb = _view.carState.CallBacks;
            cb.OnAffectedByItem -= onAffectedByItem;
        }
    }

    protected bool CheckStatus(CarAnimStatus status)
    {
        return Status == status;
    }

    protected bool CanPlayRandom()
    {
        if (_cfgVo == null)
            return false;

        // Without a config there is no random pool, so Update falls through to PlayIdle, which
        // also does nothing.
        return UnityEngine.Time.time - LastStatusChangeTime > _curRandomTime;
    }

    /// <summary>
    /// Checks only the first clip of the sequence, so later queued clips of the same type do not
    /// count.
    /// </summary>
    protected bool IsPlayingFirst(CarAnimType type)
    {
        if (_animation == null)
            return false;

        // GetAnimationNames returns an empty list for Reset, PersonIdle, RaceStart and RaceEnd, so
        // both checks report false for those.
        string[] strs = GetAnimationNames(type);
        int length = strs.Length;
        if (length > 0 && _animation.IsPlaying(strs[0]))
            return true;

        return false;
    }

    protected bool IsPlaying(CarAnimType type)
    {
        if (_animation == null)
            return false;

        string[] strs = GetAnimationNames(type);
        int length = strs.Length;
        for (int i = 0; i < length; ++i)
        {
            if (_animation.IsPlaying(strs[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps item effects to gas animations by nitro level. Level 1 with SP1, Trade,
    /// RaceRemindSelfNoGarage or None drives the big gas; SP1 or GasItemMedius at level 2 or 3
    /// drives the small gas. SP1 at level 1 matches the first branch, so the else-if never reaches
    /// the small gas for it.
    /// </summary>
    protected void onAffectedByItem(CarLogic.RaceItemId id, CarLogic.CarState carState, CarLogic.ItemCallbackType type, object obj)
    {
        if (_cfgVo == null)
            return;

        if ((id == CarLogic.RaceItemId.SP1 || id == CarLogic.RaceItemId.Trade || id == CarLogic.RaceItemId.RaceRemindSelfNoGarage || id == CarLogic.RaceItemId.None)
            && carState.N2State.Level == 1)
        {
            if (type == CarLogic.ItemCallbackType.Start)
            {
                PlayBigGas(false);
            }
            else if (type == CarLogic.ItemCallbackType.End)
            {
                // An End still leaves the big gas open while any CommonGasItem remains among the
                // applied items.
                bool hasCommonGas = false;
                var it = carState.ApplyItems.GetEnumerator();
                while (it.MoveNext())
                {
                    if (it.Current is CarLogic.CommonGasItem)
                    {
                        hasCommonGas = true;
                        break;
                    }
                }
                if (!hasCommonGas)
                {
                    PlayBigGas(true);
                }
            }
        }
        else if (id == CarLogic.RaceItemId.SP1 || id == CarLogic.RaceItemId.GasItemMedius)
        {
            if (carState.N2State.Level == 2 || carState.N2State.Level == 3)
            {
                if (type == CarLogic.ItemCallbackType.Start)
                {
                    PlaySmallGas(false);
                }
                else if (type == CarLogic.ItemCallbackType.End)
                {
                    PlaySmallGas(true);
                }
            }
        }
    }

    protected string[] GetAnimationNames(CarAnimType type)
    {
        if (_cfgVo == null)
            return new string[0];

        switch (type)
        {
            case CarAnimType.OpenBigGas:
                return _cfgVo.openBigGas;
            case CarAnimType.CloseBigGas:
                return _cfgVo.closeBigGas;
            case CarAnimType.OpenSmallGas:
                return _cfgVo.openSmallGas;
            case CarAnimType.CloseSmallGas:
                return _cfgVo.closeSmallGas;
            case CarAnimType.ToPerson:
                return _cfgVo.toPerson;
            case CarAnimType.ToCar:
                return _cfgVo.toCar;
            case CarAnimType.CarIdle:
                return _cfgVo.carIdle;
        }

        return new string[0];
    }

    /// <summary>
    /// Resolves a request to its config list; types not listed do nothing.
    /// </summary>
    protected void PlayAnimation(CarAnimType type)
    {
        if (_cfgVo == null)
            return;

        switch (type)
        {
            case CarAnimType.Reset:
                PlayAnimation(_cfgVo.resetAnim);
                break;
            case CarAnimType.OpenBigGas:
                PlayAnimation(_cfgVo.openBigGas);
                break;
            case CarAnimType.CloseBigGas:
                PlayAnimation(_cfgVo.closeBigGas);
                break;
            case CarAnimType.OpenSmallGas:
                PlayAnimation(_cfgVo.openSmallGas);
                break;
            case CarAnimType.CloseSmallGas:
                PlayAnimation(_cfgVo.closeSmallGas);
                break;
            case CarAnimType.ToPerson:
                PlayAnimation(_cfgVo.toPerson);
                break;
            case CarAnimType.PersonIdle:
                PlayAnimation(_cfgVo.personIdle);
                break;
            case CarAnimType.ToCar:
                PlayAnimation(_cfgVo.toCar);
                break;
            case CarAnimType.CarIdle:
                PlayAnimation(_cfgVo.carIdle);
                break;
            case CarAnimType.RaceStart:
                PlayAnimation(_cfgVo.raceStart);
                break;
            case CarAnimType.RaceEnd:
                PlayAnimation(_cfgVo.raceEnd);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Racing, RaceShow, RaceEnd and None play no idle, so after their clips end the model stays in
    /// its last pose.
    /// </summary>
    protected void PlayIdle(CarAnimStatus status)
    {
        if (_cfgVo == null)
            return;

        switch (status)
        {
            case CarAnimStatus.BigGas:
                if (_cfgVo.bigGasIdle != null && _cfgVo.bigGasIdle.Length > 0)
                {
                    PlayAnimation(_cfgVo.bigGasIdle);
                }
                break;
            case CarAnimStatus.Racing:
                break;
            case CarAnimStatus.SmallGas:
                if (_cfgVo.smallGasIdle != null && _cfgVo.smallGasIdle.Length > 0)
                {
                    PlayAnimation(_cfgVo.smallGasIdle);
                }
                break;
            case CarAnimStatus.ToPerson:
                if (_cfgVo.personIdle != null && _cfgVo.personIdle.Length > 0)
                {
                    PlayAnimation(_cfgVo.personIdle);
                }
                break;
            case CarAnimStatus.Normal:
                if (_cfgVo.carIdle != null && _cfgVo.carIdle.Length > 0)
                {
                    PlayAnimation(_cfgVo.carIdle);
                }
                break;
            default:
                break;
        }
    }

    protected void RandomAnimation(CarAnimStatus status)
    {
        if (_cfgVo == null)
            return;

        // Only ToPerson and Normal have random pools; other statuses leave strs null and nothing
        // plays.
        string[][] strs = null;
        switch (status)
        {
            case CarAnimStatus.ToPerson:
                strs = _cfgVo.PersonRandoms;
                break;
            case CarAnimStatus.Normal:
                strs = _cfgVo.CarRandoms;
                break;
        }
        if (strs != null && strs.Length > 0)
        {
            int index = _rand.Next(0, strs.Length);
            // Steps past a repeat; with 3 sequences, last pick 2 and draw 2, the index becomes (2
            // + 1) % 3 = 0. With a single sequence it stays 0.
            if (index == _lastRandomIndex)
            {
                index = ((index + 1) % (strs.Length));
            }

            // Right after a transformation, a sequence whose first clip is the first toCar or
            // toPerson clip is skipped by one step, and the flag is cleared.
            if (_isLastPlayEvolution)
            {
                bool hasTaction = false;
                if (_cfgVo.toCar != null && _cfgVo.toCar.Length > 0)
                {
                    hasTaction = IsStartWith(_cfgVo.toCar[0], strs[index]);
                }
                if (_cfgVo.toPerson != null && _cfgVo.toPerson.Length > 0)
                {
                    hasTaction |= IsStartWith(_cfgVo.toPerson[0], strs[index]);
                }
                if (hasTaction)
                {
                    index = ((index + 1) % (strs.Length));
                }
                _isLastPlayEvolution = false;
            }
            PlayAnimation(strs[index]);
            // Restarts the countdown, so Update plays idles until the next rolled wait has passed.
            LastStatusChangeTime = UnityEngine.Time.time;
            _lastRandomIndex = index;
        }
    }

    /// <summary>
    /// Stops all clips, plays the first name and queues the rest to follow in order; an empty list
    /// only stops.
    /// </summary>
    protected void PlayAnimation(string[] clipNames)
    {
        if (_animation != null)
        {
            _animation.Stop();
            if (clipNames.Length > 0)
            {
                _animation.Play(clipNames[0]);
            }
            if (clipNames.Length > 1)
            {
                int length = clipNames.Length;
                for (int i = 1; i < length; ++i)
                {
                    _animation.PlayQueued(clipNames[i]);
                }
            }
        }
    }

    /// <summary>
    /// Runs when the injected ToPersonAnimationStart event fires through the holder; the duration
    /// is not read.
    /// </summary>
    protected void ToPersonStart(float duration)
    {
        _isLastPlayEvolution = true;
        Status = CarAnimStatus.ToPerson;
    }

    protected void ToCarStart(float duration)
    {
        _isLastPlayEvolution = true;
        Status = GetDefaultStatus();
    }

    /// <summary>
    /// Setup runs only when the Animation's object has no holder yet, so clip events are added once
    /// per Animation even if SetCarView runs again. Clips stop playing on their own, keep animating
    /// when off screen, and use the default wrap mode.
    /// </summary>
    protected void SetAnimation(UnityEngine.Animation anim)
    {
        _animation = anim;
        if (_animation != null)
        {
            CarAnimationEventHolder holder = _animation.gameObject.GetComponent<CarAnimationEventHolder>();
            if (holder == null)
            {
                holder = _animation.gameObject.AddComponent<CarAnimationEventHolder>();
                _animation.playAutomatically = false;
                _animation.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;
                _animation.Stop();
                System.Collections.IEnumerator iter = _animation.GetEnumerator();
                while (iter.MoveNext())
                {
                    UnityEngine.AnimationState state = iter.Current as UnityEngine.AnimationState;
                    state.clip.wrapMode = UnityEngine.WrapMode.Default;
                    AddAnimationEvent(state);
                }

                holder.AcToPersonStart += ToPersonStart;
                holder.AcToCarStart += ToCarStart;
            }
            _holder = holder;
        }
    }

    /// <summary>
    /// True when the first element equals target; params lets callers pass a config array or a
    /// single name.
    /// </summary>
    protected bool IsStartWith(string target, params string[] source)
    {
        if (source == null)
            return false;

        if (source.Length <= 0)
            return false;

        return source[0] == target;
    }

    /// <summary>
    /// True when the last element equals target.
    /// </summary>
    protected bool IsEndWith(string target, params string[] source)
    {
        if (source == null)
            return false;

        if (source.Length <= 0)
            return false;

        return source[source.Length - 1] == target;
    }

    /// <summary>
    /// Compares the first element, as IsStartWith does; AddAnimationEvent uses it to place the
    /// transformation end events on the first clip.
    /// </summary>
    protected bool IsFirstEndWith(string target, params string[] source)
    {
        if (source == null)
            return false;

        if (source.Length <= 0)
            return false;

        return source[0] == target;
    }

    protected UnityEngine.AnimationEvent CreateEvent(float time, string funcName, float duration)
    {
        UnityEngine.AnimationEvent e = new UnityEngine.AnimationEvent();
        e.time = time;
        e.functionName = funcName;
        e.floatParameter = duration;
        // The holder on the same object supplies the handlers; DontRequireReceiver keeps a missing
        // receiver from logging an error.
        e.messageOptions = UnityEngine.SendMessageOptions.DontRequireReceiver;

        return e;
    }

    /// <summary>
    /// Start events sit at time 0 and carry the clip length; end events sit at the clip's end. For
    /// raceStart ["a", "b"], clip "a" gets RaceShowStart and "b" gets RaceShowEnd; a one-clip list
    /// gets both.
    /// </summary>
    protected void AddAnimationEvent(UnityEngine.AnimationState state)
    {
        if (_cfgVo == null)
            return;

        if (state == null)
            return;

        UnityEngine.AnimationClip clip = state.clip;
        if (IsStartWith(clip.name, _cfgVo.personIdle))
        {
            clip.AddEvent(CreateEvent(0f, "PersonIdleAnimationStart", clip.length));
        }
        if (IsEndWith(clip.name, _cfgVo.personIdle))
        {
            clip.AddEvent(CreateEvent(clip.length, "PersonIdleAnimationEnd", 0f));
        }
        if (IsStartWith(clip.name, _cfgVo.toPerson))
        {
            clip.AddEvent(CreateEvent(0f, "ToPersonAnimationStart", clip.length));
        }
        if (IsFirstEndWith(clip.name, _cfgVo.toPerson))
        {
            clip.AddEvent(CreateEvent(clip.length, "ToPersonAnimationEnd", 0f));
        }
        if (IsStartWith(clip.name, _cfgVo.toCar))
        {
            clip.AddEvent(CreateEvent(0f, "ToCarAnimationStart", clip.length));
        }
        if (IsFirstEndWith(clip.name, _cfgVo.toCar))
        {
            clip.AddEvent(CreateEvent(clip.length, "ToCarAnimationEnd", 0f));
        }
        if (IsStartWith(clip.name, _cfgVo.raceStart))
        {
            clip.AddEvent(CreateEvent(0f, "RaceShowStart", clip.length));
        }
        if (IsEndWith(clip.name, _cfgVo.raceStart))
        {
            clip.AddEvent(CreateEvent(clip.length, "RaceShowEnd", 0f));
        }
    }

    public bool IsPlayingEvolution()
    {
        return IsPlayingFirst(CarAnimType.ToPerson) || IsPlayingFirst(CarAnimType.ToCar);
    }

    /// <summary>
    /// Status-based, so it stays true after the transformation clips finish until another status is
    /// set.
    /// </summary>
    public bool IsInEvolution()
    {
        return Status == CarAnimStatus.ToPerson;
    }

    /// <summary>
    /// Unsubscribes from the previous view before switching and subscribes only when a config
    /// exists for the car id, so a car without config gets no item-driven animation.
    /// </summary>
    public void SetCarView(CarView view)
    {
        if (_view != null)
        {
            CarLogic.CarCallBack cb = _view.carState.CallBacks;
            cb.OnAffectedByItem -= onAffectedByItem;
        }
        _view = view;
        if (_view != null)
        {
            D.Log("SetCarView 1");
            _cfgVo = CarAnimationCfgVo.Get(_view.CarId);
            if (_cfgVo != null)
            {
                CarLogic.CarCallBack cb = _view.carState.CallBacks;
                cb.OnAffectedByItem += onAffectedByItem;
            }
            D.Log("SetCarView 2");
            if (_view.CarRenders[0] != null)
            {
                // Searches from the first renderer up through its parents for the Animation to
                // drive.
                UnityEngine.Animation anim = _view.CarRenders[0].GetComponentInParent<UnityEngine.Animation>();
                SetAnimation(anim);
            }
            D.Log("SetCarView 3");
        }
    }

    /// <summary>
    /// Close acts only when the status is not already the default, and open only when not already
    /// BigGas, so repeated callbacks do not restart the clips.
    /// </summary>
    public void PlayBigGas(bool isClose)
    {
        if (isClose)
        {
            if (!CheckStatus(GetDefaultStatus()))
            {
                RecoveryStatus();
                PlayAnimation(CarAnimType.CloseBigGas);
            }
        }
        else
        {
            if (!CheckStatus(CarAnimStatus.BigGas))
            {
                Status = CarAnimStatus.BigGas;
                PlayAnimation(CarAnimType.OpenBigGas);
            }
        }
    }

    /// <summary>
    /// Same guard pattern as PlayBigGas with the small-gas clips; close runs from any non-default
    /// status, including BigGas.
    /// </summary>
    public void PlaySmallGas(bool isClose)
    {
        D.Log("PlaySmallGas 1");
        if (isClose)
        {
            D.Log("PlaySmallGas 2");
            if (!CheckStatus(GetDefaultStatus()))
            {
                D.Log("PlaySmallGas 3");
                RecoveryStatus();
                D.Log("PlaySmallGas 4");
                PlayAnimation(CarAnimType.CloseSmallGas);
                D.Log("PlaySmallGas 5");
            }
        }
        else
        {
            D.Log("PlaySmallGas 6");
            if (!CheckStatus(CarAnimStatus.SmallGas))
            {
                D.Log("PlaySmallGas 7");
                Status = CarAnimStatus.SmallGas;
                PlayAnimation(CarAnimType.OpenSmallGas);
                D.Log("PlaySmallGas 8");
            }
        }
    }

    /// <summary>
    /// Runs without a status guard, so repeated calls replay the transformation clips.
    /// </summary>
    public void PlayEvolution(bool isClose)
    {
        if (isClose)
        {
            RecoveryStatus();
            PlayAnimation(CarAnimType.ToCar);
        }
        else
        {
            Status = CarAnimStatus.ToPerson;
            PlayAnimation(CarAnimType.ToPerson);
        }
    }

    /// <summary>
    /// RaceShow has no idle or random pool, so after the clips Update leaves the model as it ends.
    /// </summary>
    public void PlayRaceStart()
    {
        Status = CarAnimStatus.RaceShow;
        PlayAnimation(CarAnimType.RaceStart);
    }

    public void PlayRaceEnd()
    {
        Status = CarAnimStatus.RaceEnd;
        PlayAnimation(CarAnimType.RaceEnd);
    }

    /// <summary>
    /// Replacing the generator makes the rolled waits and random picks repeat for a given seed.
    /// </summary>
    public void SetRandSeed(int seed)
    {
        _rand = new System.Random(seed);
    }
}
