/*
 * Validates a three-field registration form, marking each field with a legal or illegal icon and
 * leaving the reason for the last failure in errorMsg for a toast. Each field's submit handler
 * checks that field alone. RegisterClick checks all three in order and, only if they all pass,
 * starts the login call with the entered name and password and shows a loading indicator. OnEnable
 * hides the icons, clears the inputs and subscribes to the register-error event, whose handler
 * dismisses the indicator; OnDisable unsubscribes.
 */
using UnityEngine;

public class UIRegiester : MonoBehaviour
{
    public UIInput InputName;
    public UIInput InputPasswd;
    public UIInput InputConfirm;

    public UISprite SpriteName;
    public UISprite SpritePasswd;
    public UISprite SpriteConfirm;

    public UIButton BtnRegister;
    public UIButton BtnClose;

    /// <summary>
    /// Written by whichever check failed most recently, so it is read only right after a check
    /// returns false.
    /// </summary>
    private string errorMsg;

    public void NameSubmit()
    {
        if (!checkNameLegal()) Toast.MakeText(errorMsg, 2f ,ToastMark.correct);
    }

    public void PasswdSubmit()
    {
        if (!checkPasswdLegal()) Toast.MakeText(errorMsg, 2f, ToastMark.correct);
    }

    public void ConfirmSubmit()
    {
        if (!checkConfirmLegal()) Toast.MakeText(errorMsg, 2f, ToastMark.correct);
    }

    /// <summary>
    /// Stops at the first failing field, so errorMsg names that field and the icons of later fields
    /// keep whatever state they had.
    /// </summary>
    bool checkLegalInput()
    {
        if (!checkNameLegal()) return false;
        if (!checkPasswdLegal()) return false;
        if (!checkConfirmLegal()) return false;

        return true;

    }

    bool checkNameLegal()
    {
        // OnEnable hides the icon, so it first appears when this field is checked.
        SpriteName.gameObject.SetActive(true);

        string accountStr = InputName.value;
        if (string.IsNullOrEmpty(accountStr))
        {
            errorMsg = LoginDefine.ERRMSG_ACCOUNT_EMPTY;
            SpriteName.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }

        // Any non-empty value shorter than NUM_MIN_INPUT fails; for example, with a minimum of 6,
        // a 5-character name is rejected.
        if (accountStr.Length < LoginDefine.NUM_MIN_INPUT)
        {
            errorMsg = LoginDefine.ERRMSG_ACCOUNT_TO_SHORT;
            SpriteName.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }

        SpriteName.spriteName = LoginDefine.ICON_NAME_LEGAL;
        return true;
    }

    bool checkPasswdLegal()
    {
        SpritePasswd.gameObject.SetActive(true);

        string passwdStr = InputPasswd.value;
        if (string.IsNullOrEmpty(passwdStr))
        {
            errorMsg = LoginDefine.ERRMSG_PASSWD_EMPTY;
            SpritePasswd.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }

        if (passwdStr.Length < LoginDefine.NUM_MIN_INPUT)
        {
            errorMsg = LoginDefine.ERRMSG_PASSWD_TO_SHORT;
            SpritePasswd.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }

        SpritePasswd.spriteName = LoginDefine.ICON_NAME_LEGAL;
        return true;
    }

    bool checkConfirmLegal()
    {
        SpriteConfirm.gameObject.SetActive(true);

        string confirmStr = InputConfirm.value;
        if (string.IsNullOrEmpty(confirmStr))
        {
            errorMsg = LoginDefine.ERRMSG_CONFIRM_EMPTY;
            SpriteConfirm.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }

        if (confirmStr.Length < LoginDefine.NUM_MIN_INPUT)
        {
            errorMsg = LoginDefine.ERRMSG_CONFIRM_TO_SHORT;
            SpriteConfirm.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }

        // The confirmation is compared ordinally with the password field's current value, so a
        // later password edit is not reflected here until this check runs again.
        if (!confirmStr.Equals(InputPasswd.value))
        {
            errorMsg = LoginDefine.ERRMSG_CONFIRM_UNEQUAL_PASSWD;
            SpriteConfirm.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
            return false;
        }

        SpriteConfirm.spriteName = LoginDefine.ICON_NAME_LEGAL;
        return true;
    }

    public void RegisterClick()
    {
        if (checkLegalInput())
        {
            Singleton<LoginUtily>.Instance.Login(InputName.value, InputPasswd.value, true);
            // The indicator stays up after the call; OnRegisterError dismisses it when the
            // register-error event fires.
            Loading.ShowSimple(-1f, true);
        }
        else
            Toast.MakeText(errorMsg, 2f, ToastMark.correct);
    }

    public void CloseClick()
    {
        gameObject.SetActive(false);
    }

    private void OnRegisterError(int codeErr)
    {
        Loading.DismissSimple();

        // 账户已存在
        if (codeErr == 1007)
        {
            SpriteName.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
        }

    }

    private void OnEnable()
    {
        // 强制关闭user图标 避免误操作导致的关闭区域关闭
        SpriteName.gameObject.SetActive(false);
        SpritePasswd.gameObject.SetActive(false);
        SpriteConfirm.gameObject.SetActive(false);

        // 清空Input
        InputName.value = string.Empty;
        InputPasswd.value = string.Empty;
        InputConfirm.value = string.Empty;

        // 注册错误码监听
        LoginModel.Instance.RegisterError -= OnRegisterError;
        // Paired with the removal just above, so the handler is attached once even if it was still
        // subscribed.
        LoginModel.Instance.RegisterError += OnRegisterError;
    }

    private void OnDisable()
    {
        LoginModel.Instance.RegisterError -= OnRegisterError;
    }
}
