namespace LorreTec.XBRLClassLibrary
{
    /// <summary>
    /// このコントロールのEdinetからのファイルダウンロードのイベントハンドラです。
    /// </summary>
    /// <param name="path">ファイル名を指定します</param>
    public delegate void ReadFileEventHandler(string path);
}
