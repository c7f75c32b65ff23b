/*
 * Reads an XBRL instance and the schemas in its reader settings into lookup tables of element
 * definitions, contexts with their facts, and linkbase file references. Create must run first. It
 * loads the instance into a DataSet, walks each schema for elements, linkbaseRefs and role types,
 * builds contexts with their facts, and then files the references under the presentation and label
 * linkbase holders. The report members take a FinanceTree from a presentation extended link, label
 * it in the chosen Language, attach facts from chosen contexts, and prune leaves left empty. All
 * of this state stays in the instance between calls.
 */
using LorreTec.CommonClassLibrary.FileCommon;
using LorreTec.CommonClassLibrary.DbCommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Schema;

using LorreTec.XBRLClassLibrary.data;

namespace LorreTec.XBRLClassLibrary
{
    public class Xbrl
    {
        //////////////////////////////////////////////
        // プロパティ定義
        //  フィールドにアクセスする際はプロパティを経由
        //////////////////////////////////////////////
        private ReadFileEventHandler _readFile = null;

        /// <summary>
        /// Gathers what setXsdInfo reads from every schema: element definitions, linkbase file
        /// entries and role entries. Create adds the instance file to it under the key "xbrlXml".
        /// setLinkbaseRefList then sorts its file entries into the linkbase holders.
        /// </summary>
        public XsdInfo xsdInfo = new XsdInfo();

        /// <summary>
        /// Element definitions keyed by schema Id, filled alongside xsdInfo.elements. The fact
        /// lookups use it to map a tree node's element ID to the element name, because facts are
        /// stored by name.
        /// </summary>
        private Dictionary<string, data.Element> _elements = new Dictionary<string, data.Element>();
        public Dictionary<string, data.Element> Elements
        {
            get
            {
                return _elements;
            }
        }

        public event ReadFileEventHandler ReadFile
        {
            add { _readFile += value; }
            remove { _readFile -= value; }
        }

        /// <summary>
        /// Label language passed to every label lookup when trees are built and when the entity
        /// name is read. Create does not set it.
        /// </summary>
        data.LanguageType _language;
        /// <summary>
        /// 使用言語
        /// </summary>
        public data.LanguageType Language
        {
            set { _language = value; }
            get { return _language; }
        }

        /// <summary>
        /// Contexts keyed by their id attribute and filled by setContext. Each one holds its period
        /// and, in FinanceData, the facts that refer to it, keyed by element name.
        /// </summary>
        private Dictionary<string, data.Context> _contexts = new Dictionary<string, data.Context>();
        public Dictionary<string, data.Context> Contexts
        {
            get
            {
                return _contexts;
            }
        }

        /// <summary>
        /// Receives, through setLinkbaseRefList, each file entry whose role resolves to
        /// presentationLinkbaseRef. Its ExtendedLinks are looked up by role URI whenever a tree is
        /// built.
        /// </summary>
        private data.presentationLinkbaseRef _presentationLinkbaseRef = new data.presentationLinkbaseRef();
        public data.presentationLinkbaseRef PresentationLinkbaseRef
        {
            set { _presentationLinkbaseRef = value; }
            get { return _presentationLinkbaseRef; }
        }

        /// <summary>
        /// Receives, through setLinkbaseRefList, each file entry whose role resolves to
        /// labelLinkbaseRef. Trees are labelled from its ExtendedLinks, both the standard-role link
        /// and a role-specific one.
        /// </summary>
        private data.labelLinkbaseRef _labelLinkbaseRef = new data.labelLinkbaseRef();
        public data.labelLinkbaseRef LabelLinkbaseRef
        {
            set { _labelLinkbaseRef = value; }
            get { return _labelLinkbaseRef; }
        }

        /// <summary>
        /// The calculation, definition, reference and footnote holders are created here, but
        /// setLinkbaseRefList adds no file entries to any of them.
        /// </summary>
        private LinkBase _calculationLinkbaseRef = new calculationLinkbaseRef();
        public LinkBase CalculationLinkbaseRef
        {
            set { _calculationLinkbaseRef = value; }
            get { return _calculationLinkbaseRef; }
        }

        private LinkBase _definitionLinkbaseRef = new definitionLinkbaseRef();
        public LinkBase DefinitionLinkbaseRef
        {
            set { _definitionLinkbaseRef = value; }
            get { return _definitionLinkbaseRef; }
        }

