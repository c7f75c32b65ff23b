/*
 * Gathers the XLinks of XmlInfo objects into label extended links, one per role. Each XLink goes
 * to the LabelExtendedLink stored under its role, which is created the first time that role
 * appears. Repeated Add calls keep adding to the same dictionary.
 */
using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    public class labelLinkbaseRef : LinkBase
    {
        /// <summary>
        /// Hides LinkBase.ExtendedLinks, and Add fills only this dictionary.
        /// </summary>
        private Dictionary<string, LabelExtendedLink> _extendedLinks = new Dictionary<string, LabelExtendedLink>();
        //拡張リンク
        public new Dictionary<string, LabelExtendedLink> ExtendedLinks{get{return _extendedLinks;}
        set { _extendedLinks = value; }}
        public override void Add(XmlInfo xmlInfo)
        {
            string extendedLinkKey;
            LabelExtendedLink extendedLink;
            foreach (XLink xLink in xmlInfo.XLinks.Values)
            {
                extendedLinkKey = xLink.role;
                extendedLink = null;
                // E.g. XLinks with roles R, R, S give two entries, and R's link receives two Add
                // calls. A null role makes the dictionary throw.
                if (ExtendedLinks.ContainsKey(extendedLinkKey))
                    extendedLink = ExtendedLinks[extendedLinkKey];
                else
                {
                    extendedLink = new LabelExtendedLink();
                    ExtendedLinks.Add(extendedLinkKey, extendedLink);
                }
                extendedLink.Add(xLink);
            }
        }
    }
}
