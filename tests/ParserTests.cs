using System.Collections.Generic;
using System.IO;
using System.Net;
using Parser;
using Xunit;

namespace Tests
{
    public class ParserTests
    {
        private const string Xml =
            "<UpdateInfos>" +
            "<UpdateInfo Type='AP' NewestVersion='4.0.0.1' ReleaseNote='default' Link='http://x/default'/>" +
            "<Region location='TW'>" +
            "<Language language='en-US'><UpdateInfo Type='AP' NewestVersion='4.1.0.5' ReleaseNote='english' Link='http://x/en' Beta='Y'/>" +
            "<UpdateInfo Type='FW' NewestVersion='1.2.0.0' ReleaseNote='fw' Link='http://x/fw'/></Language>" +
            "<Language language='zh-TW'><UpdateInfo Type='AP' NewestVersion='4.1.0.6' ReleaseNote='chinese' Link='http://x/tw'/></Language>" +
            "</Region></UpdateInfos>";

        [Fact]
        public void ParseUpdateInfo_PicksRegionThenLanguage()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Xml);
            var parser = new CUpdateInfoParser();

            UpdateInfo info = parser.ParseUpdateInfo(path, "Asia/TW", "EN-us");
            Assert.Equal("4.1.0.5", info.Version);
            Assert.Equal("english", info.ReleaseNote);
            Assert.Equal("http://x/en", info.Link);
            Assert.True(info.IsBeta);
#pragma warning disable 618
            var all = parser.ParseUpdateInfos(path, "TW", "en-US", 0);
#pragma warning restore 618
            Assert.Equal(new[] { "4.1.0.5", "1.2.0.0" }, all.ConvertAll(u => u.Version));
            // a region the file does not name falls back to the top-level entries
            Assert.Equal("4.0.0.1", parser.ParseUpdateInfo(path, "US", "en-US").Version);
            Assert.Null(parser.ParseUpdateInfo(Path.Combine(Path.GetTempPath(), "missing.xml"), "TW", "en-US"));
        }

        [Fact]
        public void VersionCompare()
        {
            Assert.True(CUpdateInfoParser.CheckUpdateVersion("4.0.10.1", "4.0.9.30"));
            Assert.False(CUpdateInfoParser.CheckUpdateVersion("4.0.9.30", "4.0.10.1"));
            Assert.False(CUpdateInfoParser.CheckUpdateVersion("4.0.9.30", "4.0.9.30"));
            Assert.False(CUpdateInfoParser.CheckUpdateVersion("", "1.0"));
            Assert.True(CUpdateInfoParser.CheckIsNormalVersion("4.0.9.30", "4.0.9.30"));
            Assert.False(CUpdateInfoParser.CheckIsNormalVersion("4.0.9.31", "4.0.9.30"));
        }

        private static Dictionary<string, string> Entry(string version, string os, string description, string show)
        {
            return new Dictionary<string, string>
            {
                { "version", version }, { "version_s", version }, { "os", os }, { "description", description },
                { "url", "http://dl/" + version }, { "show_date", "2026-01-01" }, { "download_global", "http://g/" + version },
                { "download_ftp", "ftp://f/" + version }, { "show_download", show },
            };
        }

        [Fact]
        public void ParseUpdateInfos_AsksTheServerPerDriverTab()
        {
            using (var server = new DownloadServer.DownloadServer())
            {
                WebRequest.RegisterPrefix("https://www.dortero.com/", new DownloadServer.LocalPrefix("https://www.dortero.com/", server.Url));
                server.ProductDownloads["GC573|1"] = new List<Dictionary<string, string>>
                {
                    Entry("4.2.1.7", "Windows 10", "<p>Fixes \"audio\" drift<br/>Adds 4K</p>", "2"),
                    Entry("4.2.1.8", "macOS", "mac only", "1"),
                };
                server.ProductDownloads["GC573|4"] = new List<Dictionary<string, string>> { Entry("4.2.0.1", "Win 7", "older", "1") };

                var infos = new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.AP_CHECK, false, "TW", "de-DE");

                Assert.Equal(new[] { "4.2.1.7", "4.2.0.1" }, infos.ConvertAll(u => u.Version));
                Assert.Equal("Fixes \"audio\" drift\r\nAdds 4K", infos[0].ReleaseNote);
                Assert.Equal(UpdateShowType.SHOW_NOT_SELECT, infos[0].ShowType);
                Assert.False(infos[0].ShowDownload);
                Assert.True(infos[1].ShowDownload);
                Assert.Equal("http://g/4.2.1.7", infos[0].DownloadLinkGlobal);
                Assert.Equal(new[] { "1", "4" }, server.PostedForms.ConvertAll(f => f["Drivertab"]));
                Assert.Equal("tocofficial_de", server.PostedForms[0]["country_get"]);
                // beta firmware asks tab 3 only, for which the server has nothing
                Assert.Empty(new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.FW_CHECK, true, "TW", "en-US"));
            }
        }

        [Fact]
        public void LegacyOverload_ReadsTheOfflineTestPage()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "recentral_v4_test.html"),
                "<html>{\"version\":\"4.0.3.1\",\"version_s\":\"4.0.3.1\",\"os\":\"Windows\",\"description\":\"caf\\u00e9\\n\\\"new\\\" menu\",\"url\":\"u\",\"show_download\":\"1\"}" +
                "{\"version\":\"3.9.0.0\",\"version_s\":\"3.9.0.0\",\"os\":\"Windows\",\"description\":\"old\",\"url\":\"v\",\"show_download\":\"1\"}</html>");
#pragma warning disable 618
            var infos = new CUpdateInfoParser().ParseUpdateInfos(Path.Combine(dir, "recentral_v4_update.xml"), null, "en-US");
#pragma warning restore 618
            // only version 4 of RECentral 4 is taken
            Assert.Equal(new[] { "4.0.3.1" }, infos.ConvertAll(u => u.Version));
            Assert.Equal("caf\u00e9\n\"new\" menu", infos[0].ReleaseNote);
        }
    }
}
