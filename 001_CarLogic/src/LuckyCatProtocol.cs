using System;


/// <summary>
/// One entry of a lucky-cat use result.
/// </summary>
public class LuckyCatData
{
    public int diamond;      //花费的钻石
    public int gold;         //第一次点击花费的金币
    public int multiply;     //倍数
    //此项目已经不使用了
    [Obsolete]
    public int index;        //来自服务器顺序发的一样是0到15；
}

/// <summary>
/// Current lucky-cat state as sent by the server.
/// </summary>
public class LuckyCatInfoData
{
    public int countLeft;         //剩余次数
    public int needDiamond;       //花费的钻石数
    public int gainGold;          //获取的金币数量
    public int needDiamondMuti;   //翻倍花费的钻石
    public int gainGoldMuti;      //翻倍获得的金币
    public int totalCount;        //总的可做的次数
    public int nextMutiNum;       //下一个倍数
}
