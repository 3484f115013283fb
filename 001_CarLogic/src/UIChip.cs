/*
 * Shows one skill chip: its icon, a lock marker or level label, and a tooltip that stays visible
 * while the chip is pressed. SetChipId stores the name and description and starts the icon load,
 * and OnPress later copies those stored strings into the tooltip labels. The press handler is
 * hooked to targetCollider in Awake, so a chip without a collider never shows its tooltip.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class UIChip : MonoBehaviour
{
    public Transform Tips;
    public UISprite Arrow;
    public Transform DescRoot;
    public UILabel TipsTitle;
    public UILabel Desc;
    public UILabel Level;
    public UISprite Locked;
    public UITexture TargetTexture;
    public BoxCollider targetCollider;

    public int SkillId = -1;
    public string Name = string.Empty;
    public string DescText = string.Empty;

    public Vector3 TipPostion = new Vector3(0,110,0);
    public Vector3 ArrowRotation = Vector3.zero;
    public Vector3 ArrowPosition = Vector3.zero;
    public Vector3 DescPostion = Vector3.zero;
    void Awake()
    {
        if (targetCollider != null)
        {
            var click = UIEventListener.Get(targetCollider.gameObject);
            click.onPress = OnPress;
        }
    }

    private void OnPress(GameObject source, bool pressed)
    {
        //按預設的方式作復位修正及顯示
        Tips.transform.parent = transform;
        Tips.transform.localPosition = TipPostion;
        Tips.transform.localScale = Vector3.one;
        // Tips is reparented under this chip on every press, so one tooltip object can serve
        // several chips; releasing hides it without changing its content.
        Tips.gameObject.SetActive(pressed);
        if (!pressed)
            return;

        Arrow.transform.localEulerAngles = ArrowRotation;
        Arrow.transform.localPosition = ArrowPosition;
        DescRoot.transform.localPosition = DescPostion;
        Desc.text = DescText;
        TipsTitle.text = Name;
    }

    public static void GetChipTexture(int chipId, System.Action<Texture> callback)
    {
        // Loads the icon from the Icon/skill_ path for this id through ResourcesManager; the
        // callback runs once loading finishes and receives null if the loaded object is not a
        // Texture.
        Singleton<ResourcesManager>.Instance.CreatBase("Icon/skill_" + chipId, (BaseGenerate bg, object o) =>
        {
            if (callback != null)
            {
                callback.Invoke(bg.BaseLoadObject as Texture);
            }
        }, null);
    }

    public void SetChipId(int id, bool bLocked, int level,string name,string desc)
    {
        SkillId = id;
        Name = name;
        DescText = desc;
        
        GetChipTexture(id, delegate(Texture tex)
        {
            if (TargetTexture == null)
                return;
            TargetTexture.mainTexture = tex;
            // The tint is applied inside the load callback, so a locked chip turns grey only once
            // its icon has arrived.
            TargetTexture.color = bLocked ? Color.gray : Color.white;
        });
        if (Locked != null)
        {
            Locked.gameObject.SetActive(bLocked);
        }

        if (Level != null)
        {
            Level.gameObject.SetActive(!bLocked);
            if (!bLocked)
            {
                Level.text = "Lv:" + level;
            }
        }
    }
}
