/*
 * Task table for couple tasks: it binds each row like the guild table, but keys the go-to and join
 * buttons on whether the player has a lover and the lovers system is open.
 */
using CarRaceGlobal;
using UnityEngine;

public class UITaskLoverTable:UITaskTable
{

    protected override void OnTaskItemChange(int index, Transform target)
    {
        UILabel LableTaskTitle = target.Find<UILabel>("LableTaskTitle");
        UILabel LableTaskDesc = target.Find<UILabel>("LableTaskDesc");
        UILabel LableTaskProgress = target.Find<UILabel>("LableTaskProgress");
        UILabel LableRechargeTime = target.Find<UILabel>("LableRechargeTime");
        GameObject btnReward = target.Find<GameObject>("ButtonReward");
        GameObject btnGoto = target.Find<GameObject>("ButtonGoTo");
        GameObject btnJoinLover = target.Find<GameObject>("ButtonJoinLover");
        UIItemList rewardList = target.Find<UIItemList>("RewardList/ItemList");

        UIEventListener _btnReward = UIEventListener.Get(btnReward.gameObject);
        _btnReward.onClick = OnButtonRewardClick;
        UIEventListener _btnGoto = UIEventListener.Get(btnGoto.gameObject);
        _btnGoto.onClick = OnButtonGoToClick;

        UIEventListener _btnJoinLover = UIEventListener.Get(btnJoinLover.gameObject);
        // The join button shares the go-to handler, which decides where to send the player.
        _btnJoinLover.onClick = OnButtonGoToClick;

        var data = _TaskList[index];
        _btnReward.parameter = data;
        _btnGoto.parameter = data;
        _btnJoinLover.parameter = data;
        PlayerData playerInfo = Singleton<GlobalData>.Instance.PlayerInfo;
        bool isSubmitTask = data.status == (int)QuestState.Active;
        bool isCanSubmitTask = data.status == (int)QuestState.Complete;
        bool isShowGoto = !isCanSubmitTask && (data.jump != -1);
        bool isSubmitedTask = data.status == (int)QuestState.Receive;
        // The normal go-to button needs both a lover and an open lovers system; in any other case
        // the join button is shown instead.
        bool isSystemOpen =playerInfo.HadLover() && TipManager.IsSystemOpen(SystemLimitType.Lovers);

        LableTaskTitle.text = data.name;
        LableTaskDesc.text = data.desc;

        btnReward.gameObject.SetActive(isCanSubmitTask);
        btnReward.transform.SetLocalPositionY(-26);
        btnGoto.gameObject.SetActive(isShowGoto && isSystemOpen);
        btnJoinLover.gameObject.SetActive(isShowGoto && !isSystemOpen);

        LableRechargeTime.gameObject.SetActive(false);

        // Shows only the first progress pair, such as "[1/5]", when the task has any progress
        // lengths.
        if (data.progLens.Length > 0)
        {
            LableTaskDesc.text = string.Format("{0}", data.desc);
            LableTaskProgress.text = string.Format("[{0}/{1}]", data.progs[0], data.progLens[0]);
        }
        rewardList.Set(data.rewardIds, data.rewardValues);
    }

    protected override void OnButtonGoToClick(GameObject target)
    {
        PlayerData playerInfo = Singleton<GlobalData>.Instance.PlayerInfo;
        string tips = string.Empty;
        // A closed lovers system shows its reason as a toast, if there is one, and stops.
        if (!TipManager.IsSystemOpen(SystemLimitType.Lovers, out tips))
        {
            if (!string.IsNullOrEmpty(tips))
            {
                Toast.MakeText(tips, 2, ToastMark.correct);
            }
            return;
        }

        // Without a lover the player is taken to the lovers scene; if that jump fails, its reason
        // is shown as a toast and logged.
        if (!playerInfo.HadLover())
        {
            bool ret = UtilsEx.JumpToScene(SceneId.Lovers, 0, out tips);
            if (!ret)
            {
                Toast.MakeText(tips, 2, ToastMark.correct);
                D.Log("=========== can not jump");
            }
            return;
        }
        // With a lover and an open system, the task's own jump runs.
        base.OnButtonGoToClick(target);
    }

}
