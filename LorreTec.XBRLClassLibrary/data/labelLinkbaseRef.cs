using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    /// <summary>
    /// Same grouping as the presentation linkbase, but typed for labels; the base ExtendedLinks
    /// stays unused.
    /// </summary>
    public class labelLinkbaseRef : LinkBase
    {
        private Dictionary<string, LabelExtendedLink> _extendedLinks = new Dictionary<string, LabelExtendedLink>();
        //拡張リンク
        public new Dictionary<string, LabelExtendedLink> ExtendedLinks{get{return _extendedLinks;}
        set { _extendedLinks = value; }}
        public override void Add(XmlInfo xmlInfo)
        {
            string exitLinkKey;
            LabelExtendedLink extendedLink;
            foreach (XLink xLink in xmlInfo.XLinks.Values)
            {
                // Role is the grouping key, so a null role would throw on lookup.
                exitLinkKey = xLink.role;
                extendedLink = null;
                if (ExtendedLinks.ContainsKey(exitLinkKey))
                    extendedLink = ExtendedLinks[exitLinkKey];
                else
                {
                    extendedLink = new LabelExtendedLink();
                    ExtendedLinks.Add(exitLinkKey, extendedLink);
                }
                extendedLink.Add(xLink);
            }
        }
    }
}
