/*
 * Drives the login panel: it prefills saved credentials, validates the name and password locally,
 * and starts the login through LoginUtily. The isLogin flag blocks repeated submits until
 * LoginModel reports an error. When the server info arrives, OnGetGameServerInfoOK either
 * continues at once or first shows the ID card panel and stores its result before continuing.
 */
using UnityEngine;
using System;



public class UILogin : MonoBehaviour 
{
	#region Var
	public UIInput InputName;
	public UIInput InputPasswd;
	public UISprite SpriteNameLegal;
	public UISprite SpritePasswdLegal;
	public Transform RootTween;
	/// <summary>
	/// Set by the check methods and read right after a failed check to fill the toast.
	/// </summary>
	private string errMsg;
	private bool isLogin;
    #endregion
    #region Call Back
	void OnEnable() 
	{
		// Removing before adding keeps repeated enables from subscribing twice; a new delegate for
		// the same method and target compares equal, so the removal matches.
		LoginModel.Instance.LoginError -= new Action<int>(OnLoginError);
		LoginModel.Instance.LoginError += new Action<int>(OnLoginError);
		SpriteNameLegal.gameObject.SetActive(false);
		SpritePasswdLegal.gameObject.SetActive(false);
	}
	void Start()
	{
		string account = Singleton<LoginUtily>.Instance.AccountName(NetManager.GateWay.ServerName);
		string passwd = Singleton<LoginUtily>.Instance.Password(NetManager.GateWay.ServerName);
		// Credentials are stored per server name and filled in only when both parts exist.
		if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(passwd))
		{
			InputName.value = account;
			InputPasswd.value = passwd;
		}
	}
	void OnDisable() 
	{
		LoginModel.Instance.LoginError -= new Action<int>(OnLoginError);
	}
	#endregion

    #region Methods

	public  void Show()
	{
		gameObject.SetActive(true);
		RootTween.GetComponent<TweenScale>().ResetToBeginning();
		RootTween.GetComponent<TweenScale>().Play();
	}
    void OnLoginError(int codeError)
    {
        Loading.DismissSimple();
		// Clearing the flag lets the player submit again after a failed attempt.
		isLogin = false;
		if (codeError == 1003)
		{
			SpriteNameLegal.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
			SpritePasswdLegal.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
		}
    }
    bool checkLegalName()
    {

        string userName = InputName.value;
		SpriteNameLegal.gameObject.SetActive(true);
        if (string.IsNullOrEmpty(userName))
        {
            errMsg = LoginDefine.ERRMSG_ACCOUNT_EMPTY;
			SpriteNameLegal.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }
        else if (userName.Length < LoginDefine.NUM_MIN_INPUT)
        {
            errMsg = LoginDefine.ERRMSG_ACCOUNT_TO_SHORT;
			SpriteNameLegal.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }
		SpriteNameLegal.spriteName = LoginDefine.ICON_NAME_LEGAL;
        return true;
    }
    bool checkLegalPasswd()
    {
        string pwdStr = InputPasswd.value;
		SpritePasswdLegal.gameObject.SetActive(true);
        // In the editor the password checks are skipped, and any password, even an empty one, is
        // marked legal.
        if (EnvUtil.IsEditor())
        {
        }
        else
        {
            if (string.IsNullOrEmpty(pwdStr))
            {
                errMsg = LoginDefine.ERRMSG_PASSWD_EMPTY;
				SpritePasswdLegal.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
                return false;
            }
            else if (pwdStr.Length < LoginDefine.NUM_MIN_INPUT)
            {
                errMsg = LoginDefine.ERRMSG_PASSWD_TO_SHORT;
				SpritePasswdLegal.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
                return false;
            }
        }
		SpritePasswdLegal.spriteName = LoginDefine.ICON_NAME_LEGAL;
        return true;
    }
	public void NameSubmit()
	{
		if(!checkLegalName())
		{
			Toast.MakeText(errMsg, 2, ToastMark.correct);
		}
	}
	public void PasswdSubmit()
	{
		if(!checkLegalPasswd())
		{
			Toast.MakeText(errMsg, 2, ToastMark.correct);
		}
	}
	public bool checkInputLegal()
	{
		// The name is checked first, and a failing name stops before the password check, so at
		// most one toast appears.
		if (!checkLegalName())
		{
			Toast.MakeText(errMsg, 2, ToastMark.correct);
			return false;
		}
		if (!checkLegalPasswd())
		{
			Toast.MakeText(errMsg, 2, ToastMark.correct);
			return false;
		}
		return true;
	}
    #endregion
	#region UIHandle

    public void EnterGameClick()
    {
		if (isLogin)
			return;
        if (checkInputLegal())
		{
			isLogin = true;
			Loading.ShowSimple(-1, true);
			// The callback is set before Login so it is in place when the server info comes back.
			Singleton<LoginUtily>.Instance.OnGetGameServerInfoOK = OnGetGameServerInfoOK;
			Singleton<LoginUtily>.Instance.Login(InputName.value, InputPasswd.value);
		}
    }

	void OnGetGameServerInfoOK(Action next)
	{
		if (Singleton<LoginUtily>.Instance.HasSendIdCard)
		{
			next();
		}
		else
		{
			isLogin = true;
			GameObject camera = GameObject.Find("UIRoot/Camera");
			Transform parent = camera.transform;
			// next() runs whichever way the panel closes; the stored flag is true only after a
			// successful submission.
			UIIdCardSubmit.Show(parent, (bool hasSendIdCard) => {
				Singleton<LoginUtily>.Instance.HasSendIdCard = hasSendIdCard;
				next();
			});
		}
		// Cleared after each call so the handler runs once per login attempt.
		Singleton<LoginUtily>.Instance.OnGetGameServerInfoOK = null;
	}

	public void RegisterClick()
	{
		LoginDefine.RootRegister.gameObject.SetActive(true);
		LoginDefine.RootRegister.GetComponent<UIPlayTween>().Play(true);
	}

	public void CloseClick()
	{
		gameObject.SetActive(false);
	}

#endregion
}
