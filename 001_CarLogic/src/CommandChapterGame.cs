/*
 * Debug pane that marks cards from the current chapter and section up to a typed target as
 * unlocked, and sends 30 timed request pairs through ThroughSend. Both act on static
 * ThroughDefines data. The request coroutines run on the panel manager because this class is not a
 * MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;


public class CommandChapterGame : CommandBase
{
    string curChapter = string.Empty;
    string curSection = string.Empty;
    string strChapter = string.Empty;
    string strSection = string.Empty;

    public CommandChapterGame()
    {
    }


    public override string CommandName()
    {
        return "章节";
    }

    public override void OnActive(bool val)
    {
        base.OnActive(val);
        // Built once per activation, so it still shows the old position after a jump.
        curChapter = string.Format("当前开启{0}章{1}节",
            ThroughDefines.CurrentStyle, ThroughDefines.CurrentCard);
    }

    public override void OnDraw()
    {
        GUILayout.Label(curChapter,GUILayout.Width(200));
        
        GUILayout.BeginHorizontal();
        GUILayout.Label("直接完成第", GUILayout.Width(200));
        strChapter = GUILayout.TextField(strChapter, GUILayout.ExpandWidth(true),GUILayout.MinWidth(100));
        GUILayout.Label("章");
        strSection = GUILayout.TextField(strSection, GUILayout.ExpandWidth(true),GUILayout.MinWidth(100));
        GUILayout.Label("节");
        if (GUILayout.Button("立即完成"))
        {
            JumpToChapter(strChapter, strSection);
        }
        GUILayout.EndHorizontal();

        if (GUILayout.Button("消耗30次"))
        {
            UseRaceTime();
        }
    }
    
    /// <summary>
    /// Both inputs must parse as integers. The chapter is 1-based against StyleInfo, so with 3
    /// chapters only 1 to 3 pass. The section is only checked against that chapter's card count, so
    /// with 5 cards, 6 is refused.
    /// </summary>
    void JumpToChapter(string theChapter, string theSection)
    {
        int ncha = 0;
        int nsec = 0;
        if (!Int32.TryParse(theChapter, out ncha))
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Not_a_legitimate_chapter"),2,ToastMark.correct);
            return;
        }
        if (!Int32.TryParse(theSection, out nsec))
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Not_a_legal_level"), 2, ToastMark.correct);
            return;
        }
        List<ThroughStyleInfo> lstStyle = ThroughDefines.StyleInfo;
        int nindex = ncha - 1;
        if (nindex < 0 || nindex >= lstStyle.Count)
        {
            Toast.MakeText(string.Format("不存第{0}章", ncha), 2, ToastMark.correct);
            return;
        }
        int len = lstStyle[nindex].CardInfo.Count;
        if (nsec > len)
        {
            Toast.MakeText(string.Format("第{0}章最最多{1}关",ncha,len), 2, ToastMark.correct);
            return;
        }
        // The current card itself is not changed. If the target comes before the current card in
        // list order, no card is changed at all.
        bool bFlag = false;
        // Walks every card in list order; once the current card is found, every later card up to
        // and including the requested card gets lock state 1.
        for (int i = 0; i < lstStyle.Count; i++)
        {
            List<ThroughCardInfo> lstCardInfo = lstStyle[i].CardInfo;
            for (int j = 0; j < lstCardInfo.Count; j++)
            {
                ThroughCardInfo card = lstCardInfo[j];
                if (card.cardStyleID == ThroughDefines.CurrentStyle &&
                    card.cardID == ThroughDefines.CurrentCard)
                {
                    bFlag = true;
                }
                else if (bFlag)
                {
                    card.cardLockState = 1;
                    if (card.cardStyleID == ncha && card.cardID == nsec)
                    {
                        bFlag = false;
                    }
                }
            }
        }
        // The position is overwritten with the typed values whether or not any card changed.
        ThroughDefines.CurrentStyle = ncha;
         ThroughDefines.CurrentCard = nsec;
                
        SceneThrough scene = Singleton<SceneManager>.Instance.CurrentScene  as SceneThrough;
    }

    void UseRaceTime()
    {
        // Starts fall at 0, 3, 6 … 87 seconds after the click.
        float fDefaultStart = 0f;
        for (int i = 0; i < 30; i++)
        {
            if (CommandPaneManager.Instance != null)
            {
                // Coroutines stop when their GameObject is deactivated, so hiding the panel
                // cancels pairs not yet sent.
                CommandPaneManager.Instance.StartCoroutine(SendRequest(fDefaultStart, 1));
            }
            fDefaultStart += 3;
        }
    }
    
    IEnumerator SendRequest(float start, float score)
    {
        // The second parameter is a delay in seconds between the AI request and its score request,
        // here 1 second.
        yield return new WaitForSeconds(start);
        ThroughSend.ThroughRequestAISend(1, 1);
        yield return new WaitForSeconds(score);
        ThroughSend.ThroughRequestScoreSend(120000, 1, 1, 3, 0);

    }
}