        private LinkBase _referenceLinkbaseRef = new referenceLinkbaseRef();
        public LinkBase ReferenceLinkbaseRef
        {
            set { _referenceLinkbaseRef = value; }
            get { return _referenceLinkbaseRef; }
        }

        private LinkBase _footnoteLinkbaseRef = new footnoteLinkbaseRef();
        public LinkBase FootnoteLinkbaseRef
        {
            set { _footnoteLinkbaseRef = value; }
            get { return _footnoteLinkbaseRef; }
        }

        //////////////////////////////////////////////
        // コンストラクタ
        //////////////////////////////////////////////
        public Xbrl()
        {
        }


        //////////////////////////////////////////////
        // Xbrl情報作成
        //		引数パス配下のXbrlファイル、スキーマファイル、リンクベースファイルから
        //		各種情報を作成する。
        //////////////////////////////////////////////
        public void Create(string path, XmlReaderSettings settings)
        {
            // Declared outside the try block so that finally can close the reader even when
            // loading throws.
            XmlReader xrd = null;
            try
            {
                // XML ロード
                xrd = XmlReader.Create(path, settings);
                DataSet ds = new DataSet();

                // ReadXml infers one table per element name, such as "context" and each fact
                // element, together with nested relations such as "context_period". setContext
                // relies on both.
                ds.ReadXml(xrd);

                // 参照スキーマ情報取得
                foreach (XmlSchema curSchema in xrd.Settings.Schemas.Schemas())
                {
                    // Walks the schemas in the reader settings' schema set after the read. These
                    // schemas, not the instance, supply the element definitions and linkbaseRefs.
                    setXsdInfo(curSchema);
                }

                // コンテキスト情報作成
                setContext(ds);

                // XbrlXML ファイル情報設定
                XmlInfo fXmlInfo = new data.XmlInfo(path);
                // The instance file is tagged FootnoteLinkbaseRef. setLinkbaseRefList files that
                // type under no holder, so this entry stays only in xsdInfo.xmlInfoes.
                fXmlInfo.LinkbaseType = data.LinkbaseType.FootnoteLinkbaseRef;
                // Added after the schema pass and before setLinkbaseRefList, so the sorting pass
                // sees every schema entry and this one.
                xsdInfo.xmlInfoes.Add("xbrlXml", fXmlInfo);

                // XbrlXML ファイル情報を各リンクベース配下に設定
                setLinkbaseRefList(xsdInfo);

            }
            catch (Exception ex)
            {
                // 呼出し側でハンドリング
                throw ex;
            }
            finally
            {
                // Releases the file whether the load succeeded or the exception was rethrown.
                if (xrd != null)
                {
                    xrd.Close();
                }
            }

        }

        //////////////////////////////////////////////
        // スキーマ情報エレメント設定
        //////////////////////////////////////////////
        private void setSchemaElement(ref XsdInfo xsdInfo, XmlSchemaObjectTable schemaElements, string uri)
        {

            data.Element element;
            foreach (XmlSchemaElement schemaElement in schemaElements.Values)
            {
                // Only schema elements that carry an Id become entries, because
                // FinanceTree.elementID is matched against the Id, not the name.
                if (schemaElement.Id != null)
                {
                    element = new data.Element();
                    element.Id = schemaElement.Id;
                    element.Name = schemaElement.Name;

                    // Matched by the type's local name. Every type other than stringItemType and
                    // monetaryItemType becomes none.
                    switch (schemaElement.SchemaTypeName.Name)
                    {
                        case "stringItemType":
                            element.ItemType = data.ItemType.stringItemType;
                            break;
                        case "monetaryItemType":
                            element.ItemType = data.ItemType.monetaryItemType;
                            break;
                        default:
                            element.ItemType = data.ItemType.none;
                            break;
                    }

                    element.AbstractFlg = schemaElement.IsAbstract;
                    // Balance and period type are attributes the schema object model does not
                    // handle, so they are read from UnhandledAttributes. The name check includes
                    // the "xbrli" prefix, so the same attribute written under another prefix is
                    // not matched.
                    if (schemaElement.UnhandledAttributes != null)
                    {
                        foreach (XmlAttribute unhandledAttribute in schemaElement.UnhandledAttributes)
                        {
                            switch (unhandledAttribute.Name)
                            {
                                case "xbrli:balance":
                                    switch (unhandledAttribute.Value)
                                    {
                                        case "debit":
                                            element.Balance = data.Balance.debit;
                                            break;
                                        case "credit":
                                            element.Balance = data.Balance.credit;
                                            break;
                                        default:
                                            element.Balance = data.Balance.none;
                                            break;
                                    }
                                    break;
                                case "xbrli:periodType":
                                    switch (unhandledAttribute.Value)
                                    {
                                        case "instant":
                                            element.PeriodType = data.PeriodType.instant;
                                            break;
                                        case "duration":
                                            element.PeriodType = data.PeriodType.duration;
                                            break;
                                        default:
                                            element.PeriodType = data.PeriodType.none;
                                            break;
                                    }
                                    break;
                                // Any other extra attribute leaves balance and periodType as they are.
                                default:
                                    break;
                            }
                        }
                    }
                    // Each element goes into both the schema table and Elements. A repeated Id
                    // makes Elements.Add throw ArgumentException, so running Create twice on one
                    // instance with the same schemas throws.
                    xsdInfo.elements.Add(element.Id, element);

                    //ドキュメントからも参照できるように保存する。
                    Elements.Add(element.Id, element);
                }
            }
        }


