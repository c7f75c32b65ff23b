/*
 * Opens a schema file and lists the link base files it references. Each linkbaseRef's xlink:href
 * is resolved against the schema's own URI, and an XmlInfo is built for the absolute result, in
 * document order. The reader is disposed once the scan ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace LorreTec.XBRLClassLibrary.data
{
    public class SchemaInfo
    {
        private string _basePath;
        private List<SchemaInfo> _schemaList = new List<SchemaInfo>();
        private List<XmlInfo> _xmlList = new List<XmlInfo>();
        //xsd情報List
        public List<SchemaInfo> SchemaList { get { return _schemaList; } }
        //Xml(リソース/リンクベースファイル)情報List
        public List<XmlInfo> XmlList { get { return _xmlList; } }

        public SchemaInfo(string path)
        {
            using (var xr = XmlReader.Create(path))
            {
                // BaseURI is the schema's absolute URI, the base for the relative hrefs below.
                _basePath = xr.BaseURI;
                setXmlInfoList(xr);
            }
        }
        private void setXmlInfoList(XmlReader xr)
        {
            // A DataSet reads a document whose root is xsd:schema as a schema, never as data, so
            // the linkbaseRef elements are read from the reader itself.
            string path;
            Uri baseUri, fileUri;
            // Matches by local name and namespace whatever the prefix, and moves past each match,
            // so every linkbaseRef in the file is visited once.
            while (xr.ReadToFollowing("linkbaseRef", "http://www.xbrl.org/2003/linkbase"))
            {
                path = xr.GetAttribute("href", "http://www.w3.org/1999/xlink");
                baseUri = new Uri(_basePath);
                fileUri = new Uri(baseUri, path);
                XmlList.Add(new XmlInfo(fileUri.AbsoluteUri));
            }
        }
        private string getPath(string path,string basePath)
        {
            var fullPath = path;
            int stepOut = 1;
            if (path.StartsWith("../"))
            {
                foreach (var st in path.Split('/'))
                    if (st.Equals("..")) stepOut++;
                var basePaths = basePath.Split('/');
                path = path.Replace("../", "");
                fullPath = String.Join("/", basePaths, 0, basePaths.Length - stepOut) + "/" + path;
            }
            return fullPath;
        }
    }
}
