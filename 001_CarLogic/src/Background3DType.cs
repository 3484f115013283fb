using UnityEngine;

public enum Background3DType
{
    /// <summary>
    /// Implicit values 0 to 3. HideAll is 0, so it is also the default of an unset field.
    /// </summary>
    HideAll,//不显示
    CarAndCharactor,//显示车和人
    CarOnly,//只显示车
    DriverOnly,//只显示人
}
