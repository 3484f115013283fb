/*
 * Plays one-shot sound clips loaded from Resources, returning null when the path is empty or the
 * sound-effect setting is off. PlaySound checks those conditions, DoPlaySound loads the clip, and
 * getPlaySound gives each call its own GameObject and AudioSource.
 */
using CarRaceGlobal;
using UnityEngine;
using Object = UnityEngine.Object;
using System;

    /// <summary>
    /// 控制声效管理脚本，主要用于播放所有声效
    /// </summary>
    public class AudioManager
    {
        public AudioSource PlaySound(string path, float delay = -1)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            GlobalData data = Singleton<GlobalData>.Instance;

            //声音开关关闭则不播放任何声音
            if (!data.GameSettings.soundEffectOn)
                return null;

            AudioSource bgm = DoPlaySound(path, delay);
           

            return bgm;
        }
        public void PlayPath(string file)
        {
        }
        public AudioSource DoPlaySound(string path, float delay = -1)
        {
            var clip = Resources.Load(path) as AudioClip;
            if (clip == null)
            {
                D.LogWarning("SoundPaht:\t" + path + "not found");
                return null;
            }
            return getPlaySound(path,clip, delay);
        }

        public AudioSource getPlaySound(string path, AudioClip clip,float delay = -1) {
            // Each sound object survives scene loads and removes itself clip length plus 5 seconds
            // after this call. For example, a 2-second clip is gone after 7 seconds, counted from
            // here rather than from when delayed playback starts.
            GameObject musicGameObject = new GameObject("AudioManager" + path);
            Object.DontDestroyOnLoad(musicGameObject);
            AudioSource audio = musicGameObject.AddComponent<AudioSource>();
            audio.loop = false;
            audio.clip = clip;
            audio.PlayDelayed(delay);
            Object.Destroy(musicGameObject, clip.length + 5);
            return audio;
        }
    }
