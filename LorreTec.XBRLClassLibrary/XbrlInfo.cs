/*
 * One download list entry: the date and id strings that GetDownload posts.
 */
namespace LorreTec.XBRLClassLibrary
{
    public struct XbrlInfo
    {
        public string date;
        public string id;
    }
}
