using UnityEngine;
/// <summary>
/// 服务器列表类型
/// </summary>
public enum ServerType
{
    /// <summary>
    /// List kinds count from 0 in declaration order to EliteServer 4.
    /// </summary>
    LoginedServer = 0,//已登录的服务器
    MyServer,//我的服务器
    RecommendServer,//推荐的服务器
    ServerGroup,//本服的服务器组
    EliteServer,//精英服
}
