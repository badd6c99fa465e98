using System;
using System.Collections.Generic;
using Microsoft.Win32;
using VelvaVan;
using Xunit;

namespace Tests
{
    public class VelvaVanTests
    {
        internal static DownloadServer.DownloadServer Server()
        {
            TestRegistry.Fresh();
            var server = new DownloadServer.DownloadServer();
            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\ServerInfo"))
                key.SetValue("API_SERVER", server.ApiUrl);
            server.ApiLists["country"] = new[] { new { id = "1", country_abb = "tw", country_name = "Taiwan" }, new { id = "2", country_abb = "jp", country_name = "Japan" } };
            server.ApiLists["p_category"] = new[] { new { id = "1", category = "Capture" } };
            server.ApiLists["p_category_s"] = new[] { new { id = "1", category_s = "Internal" } };
            server.ApiLists["os"] = new[] { new { id = "1", os = "Windows" } };
            server.ApiLists["product"] = new[] { new { id = "3", p_name = "Live Gamer", p_model = "GC551", web_url = "http://local/gc551" } };
            server.ApiLists["show_download"] = new[] { new { id = "1", show_d_name = "AP" }, new { id = "x", show_d_name = "bad" }, new { id = "4", show_d_name = "FW" } };
            return server;
        }

        internal static Dictionary<string, string> Software(string pid, string model, string version, string country, string description)
        {
            return new Dictionary<string, string>
            {
                { "p_id", pid }, { "p_model", model }, { "version", version }, { "country", country }, { "os", "Windows" },
                { "description", description }, { "show_download", "1,3" }, { "p_category_s", "2,5" },
            };
        }

        [Fact]
        public void Controller_LoadsCatalogueAndQueriesSoftware()
        {
            using (var server = Server())
            {
                server.Software.Add(Software("3", "GC551", "1.0.0.9", "jp", "Driver for GC551"));
                server.Software.Add(Software("3", "GC551", "1.0.0.8", "tw", "Driver for GC551"));
                var assist = Software("23", "AssistCentral", "2.0.0.1", "tw", "assist");
                assist["show_download"] = null;
                assist["p_category_s"] = null;
                server.Software.Add(assist);

                var controller = new Controller();
                Assert.Equal(new List<int> { 1, 4 }, controller.nDownloadInfoTypeList);
                Assert.Equal("http://local/gc551", controller.GetProductUrl("gc551"));
                Assert.Equal("https://www.vendor.example/product-detail/GC999", controller.GetProductUrl("GC999"));

                Assert.Equal(0, controller.GetDeviceAllSupportSoftware(out var list, "3", "GC551", "ja-JP_jp"));
                var only = Assert.Single(list);
                Assert.Equal("1.0.0.9", only.version);
                // Japan shows the old model names
                Assert.Equal("GC550 PLUS", only.p_model);
                Assert.Equal("Driver for GC550 PLUS", only.description);
                Assert.Equal(new List<int> { 1, 3 }, only.ShowDownloadList);
                Assert.Equal(new List<int> { 2, 5 }, only.SmallCategoryList);

                controller.GetDeviceAllSupportSoftware(out list, "-1", "GC551", "zh-TW_tw");
                Assert.Equal("GC551", Assert.Single(list).p_model);
                Assert.Equal("GC551", server.PostedForms[1]["p_model"]);

                controller.GetAssistCentralNewestFileInfo(out list);
                Assert.Equal("2.0.0.1", Assert.Single(list).version);
            }
        }

        [Fact]
        public void Controller_FailsWhenTheServerFailsAList()
        {
            using (var server = Server())
            {
                server.ApiLists.Remove("os");
                var ex = Assert.Throws<Exception>(() => new Controller());
                Assert.StartsWith("Init Fail, GetOsTypeInfo Fail", ex.Message);

                server.Dispose();
                Assert.Equal(-1, new API_POST().GetReturnDetialInfo(new PostSearchFilter { p_id = "3" }, out var none, out string error));
                Assert.Empty(none);
                Assert.Contains("targetUrl=" + server.ApiUrl, error);
            }
        }
    }
}
