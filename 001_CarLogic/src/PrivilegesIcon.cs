/*
 * Shows a player's name beside one privilege icon and one year-privilege icon, choosing the yellow
 * or blue sprite pair from the platform that QQPrivilegesTools.GetPf reports. Every Set overload
 * funnels into the four-argument Set. That method sizes all four icons, toggles their visibility
 * and then asks the UITable on this object to lay its children out again, so the visible icons
 * line up with the name.
 */
using UnityEngine;

public class PrivilegesIcon : UIBehaviour
{
    UISprite blueDiamond;  
    UISprite blueDiamondYear; 
    UISprite yellowDiamond;   
    UISprite yellowDiamondYear;   
    public UILabel labelPlayerName;
    public string PlayerName;
    /// <summary>
    /// Side length in pixels for all four icons. It is applied on every full Set call, so a change
    /// takes effect at the next Set.
    /// </summary>
    public int px = 30;

    public override void OnInit()
    {
        blueDiamond = FindPath<UISprite>("BlueDiamond");
        blueDiamondYear = FindPath<UISprite>("BlueDiamondYear");

        yellowDiamond = FindPath<UISprite>("YellowDiamond");
        yellowDiamondYear = FindPath<UISprite>("YellowDiamondYear");

        labelPlayerName = FindPath<UILabel>("LabelPlayerName");
    }

    /// <summary>
    /// Uses the logged-in player's own name and privileges, with a white name.
    /// </summary>
    public void Set()
    {
        Set(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo, Color.white);
    }
    public void Set(PlayerData playerData, Color nameColor)
    {
        Set(playerData.PlayerName, playerData.QqPrivilegesPlayerInfo, nameColor);
    }
    /// <summary>
    /// Shows another name, but with the logged-in player's privileges.
    /// </summary>
    public void Set(string name, Color nameColor)
    {
        PlayerData playerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        Set(name, playerData.QqPrivilegesPlayerInfo, nameColor);
    }
    public void Set(string name, QQPrivilegesPlayerInfo privilegesInfo, Color nameColor)
    {
        PlayerName = name;

        // Looks up any reference that is still missing, so Set also works when it is called before
        // OnInit has run.
        if (!blueDiamond)
        {
            blueDiamond = FindPath<UISprite>("BlueDiamond");
        }
        if (!blueDiamondYear)
        {
            blueDiamondYear = FindPath<UISprite>("BlueDiamondYear");
        }
        if (!yellowDiamond)
        {
            yellowDiamond = FindPath<UISprite>("YellowDiamond");
        }
        if (!yellowDiamondYear)
        {
            yellowDiamondYear = FindPath<UISprite>("YellowDiamondYear");
        }
        if (!labelPlayerName)
        {
            labelPlayerName = FindPath<UILabel>("LabelPlayerName");
        }

        labelPlayerName.color = nameColor;
        labelPlayerName.text = PlayerName;

        blueDiamondYear.SetDimensions(px, px);
        blueDiamond.SetDimensions(px, px);
        yellowDiamondYear.SetDimensions(px, px);
        yellowDiamond.SetDimensions(px, px);

        // Only one colour pair is ever visible: on the yellow platform both blue icons are hidden,
        // and otherwise both yellow icons are hidden. The year icon follows IsYearPrivileges on
        // its own. The level icon appears only when IsHasPrivileges is true, and then takes its
        // sprite from LevelIconName.
        if(QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
        {
            blueDiamond.gameObject.SetActive(false);
            blueDiamondYear.gameObject.SetActive(false);
            yellowDiamondYear.gameObject.SetActive(QQPrivilegesTools.IsYearPrivileges(privilegesInfo));
            if (QQPrivilegesTools.IsHasPrivileges(privilegesInfo))
            {
                yellowDiamond.spriteName = QQPrivilegesTools.LevelIconName(privilegesInfo);
                yellowDiamond.gameObject.SetActive(true);
            }
            else
            {
                yellowDiamond.gameObject.SetActive(false);
            }
        }
        else
        {
            yellowDiamond.gameObject.SetActive(false);
            yellowDiamondYear.gameObject.SetActive(false);
            blueDiamondYear.gameObject.SetActive(QQPrivilegesTools.IsYearPrivileges(privilegesInfo));

            if (QQPrivilegesTools.IsHasPrivileges(privilegesInfo))
            {
                blueDiamond.spriteName = QQPrivilegesTools.LevelIconName(privilegesInfo);
                blueDiamond.gameObject.SetActive(true);
            }
            else
            {
                blueDiamond.gameObject.SetActive(false);
            }
        }
        // Icon visibility may have changed, so the table must re-lay out its children.
        transform.GetComponent<UITable>().repositionNow = true;
    }
    /// <summary>
    /// Does a full refresh but keeps whatever colour the label already has.
    /// </summary>
    public void SetName(string name, QQPrivilegesPlayerInfo privilegesInfo)
    {
        Set(name, privilegesInfo, labelPlayerName.color);
    }
    /// <summary>
    /// Changes only the text and the layout, leaving the icons as they were. labelPlayerName must
    /// already be found, because this path does not look it up again.
    /// </summary>
    public void SetName(string name)
    {
        PlayerName = name;
        labelPlayerName.text = PlayerName;
        transform.GetComponent<UITable>().repositionNow = true;
    }
}