        //////////////////////////////////////////////
        //	XsdInfo情報設定    
        //////////////////////////////////////////////
        private void setXsdInfo(XmlSchema schema)
        {
            // Elements are read first and the appinfo entries second. The two passes share nothing
            // but xsdInfo.
            setSchemaElement(ref xsdInfo, schema.Elements, schema.SourceUri);

            // スキーマリファレンスに対するxmlInfoオブジェクト生成
            foreach (XmlSchemaObject schemaObj in schema.Items)
            {
                XmlInfo xmlInfo = null;

                // Linkbase references and role types sit inside xs:annotation/xs:appinfo, so only
                // annotation items are searched. Items are compared by exact runtime type.
                if (schemaObj.GetType().Equals(typeof(XmlSchemaAnnotation)))
                {
                    XmlSchemaAnnotation annotation = (XmlSchemaAnnotation)schemaObj;
                    foreach (XmlSchemaObject annotationItems in annotation.Items)
                    {
                        if (annotationItems.GetType().Equals(typeof(XmlSchemaAppInfo)))
                        {
                            XmlSchemaAppInfo appInfo = (XmlSchemaAppInfo)annotationItems;
                            foreach (XmlNode node in appInfo.Markup)
                            {
                                // スキーマリファレンス設定
                                if (node.Name == "link:linkbaseRef")
                                {
                                    string path = node.Attributes["xlink:href"].Value;
                                    // The href is resolved against the schema's own URI, so a
                                    // relative file name becomes an absolute URI. That absolute
                                    // URI is reported to listeners and used as the entry key.
                                    Uri url = FileCommon.joinPath(schema.SourceUri, path);
                                    path = url.AbsoluteUri;

                                    // Listeners are told of each linkbase file before its entry is
                                    // built. No file content is read here.
                                    if (_readFile != null)
                                    {
                                        _readFile.Invoke(path);
                                    }

                                    xmlInfo = new XmlInfo(path);
                                    // The role is optional; without one the linkbase type is none.
                                    string role = "";
                                    if (node.Attributes["xlink:role"] != null)
                                    {
                                        role = node.Attributes["xlink:role"].Value;
                                    }
                                    // getLinkbaseType looks only at the role's last path segment.
                                    // An absent role gives none, which setLinkbaseRefList files
                                    // nowhere.
                                    xmlInfo.LinkbaseType = getLinkbaseType(role);
                                    // xlink:href and xlink:arcrole are read without a presence
                                    // check, so every linkbaseRef needs both attributes.
                                    xmlInfo.ArcRole = node.Attributes["xlink:arcrole"].Value;
                                    // Keyed by absolute URI, so two schemas that reference the
                                    // same linkbase file produce the same key.
                                    xsdInfo.xmlInfoes.Add(path, xmlInfo);                                    
                                }
                                else if (node.Name.EndsWith("Type"))
                                {
                                    // Any appinfo child whose name ends in "Type", such as
                                    // link:roleType or link:arcroleType, is read as a role entry.
                                    // It must carry an id attribute, which becomes its key in
                                    // roleInfoes.
                                    XmlNodeList nodeList = node.ChildNodes;

                                    RoleInfo roleInfo = new RoleInfo();

                                    //id
                                    string id = node.Attributes["id"].Value;
                                    roleInfo._id = id;

                                    //roleUri
                                    if (node.Attributes["roleURI"] != null)
                                    {
                                        roleInfo._roleUri = node.Attributes["roleURI"].Value;
                                    }

                                    //arcroleUri
                                    if (node.Attributes["arcroleURI"] != null)
                                    {
                                        // arcroleURI is stored in the same _roleUri field as
                                        // roleURI, so when both attributes are present the arcrole
                                        // URI is what remains.
                                        roleInfo._roleUri = node.Attributes["arcroleURI"].Value;
                                    }

                                    foreach (XmlNode childNode in nodeList)
                                    {
                                        // Every child other than link:definition is collected as a
                                        // usedOn value, in document order.
                                        if (childNode.Name.Equals("link:definition"))
                                        {
                                            //definition
                                            roleInfo._definition = childNode.InnerText;
                                        }
                                        else
                                        {
                                            //usedOn
                                            string usedOn = childNode.InnerText;
                                            roleInfo._usedOn.Add(usedOn);
                                        }
                                    }

                                    xsdInfo.roleInfoes.Add(id, roleInfo);
                                }
                            }

                        }
                    }

                }

            }

        }

