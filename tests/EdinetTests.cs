/*
 * Runs Edinet against an EdinetStub server on loopback that serves five files the constructor
 * writes. Two filings fit on a page, so the list spans three pages. Each test gets a fresh folder,
 * server and Edinet, and Dispose stops the server and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LorreTec.Stubs;
using LorreTec.XBRLClassLibrary;
using Xunit;

/// <summary>
/// Jobs 14 and 15: Edinet against the portal's stand-in on loopback, over files this test writes.
/// </summary>
public class EdinetTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    private readonly EdinetStub _stub;
    private readonly Edinet _edinet = new Edinet();

    public EdinetTests()
    {
        Directory.CreateDirectory(_folder);
        // The names follow DATE_ID_NAME so the server lists them as filings; for example, i = 1
        // gives 20090621_0001_Filing1.zip.
        for (int i = 1; i <= 5; i++)
            File.WriteAllText(Path.Combine(_folder, "2009062" + i + "_000" + i + "_Filing" + i + ".zip"), "filing " + i);
        // Binding to port 0 lets the system pick a free port, which is released so the server can
        // take it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        _stub = new EdinetStub(port, _folder, 2);
        // A background thread keeps the blocking Serve loop from holding the test process open.
        new Thread(_stub.Serve) { IsBackground = true }.Start();
        _edinet.BaseUrl = "http://127.0.0.1:" + port + "/E01EW/";
    }

    public void Dispose()
    {
        _stub.Stop();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public void CreateListsEveryFilingOverAllPages()
    {
        _edinet.Create();

        // Five filings at two per page give (5 + 2 - 1) / 2 = 3 pages.
        Assert.Equal(3, _edinet.Page);
        Assert.Equal(new[] { "20090621/0001", "20090622/0002", "20090623/0003", "20090624/0004", "20090625/0005" },
            _edinet.DownLoadList.Select(f => f.date + "/" + f.id));
    }

    [Fact]
    public void GetDownloadGivesEachFilingsNameAndBytes()
    {
        _edinet.Create();

        foreach (XbrlInfo filing in _edinet.DownLoadList)
        {
            byte[] data;
            string name = _edinet.GetDownload(filing.date, filing.id, out data);
            Assert.Equal(File.ReadAllBytes(Path.Combine(_folder, name)), data);
            // The returned name comes from the Content-Disposition header and starts with the
            // filing's date and id.
            Assert.StartsWith(filing.date + "_" + filing.id + "_", name);
        }
    }

    [Fact]
    public void GetDownloadOfAnUnknownFilingFails()
    {
        _edinet.Create();

        byte[] data;
        // The server answers an unknown id with 404, which reaches the caller as a WebException
        // carrying the response.
        var ex = Assert.Throws<WebException>(() => _edinet.GetDownload("20090621", "9999", out data));
        Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)ex.Response).StatusCode);
    }
}
