using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds the comma-separated "name=value" login parameters passed in by the platform and exposes
/// each known field by name; a field that was not supplied reads as null.
/// </summary>
public class TencentLoginInfo
{
    private const string mID = "ID";
    private const string mKey = "Key";
    private const string mModelID = "ModelID";
    private const string mPID = "PID";
    private const string mADId = "ADId";
    private const string mX5Pid = "X5Pid";
    private const string mX5Sig = "X5Sig";
    private const string mpfkey = "pfkey";
    private const string mPROCPARA = "PROCPARA";
    private static TencentLoginInfo mInstance;


    private string mCmdString = string.Empty;
    private Dictionary<string, string> mDict = new Dictionary<string, string>();

    public TencentLoginInfo()
    {
    }

    /// <summary>
    /// Replaces all earlier values, so each call reflects only the latest string. A null param
    /// throws on Split. For "ID=abc, Key=x=y", ID becomes "abc" and Key becomes "x=y", because only
    /// the first '=' separates the name from the value.
    /// </summary>
    public void ParsingLoginParam(string param)
    {
        mDict.Clear();
        mCmdString = param;
        string[] list = param.Split(',');
        for (int i = 0; i < list.Length; i++)  
        {
            if (string.IsNullOrEmpty(list[i]))
            {
                // Skips the empty entries left by doubled or trailing commas.
                continue;
            }
            string[] paramValue = list[i].Split(new char[] { '=' }, 2);
            // Entries with no '=' are ignored; a repeated name keeps its last value.
            if (paramValue.Length > 1)
            {
                mDict[paramValue[0].Trim()] = paramValue[1].Trim();
            }
        }
    }

    /// <summary>
    /// 用于请求获取Key/Token值的访问用户。
    /// </summary>
    public string ID
    {
        get
        {
            return GetValue(mID);
        }
    }

    /// <summary>
    /// UAuth验证串，该串由UAuth系统返回，调用者保存此值并且在游戏登录时调用本SDK需设置此串。
    /// </summary>
    public string Key
    {
        get { return GetValue(mKey); }
    }

    /// <summary>
    /// 用户玩游戏的身份类型。
    /// app用户取值：common ： 普通用户,  noRegion ： 无区服用户,  paymentInWhiteList ： 支付白名单用户，不受风控影响,  maintenance ： 维护用户，在停服状态下登录,    bindActFriend : 测试用户
    /// param 用户：  kInGameParam ：用户发起支付时在游戏内选择的其他角色,  KInAppParam ：用户发起支付时在应用内选择的其它角色,  kShareOpenID ： 用户通过分享消息进入游戏的openID
    /// </summary>
    public string ModelID
    {
        get { return GetValue(mModelID); }
    }

    /// <summary>
    /// 唯一标识本次平台层交互的会话ID。非货币化接口交互时需填写此标识。
    /// </summary>
    public string PID
    {
        get { return GetValue(mPID); }
    }

    /// <summary>
    /// 按需求由应用自定义的渠道参数，透传到微信端。在游戏微信分享内容中携带ADId参数，游戏户通过微信端分享的游戏图文消息进入游戏后，游戏可获取玩家进去游戏携带的ADId值。   游戏可以利用ADId值统计输出每一条分享的效果（可以将ADId当做每一条分享的唯一id），达到个性化营销，精细化管理。
    /// </summary>
    public string ADId
    {
        get { return GetValue(mADId); }
    }

    public string X5Pid
    {
        get { return GetValue(mX5Pid); }
    }

    public string X5Sig
    {
        get { return GetValue(mX5Sig); }
    }

    public string pfkey
    {
        get { return GetValue(mpfkey); }
    }

    /// <summary>
    /// 二维码登录时 手Q后台需要拼好字段传给游戏客户端
    /// </summary>
    public string PROCPARA
    {
        get { return GetValue(mPROCPARA); }
    }

    public string CmdString
    {
        get
        {
            return mCmdString;
        }
    }

    /// <summary>
    /// Trimming here matches the trimmed names stored by ParsingLoginParam.
    /// </summary>
    private string GetValue(string key)
    {
        key = key.Trim();
        return mDict.ContainsKey(key) ? mDict[key] : null;
    }

    /// <summary>
    /// Lazily created, not thread-safe; parsing into this shared instance affects every reader.
    /// </summary>
    public static TencentLoginInfo Instrance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TencentLoginInfo();
            }
            return mInstance;
        }
    }
}
