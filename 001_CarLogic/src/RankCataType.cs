using UnityEngine;

public enum RankCataType
{
    /// <summary>
    /// Cata_None is 0; the real categories start at 1.
    /// </summary>
    Cata_None = 0,
    Cata_Regular = 1,	//综合
    Cata_Map = 2,	//场地
    Cata_Race = 3,  //项目
}
