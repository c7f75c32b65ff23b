namespace LorreTec.XBRLClassLibrary
{
    /// <summary>
    /// このコントロールのEdinetからのファイルダウンロードのイベントハンドラです。
    /// </summary>
    /// <param name="s">ファイル名を指定します</param>
    public delegate void ReadFileEventHandler(string s);
}
