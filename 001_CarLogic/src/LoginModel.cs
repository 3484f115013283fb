/*
 * Lazily created single LoginModel whose three Action<int> events carry login, registration and
 * verify-code error codes to subscribers such as UILogin.
 */
using UnityEngine;
using System;

public class LoginModel
{

    #region 单实例
    static LoginModel instance;
    public static LoginModel Instance
    {
        get 
        {
            if (instance == null)
            {
                instance = new LoginModel();
            }
            return instance;
        }
    }

    LoginModel() { }
    #endregion

    #region Events

    public Action<int> LoginError = delegate { };

	public Action<int> RegisterError = delegate { };

    public Action<int> OnVerifyCodeError = delegate { };
	#endregion
}
