/*
 * Tests of the HTTP helpers run against WebServer, a loopback server defined at the end. They
 * cover HttpHelper downloads, HttpUtil JSON and cached loads, HttpDownloadCaches pictures and the
 * server-list request. WebServer serves byte arrays by path on a background thread and records
 * each request line, so tests check both what the client got and exactly what it asked for.
 * Replies come from another thread, so Until pauses briefly on every frame. The constructor resets
 * paths and singletons, and Dispose closes the server before the base teardown, so each test
 * starts from fresh files and state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HttpCore;
using LitJson;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class HttpTests : GameTest
    {
        /// <summary>
        /// One server per test instance, closed in Dispose.
        /// </summary>
        readonly WebServer web = new WebServer();

        public HttpTests()
        {
            // Each test gets fresh asset paths and singletons, and the assertion checks that
            // Loading builds again.
            AssetTests.FreshPaths();
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<Loading>();
            Assert.NotNull(Singleton<Loading>.Instance);
        }

        public override void Dispose()
        {
            // The server closes first, so its thread stops before the shared state is torn down.
            web.Dispose();
            base.Dispose();
            AssetTests.Forget();
        }

        // Frames with a short real pause, so the socket threads get their turn.
        internal static bool Until(Func<bool> done)
        {
            // Sleeping 2 ms inside each check gives the listener thread time to answer between
            // frames; 1500 is the bound handed to Player.RunUntil.
            return Player.RunUntil(() => { Thread.Sleep(2); return done(); }, 1500);
        }

        [Fact]
        public void HelperSavesTheFileResumesItAndDoesNotRetryAMissingOne()
        {
            var data = new byte[20000];
            // A fixed seed gives the same 20000 bytes every run.
            new System.Random(1).NextBytes(data);
            web.Files["/f.bin"] = data;
            var path = Path.Combine(Dir, "dl", "f.bin");
            HttpStatusCode? code = null;
            byte[] got = null;
            HttpHelper.DownloadFile(web.Url + "/f.bin", path, (c, b) => code = c);
            Assert.True(Until(() => code != null));
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Equal(data, File.ReadAllBytes(path));
            // A broken-off file is completed from one buffer before its end.
            File.WriteAllBytes(path, data[..15000]);
            code = null;
            HttpHelper.DownloadFileAppend(web.Url + "/f.bin", path, (c, b) => code = c);
            Assert.True(Until(() => code != null));
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Equal(data, File.ReadAllBytes(path));
            // The last request is the ranged GET, which WebServer answers with 206 and the 13192
            // bytes from 6808 on.
            Assert.Equal("GET /f.bin bytes=6808-", web.Requests[^1]);
            code = null;
            HttpHelper.DownloadFile(web.Url + "/none.bin", Path.Combine(Dir, "dl", "none.bin"), (c, b) => { code = c; got = b; });
            Assert.True(Until(() => code != null));
            // Extra frames after the answer let any retry show up in the count.
            Player.RunFrames(10);
            Assert.Equal(HttpStatusCode.NotFound, code);
            // A 404 hands back an empty byte array, not null.
            Assert.Empty(got);
            Assert.Equal(1, web.Count("GET /none.bin"));
        }

        [Fact]
        public void AFreshDownloadReplacesAnOlderFileWhole()
        {
            var data = new byte[20000];
            new System.Random(2).NextBytes(data);
            web.Files["/f.bin"] = data;
            var path = Path.Combine(Dir, "dl", "f.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // 12000 zero bytes play an older file at the same path.
            File.WriteAllBytes(path, new byte[12000]);
            HttpStatusCode? code = null;
            HttpHelper.DownloadFile(web.Url + "/f.bin", path, (c, b) => code = c);
            Assert.True(Until(() => code != null));
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Equal(data, File.ReadAllBytes(path));
            // One plain GET: nothing of the older file is resumed.
            Assert.Equal(new[] { "GET /f.bin" }, web.Requests);
        }

        [Fact]
        public void AJsonLoadAnsweredWithAPageThatIsNoJsonSaysSo()
        {
            // An HTML error page served where JSON is expected.
            web.Files["/page"] = Encoding.UTF8.GetBytes("<html><body>502 Bad Gateway</body></html>");
            HttpStatus? answer = null;
            HttpUtil.LoadJson(web.Url + "/page", (st, j) => answer = st);
            Assert.True(Until(() => answer != null));
            Assert.Equal(HttpStatus.NotJson, answer);
        }

        [Fact]
        public void AServerListErrorReplyWithoutDataStillEndsTheRequest()
        {
            // An error reply with rtCode 1 and a message but no list.
            web.Files["/serverlist/"] = Encoding.UTF8.GetBytes("{\"rtCode\":1,\"rtMsg\":\"closed\"}");
            // The zone list file points the server-list request at the loopback server.
            AssetTests.Write(ZoneConfig.ExtraZoneListFilePath, web.Url + ";1;0;");
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKType\":\"basic\",\"SDKchannelId\":\"0\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            // The UI prefab list with the light that the global manager loads once the list comes.
            var ui = Path.Combine(AssetPath.PackageBundlePath, "UIPrefab");
            // The list maps one prefab, the car light, to its bundle, and the base assets file is
            // empty.
            AssetTests.Write(Path.Combine(ui, "UIPrefabDependencesData.txt"), "{\"ResPublicMisc/CarLight\":{\"Name\":\"carlight\"}}");
            AssetTests.Write(Path.Combine(ui, "BaseAssetsData.txt"), "{}");
            bool ready = false;
            UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 30));
            // The reset comes after the UI data is ready, so the new GlobalManager and GlobalData
            // start with it.
            ResetSingleton<GlobalManager>();
            ResetSingleton<CarRaceGlobal.GlobalData>();
            var zone = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig;
            bool listed = false;
            zone.RequestServerList(() => listed = true);
            Assert.True(Until(() => listed));
            // The message from the error reply is kept on ZoneConfig.
            Assert.Equal("closed", zone.rtMsg);
        }

        [Fact]
        public void UtilKeepsCachedCopiesAndReadsTheJsonReplyCode()
        {
            web.Files["/a.txt"] = Encoding.UTF8.GetBytes("abc");
            string first = null, second = null;
            // The first load downloads, and the second is served from the cache, so the server
            // counts one GET.
            HttpUtil.LoadFromCacheOrDownload(web.Url + "/a.txt", b => first = Encoding.UTF8.GetString(b));
            Assert.True(Until(() => first != null));
            HttpUtil.LoadFromCacheOrDownload(web.Url + "/a.txt", b => second = Encoding.UTF8.GetString(b));
            Assert.True(Until(() => second != null));
            Assert.Equal("abc", second);
            Assert.Equal(1, web.Count("GET /a.txt"));
            Assert.True(HttpUtil.IsCaches(web.Url + "/a.txt"));
            var answers = new List<HttpStatus>();
            // rtCode comes as a string: "0" reads as Success, "2" as Failure, and a path with no
            // file as NotFound.
            web.Files["/ok"] = Encoding.UTF8.GetBytes("{\"rtCode\":\"0\",\"n\":5}");
            web.Files["/refused"] = Encoding.UTF8.GetBytes("{\"rtCode\":\"2\",\"rtMsg\":\"no\"}");
            JsonData ok = null;
            HttpUtil.LoadJson(web.Url + "/ok", (st, j) => { answers.Add(st); ok = j; });
            HttpUtil.LoadJson(web.Url + "/refused", (st, j) => answers.Add(st));
            // The third call passes false and still reports NotFound.
            HttpUtil.LoadJson(web.Url + "/gone", (st, j) => answers.Add(st), false);
            Assert.True(Until(() => answers.Count == 3));
            Assert.Equal(new[] { HttpStatus.Success, HttpStatus.Failure, HttpStatus.NotFound }, answers);
            // On success, the parsed JSON goes to the callback.
            Assert.Equal(5, (int)ok["n"]);
        }

        [Fact]
        public void AdvertImagesAreFetchedCheckedAndKept()
        {
            ResetSingleton<CarRaceGlobal.GlobalData>();
            // A real 3 by 2 PNG, so the decoded width can be checked.
            var png = new Texture2D(3, 2).EncodeToPNG();
            web.Files["/ad.png"] = png;
            web.Files["/bad.png"] = png;
            var caches = HttpDownloadCaches.Data;
            // The advert's md5 matches the served bytes, so the preloaded copy is accepted.
            caches.PreLoadAdvert(new[] { new AdvertVo { ImageUrl = web.Url + "/ad.png", md5 = FileTool.CreateHash(png) } });
            Assert.True(Until(() => caches.Get(web.Url + "/ad.png", false).IsDoned));
            Texture2D tex = null;
            // Once the entry is done, Load answers at once without another request.
            caches.Load<Texture2D>(web.Url + "/ad.png", t => tex = t);
            Assert.Equal(3, tex.width);
            Assert.Equal(1, web.Count("GET /ad.png"));
            // A kept copy whose MD5 does not match is fetched again over it.
            var newer = new Texture2D(4, 4).EncodeToPNG();
            // Get with true creates the entry for this URL, and its md5 is set to the hash of a
            // picture the server does not serve yet.
            var info = caches.Get(web.Url + "/bad.png", true);
            info.md5 = FileTool.CreateHash(newer);
            bool answered = false;
            caches.Load<Texture2D>(web.Url + "/bad.png", t => { answered = true; tex = t; });
            Assert.True(Until(() => answered));
            // The served bytes do not match that hash, so the callback gets null.
            Assert.Null(tex);
            // Now the server sends the matching picture, and the next load fetches again and keeps
            // it.
            web.Files["/bad.png"] = newer;
            caches.Load<Texture2D>(web.Url + "/bad.png", t => tex = t);
            Assert.True(Until(() => tex != null));
            Assert.Equal(4, tex.width);
            // That path sees two GETs: the rejected one and the accepted one.
            Assert.Equal(2, web.Count("GET /bad.png"));
        }

        // The pictures the game server names after login are fetched, and a screen shows its own.
        [Fact]
        public void ServerPicturesAreFetchedAfterLoginAndShown()
        {
            // A separate game server for the login, stopped in finally.
            var server = new GameServer();
            server.Start();
            try
            {
                web.Files["/bg/pvp.png"] = new Texture2D(8, 4).EncodeToPNG();
                // The 63/3 reply names one picture, the pvp background, at its URL on the web
                // server.
                server.On(63, 3, req => new[] { GameServer.Pack(63, 4, "ids", new List<int> { (int)raceModelBGType._BGPvp }, "subIds", new List<int> { 0 },
                    "priorities", new List<int> { 1 }, "urls", new List<string> { web.Url + "/bg/pvp.png" }, "titles", new List<string> { "pvp" }) });
                // What the boot scene has ready before the login, then the login screen's server choice.
                AssetTests.Write(ZoneConfig.ExtraZoneListFilePath, server.HostUrl + ";1;0;");
                SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKType\":\"basic\",\"SDKchannelId\":\"0\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
                // A scene config with only Main and every widget off.
                GlobalDefines.SceneConfigContent = "<Scenes><Scene id=\"Main\" GameSceneType=\"Scene\" path=\"Main\" DestroyWeight=\"0\" Background=\"f\"" +
                    " BackgroundMusic=\"\" TopWidgetGoBack=\"f\" TopWidgetMenu=\"f\" BottomWidgetChat=\"f\" BottomWidgetQChat=\"f\"" +
                    " BottomWidgetJump=\"f\" PopTopWidget=\"f\" ShowLoading=\"f\"/></Scenes>";
                var ui = Path.Combine(AssetPath.PackageBundlePath, "UIPrefab");
                AssetTests.Write(Path.Combine(ui, "UIPrefabDependencesData.txt"), "{\"ResPublicMisc/CarLight\":{\"Name\":\"carlight\"}}");
                AssetTests.Write(Path.Combine(ui, "BaseAssetsData.txt"), "{}");
                bool ready = false;
                UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => ready = true);
                Assert.True(Player.RunUntil(() => ready, 30));
                // A one-row language table and cleared texts give the login its language data.
                LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key\tArabic"));
                LanguageLoader.ClearLangTexts();
                // These singletons are rebuilt so they pick up the configuration written above.
                foreach (var reset in new Action[] { ResetSingleton<GlobalManager>, ResetSingleton<CarRaceGlobal.GlobalData>, ResetSingleton<ModuleReceiveManager>,
                    ResetSingleton<ServerListConfig>, ResetSingleton<LoginUtily>, ResetSingleton<SceneManager> }) reset();
                var go = new GameObject("NetManager");
                // The object stays inactive while NetManager is added and HeartInterval is set,
                // then it is activated with the interval of 5 already in place.
                go.SetActive(false);
                go.AddComponent<NetManager>().HeartInterval = 5;
                go.SetActive(true);
                bool listed = false;
                Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.RequestServerList(() => listed = true);
                Assert.True(Until(() => listed));
                // The first recommended server becomes the gateway's target.
                var vo = Singleton<ServerListConfig>.Instance.GetRecommendServerVos()[0];
                NetManager.GateWay.ServerName = vo.Key;
                NetManager.GateWay.ServerID = vo.ServerId;
                Singleton<LoginUtily>.Instance.Login("alice", "secret");
                // After login, the wait holds until the picture was fetched and its cache entry is
                // done.
                Assert.True(Until(() => web.Count("GET /bg/pvp.png") > 0 && HttpDownloadCaches.Data.Get(web.Url + "/bg/pvp.png", false).IsDoned));
                var bg = new GameObject("BGPvp").AddComponent<UITexture>();
                // LoadImage finds the picture by its background type and puts it on the texture,
                // which is 8 wide as served.
                HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGPvp, bg);
                Assert.Equal(8, bg.mainTexture.width);
            }
            finally { server.Stop(); }
        }
    }

    // A loopback HTTP server for the tests: serves Files by path (GET, HEAD, "Range: bytes=N-"), 404
    // otherwise, and keeps each request as "METHOD /path" with its body.
    sealed class WebServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly List<string> Requests = new List<string>();
        public readonly List<byte[]> Bodies = new List<byte[]>();
        public readonly string Url;

        public WebServer()
        {
            // Port 0 lets the system pick a free port, and the probe releases it so HttpListener
            // can take it for the prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The prefix needs its trailing slash.
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // A background thread does not keep the process alive once the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Only exact matches count, so a ranged GET is counted apart from a plain one.
        /// </summary>
        public int Count(string request) { lock (Requests) return Requests.FindAll(r => r == request).Count; }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once the listener is closed, and that ends the thread.
                try { c = listener.GetContext(); } catch (Exception) { return; }
                var body = new MemoryStream();
                // The request body is read whole before answering.
                c.Request.InputStream.CopyTo(body);
                var path = c.Request.Url.AbsolutePath;
                var range = c.Request.Headers["Range"];
                // Requests and Bodies are filled under one lock, so their entries stay paired by
                // index.
                lock (Requests) { Requests.Add(c.Request.HttpMethod + " " + path + (range == null ? "" : " " + range)); Bodies.Add(body.ToArray()); }
                byte[] data;
                lock (Files) Files.TryGetValue(path, out data);
                if (data == null) c.Response.StatusCode = 404;
                else
                {
                    long from = 0;
                    // "bytes=" is six characters, so Substring(6) leaves, for example, "6808-" and
                    // TrimEnd leaves "6808". An unparsable range sets from to 0 and the status
                    // stays 200, so the whole file is sent.
                    if (range != null && long.TryParse(range.Substring(6).TrimEnd('-'), out from)) c.Response.StatusCode = 206;
                    // The content length is what remains after from: for 6808 of 20000 that is
                    // 13192. HEAD gets the length without the body.
                    c.Response.ContentLength64 = data.Length - from;
                    if (c.Request.HttpMethod != "HEAD") c.Response.OutputStream.Write(data, (int)from, (int)(data.Length - from));
                }
                // A failed close is ignored, so the loop keeps serving.
                try { c.Response.Close(); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Closing makes GetContext throw, which ends Serve.
        /// </summary>
        public void Dispose() { listener.Close(); }
    }
}
