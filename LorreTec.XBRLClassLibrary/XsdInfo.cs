/*
 * Groups three string-keyed lookups: role info, parsed XML files and elements. It has no methods,
 * so callers fill and read the dictionaries directly.
 */
using System.Collections.Generic;
using LorreTec.XBRLClassLibrary.data;

namespace LorreTec.XBRLClassLibrary
{
    public class XsdInfo
    {
        public Dictionary<string, RoleInfo> roleInfoes = new Dictionary<string, RoleInfo>();

        public Dictionary<string, XmlInfo> xmlInfoes = new Dictionary<string, XmlInfo>();
        public Dictionary<string, Element> elements = new Dictionary<string, Element>();
    }
}
