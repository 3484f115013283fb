/*
 * Sends log lines over UDP to a fixed collector on the local network, and only when EnvUtil
 * reports an inner build. Init creates and connects the static client once. Send tags each line
 * with the device name and player id and sends it as one UTF-8 datagram, and Dispose closes the
 * client.
 */
using System.Net;
using System.Net.Sockets;
using System;
using System.Text;

// 发送Splunk内网数据
public class SplunkSender : Singleton<SplunkSender>, IInit, IDisposable
{
    #region IInit 成员

    /// <summary>
    /// Static, so it is shared by all instances. It stays null when this is not an inner build or
    /// when setup fails.
    /// </summary>
    private static UdpClient udpClient = null;

    /// <summary>
    /// 准备好UDP
    /// </summary>
    void IInit.Init()
    {
        if(!EnvUtil.IsInnerMibile())
        {
            return;           
        }

        try
        {
            // Connect on a UDP client only sets the default destination and exchanges no packets,
            // so errors here come from setup and are logged.
            IPAddress serverAddress = IPAddress.Parse("192.168.2.130");
            //创建客户端
            udpClient = new UdpClient();
            //广播方式
            udpClient.EnableBroadcast = true;
            //发送目的端 设置端口号和IP
            udpClient.Connect(new IPEndPoint(serverAddress, 8514));
        }
        catch (Exception err)
        {
            D.LogError(err.Message);
        }
    }

    #endregion
    #region 递交日志

    /// <summary>
    /// 接受Game.cs发来的日志信息，处理后递交给服务器
    /// </summary>
    /// <param name="log"></param>
    public void Send(string log)
    {
        if (!EnvUtil.IsInnerMibile())
        {
            return;
        }

        try
        {
            //测试服出现过SMSG_UserHeartReq为null的情况。这里先特殊处理下
            if (log.Contains("NetManager Receive >>  main: 80 sub: 4"))
            {
                return;
            }
            if (udpClient.Client != null && udpClient.Client.Connected)
            {
                string name = SystemInfoUtil.DeviceName;
                int id = CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId;

                // Example: name "Pad", id 42 and log "hi\n" give "[Name]Pad[UID]42[M]hi[-M]\n";
                // trailing newlines of the log are replaced by one.
                string line = string.Format("[Name]{0}[UID]{1}[M]{2}[-M]\n", name, id, log.TrimEnd('\n'));

                byte[] bytes = Encoding.UTF8.GetBytes(line);
                udpClient.Send(bytes, bytes.Length);
            }
        }
        catch (Exception err)
        {
            // Send errors are only logged as warnings, so logging never throws into the caller.
            D.LogWarning(err.Message);
        }
    }

    #endregion
    #region IDisposable 成员

    public void Dispose()
    {
        if (udpClient != null)
            udpClient.Close();
    }
    #endregion
}
