/*
 * Runs chat-typed developer commands on the client by looking them up in a table built with
 * reflection. Constructing the class calls InitCmd, which collects every non-public method whose
 * name starts with an underscore and registers it under its name without the underscore. DoCmd
 * strips the leading "#gm" and invokes the matching method with no arguments. The matching method
 * runs on the shared instance, or as a static method if it is static. AddCmdHandler writes into
 * the same table, so handlers can be added or replaced after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class LocalGmCommand 
{
    /// <summary>
    /// Created on first read of Instance; the constructor fills the command table at that point.
    /// </summary>
    static LocalGmCommand instance;

    public static LocalGmCommand Instance
    {
        get { instance = instance ?? new LocalGmCommand();
        return instance; }
    }

    
    /// <summary>
    /// Maps a command name, the method name without its leading underscore, to the method to
    /// invoke.
    /// </summary>
    readonly Dictionary<string, MethodInfo> cmdActions = new Dictionary<string, MethodInfo>();
    
    public LocalGmCommand()
    {
        InitCmd();
    }

    /// <summary>
    /// 反射获取所有处理Gm指令的方法
    /// </summary>
    public void InitCmd()
    {
        // Public methods are not returned for these flags, so a handler must be private, protected
        // or internal and begin with "_" to be picked up.
        var list = typeof(LocalGmCommand).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).Where(m => m.Name.StartsWith("_"));

        foreach(var method in list)
        {
            AddCmdHandler(method.Name.Substring(1), method);
        }
    }

    /// <summary>
    /// 执行gm指令
    /// </summary>
    /// <param name="cmd">gm语句</param>
    /// <returns>是否能够执行</returns>
    public bool DoCmd(string cmd)
    {
        // The remainder must equal a key exactly, with no trimming: "#gmX" looks up "X", while
        // "#gm X" looks up " X" and misses. A string shorter than "#gm" makes Substring throw.
        cmd = cmd.Substring("#gm".Length);
        if(cmdActions.ContainsKey(cmd))
        {
            var method = cmdActions[cmd];
            // Invoke passes no arguments, so a registered method that declares parameters throws a
            // parameter-count exception. For a static method the target object is ignored.
            if (method.IsStatic)
                method.Invoke(typeof(LocalGmCommand), null);
            else
                method.Invoke(this, null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 添加执行逻辑
    /// </summary>
    /// <param name="cmd">指令</param>
    /// <param name="method">方法</param>
    public void AddCmdHandler(string cmd, MethodInfo method)
    {
        // The indexer overwrites an existing key, so the last registration for a name wins.
        cmdActions[cmd] = method;
    }

    /// <summary>
    /// 指令详情
    /// </summary>
    void _帮助()
    {
        MsgBox.Show("帮助", "支持命令: \n" + cmdActions.Keys.Join(", "), "确定", null);
    }
    /// <summary>
    /// 指令详情
    /// </summary>
    void _大区()
    {
        MsgBox.Show("大区",Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ZoneId, "确定", null);
    }

    /// <summary>
    /// 指令详情
    /// </summary>
    void _入口地址()
    {
        MsgBox.Show("入口地址", Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ServerListUrl, "确定", null);
    }

    /// <summary>
    /// 指令详情
    /// </summary>
    void _资源地址()
    { 
        MsgBox.Show("资源地址", Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ResUpdateUrl, "确定", null);
    }

    /// <summary>
    /// 指令详情
    /// </summary>
    void _配表地址()
    { 
        MsgBox.Show("配表地址", Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ConfigUrl, "确定", null);
    }

    /// <summary>
    /// 指令详情
    /// </summary>
    void _订单地址()
    { 
        MsgBox.Show("订单地址", Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.OrderUrl, "确定", null);
    }

}
