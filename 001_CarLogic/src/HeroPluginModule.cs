/// <summary>
/// Implicit values run from Club 0 to Radio 9 in declaration order.
/// </summary>
public enum HeroPluginModule
{
    Club,			    //工会活动插件
    Exchange,	        //工会兑换插件
    Match,			    //竞赛插件
    Pray,			    //祈福插件
    Racing,			    //竞速插件
    Shop,			    //商城插件
    Social,			    //社交插件
    Spead,			    //速度插件
    Tactic,			    //战术插件
    Radio,              //收音机插件
}
