// VelvaVan example: points the client at the stand-in of the software API through its own setting
// (HKCU\SOFTWARE\DorteRo\ServerInfo API_SERVER), loads the catalogue and lists a device's software.
// HOME=$(mktemp -d) mono examples/VelvaVanExample/bin/Debug/VelvaVanExample.exe [model] [country]
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using VelvaVan;

class Program
{
    static void Main(string[] args)
    {
        string model = args.Length > 0 ? args[0] : "GC551";
        string country = args.Length > 1 ? args[1] : "ja-JP";
        using (var server = new DownloadServer.DownloadServer())
        {
            server.ApiLists["country"] = new[] { new { id = "1", country_abb = "jp", country_name = "Japan" } };
            server.ApiLists["p_category"] = new[] { new { id = "1", category = "Capture" } };
            server.ApiLists["p_category_s"] = new[] { new { id = "1", category_s = "External" } };
            server.ApiLists["os"] = new[] { new { id = "1", os = "Windows" } };
            server.ApiLists["product"] = new[] { new { id = "3", p_model = model, web_url = "http://example/" + model } };
            server.ApiLists["show_download"] = new[] { new { id = "1", show_d_name = "AP" } };
            server.Software.Add(new Dictionary<string, string> { { "p_id", "3" }, { "p_model", model }, { "version", "1.0.0.9" },
                { "description", "Firmware for " + model }, { "country", "jp" } });

            using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\ServerInfo"))
                key.SetValue("API_SERVER", server.ApiUrl);
            var controller = new Controller();
            Console.WriteLine("products: {0}, url of {1}: {2}", controller.strSupportProductList.Count, model, controller.GetProductUrl(model));
            controller.GetDeviceAllSupportSoftware(out List<ReturnDetialInfo> list, "3", model, country);
            foreach (var info in list)
                Console.WriteLine("{0} {1}: {2}", info.p_model, info.version, info.description);
        }
    }
}
