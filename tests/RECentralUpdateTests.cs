using System.Collections.Generic;
using RECentral.MANAGER;
using RECentral.REGISTRY;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 003's check for a newer RECentral (UpdateChecker2.GetNewestApDetail, as CRecMain.CheckUpdate and the settings
    /// page call it) through 008's client, against the stand-in download server that API_SERVER points to.
    /// </summary>
    public class RECentralUpdateTests
    {
        private static DownloadServer.DownloadServer Server()
        {
            DownloadServer.DownloadServer server = VelvaVanTests.Server();
            server.ApiLists["country"] = new[] { new { id = "1", country_abb = "tw" }, new { id = "2", country_abb = "jp" }, new { id = "3", country_abb = "us" } };
            // the 64-bit Windows versions the checker may take this machine for, and a 32-bit one
            server.ApiLists["os"] = new[] { new { id = "7", os = "Win7 x64" }, new { id = "8", os = "Win8.1 x64" }, new { id = "10", os = "Win10 x64" }, new { id = "11", os = "Win10 x86" } };
            return server;
        }

        private static Dictionary<string, string> Release(string version, string country, string os = "7,8,10")
        {
            return new Dictionary<string, string>
            {
                { "version", version }, { "country", country }, { "os", os }, { "p_category_s", "30" }, { "type_os", "1" },
                { "description", "RECentral " + version }, { "download_global", "http://127.0.0.1/RECentral_" + version + ".exe" },
            };
        }

        [Fact]
        public void NewestReleaseForTheUsersCountryIsOffered()
        {
            using (DownloadServer.DownloadServer server = Server())
            {
                server.Software.Add(Release("1.0.0.1", "us"));
                server.Software.Add(Release("9.2.0.0", "us"));
                server.Software.Add(Release("9.5.0.0", "jp"));
                // a driver, not the program
                server.Software.Add(new Dictionary<string, string> { { "version", "9.9.0.0" }, { "country", "us" }, { "os", "10" }, { "p_category_s", "10" } });

                VelvaVan.ReturnDetialInfo newest = new UpdateChecker2().GetNewestApDetail();
                Assert.Equal("9.2.0.0", newest.version);
                Assert.Equal("http://127.0.0.1/RECentral_9.2.0.0.exe", newest.download_global);
                Dictionary<string, string> asked = server.PostedForms[server.PostedForms.Count - 1];
                Assert.Equal("us", asked["country"]);
                Assert.Equal("30", asked["p_category_s"]);

                // the user's language picks the country
                CRegistryConfig.Singleton.Write("\\Setting\\Culture", "UserCulture", "ja-JP");
                Assert.Equal("9.5.0.0", new UpdateChecker2().GetNewestApDetail().version);
            }
        }

        [Fact]
        public void NothingIsOfferedForTheRunningVersionAnotherWindowsOrAServerThatFails()
        {
            string strRunning = typeof(UpdateChecker2).Assembly.GetName().Version.ToString();
            using (DownloadServer.DownloadServer server = Server())
            {
                server.Software.Add(Release(strRunning, "us"));
                Assert.Null(new UpdateChecker2().GetNewestApDetail());

                // the newest is for 32-bit Windows only
                server.Software.Add(Release("9.0.0.0", "us"));
                server.Software.Add(Release("9.1.0.0", "us", "11"));
                Assert.Null(new UpdateChecker2().GetNewestApDetail());
                server.Software.RemoveAt(2);
                Assert.Equal("9.0.0.0", new UpdateChecker2().GetNewestApDetail().version);

                server.Dispose();
                Assert.Null(new UpdateChecker2().GetNewestApDetail());
            }
        }
    }
}
