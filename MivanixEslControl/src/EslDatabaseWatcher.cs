using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Mivanix.EslControl.Properties;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Keeps the NFC redirect server in step with the links: for each label it holds the URL its
    /// NFC tag leads to (NfcRedirectURL, with %ID% replaced by the linked product ID).
    /// The server takes HTTPS form posts: user and password, and per label mac and url.
    /// </summary>
    public static class EslDatabaseWatcher
    {
        /// <summary>The URL last sent per label, so that only changes are sent again.</summary>
        static readonly Dictionary<string, string> uploaded = new Dictionary<string, string>();

        /// <summary>
        /// Posts user and password (and mac and url when given) to the server; cookies keeps the
        /// session between posts (null for a single post). Returns the HTTP status; html gets the
        /// answer's text.
        /// </summary>
        public static HttpStatusCode SendNfcHTTPSPost(string server, string user, string password, string mac, string url, CookieContainer cookies, out string html)
        {
            var fields = new List<string> { "user=" + Uri.EscapeDataString(user ?? ""), "password=" + Uri.EscapeDataString(password ?? "") };
            if (mac != null)
                fields.Add("mac=" + Uri.EscapeDataString(mac));
            if (url != null)
                fields.Add("url=" + Uri.EscapeDataString(url));
            byte[] body = Encoding.UTF8.GetBytes(string.Join("&", fields));

            var request = (HttpWebRequest)WebRequest.Create(server);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            request.CookieContainer = cookies ?? new CookieContainer();
            request.Timeout = 10000;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                html = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        /// <summary>
        /// Sends the redirect URL of each link (null: of every link) to the NFC server in the
        /// background, reporting progress in percent; without force only URLs that changed since
        /// they were last sent. Failures are logged.
        /// </summary>
        public static void UploadNfcRedirectLinks(List<EslLink> links, Action<int> progress, bool force)
        {
            links = links ?? DatabaseHelper.IndexedLinksByMac.Values.SelectMany(l => l).ToList();
            string server = Settings.Default.NfcServerAddress;
            string user = Settings.Default.NfcUserName;
            string password = Settings.Default.NfcPassword.DecryptString().ToInsecureString();
            string redirect = Settings.Default.NfcRedirectURL ?? "";
            Task.Run(() =>
            {
                try
                {
                    var cookies = new CookieContainer();
                    if (SendNfcHTTPSPost(server, user, password, null, null, cookies, out string html) != HttpStatusCode.OK)
                        throw new WebException("NFC server login failed: " + html);
                    for (int i = 0; i < links.Count; i++)
                    {
                        string mac = links[i].MAC.ToString();
                        string url = redirect.Replace("%ID%", links[i].UniqueId ?? "");
                        bool send;
                        lock (uploaded)
                            send = force || !uploaded.TryGetValue(mac, out string last) || last != url;
                        if (send)
                        {
                            HttpStatusCode status = SendNfcHTTPSPost(server, user, password, mac, url, cookies, out html);
                            if (status != HttpStatusCode.OK)
                                throw new WebException("NFC server: " + mac + ": " + status);
                            lock (uploaded)
                                uploaded[mac] = url;
                        }
                        progress?.Invoke((i + 1) * 100 / links.Count);
                    }
                }
                catch (Exception ex)
                {
                    EslController.LogException("NFC upload: " + ex.Message);
                }
            });
        }
    }
}
