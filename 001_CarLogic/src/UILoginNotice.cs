/*
 * Builds the login notice panel from the zone's notice text. The text is split into blocks at each
 * "[~]". Each block starting with "[T:" becomes a label cloned from gObjTemplate under the table,
 * with optional alignment and font size tags stripped from its front; blocks without that prefix
 * are skipped. Hiding runs a one-shot static callback.
 */
using UnityEngine;
using System;

public class UILoginNotice 
    : UIBase
{
    public UILabel _lblNoticeText;
    
    public UILabel _lblTitle;

    public GameObject gObjTemplate;

    public UITable table;

    public static System.Action OnHideTweenFinishCallBack = null;////结束回调

    //-------------------------------------------------

    public override void OnInit()
    {
        base.OnInit();

        _twShowTween.resetOnPlay = true;
        _twHideTween.resetOnPlay = true;

        string noticeText = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.NoticeText;
        string[] contents = noticeText.Split(new string[] { "[~]" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string block in contents)
        {//获取内容块
            if (block.StartsWith("[T:"))
            {//是富文本
                GameObject goContent = this.AddChildToTable(gObjTemplate);
                UILabel lblContent = goContent.GetComponent<UILabel>();
                int alignment = 0;
                // The character after "[T:" is read as the alignment. For "[T:2]Hello" the
                // alignment is 2 and the text starts at index 5, while "[T:]Hello" leaves the
                // alignment at 0 and cuts 4 characters.
                if (int.TryParse(block[3].ToString(), out alignment))
                    lblContent.alignment = (NGUIText.Alignment)alignment;
                int tagInfoLen = alignment == 0 ? 4 : 5;//标签字符长度
                string info = block.Substring(tagInfoLen);

                //检测后面的字体大小标签
                string strFontSizeTag = "[FontSize=";
                // For "[FontSize=24]Text" the closing bracket is at index 12 and the tag leaves
                // "24", so the font size becomes 24 and the text becomes "Text".
                if (info.StartsWith(strFontSizeTag))
                {//包含字体大小标签
                    int endIndex = info.IndexOf(']', 0);
                    string tagStr = info.Substring(0, endIndex);
                    tagStr = tagStr.Remove(0, strFontSizeTag.Length);
                    int fontSize = 0;              
                    if (int.TryParse(tagStr, out fontSize))
                    {
                        lblContent.fontSize = fontSize;
                    }
                    info = info.Substring(endIndex + 1);
                }

                lblContent.text = info;
            }
        }
        table.repositionNow = true;
    }

    private GameObject AddChildToTable(GameObject objTemplate)
    {
        GameObject goTemp = GameObject.Instantiate(objTemplate) as GameObject;
        goTemp.SetActive(true);
        goTemp.transform.parent = table.transform;
        // Scale is reset to one after reparenting, and each entry is placed at local z -100.
        goTemp.transform.localScale = Vector3.one;
        goTemp.transform.localPosition = new Vector3(0, 0, -100);
        return goTemp;
    }

    protected override void OnRegister()
    {
        #region UI事件绑定
        base.OnRegister();
        #endregion
    }

    protected override void OnShowTweenFinish()
    {
        base.OnShowTweenFinish();
    }

    protected override void OnHideTweenFinish()
    {
        base.OnHideTweenFinish();
        if (OnHideTweenFinishCallBack != null)
        {
            OnHideTweenFinishCallBack();
        }
        // The callback is cleared after it runs, so whoever sets it must set it again for the next
        // hide.
        OnHideTweenFinishCallBack = null;
        Visable = false;
    }
}
