/*
 * Drives one reward box icon in the activeness panel. Init looks up the child widgets and fills
 * the description popup, and Setting then switches the visible widgets to match an
 * ActivenessState. Type 1 boxes use an active sprite and an OK mark, while every other type uses
 * received, can-receive and locked markers. Init must run before Setting, ShowSkillDes or
 * HideSkillDes, because those methods use the references Init stores. A golden glow prefab is
 * loaded the first time a box becomes claimable, and after that it is only shown or hidden.
 */
using UnityEngine;
using Assets.Scripts.Custom.Utils;

public class ActivenessIcon : MonoBehaviour
{
    /// <summary>
    /// Selects the widget set: 1 uses the active sprite and OK mark, and any other value uses the
    /// three-state markers.
    /// </summary>
    public int type;
    public ActivenessState activenessState;

    /// <summary>
    /// Init assigns only the references for the icon's type. The other group stays null, and
    /// Setting never touches it for that type.
    /// </summary>
    GameObject SpriteIconActive, IsReceived,CanReceive,Locked,TodayOK,WeekOK,SkillDes;
    /// <summary>
    /// Null until the async load callback in Setting runs. After that the same instance is reused
    /// and only toggled.
    /// </summary>
    GameObject Goldenlight;
    UITexture IconTexture;

    public void Init(int type,string box_name,string box_desc)
    {
        this.type = type;
        IconTexture = gameObject.transform.FindChild("Icon/TextureIcon").GetComponent<UITexture>();
        SkillDes = gameObject.transform.FindChild("SkillDes").gameObject;
        SkillDes.transform.FindChild("LabelSkillName").GetComponent<UILabel>().text = box_name;
        SkillDes.transform.FindChild("LabelSkillDes").GetComponent<UILabel>().text = box_desc;

        // The popup starts hidden, and ShowSkillDes opens it only for locked boxes.
        HideSkillDes();

        if (type == 1)
        {
            SpriteIconActive = gameObject.transform.FindChild("SpriteIconActive").gameObject;
            SpriteIconActive.SetActive(false);

            TodayOK = gameObject.transform.FindChild("OK").gameObject;
            TodayOK.SetActive(false);
        }
        else
        {
            IsReceived = gameObject.transform.FindChild("IsReceived").gameObject;
            CanReceive = gameObject.transform.FindChild("CanReceive").gameObject;
            Locked = gameObject.transform.FindChild("Locked").gameObject;

            IsReceived.SetActive(false);
            CanReceive.SetActive(false);
            Locked.SetActive(false);
        }
    }
    /// <summary>
    /// Stores the state first so ShowSkillDes can check it, then sets the glow, tint and markers.
    /// For example, a type 2 box in canTakeIds shows only CanReceive with a white icon, and in
    /// hasTakeIds it turns gray with only IsReceived shown. A value outside the three cases only
    /// stores the state.
    /// </summary>
    public void Setting(ActivenessState State)
    {
        activenessState = State;
        switch (State)
        {
            case ActivenessState.hasTakeIds:
                if(Goldenlight != null)
                {
                    Goldenlight.SetActive(false);
                }

                if(type==1)
                {
                    IconTexture.color = Color.gray;
                    TodayOK.SetActive(true);
                    SpriteIconActive.SetActive(true);
                }
                else
                {
                    IsReceived.SetActive(true);
                    CanReceive.SetActive(false);
                    Locked.SetActive(false);
                    IconTexture.color = Color.gray;
                }
                break;
            case ActivenessState.canTakeIds:
                if (Goldenlight == null)
                {
                    // The loaded glow is parented under the icon's parent with an identity local
                    // transform. Its RenderQueueUtilEx is given the icon texture as its basic
                    // widget.
                    UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/TaskWindow/TaskWindowGoldenlight"
                        , (bg, oa) =>
                        {
                            Goldenlight = Instantiate(bg);
                            Goldenlight.gameObject.GetComponent<RenderQueueUtilEx>().basicWidget = IconTexture;
                            Goldenlight.transform.parent = IconTexture.transform.parent;
                            Goldenlight.transform.localPosition = Vector3.zero;
                            Goldenlight.transform.localRotation = Quaternion.identity;
                            Goldenlight.transform.localScale = Vector3.one;
                        });
                }
                else
                {
                    Goldenlight.SetActive(true);
                }

                if (type == 1)
                {
                    IconTexture.color = Color.white;
                    TodayOK.SetActive(false);
                    SpriteIconActive.SetActive(true);
                }
                else
                {
                    IsReceived.SetActive(false);
                    CanReceive.SetActive(true);
                    Locked.SetActive(false);
                    IconTexture.color = Color.white;
                }
                break;
            case ActivenessState.CanNotTakeIds:
                if (Goldenlight != null)
                {
                    Goldenlight.SetActive(false);
                }

                if (type == 1)
                {
                    IconTexture.color = Color.white;
                    TodayOK.SetActive(false);
                    SpriteIconActive.SetActive(false);
                }
                else
                {
                    IsReceived.SetActive(false);
                    CanReceive.SetActive(false);
                    Locked.SetActive(true);
                    IconTexture.color = Color.white;
                }
                break;
        }
    }
    /// <summary>
    /// Only while the box cannot yet be taken does this open the name and description. In other
    /// states it leaves the popup unchanged.
    /// </summary>
    public void ShowSkillDes()
    {
        if (activenessState == ActivenessState.CanNotTakeIds)
        {
            SkillDes.SetActive(true);
        }
    }
    public void HideSkillDes()
    {
        SkillDes.SetActive(false);
    }
}
