/*
 * Debug pane that shows the stored account name and password for the gateway's current server.
 * Once its toggle is ticked, it logs in with typed credentials. The labels are filled in OnActive,
 * so they show the values from when the panel was opened.
 */
using UnityEngine;

    public class CommandAccount : CommandBase
    {
        bool bSwitch = false;
        /// <summary>
        /// Starts as a prompt text, and whatever is in the field when the button is pressed is
        /// passed to Login.
        /// </summary>
        string acc = "此处输入账号";
        string pass = "此处输入密码";
        string curAcc = string.Empty;
        string curPass = string.Empty;

        public CommandAccount()
        {
        }

        public override string CommandName()
        {
            return "账户信息";
        }

        public override void OnActive(bool val)
        {
            base.OnActive(val);
            curAcc = string.Format("当前账号: {0}", Singleton<LoginUtily>.Instance.AccountName(NetManager.GateWay.ServerName));
            curPass = string.Format("当前密码: {0}", Singleton<LoginUtily>.Instance.Password(NetManager.GateWay.ServerName));
        }

        public override void OnDraw()
        {
            GUILayout.Label(curAcc, GUILayout.Width(500));
            GUILayout.Label(curPass, GUILayout.Width(500));
            bSwitch = GUILayout.Toggle(bSwitch, "是否切换至另一账号");
            if (bSwitch)
            {
                GUILayout.Label("切换前请记录好当前账号信息，以免掉失");
                acc = GUILayout.TextField(acc,GUILayout.ExpandWidth(true));
                pass = GUILayout.TextField(pass,GUILayout.ExpandWidth(true));
                bool bStart = GUILayout.Button("开始切换");
                if (bStart)
                {
                    // The flag is set before Login is called, and the toast is shown straight
                    // after in the same click.
                    SceneMain.m_IsFirst = true;
                    Singleton<LoginUtily>.Instance.Login(acc, pass);
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Text_Switch_success"), 2f, ToastMark.correct);
                }
            }
        }
    }
