/*
 * Runs the web application in its own ASP.NET application domain and lets tests act as a browser
 * against it. Browser.Site creates one Host on first use, and Host.Run passes each request to
 * HttpRuntime through Worker, which supplies verb, form body and cookie and captures status,
 * redirect target and new cookie. Browser.Request follows redirects, then ReadForm parses the
 * page's inputs, selects and textareas into fields and checks. Set, Tick and Choose edit those,
 * and Press or Choose posts them all back. Reset, Read, Keys and Remove reach the store across the
 * domain boundary, and the shared Host is why test parallelization is disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Welririx.AssetManagement;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.AssetManagement.Tests
{
    /// <summary>Runs inside the site's application domain: requests through ASP.NET, and calls into the stand-in.</summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives the remoting proxy an unlimited lease, so the cached Host in
        /// Browser.host stays usable between tests.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Returns status, Location, cookie and body in that order; Browser.Request reads them by
        /// these indexes.
        /// </summary>
        public string[] Run(string method, string path, string query, string body, string cookie)
        {
            StringWriter output = new StringWriter();
            Worker w = new Worker(method, path, query, body, cookie, output);
            HttpRuntime.ProcessRequest(w);
            // When the response sets no cookie, the incoming one is returned so the session
            // carries over.
            return new[] { w.Status.ToString(), w.Location, w.Cookie ?? cookie, output.ToString() };
        }

        /// <summary>A fresh store and the test's own purchases and access.</summary>
        public void Reset(int[] purchased, string access)
        {
            // The store, purchases and access are all replaced so no state from an earlier test
            // remains.
            Store.Reset();
            Purchases.Clear();
            Purchases.Mark(purchased);
            CurrentUserInfo.AccessSetting = access;
        }

        public object Read(string moniker, object key, string property)
        {
            // Loads one record by setting its key property and calling LoadByKey; a null result
            // means either no record or a null property value.
            IComponent c = Store.New(moniker);
            c.SetProperty(Schema.ByMoniker(moniker).Key, key);
            return c.LoadByKey().IsNoDataFound ? null : c.GetProperty(property);
        }

        /// <summary>Another user removes a record meanwhile.</summary>
        public void Remove(string moniker, object key)
        {
            IComponent c = Store.New(moniker);
            c.SetProperty(Schema.ByMoniker(moniker).Key, key);
            c.Delete();
        }

        /// <summary>The keys of the records of a table whose property has the value.</summary>
        public object[] Keys(string moniker, string property, object value)
        {
            // The collection moniker is the table moniker plus "Collection", and the filter is
            // applied only when a property is given.
            IComponentCollection c = (IComponentCollection)Store.New(moniker + "Collection");
            if (property != null) c.SetProperty(property, value);
            c.Load();
            return c.Cast<IComponent>().Select(i => i.GetProperty(Schema.ByMoniker(moniker).Key)).ToArray();
        }

        private class Worker : SimpleWorkerRequest
        {
            private readonly string method, cookie;
            private readonly byte[] body;
            public int Status = 200;
            public string Location, Cookie;

            /// <summary>
            /// The leading slash is trimmed because SimpleWorkerRequest takes the page path
            /// relative to the application root.
            /// </summary>
            public Worker(string method, string path, string query, string body, string cookie, TextWriter output)
                : base(path.TrimStart('/'), query, output)
            {
                this.method = method;
                this.cookie = cookie;
                // The body is encoded as UTF-8 bytes; GET requests pass null and so send no body
                // headers.
                this.body = body == null ? null : Encoding.UTF8.GetBytes(body);
            }

            public override string GetHttpVerbName() { return method; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            /// <summary>
            /// Reporting the whole body as preloaded makes ASP.NET read the form from
            /// GetPreloadedEntityBody.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            /// <summary>
            /// The status is recorded so Browser can tell a 302 redirect from a 200 page.
            /// </summary>
            public override void SendStatus(int status, string description) { Status = status; base.SendStatus(status, description); }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderCookie) return cookie;
                // The form content type is reported only with a body, so posted fields are parsed
                // as a URL-encoded form.
                if (index == HeaderContentType && body != null) return "application/x-www-form-urlencoded";
                if (index == HeaderContentLength && body != null) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation) Location = value;
                // Only the part before the first semicolon is kept, dropping attributes such as
                // path, so it can be sent back as a Cookie header.
                if (index == HeaderSetCookie) Cookie = value.Split(';')[0];
                base.SendKnownResponseHeader(index, value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Set-Cookie") Cookie = value.Split(';')[0];
                base.SendUnknownResponseHeader(name, value);
            }
        }
    }

    /// <summary>A user's browser on the site: follows redirects, fills the form and presses its buttons.</summary>
    public class Browser
    {
        /// <summary>
        /// One Host is shared by every Browser and every test.
        /// </summary>
        private static Host host;
        private string cookie;
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        /// <summary>
        /// Maps each check-box name to the values currently ticked under it.
        /// </summary>
        private readonly Dictionary<string, List<string>> checks = new Dictionary<string, List<string>>();
        public string Url { get; private set; }
        public string Html { get; private set; }

        public static Host Site
        {
            get
            {
                if (host == null)
                {
                    // The site's source folder is taken to be four levels above the test output
                    // directory, in "src".
                    string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "src"));
                    host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
                }
                return host;
            }
        }

        /// <summary>A new user on a fresh store, with the asset types the test buys and the access it has.</summary>
        public static Browser Start(string access = "*", params int[] purchased)
        {
            // The store is reset before the first request so the start page already sees the
            // test's purchases and access.
            Site.Reset(purchased, access);
            Browser b = new Browser();
            b.Get("/Start.aspx");
            return b;
        }

        public Browser Get(string url)
        {
            return Request("GET", url, null);
        }

        private Browser Request(string method, string url, string body)
        {
            // Follows at most 10 redirects; a 302 turns the next hop into a GET without a body,
            // and any other status except 200 fails the test with the page text.
            for (int hops = 0; hops < 10; hops++)
            {
                string[] parts = url.Split(new[] { '?' }, 2);
                string[] r = Site.Run(method, parts[0], parts.Length > 1 ? parts[1] : "", body, cookie);
                // The cookie is updated on every hop, redirects included, so a session set during
                // a redirect is kept.
                cookie = r[2];
                if (r[0] == "302")
                {
                    url = r[1];
                    method = "GET";
                    body = null;
                    continue;
                }
                Assert.True(r[0] == "200", "HTTP " + r[0] + " for " + url + "\n" + r[3]);
                // The final URL after redirects is stored because later posts go back to it.
                Url = url;
                Html = r[3];
                ReadForm();
                return this;
            }
            throw new InvalidOperationException("Too many redirects");
        }

        private void ReadForm()
        {
            // Fields are rebuilt from each new page, so values typed before a request survive only
            // if the page renders them again.
            fields.Clear();
            checks.Clear();
            foreach (Match m in Regex.Matches(Html, "<input [^>]*>"))
            {
                string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
                // Unnamed inputs and submit buttons are skipped; Press adds just the button it
                // presses.
                if (name == null || type == "submit") continue;
                if (type == "checkbox")
                {
                    // A check-box group gets an entry even with nothing ticked, so Tick can still
                    // find it by name.
                    if (!checks.ContainsKey(name)) checks[name] = new List<string>();
                    if (m.Value.Contains("checked=")) checks[name].Add(Attr(m.Value, "value"));
                }
                else fields[name] = Attr(m.Value, "value") ?? "";
            }
            // A select takes its selected option, else its first option, else an empty string; the
            // selected pattern needs "selected" written before "value".
            foreach (Match m in Regex.Matches(Html, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match sel = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                Match first = Regex.Match(m.Groups[2].Value, "<option[^>]* value=\"([^\"]*)\"");
                fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(sel.Success ? sel.Groups[1].Value : first.Success ? first.Groups[1].Value : "");
            }
            foreach (Match m in Regex.Matches(Html, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                fields[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
        }

        private static string Attr(string tag, string name)
        {
            // The space before the name keeps it from matching the end of a longer attribute name;
            // a missing attribute gives null rather than an empty string.
            Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        private string Field(string id)
        {
            // ASP.NET prefixes names with their containers' IDs separated by "$", so an ID matches
            // a name exactly or as its last part; the first such name wins.
            string name = fields.Keys.FirstOrDefault(k => k == id || k.EndsWith("$" + id));
            Assert.True(name != null, "No field " + id + " on " + Url + "\n" + Html);
            return name;
        }

        /// <summary>Types into the field whose ID (the last part of its name) is id.</summary>
        public Browser Set(string id, string value)
        {
            // Set only changes the stored value; nothing is posted until a button is pressed or a
            // drop-down is chosen.
            fields[Field(id)] = value;
            return this;
        }

        public string Value(string id)
        {
            return fields[Field(id)];
        }

        /// <summary>Ticks the rows of a grid with these keys (and no others).</summary>
        public Browser Tick(string grid, params object[] keys)
        {
            // The grid's check boxes are named ending in the grid ID plus "$sel"; First throws
            // when no such group is on the page.
            string name = checks.Keys.First(k => k.EndsWith(grid + "$sel"));
            checks[name] = keys.Select(k => k.ToString()).ToList();
            return this;
        }

        /// <summary>Presses the button with this label (the first one, or the one whose name contains within).</summary>
        public Browser Press(string label, string within = null)
        {
            // A button matches only with type, name and value in that order, must not be disabled,
            // and with within given its name must contain that text.
            Match button = Regex.Matches(Html, "<input type=\"submit\" name=\"([^\"]*)\" value=\"([^\"]*)\"[^>]*>").Cast<Match>()
                .FirstOrDefault(m => HttpUtility.HtmlDecode(m.Groups[2].Value) == label && (within == null || HttpUtility.HtmlDecode(m.Groups[1].Value).Contains(within)) && !m.Value.Contains("disabled"));
            Assert.True(button != null, "No button " + label + " on " + Url + "\n" + Html);
            return Post(HttpUtility.HtmlDecode(button.Groups[1].Value), null);
        }

        /// <summary>Chooses a value in a drop-down that posts back on change.</summary>
        public Browser Choose(string id, string value)
        {
            string name = Field(id);
            fields[name] = value;
            // Setting __EVENTTARGET to the drop-down's name makes the postback act as its change
            // event.
            return Post(null, name);
        }

        private Browser Post(string button, string target)
        {
            if (target != null) fields["__EVENTTARGET"] = target;
            List<string> pairs = fields.Select(f => Pair(f.Key, f.Value)).ToList();
            pairs.AddRange(checks.SelectMany(c => c.Value.Select(v => Pair(c.Key, v))));
            // The pressed button is posted as its name with any value, as a browser sends the
            // clicked submit.
            if (button != null) pairs.Add(Pair(button, "x"));
            return Request("POST", Url, string.Join("&", pairs));
        }

        private static string Pair(string name, string value)
        {
            return HttpUtility.UrlEncode(name) + "=" + HttpUtility.UrlEncode(value ?? "");
        }

        /// <summary>The text of the page without its tags.</summary>
        public string Text
        {
            // Tags become spaces before decoding and whitespace is then collapsed, so a phrase
            // split across tags reads with single spaces.
            get { return Regex.Replace(HttpUtility.HtmlDecode(Regex.Replace(Html, "<[^>]*>", " ")), "\\s+", " "); }
        }

        /// <summary>The tag of the input or select whose name ends with id.</summary>
        public string Tag(string id)
        {
            // A failed match yields an empty string, so a missing control makes
            // Contains("disabled") false.
            return Regex.Match(Html, "<(input|select) [^>]*name=\"[^\"]*\\$?" + Regex.Escape(id) + "\"[^>]*>").Value;
        }

        /// <summary>The keys (check-box values) of the rows a grid shows.</summary>
        public List<string> Rows(string grid)
        {
            // Lists every check box named for the grid in page order; the grid ID goes into the
            // pattern unescaped.
            return Regex.Matches(Html, "name=\"[^\"]*" + grid + "\\$sel\" value=\"([^\"]*)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }
    }
}
