/*
 * Parses one linkbase XML file into XLink objects. The constructor loads the whole file into a
 * DataSet, whose schema inference gives one table per element name, linked by parent-child
 * relations. The documentation table supplies language and text, and every other table with a type
 * column is scanned for extended links. Each extended link is merged by role into XLinks, and its
 * child rows become locators, resources and arcs grouped by label or from. Locator hrefs are made
 * absolute against the file's base URI, so LabelExtendedLink and PresentationExtendedLink can
 * later read element ids from them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Data;
using LorreTec.CommonClassLibrary;
using LorreTec.CommonClassLibrary.DbCommon;
using LorreTec.CommonClassLibrary.FileCommon;

namespace LorreTec.XBRLClassLibrary.data
{
    /// <summary>
    /// Xml
    /// </summary>
    public class XmlInfo
    {
        private DataSet _xmlDataSet = null;

        /// <summary>
        /// LinkbaseType and ArcRole are never set by the parsing in this class. They keep their
        /// defaults unless a caller assigns them.
        /// </summary>
        private LinkbaseType _linkbaseType = LinkbaseType.none;

        private string _arcrole = "";

        //XBRL仕様書設定用プロパティ
        private string _documentation = "";
        private string _lang = "";

        //プロパティ
        public LinkbaseType LinkbaseType { get { return _linkbaseType; } set { _linkbaseType = value; } }
        public string ArcRole { get { return _arcrole; } set { _arcrole = value; } }

        /// <summary>
        /// Both stay empty unless the file has a documentation table with at least one row.
        /// </summary>
        public string Documentation { get { return _documentation; } }
        public string Lang { get { return _lang; } }

        //label ex.2009_3-03-a-001_filer-label.xml 等
        //definition ex.2009_3-03-a_dei-def.xml、2009_3-03-a-001_spc-def.xml、2009_3-03-a-101_spc-def.xml1 等
        //calculation ex.2009_3_jp-2008-12-31_cal.xml 等
        private Dictionary<string, XLink> _xlinks = new Dictionary<string, XLink>();

        public DataSet XmlDataSet { get { return _xmlDataSet; } }

        /// <summary>
        /// Keyed by the extended link's role URI. Links in this file that share a role are merged
        /// into one XLink.
        /// </summary>
        public Dictionary<string, XLink> XLinks { get { return _xlinks; } }

        /// <summary>
        /// コンストラクタ
        /// 指定したXMLファイルを解析する
        /// </summary>
        /// <param name="path">解析対象</param>
        public XmlInfo(string path)
        {
            //Xmlファイルを取得する
            XmlReader xmlReader = XmlReader.Create(path);
            // The base URI is taken before the reader is closed. It is the base that relative
            // locator hrefs are resolved against in setLocator.
            string basePath = xmlReader.BaseURI;

            DataSet xmlDataSet = new DataSet();

            try
            {
                // ReadXml infers the schema, so table names are element local names and columns
                // are named after attributes without prefixes, which is why row["type"] finds
                // xlink:type. The finally block closes the reader even when parsing throws.
                xmlDataSet.ReadXml(xmlReader);
            }
            finally
            {
                xmlReader.Close();
            }
            _xmlDataSet = xmlDataSet;

            // Tables are visited in the DataSet's order. documentation is handled on its own, and
            // every other table goes to setXlinks, which ignores tables without a type column.
            foreach (DataTable dt in xmlDataSet.Tables)
            {
                switch (dt.TableName)
                {
                    case "documentation":
                        //root("/xbrl/xlink:documentation")
                        setDocumentation(dt);
                        break;
                    default:
                        setXlinks(dt, basePath, path);
                        break;
                }
            }
        }

        /// <summary>
        /// Linkbaseファイルの情報を取得する
        /// root("/xbrl/xlink:documentation")
        /// </summary>
        /// <param name="dt">解析結果を保存するDataTable</param>
        private void setDocumentation(DataTable dt)
        {
            DataRowCollection drc = dt.Rows;
            if (drc.Count > 0)
            {
                DataRow row = drc[0];

                // Only the first row is read, and the direct casts require both lang and
                // documentation_Text to hold strings.
                this._lang = (string)row["lang"];
                this._documentation = (string)row["documentation_Text"];
            }
        }

        /// <summary>
        /// 基礎情報部を取得する
        /// root("/xbrl/link:linkbase")
        /// </summary>
        /// <param name="dt">解析結果を保存するDataTable</param>
        private void setXlinks(DataTable dt, string basePath, string path)
        {
            // Only tables that carry an xlink type column can hold links, such as the inferred
            // table for an extended link element.
            if (dt.Columns.Contains("type"))
            {
                DataRowCollection drc = dt.Rows;
                //Xlinksに処理を加える
                foreach (DataRow row in drc)
                {
                    string type = (string)row["type"];
                    // Rows whose type is not 'extended' are skipped, so simple links are ignored
                    // here.
                    if (type.Equals("extended"))
                    {
                        //Linkbase取得処理
                        string role = (string)row["role"];
                        XLink xLink = null;
                        // Links in this file with the same role share one XLink, so their items
                        // merge, and linkName and type come from the first such link.
                        if (!_xlinks.ContainsKey(role))
                        {
                            xLink = new XLink();
                            xLink.role = role;
                            xLink.linkName = dt.TableName;
                            xLink.type = type;
                            _xlinks.Add(role, xLink);
                        }
                        else
                        {
                            xLink = _xlinks[role];
                        }

                        //子レコードを取得
                        foreach (DataRelation dr in row.Table.ChildRelations)
                        {
                            foreach (DataRow childRow in row.GetChildRows(dr))
                            {
                                // The child's own type attribute chooses the kind, and any other
                                // value falls through to the default and is ignored.
                                type = (string)childRow["type"];
                                switch (type)
                                {
                                    case "locator":
                                        Locator locator = setLocator(childRow, basePath);
                                        if (locator != null)
                                        {
                                            CollectionsCommon.DictionaryAddToList(ref xLink.locators, locator.label, locator);
                                        }
                                        break;
                                    case "resource":
                                        Resource resource = setResource(childRow);
                                        if (resource != null)
                                        {
                                            // Several resources may share one label, e.g. one per
                                            // label role and language.
                                            CollectionsCommon.DictionaryAddToList(ref xLink.resources, resource.label, resource);
                                        }
                                        break;
                                    case "arc":
                                        Arc arc = setArc(childRow);
                                        if (arc != null)
                                        {
                                            // Arcs are grouped under their from label, which
                                            // LabelExtendedLink and PresentationExtendedLink later
                                            // resolve to element ids through the locators.
                                            CollectionsCommon.DictionaryAddToList(ref xLink.arcs, arc.from, arc);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 個別の子要素を取得する
        /// </summary>
        /// <param name="row">子のrow</param>
        /// <param name="basePath">基準パス</param>
        private Locator setLocator(DataRow row, string basePath)
        {
            Locator locator = null;

            // When the label or href check fails, the result is null and the caller drops the row.
            if (DBCommon.RowDataCheck(row, "label") && DBCommon.RowDataCheck(row, "href"))
            {
                locator = new Locator();
                //ラベル名
                string label = (string)row["label"];
                locator.label = label;
                // The href is joined with the file's base URI and stored as an absolute URI, so
                // Locator.XSD and Locator.Id split a full URI at '#'.
                locator.href = FileCommon.joinPath(basePath, ((string)row["href"])).AbsoluteUri;
            }
            return locator;
        }

        /// <summary>
        /// Arcを追加する
        /// </summary>
        /// <param name="row">DataRow</param>
        private Arc setArc(DataRow row)
        {
            Arc arc = null;
            if (DBCommon.RowDataCheck(row, "from") && DBCommon.RowDataCheck(row, "to"))
            {
                arc = new Arc();
                // The arc's kind comes from its table name, e.g. a presentationArc table gives
                // ArcType.presentationArc.
                arc.arcType = Arc.GetArcType(row.Table.TableName);

                arc.from = (string)row["from"];
                arc.to = (string)row["to"];
                if (DBCommon.RowDataCheck(row, "order"))
                {
                    // XBRL writes decimals with ".", whatever the machine's culture.
                    arc.order = float.Parse((string)row["order"], CultureInfo.InvariantCulture);
                }
                if (DBCommon.RowDataCheck(row, "weight"))
                {
                    arc.weight = float.Parse((string)row["weight"], CultureInfo.InvariantCulture);
                }
                if (DBCommon.RowDataCheck(row, "arcrole"))
                {
                    arc.arcrole = (string)row["arcrole"];
                }
                if (DBCommon.RowDataCheck(row, "preferredLabel"))
                {
                    arc.preferredLabel = (string)row["preferredLabel"];
                }
                if (DBCommon.RowDataCheck(row, "use"))
                {
                    String use = (string)row["use"];
                    // use is taken only when it names a UseType member, and it is parsed ignoring
                    // case. Otherwise it stays none, so such an arc is never treated as
                    // prohibited.
                    if (EnumEx.Existent(typeof(UseType), use))
                    {
                        arc.use = (UseType)Enum.Parse(typeof(UseType), use, true);
                    }
                }
                if (DBCommon.RowDataCheck(row, "priority"))
                {
                    // An arc without priority keeps 0, so in PresentationExtendedLink it is
                    // displaced by a later arc to the same child only if that arc has a positive
                    // priority.
                    arc.priority = float.Parse((string)row["priority"], CultureInfo.InvariantCulture);
                }
            }
            return arc;
        }

        /// <summary>
        /// Resourceを追加する
        /// </summary>
        /// <param name="row">DataRow</param>
        private Resource setResource(DataRow row)
        {
            // Returns null when the label check fails. Label and footnote rows get text, role and
            // language, and every other resource table gets reference fields.
            Resource resource = null;
            if (DBCommon.RowDataCheck(row, "label"))
            {
                resource = new Resource();
                resource.label = (string)row["label"];
                string labelElementName = row.Table.TableName;
                switch (labelElementName)
                {
                    case "label":
                    case "footnote":
                        resource.ResourceType = ResourceType.labelResource;
                        // The text column name is the table name plus '_text', e.g.
                        // 'footnote_text' for a footnote row.
                        String labelKey = labelElementName + "_text";
                        // Without text or lang, the resource keeps an empty name and role and lang
                        // none, but it is still returned and stored by the caller.
                        if (DBCommon.RowDataCheck(row, labelKey) && DBCommon.RowDataCheck(row, "lang"))
                        {
                            if (DBCommon.RowDataCheck(row, "id"))
                            {
                                resource.id = (string)row["id"];
                            }
                            // A label without a role has the standard label role.
                            resource.role = DBCommon.RowDataCheck(row, "role") ? (string)row["role"] : "http://www.xbrl.org/2003/role/label";
                            String lang = ((string)row["lang"]);
                            // A language not listed in LanguageType leaves lang as none, and
                            // LabelExtendedLink then indexes the label under none.
                            if (EnumEx.Existent(typeof(LanguageType), lang))
                            {
                                resource.lang = (LanguageType)Enum.Parse(typeof(LanguageType), lang);
                            }
                            resource.name = (string)row[labelKey];
                        }
                        break;
                    default:
                        // Columns are read by their element names, and any that are absent leave
                        // the matching field empty.
                        resource.ResourceType = ResourceType.publisherResource;
                        if (DBCommon.RowDataCheck(row, "Publisher"))
                        {
                            resource.publisher = (string)row["Publisher"];
                        }
                        if (DBCommon.RowDataCheck(row, "Name"))
                        {
                            resource.name = (string)row["Name"];
                        }
                        if (DBCommon.RowDataCheck(row, "IssueDate"))
                        {
                            resource.issueDate = (string)row["IssueDate"];
                        }
                        if (DBCommon.RowDataCheck(row, "Chapter"))
                        {
                            resource.chapter = (string)row["Chapter"];
                        }
                        if (DBCommon.RowDataCheck(row, "Article"))
                        {
                            resource.article = (string)row["Article"];
                        }
                        if (DBCommon.RowDataCheck(row, "Paragraph"))
                        {
                            resource.paragraph = (string)row["Paragraph"];
                        }
                        if (DBCommon.RowDataCheck(row, "Subparagraph"))
                        {
                            resource.subParagraph = (string)row["Subparagraph"];
                        }
                        if (DBCommon.RowDataCheck(row, "Appendix"))
                        {
                            resource.appendix = (string)row["Appendix"];
                        }
                        if (DBCommon.RowDataCheck(row, "Number"))
                        {
                            resource.number = (string)row["Number"];
                        }
                        if (DBCommon.RowDataCheck(row, "Example"))
                        {
                            resource.example = (string)row["Example"];
                        }
                        break;
                }
            }
            return resource;
        }
    }
}