        //////////////////////////////////////////////
        //	リンクベースタイプ設定                        
        //////////////////////////////////////////////
        private LinkbaseType getLinkbaseType(string role)
        {
            // linkロールからリンクベースタイプ取得
            data.LinkbaseType type = data.LinkbaseType.none;
            // Example: ".../role/labelLinkbaseRef" splits on '/' to the last segment
            // "labelLinkbaseRef", giving LabelLinkbaseRef. An empty role splits to one empty
            // segment, and it and any unknown segment leave the type as none.
            string[] split = role.Split('/');
            string roleName = split[split.Length - 1];
            switch (roleName)
            {
                case "presentationLinkbaseRef":
                    type = data.LinkbaseType.PresentationLinkbaseRef;
                    break;
                case "labelLinkbaseRef":
                    type = data.LinkbaseType.LabelLinkbaseRef;
                    break;
                case "calculationLinkbaseRef":
                    type = data.LinkbaseType.CalculationLinkbaseRef;
                    break;
                case "definitionLinkbaseRef":
                    type = data.LinkbaseType.DefinitionLinkbaseRef;
                    break;
                case "referenceLinkbaseRef":
                    type = data.LinkbaseType.ReferenceLinkbaseRef;
                    break;
                case "footnoteLinkbaseRef":
                    type = data.LinkbaseType.FootnoteLinkbaseRef;
                    break;
            }

            return type;
        }

        //////////////////////////////////////////////
        //	コンテキスト情報設定        
        //////////////////////////////////////////////
        private void setContext(DataSet ds)
        {

            // The DataSet must have a "context" table and a "context_period" relation, and every
            // context row needs at least one period child. Otherwise the lookups below throw.
            System.Data.DataRowCollection dcContext = ds.Tables["context"].Rows;
            DataRelation relationColumn = ds.Relations["context_period"];

            // コンテキスト情報
            foreach (DataRow drContext in dcContext)
            {
                // Only the first period row of each context is read.
                DataRow drPeriod = drContext.GetChildRows("context_period")[0];

                data.Context context = new data.Context();

                // Each period column is copied only when DBCommon.RowDataCheck accepts it. A
                // duration context fills StartDate and EndDate, and an instant context fills
                // Instant.
                if (DBCommon.RowDataCheck(drPeriod, "startDate"))
                {
                    context.StartDate = (string)drPeriod["startDate"];
                }
                if (DBCommon.RowDataCheck(drPeriod, "endDate"))
                {
                    context.EndDate = (string)drPeriod["endDate"];
                }
                if (DBCommon.RowDataCheck(drPeriod, "instant"))
                {
                    context.Instant = (string)drPeriod["instant"];
                }

                // Keyed by the context id. A repeated id makes Dictionary.Add throw.
                _contexts.Add((string)drContext["id"], context);
            }

            // taxonomy情報
            foreach (System.Data.DataTable dt in ds.Tables)
            {
                // Fact tables are recognised by a namespace prefix that starts with "jpfr". Every
                // other inferred table is skipped.
                if (dt.Prefix.StartsWith("jpfr"))
                {

                    foreach (System.Data.DataRow dr in dt.Rows)
                    {

                        data.Taxonomy taxonomy = new data.Taxonomy();

                        if (DBCommon.RowDataCheck(dr, "id"))
                        {
                            taxonomy.Name = (string)dr["id"];
                        }
                        if (DBCommon.RowDataCheck(dr, "decimals"))
                        {
                            taxonomy.Decimals = (string)dr["decimals"];
                        }
                        if (DBCommon.RowDataCheck(dr, "unitRef"))
                        {
                            taxonomy.UnitRef = (string)dr["unitRef"];
                        }
                        // ReadXml places an element's text content in a column named after the
                        // table plus "_Text", so for a fact this column holds its reported value.
                        if (DBCommon.RowDataCheck(dr, dt.TableName + "_Text"))
                        {
                            taxonomy.Values = (string)dr[dt.TableName + "_Text"];
                        }

                        taxonomy.NameSpace = dr.Table.Namespace;
                        // Name is set from the table name here, replacing any id read above. It
                        // therefore holds the element's local name, which is also the FinanceData
                        // key below.
                        taxonomy.Name = dr.Table.TableName;

                        // Cast without a check, so every fact row needs a contextRef value.
                        string contextID = (string)dr["contextRef"];
                        taxonomy.ContextRef = contextID;

                        // A fact whose context is not in Contexts is dropped.
                        if (Contexts.ContainsKey(contextID))
                        {
                            data.Context context = Contexts[contextID];
                            context.FinanceData.Add(dr.Table.TableName, taxonomy);
                        }
                    }
                }
            }

        }

