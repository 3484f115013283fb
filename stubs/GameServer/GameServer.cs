// Stand-in for the game's entry, login and game servers, on this machine: GET /serverlist/ over HTTP
// (its logins point at its own TCP port, its order service at its own GET /order, which numbers an order
// from the request's player and product ids) and, over TCP in the game's "WYD" frames built with the game's
// own NetPacket, the login exchange answered from the requests' own fields: 10/9 or 10/1 with 10/21
// and 110/2 (an account first registered here has no role: 10/21 alone, until 10/10 creates it: 10/13
// and 110/2), 10/22 with 10/23 and the 80/1 time push, 80/4 with 80/4. Anything else is logged and left.
// The race frames ("CAR") a client sends are kept as they came; raw bytes (race frames) can be pushed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NetModule;

public class GameServer
{
    readonly TcpListener http, tcp;
    readonly List<NetPacket> received = new List<NetPacket>();
    readonly List<byte[]> frames = new List<byte[]>();
    readonly List<NetworkStream> clients = new List<NetworkStream>();
    readonly Dictionary<int, Func<NetPacket, NetPacket[]>> answers = new Dictionary<int, Func<NetPacket, NetPacket[]>>();
    readonly Dictionary<int, string> names = new Dictionary<int, string>();
    readonly Dictionary<int, int> sexes = new Dictionary<int, int>();
    int orders;
    public Action<string> Log = delegate { };

    public GameServer(int httpPort = 0, int tcpPort = 0)
    {
        http = new TcpListener(IPAddress.Loopback, httpPort);
        tcp = new TcpListener(IPAddress.Loopback, tcpPort);
        On(10, 9, Login);
        On(10, 1, Login);
        On(10, 10, CreateRole);
        On(10, 22, RoleLogin);
        On(80, 4, req => new[] { Pack(80, 4) });
    }

    public int HttpPort { get { return ((IPEndPoint)http.LocalEndpoint).Port; } }
    public int TcpPort { get { return ((IPEndPoint)tcp.LocalEndpoint).Port; } }
    /// <summary>The entry URL for the client's extrazonelist file ("host;zone;channel").</summary>
    public string HostUrl { get { return "http://" + ((IPEndPoint)http.LocalEndpoint).Address + ":" + HttpPort; } }

    public void Start()
    {
        http.Start();
        tcp.Start();
        Accept(http, ServeHttp);
        Accept(tcp, Serve);
    }

    public void Stop()
    {
        http.Stop();
        tcp.Stop();
        lock (clients)
        {
            foreach (var s in clients) s.Close();
            clients.Clear();
        }
    }

    /// <summary>Sets the answer to main/sub: the packets sent back on the connection the request came on.</summary>
    public void On(int main, int sub, Func<NetPacket, NetPacket[]> answer)
    {
        lock (answers) answers[main << 16 | sub] = answer;
    }

    /// <summary>Sends a packet to every connected client.</summary>
    public void Push(NetPacket pack)
    {
        lock (clients)
            foreach (var s in clients.ToArray()) Send(s, pack);
    }

    /// <summary>Sends bytes as they are (race frames, or parts of frames) to every connected client.</summary>
    public void Push(byte[] data)
    {
        lock (clients)
            foreach (var s in clients.ToArray())
                lock (s) s.Write(data, 0, data.Length);
    }

    /// <summary>How many clients are connected.</summary>
    public int Clients
    {
        get { lock (clients) return clients.Count; }
    }

    /// <summary>The race frames received, whole, in order.</summary>
    public List<byte[]> RaceFrames
    {
        get { lock (frames) return new List<byte[]>(frames); }
    }

    public List<NetPacket> Received
    {
        get { lock (received) return new List<NetPacket>(received); }
    }

    /// <summary>The last packet received with main/sub, or null.</summary>
    public NetPacket Last(int main, int sub)
    {
        lock (received)
            return received.FindLast(p => p.protocolMain == main && p.protocolSub == sub);
    }

