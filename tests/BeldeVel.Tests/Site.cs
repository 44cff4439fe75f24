using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace BeldeVel.Tests
{
    // Starts the site as ./start does, on a new empty database, and stops it by the script's process id.
    public sealed class Site : IDisposable
    {
        readonly Process start;
        /// <summary>
        /// A new file per run keeps runs from sharing data. Dispose deletes it.
        /// </summary>
        readonly string database = Path.Combine(Path.GetTempPath(), "beldevel-test-" + Guid.NewGuid() + ".db");

        public Site()
        {
            // Climbs from the test output folder to the one holding start. If none does,
            // GetDirectoryName reaches null and Path.Combine throws.
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start"))) root = Path.GetDirectoryName(root);
            var info = new ProcessStartInfo(Path.Combine(root, "start"));
            info.Environment["BELDEVEL_DB"] = database;
            start = Process.Start(info);
            var browser = new Browser();
            // Polls once a second for up to three minutes. Failures before the deadline, error
            // statuses from Send included, are swallowed, and the first one after it escapes the
            // constructor.
            for (var until = DateTime.Now.AddMinutes(3); ; Thread.Sleep(1000))
            {
                try { browser.Open("TablaDestinatarios.aspx"); return; }
                catch (HttpRequestException) when (DateTime.Now < until) { }
            }
        }

        public void Dispose()
        {
            // Only start's own process id gets the signal. Start must have exited before its
            // database is deleted.
            Process.Start("kill", "-TERM " + start.Id).WaitForExit();
            start.WaitForExit();
            File.Delete(database);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }

    // Works the pages as a browser does: the form's fields go back with the clicked button, redirects are followed.
    public class Browser
    {
        /// <summary>
        /// Site's start-up wait and every test reach the site at this fixed address.
        /// </summary>
        readonly HttpClient http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/"), Timeout = TimeSpan.FromMinutes(2) };
        /// <summary>
        /// Final address of the last response, after redirects. Click posts back to it.
        /// </summary>
        Uri url;
        public string Html { get; private set; }

        public string Open(string page) => Send(new HttpRequestMessage(HttpMethod.Get, page));

        /// <summary>
        /// Needs an earlier Open or Click, since it starts from that page's fields.
        /// </summary>
        public string Click(string button, params (string name, string value)[] changes)
        {
            var fields = Fields();
            foreach (var (name, value) in changes)
                if (value == null) fields.Remove(name); else fields[name] = value;
            // Fields drops every submit input, so only the clicked button's name is sent.
            fields[button] = "x";
            return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(fields) });
        }

        string Send(HttpRequestMessage request)
        {
            var response = http.Send(request);
            url = response.RequestMessage.RequestUri;
            // Read before the status check so a failing page's body lands in the exception.
            Html = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode) throw new HttpRequestException(response.StatusCode + " " + url + "\n" + Html);
            return Html;
        }

        // Saves a destinatario through Destinatarios.aspx and gives its id.
        public string NuevoDestinatario(string nombre)
        {
            Open("Destinatarios.aspx");
            Click("Button1", ("TextBox1", "611000000"), ("TextBox2", nombre));
            // Returns the text after the first '=' of the edit link, e.g. "7" from a link ending
            // "=7". Link needs the nombre in exactly one row.
            return Link(nombre, "Destinatarios.aspx").Split('=')[1];
        }

        // Opens the delete page of the row that holds text and gives the row it shows; going back keeps
        // the row in the list (its column-th cell), confirming removes it.
        public string[] Borrar(string text, string page, int column)
        {
            string borrar = Link(text, page);
            Open(borrar);
            string[] shown = Row(text);
            // Button2 leaves without deleting, so the row must still be listed exactly once.
            Click("Button2");
            Assert.Single(Rows(), cells => cells[column] == text);
            // Click left the list open, so the delete page is opened again.
            Open(borrar);
            Click("Button1");
            Assert.DoesNotContain(Rows(), cells => cells[column] == text);
            return shown;
        }

        /// <summary>
        /// Keeps the query, so a page reached with one never equals a bare page name.
        /// </summary>
        public string Page => url.PathAndQuery.TrimStart('/');

        // Text boxes, hidden fields, ticked check boxes and the selected option of each list.
        public Dictionary<string, string> Fields()
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
                // As a browser does, leaves out nameless, submit, disabled and unticked inputs.
                if (name == null || type == "submit" || input.Value.Contains("disabled") || (type == "checkbox" && !input.Value.Contains("checked"))) continue;
                fields[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match select in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var selected = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*>");
                // With no option marked, the first counts as selected.
                if (!selected.Success) selected = Regex.Match(select.Groups[2].Value, "<option[^>]*>");
                if (selected.Success) fields[select.Groups[1].Value] = Attribute(selected.Value, "value");
            }
            return fields;
        }

        static string Attribute(string tag, string name)
        {
            // The leading whitespace stops a match inside a longer attribute name. Only
            // double-quoted values are read.
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        // GridView1's data rows, each as its cells' text (a check box cell as True or False).
        public List<string[]> Rows() =>
            Regex.Matches(Regex.Match(Html, "<table.*?</table>", RegexOptions.Singleline).Value, "<tr>(.*?)</tr>", RegexOptions.Singleline)
                .Select(row => Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline)
                    .Select(cell => cell.Groups[1].Value.Contains("type=\"checkbox\"") ? cell.Groups[1].Value.Contains("checked").ToString()
                        : WebUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[^>]*>", "")).Trim())
                    .ToArray())
                .Where(cells => cells.Length > 0).ToList();

        /// <summary>
        /// Throws unless exactly one row has a cell equal to text.
        /// </summary>
        public string[] Row(string text) => Rows().Single(cells => cells.Contains(text));

        // The page's link to edit or delete the row that holds text.
        public string Link(string text, string page) =>
            Regex.Match(Regex.Matches(Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Select(row => WebUtility.HtmlDecode(row.Value))
                .Single(row => row.Contains(">" + text + "<")), "href=\"(" + page + "[^\"]*)\"").Groups[1].Value;

        // What the page shows in mensajer, or null while it is hidden.
        public string Message()
        {
            var m = Regex.Match(Html, "<div id=\"mensajer\"([^>]*)>(.*?)</div>", RegexOptions.Singleline);
            // Only "display:none" without a space counts as hidden. A page without the div gives
            // an empty string.
            return m.Groups[1].Value.ToLowerInvariant().Contains("display:none") ? null : WebUtility.HtmlDecode(m.Groups[2].Value).Trim();
        }
    }
}
