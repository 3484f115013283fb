/*
 * Lazily created singleton holding the callbacks that the achievement receive code invokes when
 * list, status, award and title messages arrive. Init fills each callback with an empty handler,
 * so invoking one never meets a null delegate. ClearActions calls Init again, which replaces
 * whatever handlers were assigned or added.
 */
using UnityEngine;
/// <summary>
/// 成就系统的分发
/// </summary>
public class Achive_Action
{
    private static Achive_Action instance;
    
    public static Achive_Action Instance
    {
        get
        {
            if (instance == null)
            {
                instance  = new Achive_Action();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// 收到成就列表
    /// </summary>
    public System.Action onReceiveAchiveList;
    /// <summary>
    /// 收到成就的状态
    /// </summary>
    public System.Action onReceiveAchiveStatus;
    /// <summary>
    /// 收到成就的奖励
    /// </summary>
    public System.Action<int> onReceiveAchiveAward;

    public System.Action onUpdateTittle;
    
    void Init()
    {
        onReceiveAchiveList = () =>
        {
            
        };
        
        onReceiveAchiveStatus = () =>
        {
            
        };
        
        // The int passed in is the request id read from the award reply.
        onReceiveAchiveAward = (reqId) =>
        {
            
        };
        
        onUpdateTittle = () =>
        {
            
        };
    }
    /// <summary>
        /// 清理动作
        /// </summary>
    public void ClearActions()
    {
        Init();
    }

}