    /// <summary>A packet with its main and sub ids and the given name, value pairs.</summary>
    public static NetPacket Pack(int main, int sub, params object[] fields)
    {
        var p = new NetPacket();
        p.protocolMain = main;
        p.protocolSub = sub;
        for (int i = 0; i + 1 < fields.Length; i += 2) p.SetField((string)fields[i], fields[i + 1]);
        return p;
    }

    // Ids are derived from the account name, so one account keeps its ids.
    static int IdOf(string name)
    {
        uint h = 17;
        foreach (char c in name ?? "") h = h * 31 + c;
        return (int)(h % 1000000000) + 1;
    }

    NetPacket[] Login(NetPacket req)
    {
        string acc = req.GetField<string>("accName");
        int id = IdOf(acc);
        string name;
        // The role's name: a known account keeps its own, one first registered here (10/1) has none.
        lock (names)
        {
            if (!names.ContainsKey(id)) names[id] = req.protocolSub == 1 ? null : acc;
            name = names[id];
        }
        var login = Pack(10, 21, "accName", acc, "pwr", req.GetField<string>("pwr"), "accountId", id, "playerId", name == null ? 0 : id, "realAuth", 1);
        return name == null ? new[] { login } : new[] { login, Pack(110, 2, FieldName.SI_ADDR, null, FieldName.SI_PORT, TcpPort) };
    }

    // The role made from the create request's own name and sex.
    NetPacket[] CreateRole(NetPacket req)
    {
        int id = IdOf(req.GetField<string>("accName"));
        lock (names)
        {
            names[id] = req.GetField<string>("playerName");
            sexes[id] = req.GetField<int>("sex");
        }
        return new[] { Pack(10, 13, "playerId", id, "rtCode", 0), Pack(110, 2, FieldName.SI_ADDR, null, FieldName.SI_PORT, TcpPort) };
    }

    NetPacket[] RoleLogin(NetPacket req)
    {
        int id = req.GetField<int>("playerId");
        string name;
        int sex;
        lock (names)
        {
            names.TryGetValue(req.GetField<int>("accountId"), out name);
            sexes.TryGetValue(req.GetField<int>("accountId"), out sex);
        }
        return new[]
        {
            // A player past the first licence test (DLvl 6) with every tutorial done (step 30 of each guide).
            Pack(10, 23, "playerId", id, "name", name, "sex", sex, "rCity", "", "rBirth", "", "rSign", "", "fBlacks", new List<int>(),
                "DLvl", 6, "WGFs", new List<int> { 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 0, 30, 0 }),
            Pack(80, 1, "Time", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()),
        };
    }

