/*
 * Provides the tests' web server and HTTP client. Site starts the admin site with its start script
 * on a new port, waits until the root page answers, and kills the process when xUnit disposes the
 * fixture. Browser sends GET and form POST requests to that site with its own cookies, and keeps
 * the final URL and raw bytes of the last response for the assertions. Test parallelisation is
 * turned off for the whole assembly, so the test classes, each with its own site, run one after
 * another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The site as the README's start command serves it, on a port of its own; ended by its id.
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Each new Site adds 2 atomically, so the first site listens on 18602 and the next on
        /// 18604, and no two sites in a run share a port.
        /// </summary>
        static int lastPort = 18600;
        readonly Process server;
        public readonly string Root;

        public Site()
        {
            int port = Interlocked.Add(ref lastPort, 2);
            Root = "http://127.0.0.1:" + port + "/";
            string top = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder until a folder holds the solution file. The
            // trailing slash is trimmed first, because GetDirectoryName of a path ending in a
            // slash returns that same folder instead of its parent.
            while (!File.Exists(Path.Combine(top, "torneTo.slnx")))
                top = Path.GetDirectoryName(top.TrimEnd('/'));
            // The start script gets the port as its only argument. Running it without the shell
            // and with both streams redirected keeps the server's output off the test runner's
            // console.
            var start = new ProcessStartInfo("bash", Path.Combine(top, "001_torneTo", "start.sh") + " " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            server = Process.Start(start);
            // The handlers discard each line, but both streams are still read asynchronously, so
            // the server never blocks on a full output pipe.
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            // Polls the root page every half second. A WebException is retried for i from 0 to
            // 119, about a minute. At i = 120 the filter no longer matches, the exception leaves
            // the constructor and the fixture fails.
            for (int i = 0; ; i++)
            {
                try
                {
                    new Browser(this).Get("");
                    return;
                }
                catch (WebException) when (i < 120)
                {
                    Thread.Sleep(500);
                }
            }
        }

        public void Dispose()
        {
            // kill sends its default signal, SIGTERM, to the server's process id. The test then
            // waits up to 30 seconds for the process to exit.
            Process.Start("kill", server.Id.ToString()).WaitForExit();
            server.WaitForExit(30000);
        }
    }

    // One visitor with its own session cookie.
    public class Browser
    {
        /// <summary>
        /// Shared by every request this Browser sends, so the session cookie from one response goes
        /// back with all later requests.
        /// </summary>
        readonly CookieContainer cookies = new CookieContainer();
        readonly Site site;
        /// <summary>
        /// Address and raw bytes of the last response, after any redirect. Body lets tests check
        /// binary answers such as the chart images.
        /// </summary>
        public Uri Url;
        public byte[] Body;

        public Browser(Site site)
        {
            this.site = site;
        }

        public string Get(string path)
        {
            return Send(path, null);
        }

        // Posts the page back to path with its hidden fields, the given name/value pairs replacing them.
        public string Post(string path, string page, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // Collects every hidden input, such as the view state, by name and HTML-decodes its
            // value as a browser would. An input without a value attribute gets an empty string.
            foreach (Match input in Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>"))
                form[Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value] =
                    WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            // Fields come as name, value pairs and must have an even count. A name already in the
            // form, such as __EVENTTARGET, replaces that hidden field's value.
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            var body = new StringBuilder();
            // Each name and value is percent-encoded, and every pair, including the last, is
            // followed by an ampersand.
            foreach (var field in form)
                body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value)).Append('&');
            return Send(path, body.ToString());
        }

        string Send(string path, string body)
        {
            // path is appended to the site root unchanged, so it must be relative and already
            // escaped, like the query strings the tests build.
            var request = (HttpWebRequest)WebRequest.Create(site.Root + path);
            request.CookieContainer = cookies;
            // A browser's name, so that the tree view renders every node for client-side expanding.
            request.UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
            // A null body means GET. Any other body, even an empty one, makes a POST.
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            // GetResponse throws WebException for error statuses and for a refused connection.
            // Site's start-up loop relies on this while the server is not yet listening.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var copy = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(copy);
                Url = response.ResponseUri;
                Body = copy.ToArray();
                // The body is decoded as UTF-8 whatever charset the response declares. For images
                // the returned string is meaningless, so tests read Body instead.
                return Encoding.UTF8.GetString(Body);
            }
        }

        // The text of the server control with this id, as rendered.
        public static string Text(string page, string id)
        {
            // Takes the text between the end of the element's opening tag and the next '<',
            // HTML-decoded. A missing element, or one whose content starts with another tag, gives
            // an empty string. The id goes into the pattern as it is, so it must contain no regex
            // metacharacters.
            return WebUtility.HtmlDecode(Regex.Match(page, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);
        }
    }
}
