using UnityEngine;


/// <summary>
/// The values must match the file names on disk exactly, extension included. The list mixes .bytes,
/// .xml and .txt, so a rename on one side must be made on the other. The comment on
/// XML_FOLDER_PATH_LOCAL names the folder it points to.
/// </summary>
public class ConfigPath
{
    /// <summary>  Assets/Public/Xml/  </summary>
    public const string XML_FOLDER_PATH_LOCAL = "Public/Xml/";

    /// <summary>  装备/道具配置  </summary>
    public const string ITEM_TEMPLATE_LIST_NAME = "item_template_list.bytes";
    /// <summary>  套装配置    </summary>
    public const string SUIT_CONFIG_NAME = "suit_config.bytes";
    /// <summary>  cataId job配置  </summary>
    public const string SHOP_CATALOG_LIST_NAME = "shop_catalog_list.bytes";
    /// <summary>  指引配置 </summary>
    public const string NEWBEE_CONFIG_NAME = "newbee_config.xml";
    /// <summary>  游戏背景音乐配置  </summary>
    public const string GAME_BGMS_CNFIG = "game_bgms_config.bytes";
    /// <summary>  场景配置     </summary>
    public const string SCENES_CONFIG = "scenes_config.xml";
    /// <summary>  读取loading tips的配置  </summary>
    public const string LOADING_TIPS_NAME = "loading_tips.txt";
    /// <summary>  多语言包 config  </summary>
    public const string L10N_CONFIG_NAME = "l10n_config.bytes";
    /// <summary>  多语言包 code  </summary>
    public const string L10N_CODE_NAME = "l10n_code.bytes";
    /// <summary>  vip描述config </summary>
    public const string VIP_DES_CONFIG = "vip_des_config.bytes";
    /// <summary>  分享广告位文案和显示图片 </summary>
    public const string SHARE_AD = "share_ad.bytes";
    /// <summary>  分享参数配置 </summary>
    public const string SHARE_PARAM = "channel_share.bytes";
}
