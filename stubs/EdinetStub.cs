// A stand-in for the disclosure portal that LorreTec.XBRLClassLibrary.Edinet talks to; it is not
// the portal. It listens on 127.0.0.1 and serves the files of one folder as filings, a file named
// DATE_ID_NAME.ext (DATE and ID digits) being the filing DATE, ID. It answers the three posts that
// Edinet sends: the menu (a session cookie, a session key and the page count), a list page (the
// filings of that page and a new key) and a download (the file's bytes), in Shift_JIS pages.
// Usage: mono EdinetStub.exe PORT FOLDER PAGESIZE
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace LorreTec.Stubs
{
    public class EdinetStub
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly int _pageSize;
        private readonly Random _random = new Random();
        private string _cookie;
        private string _sessionKey;

        public EdinetStub(int port, string folder, int pageSize)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _folder = folder;
            _pageSize = pageSize;
            _listener.Start();
        }

        public static void Main(string[] args)
        {
            var stub = new EdinetStub(int.Parse(args[0]), args[1], int.Parse(args[2]));
            Console.WriteLine("Serving " + args[1] + " at http://127.0.0.1:" + args[0] + "/E01EW/");
            stub.Serve();
        }

        /// <summary>Answers requests until Stop is called.</summary>
        public void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { break; }
                catch (ObjectDisposedException) { break; }
                Answer(context.Request, context.Response);
            }
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            NameValueCollection form;
            using (var reader = new StreamReader(request.InputStream, Encoding.ASCII))
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            Cookie cookie = request.Cookies["JSESSIONID"];
            bool inSession = _sessionKey != null && form["SESSIONKEY"] == _sessionKey
                && cookie != null && cookie.Value == _cookie;
            string path = request.Url.AbsolutePath;

            if (path.EndsWith("/BLMainController.jsp") && form["uji.verb"] == "W1E62075Menu")
            {
                _cookie = NewNumber();
                response.AppendCookie(new Cookie("JSESSIONID", _cookie, "/"));
                int pages = (Filings().Count + _pageSize - 1) / _pageSize;
                WritePage(response, NewKeyField() + "<select name=\"be.page\"></select> / " + pages);
            }
            else if (path.EndsWith("/BLMainController.jsp") && form["uji.verb"] == "W1E62075RefLnk")
            {
                var rows = new StringBuilder();
                int page;
                if (inSession && int.TryParse(form["be.page"], out page))
                {
                    rows.Append(NewKeyField()).Append("<table>\n");
                    foreach (Match filing in Filings().Skip((page - 1) * _pageSize).Take(_pageSize))
                        rows.AppendFormat("<tr><td>{0}</td><td>-</td><td class=\"indent-1em\"><a href=\"javascript:doDownload('{0}','{1}')\"> {2} </a></td></tr>\n",
                            filing.Groups[1].Value, filing.Groups[2].Value, HttpUtility.HtmlEncode(filing.Groups[3].Value));
                    rows.Append("</table>");
                }
                WritePage(response, rows.ToString());
            }
            else
            {
                Match filing = Filings().FirstOrDefault(m => m.Groups[1].Value == form["date"] && m.Groups[2].Value == form["id"]);
                if (!path.EndsWith("/download") || !inSession || filing == null)
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                // Another header comes before the content disposition, as from a web server.
                response.Headers.Add("Cache-Control", "private");
                response.Headers.Add("Content-Disposition", "attachment; filename=\"" + filing.Value + "\"");
                response.ContentType = "application/octet-stream";
                response.Close(File.ReadAllBytes(Path.Combine(_folder, filing.Value)), false);
            }
        }

        private List<Match> Filings()
        {
            return Directory.GetFiles(_folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Regex.Match(n, @"^([0-9]+)_([0-9]+)_(.+)$")).Where(m => m.Success).ToList();
        }

        private string NewKeyField()
        {
            _sessionKey = NewNumber();
            return "<input type=\"hidden\" name=\"SESSIONKEY\" value=\"" + _sessionKey + "\">\n";
        }

        private string NewNumber()
        {
            return _random.Next(100000000, int.MaxValue).ToString();
        }

        private static void WritePage(HttpListenerResponse response, string body)
        {
            Encoding sjis = Encoding.GetEncoding("shift_jis");
            response.ContentType = "text/html; charset=Shift_JIS";
            response.Close(sjis.GetBytes("<html><body><form>\n" + body + "\n</form></body></html>"), false);
        }
    }
}
