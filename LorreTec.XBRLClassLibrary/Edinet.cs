/*
 * Walks a session on the EDINET portal through form POSTs. Create fetches the menu page and keeps
 * its cookies, page count and session key. It then posts once for each list page and collects
 * every date and id pair it finds. GetDownload posts one such pair and returns the file bytes and
 * the name from the response header. Every request goes through GetEdinet, and each list page's
 * response replaces SessionKey, so GetDownload needs Create to have run first on the same
 * instance.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

namespace LorreTec.XBRLClassLibrary
{
    public class Edinet
    {
        /// <summary>
        /// Cookies from the menu response. Later requests copy them into a new container, so
        /// cookies set by those responses are not saved here.
        /// </summary>
        private CookieCollection _cookies;
        private string _sessionKey;
        /// <summary>
        /// Number of list pages read from the menu page. It is zero when the count could not be
        /// read, and then the download list stays empty.
        /// </summary>
        private int _page;
        private string _baseUrl = "https://info.edinet-fsa.go.jp/E01EW/";

        private List<XbrlInfo> _downLoadList = new List<XbrlInfo>();
        public List<XbrlInfo> DownLoadList
        {
            get { return _downLoadList; }
            set { _downLoadList = value; }
        }
        private CookieCollection Cookies
        {
            get { return _cookies; }
            set { _cookies = value; }
        }
        public string SessionKey
        {
            get { return _sessionKey; }
            set { _sessionKey = value; }
        }
        public int Page { get { return _page; } }
        /// <summary>
        /// The portal's address, ending in "/"; the menu, list and download pages lie below it.
        /// </summary>
        public string BaseUrl
        {
            get { return _baseUrl; }
            set { _baseUrl = value; }
        }

        /// <summary>
        /// Each call starts from a fresh cookie container and replaces DownLoadList rather than
        /// adding to it.
        /// </summary>
        public void Create()
        {
            string url = BaseUrl + "BLMainController.jsp";

            // Arguments run verb, bean, pid, tid, other, so the body is
            // uji.verb=W1E62075Menu&PID=currentPage&TID=W1E62075&uji.bean=ee.bean.EEW1E62075IBean.
            HttpWebResponse hwr = GetEdinet(new CookieContainer(),
                "W1E62075Menu", "ee.bean.EEW1E62075IBean",
                "currentPage", "W1E62075", "", url);

            Cookies = hwr.Cookies;

            StreamReader stReader = new StreamReader(hwr.GetResponseStream(), Encoding.GetEncoding("shift_jis"));
            string message = stReader.ReadToEnd();
            stReader.Close();
            hwr.Close();

            // Takes the digits after the page selector's closing tag, e.g. "</select> / 12" gives
            // 12. An empty group or no match leaves the count at 0.
            Match m = Regex.Match(message, @"</select> / ([0-9]*)",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);

            int c = 0;
            if (m.Success)
                int.TryParse(m.Groups[1].Value, out c);
            _page = c;
            // Empty when the page has no SESSIONKEY field.
            SessionKey = GetSessionKey(message);

            DownLoadList = GetDownLoadList();
        }
        /// <summary>
        /// Posts once for each page number from 1 to Page, with one cookie container shared by all
        /// of them, and gathers the date and id of every link row.
        /// </summary>
        private List<XbrlInfo> GetDownLoadList()
        {
            string url = BaseUrl + "BLMainController.jsp";
            int i;
            var downLoadList = new List<XbrlInfo>();

            CookieContainer cCon = new CookieContainer();
            cCon.Add(Cookies);

            // With Page at 0 no request is made and an empty list is returned.
            for (i = 1; i <= Page; i++)
            {
                HttpWebResponse hwr = GetEdinet(cCon,
                    "W1E62075RefLnk", "", "W1E62075",
                    "W1E62075", "SESSIONKEY=" + SessionKey + "&be.page=" + i.ToString(),
                    url);

                StreamReader stReader = new StreamReader(hwr.GetResponseStream(), Encoding.GetEncoding("shift_jis"));
                string message = stReader.ReadToEnd();
                stReader.Close();
                hwr.Close();

                // Each page's key replaces the stored one, so the next page and later downloads
                // use the newest key. A page without the field sets it to empty.
                SessionKey = GetSessionKey(message);
                // One match per table row: two td cells, then an indent-1em cell whose link is
                // doDownload('111','222'), giving date 111 and id 222. The link text must have
                // whitespace on both sides.
                Regex regex = new Regex(@"<td>(?<showdt>.*?)</td>.*?<td>(?<gyosyu>.*?)</td>.*?<td class=""indent-1em"">.*?<a href=""javascript:doDownload\('(?<date>[0-9]*)','(?<id>[0-9]*)'\)"">\s(?<name>.*?)\s</a>.*?</td>",
                        RegexOptions.IgnoreCase | RegexOptions.Singleline);
                for (Match m = regex.Match(message); m.Success; m = m.NextMatch())
                {
                    XbrlInfo xbrlInfo;
                    xbrlInfo.date = m.Groups["date"].Value;
                    xbrlInfo.id = m.Groups["id"].Value;
                    downLoadList.Add(xbrlInfo);
                }
            }
            return downLoadList;
        }
        /// <summary>
        /// Returns the file name and puts the response body in data. The session key goes both in
        /// the query string and in the form body.
        /// </summary>
        public string GetDownload(string date, string id, out byte[] data)
        {
            string url = BaseUrl + "download?" + SessionKey;
            CookieContainer cCon = new CookieContainer();
            cCon.Add(Cookies);
            HttpWebResponse hwr = GetEdinet(cCon,
                "W1E62075DownloadLnk", "ee.bean.EEW1E62075IBean",
                "", "W1E62075", "viewType=0&downloadType=3&date=" + date + "&id=" + id
                                + "&SESSIONKEY=" + SessionKey,
                url);
            // The file name is whatever follows the first "=" of the content disposition header,
            // quotes removed, or empty.
            string value = hwr.Headers["Content-Disposition"] ?? "";
            string[] values = value.Split('=');
            string fileName = "";
            // E.g. attachment; filename="a.zip" gives a.zip. A header with no "=" gives an empty
            // name.
            if (values.Length > 1)
                fileName = values[1].Replace("\"", "");
            Stream responseReader = hwr.GetResponseStream();
            long length = hwr.ContentLength;
            int cc;
            var bList= new List<byte>();
            // Reads byte by byte until the end of the stream, so the result does not depend on
            // ContentLength, which can be -1.
            while ((cc = responseReader.ReadByte()) != -1)
                bList.Add((byte)cc);
            responseReader.Close();
            hwr.Close();
            data = bList.ToArray();
            return fileName;
        }
        /// <summary>
        /// E.g. SESSIONKEY" value="4567"&gt; gives 4567. Without a match the result is an empty
        /// string.
        /// </summary>
        private string GetSessionKey(string message)
        {
            string sessionKey;
            Match m = Regex.Match(message, @"SESSIONKEY"" value=""([0-9]*)"">",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            sessionKey = (m.Success) ? m.Groups[1].Value : "";
            return sessionKey;
        }
        /// <summary>
        /// Sends one form POST with the given cookie container and returns the open response, which
        /// callers must close. An error status makes GetResponse throw a WebException to the
        /// caller.
        /// </summary>
        private HttpWebResponse GetEdinet(CookieContainer cc,
            string verb, string bean, string pid, string tid, string other, string url)
        {
            // The query string is cut off only for the Referer header. The request itself goes to
            // the full url.
            string wUrl = url.Split('?')[0];

            HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(url);

            hwr.ContentType = "application/x-www-form-urlencoded";
            hwr.Method = "POST";
            hwr.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0; SLCC1; .NET CLR 2.0.50727; Media Center PC 5.0; .NET CLR 3.0.04506; InfoPath.1)";
            hwr.KeepAlive = true;
            hwr.Referer = wUrl;
            hwr.Accept = @"image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/x-ms-application, application/x-ms-xbap, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-silverlight, application/vnd.ms-excel, application/msword, */*";
            hwr.Headers.Add("Accept-Language:jp");
            hwr.Headers.Add("UA-CPU:x86");
            hwr.Headers.Add("Accept-Encodeing:gzip,deflate");
            hwr.Headers.Add("Cache-Control:no-cache");
            hwr.CookieContainer = cc;

            // Fields are joined in the order verb, PID, TID, bean, other, and values are written
            // as given, without URL encoding. With verb empty the body would begin with "&".
            string postStr = "";
            if (verb != "")
                postStr += "uji.verb=" + verb;
            if (pid != "")
                postStr += "&PID=" + pid;
            if (tid != "")
                postStr += "&TID=" + tid;
            if (bean != "")
                postStr += "&uji.bean=" + bean;
            if (other != "")
                postStr += "&" + other;
            // Writing and closing the body before GetResponse is what sends the request.
            Stream stream = hwr.GetRequestStream();
            StreamWriter sWriter = new StreamWriter(stream, Encoding.ASCII);
            sWriter.Write(postStr);
            sWriter.Close();
            return (HttpWebResponse)hwr.GetResponse();
        }
    }
}
