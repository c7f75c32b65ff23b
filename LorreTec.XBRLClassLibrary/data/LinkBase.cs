/*
 * Abstract base for link base holders: ExtendedLinks maps keys to extended links, and each
 * subclass defines how Add takes in an XmlInfo.
 */
using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    public abstract class LinkBase
    {
        /// <summary>
        /// The label and presentation subclasses hide this with their own dictionary, so code
        /// holding a LinkBase reference sees this one instead.
        /// </summary>
        private Dictionary<string, ExtendedLink> _extendedLinks = new Dictionary<string, ExtendedLink>();
        //拡張リンク
        public Dictionary<string, ExtendedLink> ExtendedLinks
        {
            get { return _extendedLinks; }
            set { _extendedLinks = value; }
        }
        //XLink追加
        public abstract void Add(XmlInfo xmlInfo);

    }
}
