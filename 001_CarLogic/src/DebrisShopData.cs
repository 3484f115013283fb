/*
 * Holds debris shop data: shop tab types and the items sold in them. SetValue fills every field of
 * a DebrisShopItem from a NetPacket by key name, so one call loads a whole item.
 */
using NetModule;

public class DebrisShopType
{
    public int id; //类型
    public string name;//名称
    public int Order;//顺序：1商城 1碎片 2碎片兑换 3装修功能
}
public class DebrisShopItem//类型碎片商店
{
    public int ItemId; //物品id
    public int type;        //数据类型
    public int templateId;  //物品模板id
    public int count;       //物品个数
    public int ValidDate;   //物品有效期
    public int currencyType;//物品价格类型
    public int currency;    //物品价格数额
    public int discount;    //折扣（非空值），>0才显示
    public int limit;       //兑换上限
    public int mark;        //氛围标记
    public int canPresent;  //可赠送标记（非空值）
    public int order;       //排序值
    public int beginTime;      // 开启时间
    public int endTime;         // 结束时间
    public int isCountDown;     // 开启倒计时
    public int isCountDownBeginTime;// 拨打倒计时开始时间
    public int nobleLevel;      // 贵族等级
    /// <summary>
    /// Reads each field as an int by its packet key. Most keys match the field names in camel case,
    /// but ItemId comes from the key "id".
    /// </summary>
    public void SetValue(NetPacket pack)
    {
        ItemId = pack.GetField<int>("id");
        type = pack.GetField<int>("type"); 
        templateId = pack.GetField<int>("templateId");
        count = pack.GetField<int>("count");
        ValidDate = pack.GetField<int>("validDate");
        currencyType = pack.GetField<int>("currencyType");
        currency = pack.GetField<int>("currency");
        discount = pack.GetField<int>("discount");
        limit = pack.GetField<int>("limit");
        mark = pack.GetField<int>("mark");
        canPresent = pack.GetField<int>("canPresent");
        order = pack.GetField<int>("order");
        // beginTime, endTime and the countdown fields are kept as raw ints. Nothing here converts
        // them, so any unit or epoch handling is left to the caller.
        beginTime = pack.GetField<int>("beginTime");
        endTime = pack.GetField<int>("endTime");
        isCountDown = pack.GetField<int>("isCountDown");
        isCountDownBeginTime = pack.GetField<int>("isCountDownBeginTime");
        nobleLevel = pack.GetField<int>("nobleLevel");
    }
}
