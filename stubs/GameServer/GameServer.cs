// Stand-in for the game's entry, login and game servers, on this machine: GET /serverlist/ over HTTP
// (its logins point at its own TCP port, its order service at its own GET /order, which numbers an order
// from the request's player and product ids) and, over TCP in the game's "WYD" frames built with the game's
// own NetPacket, the login exchange answered from the requests' own fields: 10/9 or 10/1 with 10/21
// and 110/2 (an account first registered here has no role: 10/21 alone, until 10/10 creates it: 10/13
// and 110/2), 10/22 with 10/23 and the 80/1 time push, 80/4 with 80/4. Anything else is logged and left.
// Its ghost service keeps the map challenge's recorded runs: 30/1 gives an upload id, POST /shadow/upload keeps
// the run under it, 30/15 marks it active or not, GET /shadow/list lists a map's runs, 30/3 and GET
// /shadow/download give one back.
// The race frames ("CAR") a client sends are kept as they came; raw bytes (race frames) can be pushed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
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
    readonly List<Shadow> shadows = new List<Shadow>();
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
        On(30, 1, UploadId);
        On(30, 3, ShadowDownload);
        On(30, 15, ShadowActive);
    }

    // A recorded run of the map challenge: its upload id, map and ranking type, and once posted its bytes, with the
    // player and time read from them.
    class Shadow
    {
        public string Id;
        public int Map, Type, Role, Score;
        public bool Active;
        public byte[] File;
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
            int length = 0;
            foreach (string h in req.ToString().Split("\r\n"))
                if (h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) int.TryParse(h.Substring(15).Trim(), out length);
            var posted = new byte[length];
            Fill(s, posted, 0);
            string host = ((IPEndPoint)c.Client.LocalEndPoint).Address.ToString();
            string zone = query["zone"] ?? "";
            byte[] bytes = null;
            if (path.StartsWith("/serverlist/")) bytes = Encoding.UTF8.GetBytes("{\"rtCode\":0,\"rtMsg\":\"\",\"data\":{\"zoneid\":\"" + zone + "\",\"close\":false,\"notice\":\"\"," +
                "\"urls\":{\"config\":{\"file\":\"http://" + host + ":" + HttpPort + "/config/1.zip\",\"md5\":\"\",\"size\":0,\"cfg_code\":\"1\"},\"log\":{\"open\":0},\"update\":\"\"}," +
                "\"countPerPage\":\"10\",\"name\":\"" + zone + "\",\"list\":[{\"id\":1,\"name\":\"" + host + ":" + TcpPort + "\",\"load\":\"FREE\"," +
                "\"state\":\"RECOMMEND\",\"loginIdx\":0,\"services\":{\"order\":\"http://" + host + ":" + HttpPort + "/order\",\"shadow\":\"http://" + host + ":" + HttpPort + "/shadow\",\"iapReceiptUrl\":\"\"}," +
                "\"logins\":[{\"host\":\"" + host + "\",\"port\":" + TcpPort + "}]}]}}");
            else if (path.StartsWith("/order?")) bytes = Encoding.UTF8.GetBytes(Order(query["playerId"], query["productId"]));
            else if (path.StartsWith("/shadow/")) bytes = ShadowFile(path.Substring(8), query, posted);
            Log("<- " + line[0] + " " + path + (bytes == null ? " (left)" : ""));
            string type = path.StartsWith("/shadow/download?") ? "application/octet-stream" : "application/json";
            var head = Encoding.ASCII.GetBytes((bytes != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
                "\r\nContent-Type: " + type + "\r\nContent-Length: " + (bytes == null ? 0 : bytes.Length) + "\r\nConnection: close\r\n\r\n");
            s.Write(head, 0, head.Length);
            if (bytes != null) s.Write(bytes, 0, bytes.Length);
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

    // The ghost service over HTTP: list?mapId=&type= (a map's posted runs of that ranking type), download?playerId=
    // &mapId=&type= (that player's active run) and upload?upid=&type= (the posted run, kept under its upload id).
    byte[] ShadowFile(string path, NameValueCollection query, byte[] posted)
    {
        int map, type, player;
        int.TryParse(query["mapId"], out map);
        int.TryParse(query["type"], out type);
        int.TryParse(query["playerId"], out player);
        lock (shadows)
        {
            if (path.StartsWith("list?"))
            {
                var rows = new List<string>();
                foreach (var r in shadows)
                    if (r.File != null && r.Map == map && r.Type == type)
                        rows.Add("{\"role_id\":" + r.Role + ",\"file\":\"" + r.Id + "\",\"score\":" + r.Score + ",\"size\":" + r.File.Length +
                            ",\"cost\":0,\"reward\":0,\"active\":" + (r.Active ? 1 : 0) + "}");
                return Encoding.UTF8.GetBytes("{\"rtCode\":0,\"data\":[" + string.Join(",", rows) + "]}");
            }
            if (path.StartsWith("download?"))
            {
                var r = ActiveShadow(player, map, type);
                return r == null ? null : r.File;
            }
            var up = path.StartsWith("upload?") ? shadows.Find(r => r.Id == query["upid"]) : null;
            if (up == null) return null;
            var run = new CarShadowRecor();
            try { run.Load(posted); }
            catch (EndOfStreamException) { return null; }
            up.File = posted;
            up.Role = run.PlayerId;
            up.Score = (int)run.RaceTime;
            return Encoding.UTF8.GetBytes("{\"rtCode\":0}");
        }
    }

    // The last posted and active run of a player on a map, or null.
    Shadow ActiveShadow(int player, int map, int type)
    {
        return shadows.FindLast(r => r.File != null && r.Active && r.Role == player && r.Map == map && r.Type == type);
    }

    // 30/1 → 30/2: the upload id under which the run of the request's map and type is posted.
    NetPacket[] UploadId(NetPacket req)
    {
        var up = new Shadow { Map = req.GetField<int>("mapid"), Type = req.GetField<int>("type") };
        lock (shadows)
        {
            up.Id = "up" + (shadows.Count + 1);
            shadows.Add(up);
        }
        return new[] { Pack(30, 2, "rtCode", 0, "upid", up.Id) };
    }

    // 30/3 → 30/4: rtCode 0 when that player has an active run on the map (it costs nothing here), 2 when not.
    NetPacket[] ShadowDownload(NetPacket req)
    {
        lock (shadows)
            return new[] { Pack(30, 4, "rtCode", ActiveShadow(req.GetField<int>("roleid"), req.GetField<int>("mapid"), req.GetField<int>("type")) == null ? 2 : 0) };
    }

    // 30/15 → 30/16: marks the last run given an upload id on the map active or not (the request names no player);
    // rtCode 2 when there is none.
    NetPacket[] ShadowActive(NetPacket req)
    {
        int map = req.GetField<int>("mapId");
        lock (shadows)
        {
            var up = shadows.FindLast(r => r.Map == map);
            if (up != null) up.Active = req.GetField<int>("active") == 1;
            return new[] { Pack(30, 16, "rtCode", up == null ? 2 : 0) };
        }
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