    static void Accept(TcpListener l, Action<TcpClient> serve)
    {
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var c = l.AcceptTcpClient();
                    new Thread(() => serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { } // stopped before this thread first waited
        }) { IsBackground = true }.Start();
    }

    void Serve(TcpClient c)
    {
        var s = c.GetStream();
        lock (clients) clients.Add(s);
        string self = ((IPEndPoint)c.Client.LocalEndPoint).Address.ToString();
        try
        {
            var head = new byte[7];
            while (Fill(s, head, 0))
            {
                bool car = head[0] == 'C';
                int len = car ? BitConverter.ToUInt16(head, 5) : BitConverter.ToInt32(head, 3);
                var frame = new byte[len];
                head.CopyTo(frame, 0);
                if (!Fill(s, frame, 7)) break;
                if (car)
                {
                    lock (frames) frames.Add(frame);
                    Log("<- CAR frame, type " + head[4] + ", " + len + " bytes");
                    continue;
                }
                var req = new NetPacket();
                req.AddByteArr(frame);
                lock (received) received.Add(req);
                Func<NetPacket, NetPacket[]> answer;
                lock (answers) answers.TryGetValue(req.protocolMain << 16 | req.protocolSub, out answer);
                Log("<- " + req.protocolMain + "/" + req.protocolSub + (answer == null ? " (left)" : "") + "\n" + req);
                if (answer == null) continue;
                foreach (var p in answer(req))
                {
                    if (p.protocolMain == 110 && p.protocolSub == 2 && p.GetField(FieldName.SI_ADDR) == null) p.SetField(FieldName.SI_ADDR, self);
                    Send(s, p);
                }
            }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        lock (clients) clients.Remove(s);
        c.Close();
    }

    void Send(NetworkStream s, NetPacket p)
    {
        var b = p.ToByteArr();
        try
        {
            lock (s) s.Write(b, 0, b.Length);
            Log("-> " + p.protocolMain + "/" + p.protocolSub);
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    static bool Fill(Stream s, byte[] b, int from)
    {
        for (int n; from < b.Length; from += n)
            if ((n = s.Read(b, from, b.Length - from)) <= 0) return false;
        return true;
    }

    void ServeHttp(TcpClient c)
    {
        using (c)
        {
            var s = c.GetStream();
            var req = new StringBuilder();
            var b = new byte[1];
            while (!req.ToString().EndsWith("\r\n\r\n") && s.Read(b, 0, 1) == 1) req.Append((char)b[0]);
            string[] line = req.ToString().Split(' ');
            string path = line.Length > 1 ? line[1] : "/";
            var query = System.Web.HttpUtility.ParseQueryString(new Uri("http://h" + path).Query);
            bool list = path.StartsWith("/serverlist/"), order = path.StartsWith("/order?");
            Log("<- GET " + path + (list || order ? "" : " (left)"));
            string host = ((IPEndPoint)c.Client.LocalEndPoint).Address.ToString();
            string zone = query["zone"] ?? "";
            string body = !list ? "" : "{\"rtCode\":0,\"rtMsg\":\"\",\"data\":{\"zoneid\":\"" + zone + "\",\"close\":false,\"notice\":\"\"," +
                "\"urls\":{\"config\":{\"file\":\"http://" + host + ":" + HttpPort + "/config/1.zip\",\"md5\":\"\",\"size\":0,\"cfg_code\":\"1\"},\"log\":{\"open\":0},\"update\":\"\"}," +
                "\"countPerPage\":\"10\",\"name\":\"" + zone + "\",\"list\":[{\"id\":1,\"name\":\"" + host + ":" + TcpPort + "\",\"load\":\"FREE\"," +
                "\"state\":\"RECOMMEND\",\"loginIdx\":0,\"services\":{\"order\":\"http://" + host + ":" + HttpPort + "/order\",\"shadow\":\"\",\"iapReceiptUrl\":\"\"}," +
                "\"logins\":[{\"host\":\"" + host + "\",\"port\":" + TcpPort + "}]}]}}";
            if (order) body = Order(query["playerId"], query["productId"]);
            var bytes = Encoding.UTF8.GetBytes(body);
            var head = Encoding.ASCII.GetBytes((list || order ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
                "\r\nContent-Type: application/json\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            s.Write(head, 0, head.Length);
            s.Write(bytes, 0, bytes.Length);
        }
    }

    // An order: rtcode 0 with its order and serial numbers for a player's product, 1 without both ids.
    string Order(string playerId, string productId)
    {
        int player, product;
        if (!int.TryParse(playerId, out player) || !int.TryParse(productId, out product)) return "{\"rtcode\":1}";
        int n = Interlocked.Increment(ref orders);
        return "{\"rtcode\":0,\"orderNum\":\"" + player + "-" + product + "-" + n + "\",\"serialNum\":\"" + n + "\"}";
    }

    // GameServer [httpPort] [tcpPort]: serves until stopped and prints every request.
    static void Main(string[] args)
    {
        var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 30000, args.Length > 1 ? int.Parse(args[1]) : 30001);
        server.Log = Console.WriteLine;
        server.Start();
        Console.WriteLine("Server list on " + server.HostUrl + "/serverlist/, login and game server on TCP port " + server.TcpPort);
        Console.WriteLine("Client setting <persistentDataPath>/Settings/extrazonelist.welveren: " + server.HostUrl + ";1;0");
        Thread.Sleep(Timeout.Infinite);
    }
}
