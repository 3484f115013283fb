/*
 * Holds the random-name callback for character creation, behind a lazily created single instance.
 * Init and ClearActions set the callback to an empty delegate so callers can invoke it without a
 * null check.
 */
using System;

/// <summary>
/// 创建角色动作
/// </summary>
public class CreateRoleAction
{
    #region 变量声明
    /// <summary>
    /// 接收随机名称完成
    /// </summary>
    public Action<String> OnReceiveRandomName;

    #endregion
    #region 单例
    private static CreateRoleAction instance;

    public static CreateRoleAction Instance
    {
        get
        {
            // The first read of Instance creates the object and runs Init.
            if (instance == null)
            {
                instance = new CreateRoleAction();

                instance.Init();
            }

            return instance;
        }
    }
    #endregion

    #region 自定义方法

    /// <summary>
    /// 做初始化操作
    /// </summary>
    private void Init()
    {
        // A no-op delegate, so OnReceiveRandomName is never null after Init.
        OnReceiveRandomName = (string val) => { };
    }

    /// <summary>
    /// 清空
    /// </summary>
    public void ClearActions()
    {
        // Removes all subscribers by putting back the no-op delegate.
        Init();
    }
    #endregion

    /// <summary>
    /// Static, so it does not depend on Instance having been created.
    /// </summary>
    public static String RoleName;
}
