#region Blank declare and implement
/// <summary>
/// 获得途径
/// </summary>

public class GetWayWindow : GlobalUI<GetWayWindow>, IInit
{
    protected int ItemId = 0;

    public void Init()
    {
        
    }

    /// <summary>
    /// 显示获得途径窗口
    /// </summary>
    /// <param name="id">物品模板ID</param>
    public void Show(int id)
    {
        // The id is stored before base.Show so that it is already in place when onBuildFinish
        // passes it to the view controller.
        ItemId = id;
        base.Show();
    }

    #region API
    protected override void onBuildFinish()
    {
        base.onBuildFinish();

        // GetPathViewCtrl has to be on the built prefab root, because the next line uses the
        // result without a null check.
        var viewCtrl = target.GetComponent<GetPathViewCtrl>();

        viewCtrl.SetTemplateId(ItemId);

        MallItemVo itemInfo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(ItemId);//道具表
    }
    /// <summary>
    /// 销毁对象
    /// </summary>
    protected override void onDestroyTarget()
    {
        base.onDestroyTarget();
    }
    #endregion

    //get prefab path
    protected override string PrefabPath
    {
        get
        {
            return "Custom/DisplayWindow/GetWayWindow";
        }
    }
    
}
#endregion