        //////////////////////////////////////////////
        //	リンクベース配下にxmlInfo情報設定
        //		ファイル毎のリンクロールの違い（同じリンクベースでも違う）を吸収する
        //////////////////////////////////////////////
        private void setLinkbaseRefList(XsdInfo xsdInfo)
        {
            // Sorts each recorded file entry by its LinkbaseType. Only presentation and label
            // entries are added to a holder; every other type, the instance file included, is
            // passed over.
            foreach (string uri in xsdInfo.xmlInfoes.Keys)
            {
                XmlInfo xmlInfo = xsdInfo.xmlInfoes[uri];
                switch (xmlInfo.LinkbaseType)
                {
                    case LinkbaseType.PresentationLinkbaseRef:
                        PresentationLinkbaseRef.Add(xmlInfo);
                        break;
                    case LinkbaseType.LabelLinkbaseRef:
                        LabelLinkbaseRef.Add(xmlInfo);
                        break;
                    case LinkbaseType.CalculationLinkbaseRef:
                        break;
                    case LinkbaseType.DefinitionLinkbaseRef:
                        break;
                    case LinkbaseType.ReferenceLinkbaseRef:
                        break;
                    case LinkbaseType.FootnoteLinkbaseRef:
                        break;
                }
            }
        }

        //////////////////////////////////////////////
        //	ElementID単位の財務情報を取得
        //////////////////////////////////////////////
        private void getFinanceData(ref FinanceTree financeTree, List<Context> contextList)
        {

            // The tree's element ID is mapped to a name through Elements, because facts are stored
            // by name. An ID that is not there leaves the name empty.
            string id = financeTree.elementID;

            // NameSpaceを除いた項目名を取得
            string name = "";
            if (Elements.ContainsKey(id))
            {
                data.Element element = Elements[id];
                name = element.Name;
            }


            Taxonomy taxonomy = null;

            // The first context in list order that has the name wins. For example, with contexts
            // [A, B] where both report the item, A's fact is used. If no context has it,
            // firstFinanceData is set to null.
            foreach (Context context in contextList)
            {
                if (context.FinanceData.ContainsKey(name))
                {
                    taxonomy = context.FinanceData[name];
                    break;
                }
            }

            financeTree.firstFinanceData = taxonomy;
           
            // 子要素を再取得
            foreach (float order in financeTree.childFinanceTree.Keys)
            {
                // Recurses depth-first with the same contexts, so this overload fills only
                // firstFinanceData, on every node of the tree.
                FinanceTree childTree = financeTree.childFinanceTree[order];
                getFinanceData(ref childTree, contextList);
            }
        }

