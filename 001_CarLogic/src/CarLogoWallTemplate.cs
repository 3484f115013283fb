/*
 * Fills one member's card on a car-logo wall: name, VIP and SVIP badges, avatar, and a wrap table
 * listing the member's logo ids. OnInit must run first, because it stores member.carLogos, which
 * OnItemChange indexes for each row. Each row looks up its id in CarLogoConfig and shows the
 * quality frame, icon and level icon.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarLogoWallTemplate : MonoBehaviour {

    public UIWrapTable wrapTable;
    public UILabel lblName;
    public UITexture textrueAvatar;
    public UISprite spriteSVIP;
    public GameObject VIP;
    public UILabel lblVIP;
    public UIGrid grid;
    private List<int> carLogos;

    #region 公有方法

    public void OnInit(RoomMember member)
    {
        lblName.text = member.Player.PlayerName;
        // The list is referenced, not copied, and must be non-null, since its count sets the wrap
        // table size below.
        carLogos = member.carLogos;
       
       
        //VIP
        if (member.Player.VipLevel != 0)
        {            
            lblVIP.text = member.Player.VipLevel.ToString();
            // When the VIP badge is shown, the name moves right to x 107 instead of 49; y stays
            // the same.
            lblName.transform.localPosition = new Vector3(107, 158.4f, 0);
            VIP.SetActive(true);
        }
        else
        {
            lblName.transform.localPosition = new Vector3(49, 158.4f, 0);
            VIP.SetActive(false);
        }

        //SVIP
        if (SvipData.isSvip(member.Player.SvipGrade, member.Player.Sviplevel))
        {
            spriteSVIP.spriteName = SvipData.svipIcon(member.Player.SvipGrade, member.Player.Sviplevel);
            spriteSVIP.gameObject.SetActive(true);
        }
        else
        {
            spriteSVIP.gameObject.SetActive(false);
        }

        //Avatar
        AvatarUtil.GetAvatarTexture(member.Player.PlayerId, member.Player.Avatar, (SexType)member.Player.Sex, textrueAvatar, true, false);

        wrapTable.OnItemChange = OnItemChange;
        wrapTable.ResetWrapTable(carLogos.Count, 0);
    }

    #endregion

    #region 私有方法

    void UpdateCarLogo()
    {
    }


    void OnItemChange(int index, Transform tran)
    {
        CarLogoItemInfo logoInfo = null;
        // An id missing from the config leaves the row untouched and does not activate it here.
        logoInfo = Singleton<CarLogoConfig>.Instance.GetItemById(carLogos[index]);
        if (logoInfo == null)
        {
            return;
        }

        UISprite logoQualitySprite = tran.Find("Sprite").GetComponent<UISprite>();
        logoQualitySprite.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(logoInfo);

        TextureTemplateViewCtrl logoItemIcon = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        if (logoInfo == null)
        {
            logoItemIcon.gameObject.SetActive(false);
        }
        else
        {
            int iconId = logoInfo.iconId;
            logoItemIcon.SetTextureById(iconId, true);
            logoItemIcon.gameObject.SetActive(true);
        }

        UISprite logoIconSprite = tran.Find("SpriteIcon").GetComponent<UISprite>();
        if (logoInfo.logoLevel == CarLogoLevel.Achievement)
        {
            logoIconSprite.gameObject.SetActive(false);
        }
        else
        {
            // The sprite name is built from LGUtils' display name for the level, not from the enum
            // name as CarLogoShowViewCtrl does.
            string spriteIconName = string.Format("Common_{0}ico_Background_Normal", LGUtils.getNameByCarLevel(logoInfo.logoLevel));
            logoIconSprite.spriteName = spriteIconName;
            logoIconSprite.gameObject.SetActive(true);
        }
        // Rows are activated only after they have been filled.
        tran.gameObject.SetActive(true);
    }
    #endregion

}
