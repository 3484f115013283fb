using UnityEngine;
using System;

/// <summary> 游戏数据版本号 </summary>
public class AppVersion
{
    /// <summary> 主APP的大版本 </summary>
    public int Major;
    /// <summary> 主APP的小版本 </summary>
    public int Minor;
    /// <summary>  主APP的修正版本 </summary>
    public int Revision;
    /// <summary> 主APP的Build号 </summary>
    public int Build;
    /// <summary> 资源的Build号 </summary>
    public int ResBuild;
    /// <summary> 游戏版本的标记 (外网版本:vg ; 内网版本:vgs ; 开发版本:vgz)  </summary>
    public string Flag;

    /// <summary> 主应用的版本号字符串 </summary>
    public string MainAppVersion;
    /// <summary> 资源版本号字符串  </summary>
    public string ResVersion;
    /// <summary>是否使用MD5资源加密  </summary>
    public static bool isUserMD5 = false;

    public static AppVersion Get()
    {
        return GameSetting.Instance.Version;
    }

    /// <summary> 数据文件存放目录  </summary>
    public static string BundleDir
    {
        get
        {
            string target = System.Environment.GetEnvironmentVariable("Target");

            if (string.IsNullOrEmpty(target))
            {
#if UNITY_EDITOR
                target = "Android";
#else
#if UNITY_WEBGL
                target = "WEBGL";
#else
#if UNITY_ANDROID
                target = "Android";
#elif UNITY_IOS
                target = "IOS";
#elif UNITY_WP8
                target = "WP8";
#endif
#endif
#endif
            }
            if (isUserMD5)
            {
                return string.Format("{0}_MD5", target);
            }

            return target;
        }
    }

    /// <summary>
    /// 解析版本号字符串
    /// </summary>
    public static AppVersion Parse(string verStr)
    {
        string[] items = verStr.Split('.');
        AppVersion version = new AppVersion()
        {
            Major = items.Length > 0 ? items[0].ToInt32() : 0,
            Minor = items.Length > 1 ? items[1].ToInt32() : 0,
            Revision = items.Length > 2 ? items[2].ToInt32() : 0,
            Build = items.Length > 3 ? items[3].ToInt32() : 0,
            ResBuild = items.Length > 4 ? items[4].ToInt32() : 0,
            Flag = items.Length > 5 ? items[5] : string.Empty,
        };
        return version;
    }


    /// <summary>
    /// 马甲包 编辑器下显示的APP版本名称
    /// </summary>
    public string EditorVersionName {
        get {
            string version = string.Format("{0}.{1}.{2}", new object[] {
                Major, 
                Minor, 
                Revision,
            });
            if (!string.IsNullOrEmpty(Flag))
                version = version + "." + Flag;

            return version;
        }
    }

    /// <summary>
    /// 在编辑器下安装的包,编辑器下显示的版本号 MainVersion + ResVersion
    /// </summary>
    public string EditorVersionCode {
        get {
            if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer 
                || Application.platform == RuntimePlatform.WindowsEditor)
                return string.Format("{0}.{1}.{2}", new object[] {
                    Major, 
                    Minor, 
                    Revision,
                });
            else if (Application.isEditor || Application.platform == RuntimePlatform.IPhonePlayer)
                return string.Format("{0}.{1}.{2}.{3}", new object[] {
                    Major, 
                    Minor, 
                    Revision,
                    Build
                });
            else return Build.ToString();
        }
    }

    /// <summary>
    /// 在编辑器下安装的包,编辑器下显示的版本号 MainVersion.ResVersion
    /// </summary>
    public string EditorFullVersion {
        get {
            string version = string.Format("{0}.{1}.{2}", new object[] {
                Major, 
                Minor, 
                Revision,
            });
            if (!string.IsNullOrEmpty(Flag))
                version = version + "." + Flag;

            return version;
        }
    }

    /// <summary>
    /// 提交到服务器的version,当前客户端版本
    /// </summary>
    public string ClientVersion {

        get {
            return string.Format("{0}.{1}.{2}.{3}", new object[] {
                Major,
                Minor,
                Revision,
                Build
            });
        }
    }

    public override string ToString() {
        return EditorFullVersion;
    }

    public override int GetHashCode() {
        unchecked {
            int result = Major;
            result = result * 397 ^ Minor;
            result = result * 397 ^ Revision;
            result = result * 397 ^ Build;
            result = result * 397 ^ (!string.IsNullOrEmpty(Flag) ? Flag.GetHashCode() : 0);

            return result;
        }
    }

    public override bool Equals(object obj) {
        AppVersion other = obj as AppVersion;
        if (object.ReferenceEquals(null, other))
            return false;

        return Major == other.Major && Minor == other.Minor && Revision == other.Revision && Build == other.Build
            && (Flag ?? string.Empty) == (other.Flag ?? string.Empty);
    }

    private int[] NumberArray {
        get {
            return new int[] {
                this.Major,
                this.Minor,
                this.Revision,
                this.Build,
            };
        }
    }

    public static bool operator ==(AppVersion a, AppVersion b) {
        if (object.ReferenceEquals(a, null))
            return object.ReferenceEquals(b, null);
        return a.Equals(b);
    }

    public static bool operator >(AppVersion a, AppVersion b) {
        int[] aArr = a.NumberArray;
        int[] bArr = b.NumberArray;

        for (int i = 0; i < aArr.Length; i++) {
            if (aArr[i] > bArr[i])
                return true;
            if (aArr[i] < bArr[i])
                return false;
        }
        return false;
    }

    public static bool operator !=(AppVersion a, AppVersion b) {
        return !(a == b);
    }

    public static bool operator <(AppVersion a, AppVersion b) {
        int[] aArr = a.NumberArray;
        int[] bArr = b.NumberArray;

        for (int i = 0; i < aArr.Length; i++) {
            if (aArr[i] < bArr[i])
                return true;
            if (aArr[i] > bArr[i])
                return false;
        }
        return false;
    }

    public int CompareTo(AppVersion value) {
        if (value == null)
            return 1;

        if (this > value)
            return 1;
        else if (this == value)
            return 0;
        else if (this < value)
            return -1;

        return -1;
    }

}