        //////////////////////////////////////////////
        //	ElementID単位の財務情報を取得
        //      旧財務情報取得
        //////////////////////////////////////////////
        private void getFinanceData(ref FinanceTree financeTree, Context contextBeginningOfPeriod, Context contextPeriod, Context contextEndOfPeriod, int columnLevel)
        {

            string id = financeTree.elementID;
            string preferredLabel = financeTree.preferredLabel;

            // The last '/' segment of preferredLabel chooses the context, so preferredLabel must
            // not be null. For example, ".../role/periodEndLabel" yields "periodEndLabel" and
            // selects the end-of-period context.
            string[] split = preferredLabel.Split('/');
            string labelType = split[split.Length - 1];

            // NameSpaceを除いた項目名を取得
            string name = "";
            if (Elements.ContainsKey(id))
            {
                data.Element element = Elements[id];
                name = element.Name;
            }

            Taxonomy taxonomy = null;
            Context context = null;

            if (labelType.Equals("periodStartLabel"))
            {
                context = contextBeginningOfPeriod;
            }
            else if (labelType.Equals("periodEndLabel"))
            {
                context = contextEndOfPeriod;
            }
            else
            {
                // For any other label, the period context is preferred, then the beginning
                // context, then the end context, skipping nulls. A start or end label whose
                // context is null gets no fact.
                if (contextPeriod != null)
                {
                    context = contextPeriod;
                }
                else if (contextBeginningOfPeriod != null)
                {
                    context = contextBeginningOfPeriod;
                }
                else if (contextEndOfPeriod != null)
                {
                    context = contextEndOfPeriod;
                }
            }

            if (context != null && context.FinanceData.ContainsKey(name))
            {
                taxonomy = context.FinanceData[name];
            }

            // columnLevel picks which of the three slots is written. A value outside 1 to 3 writes
            // no slot, though the children are still visited.
            switch (columnLevel)
            {
                case 1:
                    financeTree.firstFinanceData = taxonomy;
                    break;
                case 2:
                    financeTree.secondFinanceData = taxonomy;
                    break;
                case 3:
                    financeTree.thirdFinanceData = taxonomy;
                    break;
            }

            // 子要素を再取得
            foreach (float order in financeTree.childFinanceTree.Keys)
            {
                FinanceTree childTree = financeTree.childFinanceTree[order];
                // The same contexts and column are passed down, so one top-level call fills one
                // column for the whole subtree.
                getFinanceData(ref childTree, contextBeginningOfPeriod, contextPeriod, contextEndOfPeriod, columnLevel);
            }
        }

        //////////////////////////////////////////////
        //	財務情報の出力対象外要素を削除する
        //////////////////////////////////////////////
        private void adjustmentFinanceTree(ref FinanceTree financeTree)
        {
            // Keys to prune are collected during the loop and removed after it, so the child
            // collection is not changed while it is being enumerated.
            List<float> deleteTreeKeys = new List<float>();
            // 子要素を再取得
            foreach (float order in financeTree.childFinanceTree.Keys)
            {
                FinanceTree childTree = financeTree.childFinanceTree[order];
                // Children are pruned before they are tested. A branch whose children were all
                // removed and that has no data of its own is then removed as well. The node passed
                // in is never removed.
                adjustmentFinanceTree(ref childTree);

                if (childTree.firstFinanceData == null
                    && childTree.secondFinanceData == null
                    && childTree.thirdFinanceData == null
                    && childTree.childFinanceTree.Count == 0)
                {
                    // 削除対象キーを保持
                    deleteTreeKeys.Add(order);
                }
            }

            foreach (float deleteTreeKey in deleteTreeKeys)
            {
                financeTree.childFinanceTree.Remove(deleteTreeKey);
            }
        }

        //////////////////////////////////////////////
        //	FinanceTreeと財務情報を作成
        //////////////////////////////////////////////
        private FinanceTree getFinanceTree(string presentationRole, string labelRole, List<Context> contextList)
        {

            data.PresentationExtendedLink presentationExtendedLink = PresentationLinkbaseRef.ExtendedLinks[presentationRole];
            LabelExtendedLink labelExtendedLink = LabelLinkbaseRef.ExtendedLinks[labelRole];
            LabelExtendedLink labelExtendedLinkCommon = LabelLinkbaseRef.ExtendedLinks["http://www.xbrl.org/2003/role/link"];
           
            FinanceTree financeTree = presentationExtendedLink.getFinanceTree();
            // Labels from the standard role are applied first and the role-specific link second,
            // on the same tree.
            labelExtendedLinkCommon.getLabelWithFinanceTree(ref financeTree, Language);
            labelExtendedLink.getLabelWithFinanceTree(ref financeTree, Language);

            // Facts are attached before pruning, because pruning removes the leaves that received
            // no fact.
            getFinanceData(ref financeTree, contextList);

            adjustmentFinanceTree(ref financeTree);

            return financeTree;
        }

