/// <summary>
/// Holds the garage refit constants (part types, colour ids, button states, sound ids and a result
/// code) and small helpers that turn ids into sprite names, model paths and localisation keys. It
/// is reached through one lazily created instance, so colorCount and utcTime_Server are shared by
/// every caller of Instance.
/// </summary>
public class RefitDefine
{
    public const int MAXCOUNT_PART_REPACK = 6;
    static RefitDefine instance;

    /// <summary>
    /// 当前客户端颜色数
    /// </summary>
    public int colorCount;

    /// <summary>
    /// 服务器的时间
    /// </summary>
    public int utcTime_Server;

    public const int CTOB = 6;
    public const int BTOA = 8;

    /// <summary>
    /// Private so that the only instance is the one Instance creates on first access.
    /// </summary>
    private RefitDefine()
    {
    }

    public static RefitDefine Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RefitDefine();
            }
            return instance;
        }
    }
    #region 部件常量
    //部件类型
    public const int Engine = 1;
    public const int Ignition = 2;
    public const int Fly = 3;
    public const int Operation = 4;
    public const int Intake = 5;
    public const int Fule = 6;
    #endregion

    #region 颜色常量
    public const int White = 1;
    public const int Black = 2;
    public const int Red = 3;
    public const int Green = 4;
    public const int Blue = 5;
    public const int Purple = 6;
    #endregion
    #region 按钮状态
    public const int ButtonState_Delay = 0;
    public const int ButtonState_Repack = 1;
    public const int ButtonState_BuyColor = 2;
    public const int ButtonState_Choice = 3;
    public const int ButtonState_Current = 4;
    #endregion
    #region 按钮音效
    public const int Audio_Repack_Failure = 0;
    public const int Audio_Repack_Success = 1;
    public const int Audio_Lacquer = 2;
    public const int Audio_Spend = 3;
    #endregion
    #region 返回结果
    #region 车辆重铸、淬火
    public const int TakingDataCarRefitResult = 11;
    #endregion
    #endregion
    #region 方法
    /// <summary>
    /// Sprite names are the prefix followed by the id, so id 7 gives "part_name_7"; the part icon
    /// and glyph icon helpers below use the same pattern.
    /// </summary>
    public string GetPartNameSprite(int id)
    {
        return "part_name_" + id;
    }

    public string GetPartIconSprite(int id)
    {
        return "part_" + id;
    }

    public string GetGlyphNameSprite(int id)
    {
        return "gem_name_1";
    }

    public string GetGlyphIconSprite(int id)
    {
        return "gem_" + id;
    }

    public string GetColorIconSprite(int id)
    {
        string stringSprit = string.Empty;
        stringSprit = "garage- lacquer-white";
        return stringSprit;
    }

    public string GetCarModelPathByTempId(int tmp_id)
    {
        return CarGenerate.GetCarPath(tmp_id);
    }

    /// <summary>
    /// Success maps to "Garage_Success"; any other code uses its absolute value, so -3 and 3 both
    /// give "Garage_Error_3".
    /// </summary>
    public string GetErrorKey(int result)
    {
        string path = string.Empty;
        switch (result)
        {
            case (int)CarRaceGlobal.ResultCode.Success:
                path = "Garage_Success";
                break;

            default:
                path = "Garage_Error_" + System.Math.Abs(result);
                break;
        }
        return path;
    }

    /// <summary>
    /// Finds where the player's current car sits in the player's car list by comparing car_id; if
    /// no entry matches it falls back to 0, the first slot.
    /// </summary>
    public int GetCarIndexById()
    {
        int id = CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar.car_id;
        int count = CarRaceGlobal.GlobalData.Instance.PlayerInfo.carList.Count;
        for (int i = 0; i < count; i++)
        {
            if (id == CarRaceGlobal.GlobalData.Instance.PlayerInfo.carList[i].car_id)
            {
                return i;
            }
        }

        return 0;
    }
    #endregion
}
