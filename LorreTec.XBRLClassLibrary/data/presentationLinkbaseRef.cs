/*
 * Sorts the XLinks of each XmlInfo passed to Add into presentation extended links keyed by role.
 * It creates a PresentationExtendedLink when a role is first seen and hands every XLink to the
 * link for its role. Entries build up over all Add calls.
 */
using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    public class presentationLinkbaseRef:LinkBase
    {
        /// <summary>
        /// Hides LinkBase.ExtendedLinks, so only this typed dictionary receives entries.
        /// </summary>
        private Dictionary<string, PresentationExtendedLink> _extendedLinks = new Dictionary<string, PresentationExtendedLink>();
        //拡張リンク
        public new Dictionary<string, PresentationExtendedLink> ExtendedLinks{get{return _extendedLinks;}
        set { _extendedLinks = value; }}
        public override void Add(XmlInfo xmlInfo)
        {
            string extendedLinkKey;
            PresentationExtendedLink extendedLink;
            foreach (XLink xLink in xmlInfo.XLinks.Values)
            {
                extendedLinkKey = xLink.role;
                extendedLink = null;
                // E.g. roles A, B, A give two entries, with A's link getting two Add calls. A null
                // role throws from the dictionary.
                if (ExtendedLinks.ContainsKey(extendedLinkKey))
                    extendedLink = ExtendedLinks[extendedLinkKey];
                else
                {
                    extendedLink = new PresentationExtendedLink();
                    ExtendedLinks.Add(extendedLinkKey, extendedLink);
                }
                extendedLink.Add(xLink);
            }
        }

    }
}