        /// <summary>
        /// XBRL書類
        /// </summary>
        public FinanceTree FinanceDocument
        {
            get
            {
                // Each read rebuilds the tree. It needs a context with id "DocumentInfo"; without
                // one, the Contexts indexer throws KeyNotFoundException.
                string extendedLinkRolePresentation = "http://info.edinet-fsa.go.jp/jp/fr/gaap/role/XBRLDocumentInfo";
                string extendedLinkRoleLabel = "http://www.xbrl.org/2003/role/link";
                List<Context> contextList = new List<Context>();
                Context context = Contexts["DocumentInfo"];
                contextList.Add(context);


                FinanceTree financeTree = getFinanceTree(extendedLinkRolePresentation, extendedLinkRoleLabel, contextList);

                return financeTree;
            }
        }

        /// <summary>
        /// 企業情報帳票
        /// </summary>
        public FinanceTree EntityInfoDocument
        {
            get
            {
                // Works like FinanceDocument but uses the EntityInfo presentation role. It also
                // requires the "DocumentInfo" context.
                string extendedLinkRolePresentation = "http://info.edinet-fsa.go.jp/jp/fr/gaap/role/EntityInfo";
                string extendedLinkRoleLabel = "http://www.xbrl.org/2003/role/link";
                List<Context> contextList = new List<Context>();
                Context context = Contexts["DocumentInfo"];
                contextList.Add(context);


                FinanceTree financeTree = getFinanceTree(extendedLinkRolePresentation, extendedLinkRoleLabel, contextList);

                return financeTree;
            }
        }

        /// <summary>
        /// 会社名を取得します。
        /// </summary>
        /// <param name="financeTree"></param>
        /// <param name="labelType"></param>
        /// <returns></returns>
        public string GetEntityName(FinanceTree financeTree, LabelType labelType)
        {
            string companyName = "";

            string extendedLinkRolePresentation = "http://info.edinet-fsa.go.jp/jp/fr/gaap/role/EntityInfo";
            data.PresentationExtendedLink presentationExtendedLink = PresentationLinkbaseRef.ExtendedLinks[extendedLinkRolePresentation];
            LabelExtendedLink labelExtendedLinkCommon = LabelLinkbaseRef.ExtendedLinks["http://www.xbrl.org/2003/role/link"];
            

            // The name comes only from the standard-role label link, through getLabel with the
            // given tree, label type and Language.
            companyName = labelExtendedLinkCommon.getLabel(financeTree, labelType, Language);

            return companyName;
        }

        //////////////////////////////////////////////
        //	FinanceTreeと財務情報を作成 ※旧版
        //////////////////////////////////////////////
        public FinanceTree GetFinanceReport(FinancialStatementInfo financialStatementInfo)
        {

            // The presentation role comes from the first column only. The three columns differ
            // only in the contexts they draw facts from.
            string extendedLinkRolePresentation = financialStatementInfo.FirstColumn.ExtendedLinkRolePresentation;
            string extendedLinkRoleLabel = financialStatementInfo.ExtendedLinkRoleLabel;
            // 非連結は連結のラベルを使用
            if (extendedLinkRoleLabel.Equals("http://info.edinet-fsa.go.jp/jp/fr/gaap/role/NonConsolidated"))
            {
                extendedLinkRoleLabel = "http://info.edinet-fsa.go.jp/jp/fr/gaap/role/Consolidated";
            }

            data.PresentationExtendedLink presentationExtendedLink = PresentationLinkbaseRef.ExtendedLinks[extendedLinkRolePresentation];
            LabelExtendedLink labelExtendedLink = LabelLinkbaseRef.ExtendedLinks[extendedLinkRoleLabel];
            LabelExtendedLink labelExtendedLinkCommon = LabelLinkbaseRef.ExtendedLinks["http://www.xbrl.org/2003/role/link"];
           
            FinanceTree financeTree = presentationExtendedLink.getFinanceTree();
            labelExtendedLinkCommon.getLabelWithFinanceTree(ref financeTree, Language);
            labelExtendedLink.getLabelWithFinanceTree(ref financeTree, Language);

            // Columns are filled in order 1, 2, 3 on the same tree, each into its own slot.
            // Pruning runs after all three, so a row is kept if any column has a fact.
            getColumnData(ref financeTree, financialStatementInfo.FirstColumn, 1);
            getColumnData(ref financeTree, financialStatementInfo.SecondColumn, 2);
            getColumnData(ref financeTree, financialStatementInfo.ThirdColumn, 3);

            adjustmentFinanceTree(ref financeTree);

            return financeTree;
        }

