/*
 * Task table for guild tasks: each row's go-to button is replaced by a join-guild button when the
 * player has no guild or the guild system is closed, and clicks are checked against the guild
 * system first.
 */
using UnityEngine;

public class UITaskGuildTable :UITaskTable
{
    protected override void OnTaskItemChange(int index, Transform target)
    {
        // Widgets are found by path on every bind, because the row object may be showing a
        // different task.
        UILabel LableTaskTitle = target.Find<UILabel>("LableTaskTitle");
        UILabel LableTaskDesc = target.Find<UILabel>("LableTaskDesc");
        UILabel LableTaskProgress = target.Find<UILabel>("LableTaskProgress");
        UILabel LableRechargeTime = target.Find<UILabel>("LableRechargeTime");
        GameObject btnReward = target.Find<GameObject>("ButtonReward");
        GameObject btnGoto = target.Find<GameObject>("ButtonGoTo");
        GameObject btnJoinGuild = target.Find<GameObject>("ButtonJoinGuild");
        UIItemList rewardList = target.Find<UIItemList>("RewardList/ItemList");

        UIEventListener _btnReward = UIEventListener.Get(btnReward.gameObject);
        _btnReward.onClick = OnButtonRewardClick;
        UIEventListener _btnGoto = UIEventListener.Get(btnGoto.gameObject);
        _btnGoto.onClick = OnButtonGoToClick;

        UIEventListener _btnJoinGuild = UIEventListener.Get(btnJoinGuild.gameObject);
        // The join-guild button uses the same handler as go-to, which picks the destination from
        // the guild state.
        _btnJoinGuild.onClick = OnButtonGoToClick;

        var data = _TaskList[index];

        _btnReward.parameter = data;
        _btnGoto.parameter = data;
        _btnJoinGuild.parameter = data;
        bool isSubmitTask = data.status == (int)QuestState.Active;
        bool isCanSubmitTask = data.status == (int)QuestState.Complete;
        // Go-to or join is offered only for tasks that are not claimable and have a jump target
        // other than -1.
        bool isShowGoto = !isCanSubmitTask && (data.jump != -1);
        bool isSubmitedTask = data.status == (int)QuestState.Receive;
        bool isSystemOpen = GuildDefine.HadGuild() && TipManager.IsSystemOpen(SystemLimitType.Guild);

        LableTaskTitle.text = data.name;
        LableTaskDesc.text = data.desc;

        btnReward.gameObject.SetActive(isCanSubmitTask);
        btnReward.transform.SetLocalPositionY(-26);
        btnGoto.gameObject.SetActive(isShowGoto && isSystemOpen);
        btnJoinGuild.gameObject.SetActive(isShowGoto && !isSystemOpen);

        LableRechargeTime.gameObject.SetActive(false);

        // Only the first progress pair is shown, for example "[3/10]"; tasks with no progress
        // lengths leave the progress label as it was.
        if (data.progLens.Length > 0)
        {
            LableTaskDesc.text = string.Format("{0}", data.desc);
            LableTaskProgress.text = string.Format("[{0}/{1}]", data.progs[0], data.progLens[0]);
        }
        rewardList.Set(data.rewardIds, data.rewardValues);
    }

    protected override void OnButtonGoToClick(GameObject target)
    {
        string tips = string.Empty;
        // When the guild system is closed, any reason text is shown as a toast and nothing else
        // happens.
        if (!TipManager.IsSystemOpen(SystemLimitType.Guild, out tips))
        {
            if (!string.IsNullOrEmpty(tips))
            {
                Toast.MakeText(tips, 2, ToastMark.correct);
            }
            return;
        }

        // A player with no guild is sent to the guild scene instead of the task's own jump.
        if (!GuildDefine.HadGuild())
        {
            Singleton<SceneManager>.Instance.AutoPush(SceneId.Guild, 0, false);
            return;
        }
        base.OnButtonGoToClick(target);
    }


}
