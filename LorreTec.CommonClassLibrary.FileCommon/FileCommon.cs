/*
 * Resolves a relative path against a base path or URI.
 */
using System;

namespace LorreTec.CommonClassLibrary.FileCommon
{
    /// <summary>
    /// 共通ファイル操作クラス
    /// </summary>
    public class FileCommon
    {
        /// <summary>
        /// ファイルパスを結合する
        /// </summary>
        public static Uri joinPath(string basePath, string relativePath)
        {
            Uri baseUri = new Uri(basePath);
            // A base without a trailing slash loses its last segment.
            return new Uri(baseUri, relativePath);
        }
    }
}