        //////////////////////////////////////////////
        //	FinanceReport用のコンテキスト一覧取得（3列分）
        //////////////////////////////////////////////
        public List<Context> GetContexts(FinancialStatementInfo financialStatementInfo)
        {
            // Always returns three entries, one per column. Each entry is the period context or,
            // failing that, the beginning context and then the end context. A column with none
            // found contributes null, so list positions stay aligned with columns.
            List<Context> context = new List<Context>();
            
            Context c = null;
            
            c = GetContext(financialStatementInfo.FirstColumn.ContextIDPeriod);
            if (c == null)
            {
                c = GetContext(financialStatementInfo.FirstColumn.ContextIDBeginningOfPeriod);
                if (c == null)
                {
                    c = GetContext(financialStatementInfo.FirstColumn.ContextIDEndOfPeriod);
                }
            }
            context.Add(c);

            c = GetContext(financialStatementInfo.SecondColumn.ContextIDPeriod);
            if (c == null)
            {
                c = GetContext(financialStatementInfo.SecondColumn.ContextIDBeginningOfPeriod);
                if (c == null)
                {
                    c = GetContext(financialStatementInfo.SecondColumn.ContextIDEndOfPeriod);
                }
            }
            context.Add(c);

            c = GetContext(financialStatementInfo.ThirdColumn.ContextIDPeriod);
            if (c == null)
            {
                c = GetContext(financialStatementInfo.ThirdColumn.ContextIDBeginningOfPeriod);
                if (c == null)
                {
                    c = GetContext(financialStatementInfo.ThirdColumn.ContextIDEndOfPeriod);
                }
            }
            context.Add(c);

            return context;
        }

        /// <summary>
        /// contextRef属性からcontextを取得します。
        /// </summary>
        /// <param name="period"></param>
        /// <returns></returns>
        public Context GetContext(string period)
        {
            Context context = null;

            // period must not be null. An empty or unknown ID returns null instead of throwing,
            // which covers XBRLColumn IDs left at their empty default.
            if (!period.Equals("") && Contexts.ContainsKey(period))
            {
                context = Contexts[period];
            }

            return context;
        }

        //////////////////////////////////////////////
        //	FinanceTreeに横1列分の財務情報を取得・設定
        //////////////////////////////////////////////
        private void getColumnData(ref FinanceTree financeTree, data.XBRLColumn columnInfo, int columnLevel)
        {
            // 対象カラムContext情報取得
            string contextIDBeginningOfPeriod = columnInfo.ContextIDBeginningOfPeriod;
            // Each of the column's three IDs is resolved on its own. An unset or unknown one
            // becomes null, which the fallback in getFinanceData handles.
            Context contextBeginningOfPeriod = GetContext(contextIDBeginningOfPeriod);

            string contextIDPeriod = columnInfo.ContextIDPeriod;
            Context contextPeriod = GetContext(contextIDPeriod);

            string contextIDEndOfPeriod = columnInfo.ContextIDEndOfPeriod;
            Context contextEndOfPeriod = GetContext(contextIDEndOfPeriod);


            getFinanceData(ref financeTree, contextBeginningOfPeriod, contextPeriod, contextEndOfPeriod, columnLevel);
        }

        //////////////////////////////////////////////
        //	指定した複数のContextを使用して、FinanceTreeを生成します。
        //////////////////////////////////////////////
        public FinanceTree GetFinanceReport(string[] contexts, string presentationRole, string labelRole)
        {
            // IDs not found in Contexts are skipped silently. The array order is kept, and it
            // decides whose fact wins when several contexts report the same item.
            List<Context> contextList = new List<Context>();
            foreach (string contextID in contexts)
            {
                if (Contexts.ContainsKey(contextID))
                {
                    Context context = Contexts[contextID];
                    contextList.Add(context);
                }
            }

            FinanceTree financeTree = getFinanceTree(presentationRole, labelRole, contextList);

            return financeTree;
        }

    }
}
