// Parser example: reads an update-info XML file, then asks the (stand-in) download server for a device's updates.
// mono examples/ParserExample/bin/Debug/ParserExample.exe [update.xml] [device]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Parser;

class Program
{
    static void Main(string[] args)
    {
        var parser = new CUpdateInfoParser();
        string xml = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "recentral_update.xml");
        if (args.Length == 0)
            File.WriteAllText(xml, "<UpdateInfos><Region location='TW'><Language language='en-US'>" +
                "<UpdateInfo Type='AP' NewestVersion='4.1.0.5' ReleaseNote='Adds HDR' Link='http://example/4.1.0.5'/></Language></Region></UpdateInfos>");
        UpdateInfo info = parser.ParseUpdateInfo(xml, "TW", "en-US");
        Console.WriteLine("{0}: {1} {2} ({3}), newer than 4.0.0.0: {4}", xml, info?.Type, info?.Version, info?.ReleaseNote,
            info != null && CUpdateInfoParser.CheckUpdateVersion(info.Version, "4.0.0.0"));

        string device = args.Length > 1 ? args[1] : "GC573";
        using (var server = new DownloadServer.DownloadServer())
        {
            WebRequest.RegisterPrefix("https://www.dortero.com/", new DownloadServer.LocalPrefix("https://www.dortero.com/", server.Url));
            server.ProductDownloads[device + "|6"] = new List<Dictionary<string, string>>
            {
                new Dictionary<string, string> { { "version", "1.1.0.2" }, { "version_s", "1.1.0.2" }, { "os", "Windows 10" },
                    { "description", "<p>Driver for \"" + device + "\"</p>" }, { "url", "http://example/dr" }, { "show_download", "1" } },
            };
            foreach (UpdateInfo update in parser.ParseUpdateInfos(device, UpdateType.DR_CHECK, false, "TW", "en-US"))
                Console.WriteLine("server: {0} {1} [{2}] {3}", device, update.Version, update.ReleaseNote, update.Link);
        }
    }
}
