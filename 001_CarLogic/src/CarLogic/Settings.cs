/*
 * Holds the player's options as plain public fields with starting values. These cover the GPS
 * state, the control scheme, sound effect and music switches with their volumes, and performance
 * choices such as the rear mirror and motion blur.
 */
using UnityEngine;

namespace CarLogic
{
    public class Settings
    {
        public bool isOpenGPS = false; //是否已经开启GPS标志

        public ControlType controlType = ControlType.JoyStick; // 操作方式
        //音效及背景音
        public bool soundEffectOn = true;                       // 音效是否打开
        /// <summary>
        /// Separate from soundEffectVolumn, and both start at 1.0; nothing in this class clamps
        /// either value to 0.0–1.0.
        /// </summary>
        public float soundEffectDefaultVolumn = 1.0f;           // 音效的默认音量
        public float soundEffectVolumn = 1.0f;                  // 音效音量  (0.0 ~ 1.0)
        public bool backgroundMusicOn = true;                   // 背景音是否打开
        public float backgroundMusicVolumn = 0.5f;              // 背景音量  (0.0 ~ 1.0)

        // 性能参数
        public int xmlPerformanLevel = -1;    // 用于初始化
        public int performanType = 3;               // 性能类型值
        public bool isShowRearMirror = true;        // 是否显示后视镜
        public bool isMotionBlurOn = true;  // 是否打开动感模糊
    }
}
