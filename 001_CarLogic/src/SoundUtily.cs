/*
 * Plays short sound effects from clips kept in one UI sounds bundle. Init starts an asynchronous
 * load of that bundle and indexes every AudioClip in it by clip name. Playback takes a path, keeps
 * only its file name and looks that name up, so the folder in the path constants does not change
 * which clip plays. Each sound gets its own temporary GameObject with an AudioSource, destroyed a
 * few seconds after the clip ends. Sounds requested before the bundle has loaded are not found and
 * return null, and ReleaseUISoundes empties the index and unloads the bundle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 音乐播放器
/// </summary>
public class SoundUtily : Singleton<SoundUtily>, IInit
{
    public const string SOUND_PATH = "Audio/Sounds/";

    //比赛中的部分声音               
	public string[]	RACE_START_PATH =
        {
            SoundUtily.SOUND_PATH + "sound_star",
            SoundUtily.SOUND_PATH + "sound_racestart_2",
            SoundUtily.SOUND_PATH + "sound_racestart_3"
        };

    public const string RACE_REVERSE_DRIVING = "Audio/Sounds/sound_saichefanxiang";
    // 比赛中的抽奖界面
    public const string RACE_GAMBLE_PATH = "Audio/Sounds/sound_luckydraw";

    // 车库选择新车
    public const string GARAGE_SELECT_CAR_PATH = "Audio/Sounds/sound_change";

    // 车库进行改装
    public const string GARAGE_CAR_UPGRADE_PATH = "Audio/Sounds/sound_upgrade";

    public const string GARAGE_CAR_DEVICE_PATH = "Audio/Sounds/sound_carlvUpanimation";


    // 签到
    public const string DAILY_SIGN_PATH = "Audio/Sounds/sound_Logintoreward";
    
    public const string TASK_AWARD_PATH = "Audio/Sounds/sfx_goal_completed";

    public const string ACHIVE_AWARD_PATH =  "Audio/Sounds/sfx_goal_completed_stamp";

    public const string BUY_SUCCESS_PATH= "Audio/Sounds/sfx_menu_buy";

    public const string CREATEROLE_MALE = "Audio/Sounds/sound_boy";
    public const string CREATEROLE_FEMAIL = "Audio/Sounds/sound_girl";

    public const string WINDOW_POPOUT = "Audio/Sounds/sound_tanchu";

    public const string CHANGE_DRESS_UP = "Audio/Sounds/sound_huanzhuang";//换装

    public const string SHOPPING_CHARACTER_MALE_SOUND = "Audio/Sounds/sound_naughty_man";

    public const string SHOPPING_CHARACTER_SOUND_FEMALE_SOUND = "Audio/Sounds/sound_naughty_lady";

    public const string DAO_QI = "Audio/Sounds/sound_daoqi";//卡片获得，倒数

    public const string ShowNewCar = "Audio/Sounds/sound_saichezhanshi";//车库选择车的时候的车特效中播放车的声音

    public const string CHAT_SEND_MSG_SUCCESS = "Audio/Sounds/sound_xiaoxifasong";//聊天  发消息成功后

    public const string CHAT_RECEIVE_PRIVATE_MSG = "Audio/Sounds/sound_xinxiaoxi";//聊天 收到私聊信息后

    public const string Rouletting = "Audio/Sounds/sound_zhuanpan";//车库拉霸转得时候

    public const string MapRankUp = "Audio/Sounds/sound_ditushangbang";//天梯赛

    public const string SeasonMatchSuccess = "Audio/Sounds/sound_pipeidaobisai";//赛季赛匹配

    public const string SeasonRoomCountDown = "Audio/Sounds/sound_paiweidaojishi";//赛季赛比赛开始倒数

    public const string SfxMenuBuy = "Audio/Sounds/sfx_menu_buy";

    /// <summary>
    /// Relative bundle path given to AssetBundleLoader, which resolves it to a URL. No cache is
    /// requested, so caching follows the loader's global switch.
    /// </summary>
    private const string _soundsPath = "Audio/UISounds/UISounds.assetbundle";
    private AssetBundle _uiSoundsBundle;

    public AssetBundle UiSoundsBundle
    {
        get
        {
            return _uiSoundsBundle;
        }
    }

    /// <summary>
    /// Keyed by clip name without folder or extension; a later clip with the same name replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<string, AudioClip> _allSounds = new Dictionary<string, AudioClip>();

    private void InitUISounds()
    {
        // The outer check avoids a new request once the bundle is loaded. The inner check keeps
        // the first bundle when two requests were started before either finished, and the later
        // bundle is then not indexed.
        if (null == _uiSoundsBundle)
        {
            AssetBundleLoader.AsyncLoad(_soundsPath, (bundle, userData) =>
            {
                if (null != bundle)
                {
                    if (null == _uiSoundsBundle)
                    {
                        _uiSoundsBundle = bundle;
                        // LoadAllAssets loads every clip at once, so all UI sounds stay in memory
                        // until ReleaseUISoundes.
                        AudioClip[] sounds = _uiSoundsBundle.LoadAllAssets<AudioClip>();

                        for (int i = 0; i < sounds.Length; ++i)
                        {
                            _allSounds[sounds[i].name] = sounds[i];
                        }
                    }
                }
            }, null);
        }
    }

    /// <summary>
    /// 释放UI音效
    /// </summary>
    public void ReleaseUISoundes()
    {
        if (_allSounds != null)
        {
            _allSounds.Clear();
        }

        if( null != _uiSoundsBundle )
        {
            // Unload(true) also destroys the clips, including any an AudioSource is still playing.
            _uiSoundsBundle.Unload( true );
            _uiSoundsBundle = null;
        }
    }

    public void Init()
    {
        InitUISounds();
    }

    /// <summary>
    /// Returns null for an empty path, when a random draw misses probability or when sound effects
    /// are off, so callers must handle a null source.
    /// </summary>
    public AudioSource PlaySound(string path, Action<AudioSource> finish = null, float delay = -1F, float probability = 1F)
    {
        // Random.value lies in [0, 1]. Example: with probability 0.3 the sound plays when the draw
        // is 0.3 or less, about three times in ten.
        if (string.IsNullOrEmpty(path) || UnityEngine.Random.value > probability)
        {
            return null;
        }
        if (!CarRaceGlobal.GlobalData.Instance.GameSettings.soundEffectOn)
        {
            return null;
        }
        
        AudioSource audio = DoPlaySound(path, finish, delay);
        return audio;
    }

    public AudioSource DoPlaySound(string path, Action<AudioSource> finish = null, float delay = -1F)
    {
        // Example: "Audio/Sounds/sound_change" looks up "sound_change".
        var soundName = Path.GetFileNameWithoutExtension(path);

        AudioClip clip = null;
        if (_allSounds.ContainsKey(soundName))
        {
            clip = _allSounds[soundName];            
        }
        else
        {
            D.LogWarning("SoundName:\t" + soundName + "not found");
            return null;
        }
        
        return getPlaySound(path, clip, finish, delay);
    }

    public AudioSource getPlaySound(string path, AudioClip clip, Action<AudioSource> finish = null, float delay = -1F)
    {
        // The object survives scene loads and is destroyed 5 seconds after the clip length,
        // counted from now and not from the delayed start. finish is called right after playback
        // is scheduled, not when the clip ends.
        GameObject go = new GameObject("PlaySound" + path);
        UnityEngine.Object.DontDestroyOnLoad(go);
        AudioSource audio = go.AddComponent<AudioSource>();
        audio.loop = false;
        audio.clip = clip;
        audio.PlayDelayed(delay);
        UnityEngine.Object.Destroy(go, clip.length + 5);

        if (finish != null)
            finish(audio);

        return audio;
    }

    public void PlayFocusTips(string subSound, Action<AudioSource> finish)
    {
        PlaySound(SOUND_PATH + subSound, finish);
    }

    //选择车库车辆
    public void PlaySelectCar()
    {
        PlaySound(GARAGE_SELECT_CAR_PATH);
    }

    //每日签到
    public void PlayDailySigned()
    {
        PlaySound(DAILY_SIGN_PATH);
    }

    //游戏中遭遇事件
    public void PlayPvpGamble()
    {
        PlaySound(RACE_GAMBLE_PATH);
    }

    //车库改装
    public void PlayCarUpgrade()
    {
        PlaySound(GARAGE_CAR_UPGRADE_PATH);
    }

    public void PlayCarRefitPath()
    {
        PlaySound(GARAGE_CAR_DEVICE_PATH);
    }
    
    //任务领奖
    public void PlayTaskAward()
    {
        PlaySound(TASK_AWARD_PATH);
    }

    public void PlayAchiveAward()
    {
        PlaySound(ACHIVE_AWARD_PATH);
    }

    public void PlayBuySuccess()
    {
        PlaySound(BUY_SUCCESS_PATH);
    }

    public void PlayResLoading()
    {
        // Random.Range with int bounds excludes the upper bound, so any of the three race start
        // sounds can be picked.
        string sndpath = RACE_START_PATH[UnityEngine.Random.Range(0, RACE_START_PATH.Length)];
        PlaySound(sndpath);
    }

    public AudioSource PlayShowNewCar()
    {
        return PlaySound(ShowNewCar);
    }


    public AudioSource PlayRouletting()
    {
        return PlaySound(Rouletting);
    }

    public void PlayReverseDriving()
    {
        PlaySound(RACE_REVERSE_DRIVING);
    }

    public void PlayMapRankUp()
    {
        PlaySound(MapRankUp);
    }

    public void PlaySeasonRoomCountDown()
    {
        PlaySound(SeasonRoomCountDown);
    }

    public void PlaySeasonMatchSuccess()
    {
        PlaySound(SeasonMatchSuccess);
    }
}
