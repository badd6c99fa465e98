// Stand-in for the maker's download servers, which can't be reached from here: the product-downloads page
// that Parser's CUpdateInfoParser posts its forms to (/RECentral/recentral_product_downloads.php) and the
// software API that VelvaVan's API_GET/API_POST query (/software/software_api.php). It listens on 127.0.0.1
// and answers only from the data a test or example puts into it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace DownloadServer
{
    public class DownloadServer : IDisposable
    {
        /// <summary>Product-downloads page: entries (version, version_s, os, description, url, ...) by "ProductID|Drivertab".</summary>
        public readonly Dictionary<string, List<Dictionary<string, string>>> ProductDownloads = new Dictionary<string, List<Dictionary<string, string>>>();
        /// <summary>Software API lists by the name the GET asks to show (country, p_category, p_category_s, os, product, show_download).</summary>
        public readonly Dictionary<string, object> ApiLists = new Dictionary<string, object>();
        /// <summary>Software API: the entries a POST search filters by the fields it sends.</summary>
        public readonly List<Dictionary<string, string>> Software = new List<Dictionary<string, string>>();
        /// <summary>The forms posted to it, in order.</summary>
        public readonly List<Dictionary<string, string>> PostedForms = new List<Dictionary<string, string>>();

        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public string Url { get; private set; }
        public string ApiUrl { get { return Url + "software/software_api.php"; } }

        public DownloadServer()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch { return; }
                int status = 200;
                string body;
                try { body = Answer(ctx.Request, out status); }
                catch (Exception ex) { status = 500; body = ex.Message; }
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "text/html; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private string Answer(HttpListenerRequest request, out int status)
        {
            status = 200;
            string path = request.Url.AbsolutePath;
            string text = "";
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    text = reader.ReadToEnd();

            if (path.EndsWith("recentral_product_downloads.php"))
            {
                var form = System.Web.HttpUtility.ParseQueryString(text, Encoding.UTF8);
                var fields = form.AllKeys.ToDictionary(k => k, k => form[k]);
                lock (PostedForms) PostedForms.Add(fields);
                List<Dictionary<string, string>> entries;
                if (!ProductDownloads.TryGetValue(form["ProductID"] + "|" + form["Drivertab"], out entries))
                    return "<html><body>no download</body></html>";
                return "<html><body><div id=\"download\">" + string.Concat(entries.Select(Raw)) + "</div></body></html>";
            }
            if (path.EndsWith("software_api.php"))
            {
                if (request.HttpMethod == "GET")
                {
                    string shown = request.QueryString.AllKeys.FirstOrDefault(k => request.QueryString[k] == "show");
                    object list;
                    if (shown == null || !ApiLists.TryGetValue(shown, out list))
                    {
                        status = 500;
                        return "no list " + shown;
                    }
                    return JsonConvert.SerializeObject(list);
                }
                var fields = ParseMultipart(request.ContentType, text);
                lock (PostedForms) PostedForms.Add(fields);
                var found = Software.Where(s => fields.Where(f => f.Key != "dortero_api" && s.ContainsKey(f.Key))
                                                    .All(f => string.Equals(s[f.Key], f.Value, StringComparison.OrdinalIgnoreCase)));
                return JsonConvert.SerializeObject(found.ToList());
            }
            status = 404;
            return "not found";
        }

        // the page writes its entries as {"key":"value",...} with the values as they are, quotes included
        private static string Raw(Dictionary<string, string> entry)
        {
            return "{" + string.Join(",", entry.Select(kv => "\"" + kv.Key + "\":\"" + kv.Value + "\"")) + "}";
        }

        private static Dictionary<string, string> ParseMultipart(string contentType, string body)
        {
            var fields = new Dictionary<string, string>();
            string boundary = contentType.Substring(contentType.IndexOf("boundary=") + 9);
            foreach (string part in body.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                var m = Regex.Match(part, "name=\"([^\"]*)\"\r\n\r\n(.*?)(\r\n)?$", RegexOptions.Singleline);
                if (m.Success)
                    fields[m.Groups[1].Value] = m.Groups[2].Value;
            }
            return fields;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>Sends the requests for a remote prefix (e.g. "https://www.dortero.com/") to this server instead,
    /// through WebRequest.RegisterPrefix, so that the code's own host stays as it is.</summary>
    public class LocalPrefix : IWebRequestCreate
    {
        private readonly string prefix;
        private readonly string local;

        public LocalPrefix(string prefix, string local)
        {
            this.prefix = prefix;
            this.local = local;
        }

        public WebRequest Create(Uri uri)
        {
            return WebRequest.Create(local + uri.AbsoluteUri.Substring(prefix.Length));
        }
    }
}
