using System;
using System.Collections.Generic;

namespace LorreTec.XBRLClassLibrary.data
{
    /// <summary>
    /// _linkbase > extendedLink
    /// </summary>
    public class XLink
    {
        // _linkbase > extendedLink > @type
        public String type = "";

        // _linkbase > extendedLink > @linkName
        public String linkName = "";

        // _linkbase > extendedLink > @role
        public String role = "";

        // label, present, definition, reference等
        // _linkbase > label
        public Dictionary<string, List<Resource>> resources = new Dictionary<string, List<Resource>>();

        // home/user/hoge/taxonomyHomeList.xml等
        // _linkbase > loc
        public Dictionary<String, List<Locator>> locators = new Dictionary<String, List<Locator>>();

        //親子関係情報
        // _linkbase > calclationLink >list1
        public Dictionary<String, List<Arc>> arcs = new Dictionary<String, List<Arc>>();

        /// <summary>
        /// One extended link, filled by XmlInfo; entries from all files with the same role collect
        /// into one instance.
        /// </summary>
        public XLink()
        {

        }
    }
}
