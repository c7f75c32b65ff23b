/*
 * Defines three kinds of link item read from a linkbase: locators that point at an element through
 * an href, arcs that join two labels, and resources that carry label text or reference details.
 * Each constructor stamps linkType, so a LinkItem records which subclass it is. Locator splits its
 * href at '#' into file and element id. Arc and Resource map XLink local names and role segments
 * to enum values through switch tables and return none for anything unknown.
 */
using System;
using System.Linq;

namespace LorreTec.XBRLClassLibrary.data
{
    /// <summary>
    /// リンク情報のスーパークラス
    /// </summary>
    public class LinkItem
    {
        public LinkType linkType;
    }

    /// <summary>
    /// ロケータ
    /// </summary>
    public class Locator : LinkItem
    {
        public String label = "";
        public String href = "";

        public Locator()
        {
            linkType = LinkType.LocatorType;
        }

        /// <summary>
        /// Only an href with exactly one '#' yields a part. For example, 'x.xsd#Sales' gives
        /// 'x.xsd', while an href with no '#' or with two gives an empty string.
        /// </summary>
        public string XSD
        {
            get
            {
                string xsd = "";
                string href = this.href;
                string[] strA = href.Split('#');
                if (strA.Length == 2)
                {
                    xsd = strA[0];
                }
                return xsd;
            }
        }
        /// <summary>
        /// The part after '#', e.g. 'Sales' from 'x.xsd#Sales', is the element name that
        /// ExtendedLink uses as the key everywhere else.
        /// </summary>
        public string Id
        {
            get
            {
                string id = "";
                string href = this.href;
                string[] strA = href.Split('#');
                if (strA.Length == 2)
                {
                    id = strA[1];
                }
                return id;
            }
        }
    }

    /// <summary>
    /// arc情報
    /// </summary>
    public class Arc : LinkItem
    {
        private ArcType _arcType = ArcType.none;
        
        public string from = "";
        public string to = "";
        public string arcrole = "";
        /// <summary>
        /// order is the sort key among siblings in PresentationExtendedLink. order, weight and
        /// priority stay 0 and use stays none when the row lacks them.
        /// </summary>
        public float order = 0;
        public float weight = 0;
        public string preferredLabel = "";
        public UseType use = UseType.none;
        public float priority;

        public ArcType arcType { get { return _arcType; } set { _arcType = value; } }

        public Arc()
        {
            linkType = LinkType.ArcType;
        }

        /// <summary>
        /// Arcの種類を返す
        /// </summary>
        /// <param name="arcType">arctype</param>
        /// <returns>arcTypeの種類</returns>
        public static ArcType GetArcType(string arcType)
        {
            ArcType result = ArcType.none;
            switch (arcType)
            {
                case "presentationArc"://表示（数字の並びを含むXBRL定義要素の相互関係）
                    result = ArcType.presentationArc;
                    break;
                case "calculationArc"://計算（計算式）
                    result = ArcType.calculationArc;
                    break;
                case "definitionArc"://定義ラベル
                    result = ArcType.definitionArc;
                    break;
                case "labelArc"://ラベル（ 連結BS、株主資本等変動計算書 等）
                    result = ArcType.labelArc;
                    break;
                case "referenceArc"://参照
                    result = ArcType.referenceArc;
                    break;
                case "footnoteArc"://脚注
                    result = ArcType.footnoteArc;
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Resource
    /// </summary>
    public class Resource : LinkItem
    {
        /// <summary>
        /// labelResource for label and footnote rows and publisherResource for every other resource
        /// table, as set by XmlInfo.setResource.
        /// </summary>
        public ResourceType ResourceType = data.ResourceType.none;

        /// <summary>
        /// Full role URI. LabelType reads its last path segment.
        /// </summary>
        public string role = "";
        public string id = "";
        public LanguageType lang = LanguageType.none;
        public string label = "";
        //ラベル用
        public string name = "";
        //リファレンス用
        public string publisher = "";
        public string issueDate = "";
        public string chapter = "";
        public string article = "";
        public string paragraph = "";
        public string subParagraph = "";
        public string appendix = "";
        public string number = "";
        public string example = "";

        public Resource()
        {
            linkType = LinkType.ResourceType;
        }

        /// <summary>
        /// labelのタイプを返す
        /// </summary>
        /// <param name="labelName">labelName</param>
        /// <returns>label. 指定されていない場合はLabelType.none</returns>
        public static LabelType GetLabelType(string labelName)
        {
            LabelType result = LabelType.none;
            switch (labelName)
            {
                case "label":
                    result = LabelType.標準ラベル;
                    break;
                case "totalLabel":
                    result = LabelType.合計ラベル;
                    break;
                case "verboseLabel":
                    result = LabelType.冗長ラベル;
                    break;
                case "periodStartLabel":
                    result = LabelType.期首ラベル;
                    break;
                case "periodEndLabel":
                    result = LabelType.期末ラベル;
                    break;
                case "negativeLabel":
                    result = LabelType.負値ラベル;
                    break;
                case "periodStartNegativeLabel":
                    result = LabelType.期首負値ラベル;
                    break;
                case "periodEndNegativeLabel":
                    result = LabelType.期末負値ラベル;
                    break;
                case "positiveOrNegativeLabel":
                    result = LabelType.正値負値ラベル;
                    break;
                case "periodStartPositiveOrNegativeLabel":
                    result = LabelType.期首正値負値ラベル;
                    break;
                case "periodEndPositiveOrNegativeLabel":
                    result = LabelType.期末正値負値ラベル;
                    break;                
                case "documentation":
                    result = LabelType.ドキュメンテーション;
                    break;
                default:
                    result = LabelType.none;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Derived on each read from role. For example, '.../role/periodEndLabel' gives 期末ラベル, and
        /// a role that was never set gives none without splitting.
        /// </summary>
        public LabelType LabelType
        {
            get
            {
                LabelType labelType = data.LabelType.none;
                if (this.role != "")
                {
                    string role = this.role;
                    string[] roleArray = role.Split('/');
                    string labelName = roleArray[roleArray.Length - 1];
                    labelType = GetLabelType(labelName);
                }
                return labelType;
            }
        }
    }
}
