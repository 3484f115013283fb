/*
 * Checks the shared library and build helpers one call path at a time: server-entry parsing and
 * login rotation, the AES file round trip, MD5 hashing and list lines, tab-separated tables,
 * project.properties edits, INI items, SDK.conf parsing and shell commands. It also checks how the
 * file helpers answer for a missing file. SdkConfig keeps its loaded config in a private static
 * field, which the class snapshots per test instance and puts back on Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using LitJson;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The 002_LitJson part and the build tooling: JSON, AES, MD5, tables, properties, SDK.conf, shell.
    /// </summary>
    public class LibraryTests : GameTest
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so the instance field below snapshots this
        /// static cache before each one.
        /// </summary>
        static readonly FieldInfo Sdk = typeof(SdkConfig).GetField("m_sdk", BindingFlags.NonPublic | BindingFlags.Static);
        readonly object sdk = Sdk.GetValue(null);

        // SDK.conf is read once per run: other tests get theirs back.
        public override void Dispose()
        {
            Sdk.SetValue(null, sdk);
            base.Dispose();
        }

        [Fact]
        public void ServerEntryReadAndItsLoginsTakenInTurn()
        {
            var vo = new LoginServerVo();
            vo.Parse(JsonData.Parse("{\"id\":3,\"name\":\"S3\",\"load\":\"BUSY\",\"state\":\"NEW\",\"loginIdx\":1," +
                "\"services\":{\"order\":\"o\",\"shadow\":\"s\",\"config\":{\"file\":\"c.zip\"}}," +
                "\"logins\":[{\"host\":\"a\",\"port\":1},{\"host\":\"b\",\"port\":\"2\"}]}"));
            // IapReceiptUrl stays null because services has no entry for it.
            Assert.Equal((3, "S3", ServerLoad.BUSY, ServerState.NEW, "c.zip", null), (vo.ServerId, vo.ServerName, vo.Load, vo.State, vo.ConfigUrl, vo.IapReceiptUrl));
            // loginIdx is 1, so the first call yields the second login, b, with its string port
            // "2" read as the int 2, and the next wraps round to a, 1.
            vo.SetLoginServer(out string url, out int port);
            Assert.Equal(("b", 2), (url, port));
            vo.SetLoginServer(out url, out port);
            Assert.Equal(("a", 1), (url, port));
        }

        [Fact]
        public void AesFileComesBackAsWritten()
        {
            var path = Path.Combine(Dir, "account.txt");
            AesTool.WriteAllText(path, "账号=ann;token=42");
            // The text is stored under the same name with the extension welveren, and the token is
            // absent from those bytes; Exists and ReadAllText still take the original path.
            var stored = File.ReadAllBytes(Path.ChangeExtension(path, "welveren"));
            Assert.DoesNotContain("token", Encoding.UTF8.GetString(stored));
            Assert.True(AesTool.Exists(path));
            Assert.Equal("账号=ann;token=42", AesTool.ReadAllText(path));
        }

        [Fact]
        public void FileMd5AndItsListLine()
        {
            var path = Path.Combine(Dir, "a.bundle");
            File.WriteAllText(path, "abc");
            var md5 = FileTool.GetFileMd5(path);
            // The uppercase hex MD5 of the three bytes abc.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", md5);
            var info = new FileMd5Info { FileName = "ui/a.bundle", Md5 = md5, Size = 3, Version = 2401011200 };
            // A FileMd5Info's string form is one list line; the malformed line old\tx is skipped,
            // leaving 2 entries keyed by FileName with Md5, Size and Version read back.
            var list = FileMd5Info.ParseMd5File(info + "\nold\tx\n" + new FileMd5Info { FileName = "b", Md5 = "m", Size = 9 });
            Assert.Equal(2, list.Count);
            Assert.Equal((md5, 3, 2401011200L), (list["ui/a.bundle"].Md5, list["ui/a.bundle"].Size, list["ui/a.bundle"].Version));
        }

        [Fact]
        public void TableReadFromBytesWithBomAndCrlf()
        {
            // A UTF-8 BOM, CRLF endings, a blank line and a row one cell short: the header gives 3
            // columns, the blank line is not a row, and row 1's missing Level reads as an empty
            // string.
            var table = TableData.LoadFromContent(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(
                "Id\tName\tLevel\r\n1\tAnn\t5\r\n\r\n2\tBo\r\n")).ToArray());
            Assert.Equal((2, 3, "Bo", 5, ""), (table.RowCount, table.ColumnCount, table.GetValue(1, "Name"), table.GetValue<int>(0, "Level"), table.GetValue(1, 2)));
            Assert.Equal("5", table.Find("Name", "Ann")["Level"]);
            Assert.Null(table.Find("Name", "Cy"));
        }

        [Fact]
        public void AndroidPropertiesEdited()
        {
            var path = Path.Combine(Dir, "project.properties");
            File.WriteAllText(path, "# generated\ntarget=android-19\nandroid.library.reference.1=./sdk\n");
            PropertiesUtil.AddPropsPair(path, "manifestmerger.enabled", "true");
            // Adding push twice leaves one reference, numbered 2 after sdk; the rewrite drops the
            // comment line, and the split leaves a trailing empty string from the final newline.
            PropertiesUtil.AddLibProject("push", path);
            PropertiesUtil.AddLibProject("push", path);
            PropertiesUtil.SetTargetVersion(26, path);
            Assert.Equal(new[] { "target=android-26", "android.library.reference.1=./sdk", "manifestmerger.enabled=true", "android.library.reference.2=./push", "" },
                File.ReadAllText(path).Split(Environment.NewLine));
            // Removing sdk renumbers push to reference 1.
            PropertiesUtil.RemoveLibProject("sdk", path);
            Assert.Contains("android.library.reference.1=./push", File.ReadAllText(path));
        }

        [Fact]
        public void IniItemSetIsWrittenAndReadBack()
        {
            var path = Path.Combine(Dir, "game.ini");
            var ini = new IniUtils();
            ini.SetItem("lang", "zh_CN");
            // Setting a key twice keeps the last value.
            ini.SetItem("lang", "en");
            ini.Write(path);
            var back = new IniUtils();
            back.Read(path);
            Assert.Equal("en", back["lang"]);
        }

        [Fact]
        public void SdkConfigReadFromJsonText()
        {
            // Clearing the cache makes LoadDefault parse this text, and a later call with other
            // text returns the same cached object; the numeric channel id 7 reads back as the
            // string 7, and the absent isChannelLogin reads as true.
            Sdk.SetValue(null, null);
            var sdk = SdkConfig.LoadDefault("{\"SDKConfig\":[{\"ZoneId\":\"hero_tw\",\"SDKType\":\"quick\",\"SDKchannelId\":7," +
                "\"SDKInitConfig\":{\"AppKey\":\"k1\"},\"SDKOtherConfig\":{\"Prefix\":\"tw_\"}}]}");
            Assert.Equal(("hero_tw", "quick", "7"), (sdk.GetSDKConfig("ZoneId"), sdk.GetSDKConfig("SDKType"), sdk.GetSDKConfig("SDKchannelId")));
            Assert.Equal(("k1", "tw_", "true"), (sdk.GetSDKInitConfig("AppKey"), sdk.GetSDKOtherConfig("Prefix"), sdk.GetSDKOtherConfig("isChannelLogin")));
            Assert.Same(sdk, SdkConfig.LoadDefault("{}"));
        }

        [Fact]
        public void ShellCommandRuns()
        {
            var target = Path.Combine(Dir, "out dir", "made.txt");
            // The directory name holds a space, so both paths are single-quoted for the shell;
            // echo ends its line with a newline.
            CommandExecutor.Exec("mkdir -p '" + Path.GetDirectoryName(target) + "' && echo built > '" + target + "'");
            Assert.Equal("built\n", File.ReadAllText(target));
        }

        [Fact]
        public void MissingFilesGiveEmptyAnswers()
        {
            var path = Path.Combine(Dir, "none.txt");
            // A missing file gives an empty hash, an empty list and a null text rather than an
            // exception.
            Assert.Equal("", FileTool.GetFileMd5(path));
            Assert.Empty(FileMd5Info.ParseMd5FilePath(path));
            Assert.Null(AesTool.ReadAllText(path));
        }
    }
}
