/*
 * Lists the player's owned car logos that can be equipped and have a count above zero, and sends
 * an equip or unequip request for the slot picked in the parent logo view. OnInit must run first:
 * it wires the table's row callback, the parent's slot-open callback that sets logoIndex, and the
 * equip-response handler. The list is rebuilt and the table reset each time the view is enabled. A
 * click reads the logo id back from the row's name, and a success response refreshes the parent
 * and hides this view.
 */
using UnityEngine; 
using System.Collections.Generic;
using CarLogic;

public class CarLogoSelectViewCtrl : UIBase
{
    public CarLogoViewCtrl carLogoViewCtrl;
    public UIWrapTable wrapTable;
    public GameObject lblEmpty;

    public int logoIndex = 0;//当前打开选择框对应的logo槽Id
    private CarLogoLevel curretnLogoLevel = 0;
    /// <summary>
    /// Filtered copy of ownCarLogoList, rebuilt on every enable; wrap table row indices index into
    /// it, so it must match the count given to ResetWrapTable.
    /// </summary>
    private List<CarLogoItem> sortedList = new List<CarLogoItem>();

    private void OnEnable()
    {
        List<CarLogoItem> list = Singleton<CopsViewModel>.Instance.ownCarLogoList;
        sortedList.Clear();
        for (int i = 0; i < list.Count;i++)
        {
            if (Singleton<CopsViewModel>.Instance.CanBeEquiped(list[i].id) && list[i].count > 0)
            {
                sortedList.Add(list[i]);
            }
        }
        if (sortedList.Count == 0 || sortedList == null)
        {
            lblEmpty.SetActive(true);
        }
        else
        {
            lblEmpty.SetActive(false);
        }
        // Resets the table to exactly sortedList.Count rows from position 0; an empty list gives
        // no rows and only the empty label.
        wrapTable.ResetWrapTable(sortedList.Count, 0);
    }

    public void OnInit(CarLogoViewCtrl carLogoViewCtrl)
    {
        this.carLogoViewCtrl = carLogoViewCtrl;
        wrapTable.OnItemChange = OnItemChange;
        carLogoViewCtrl.OnLogoSelectViewOpen = OnLogoSelectViewOpen;
        // Removing before adding keeps one subscription even if OnInit runs more than once, so a
        // response is never handled twice.
        Singleton<CopsViewModel>.Instance.callbackResponseEquipCarLogo -= callbackResponseEquipCarLogo;
        Singleton<CopsViewModel>.Instance.callbackResponseEquipCarLogo += callbackResponseEquipCarLogo;
    }

    private void OnItemChange(int index, Transform tran)
    {
        if (sortedList == null)
        {
            return;
        }
        CarLogoItem curInfo = sortedList[index];
        int Logoid = curInfo.id;
        // The row's name holds the logo id as text so OnItemClick can parse it back; it must stay
        // a plain integer.
        tran.gameObject.name = Logoid.ToString();
        CarLogoItemInfo itemInfo = null;
        itemInfo = Singleton<CarLogoConfig>.Instance.GetItemById(Logoid);      
        UISprite sprite = tran.Find("Sprite").GetComponent<UISprite>();
        sprite.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(itemInfo);
        UILabel countLabel = tran.Find("LabelCount").GetComponent<UILabel>();
        countLabel.text = curInfo.count.ToString();
        UILabel nameLabel = tran.Find("LabelName").GetComponent<UILabel>();
        nameLabel.text = itemInfo != null ? itemInfo.logoName : string.Empty;
        TextureTemplateViewCtrl texture = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();

        if (itemInfo == null)
        {
            texture.gameObject.SetActive(false);
        }
        else
        {
            int textureId = itemInfo.iconId;
            texture.SetTextureById(textureId, true);
            texture.gameObject.SetActive(true);
        }

        UISprite levelSprite = tran.Find("SpriteIcon").GetComponent<UISprite>();
        // Achievement logos get no level badge; for other levels, a level name X gives the sprite
        // "Common_Xico_Background_Normal".
        if (curInfo.level == CarLogoLevel.Achievement)
        {
            levelSprite.gameObject.SetActive(false);
        }
        else
        {
            string spriteName = string.Format("Common_{0}ico_Background_Normal", LGUtils.getNameByCarLevel((CarLogoLevel)curInfo.level));
            levelSprite.spriteName = spriteName;
            levelSprite.gameObject.SetActive(true);
        }
    }

    //处理点击事件，请求装配logo
    public void OnItemClick(Transform tran)
    {
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.carLogoIdList == null || Singleton<CopsViewModel>.Instance.ownCarLogoList == null || Singleton<CopsViewModel>.Instance.ownCarLogoList.Count == 0)
        {
            D.LogError("carLogoIdList为空或ownCarLogoDic为空");
            return;
        }
        int clickItemLogoId = int.Parse(tran.gameObject.name);
        // Equipability is checked again at click time, since the list is only filtered when the
        // view is enabled.
        if (!Singleton<CopsViewModel>.Instance.CanBeEquiped(clickItemLogoId))
        {
            Toast.MakeText("无法佩戴该车标", 2f);
            return;
        }
        Singleton<CopsViewModel>.Instance.EquipCarLogo(logoIndex, clickItemLogoId);
    }

    private void Close()
    {
        this.gameObject.SetActive(false);
    }

    private void callbackResponseEquipCarLogo(int code)
    {
        // Code 0 is success: the parent redraws all slots from the player's current logo id list
        // and this view hides. Codes 2 and 3 show their own messages, and any other code shows a
        // generic failure.
        switch(code)
        {
            case 0:
                carLogoViewCtrl.UpdateAll(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.carLogoIdList, true);
                this.gameObject.SetActive(false);
                break;
            case 2:
                Toast.MakeText("没有多余的格子，可装配数量不足", 2f);
                break;
            case 3:
                Toast.Debug("不可佩戴，服务器与策划表冲突啦",0);
                break;
            default:
                Toast.MakeText("装配失败",  2f);
                break;
        }
    }

    private void OnLogoSelectViewOpen(int index)
    {
        logoIndex = index; 
    }

    //卸载logo，等同于将装配logo界面中的Id设为0
    public void UnloadCarLogo()
    {
        // Uses the slot last set by OnLogoSelectViewOpen; the result comes back through
        // callbackResponseEquipCarLogo like any equip.
        Singleton<CopsViewModel>.Instance.EquipCarLogo(logoIndex, 0);
    }

    public override void OnRelease()
    {
        // Unsubscribing stops the singleton from calling into this view after release.
        Singleton<CopsViewModel>.Instance.callbackResponseEquipCarLogo -= callbackResponseEquipCarLogo;
        base.OnRelease();
    }
}
