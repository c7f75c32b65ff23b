/*
 * Enumerations naming XBRL link base, link, arc, period, balance, item, language, label, resource
 * and use kinds. Every one except LinkType ends in a none member.
 */
namespace LorreTec.XBRLClassLibrary.data
{
    //LinkBase種別
    public enum LinkbaseType
    {
        PresentationLinkbaseRef,
        LabelLinkbaseRef,
        CalculationLinkbaseRef,
        DefinitionLinkbaseRef,
        ReferenceLinkbaseRef,
        FootnoteLinkbaseRef,
        /// <summary>
        /// none is not zero: it follows the other members (value 6 here), so default(LinkbaseType)
        /// is PresentationLinkbaseRef.
        /// </summary>
        none
    }
    //Xlink種別
    public enum LinkType
    {
        LocatorType,
        ArcType,
        ResourceType
    }
    //ArcRole種別
    public enum ArcType
    {
        presentationArc,
        calculationArc,
        definitionArc,
        labelArc,
        referenceArc,
        footnoteArc,
        none
    }
    //xbrli:Period
    public enum PeriodType
    {
        /// <summary>
        /// default(PeriodType) is instant, not none.
        /// </summary>
        instant,
        duration,
        none
    }
    //xbrli:Balance
    public enum Balance
    {
        debit,
        credit,
        none
    }
    //xbrli:item種別
    public enum ItemType
    {
        stringItemType,
        monetaryItemType,
        none
    }
    //言語種別
    public enum LanguageType
    {
        ja,
        en,
        none
    }
    //ラベル種別
    public enum LabelType
    {
        /// <summary>
        /// Member names are Japanese label kinds, and Enum.ToString and Enum.Parse use them exactly
        /// as written.
        /// </summary>
        標準ラベル,
        合計ラベル,
        冗長ラベル,
        期首ラベル,
        期末ラベル,
        負値ラベル,
        期首負値ラベル,
        期末負値ラベル,
        正値負値ラベル,
        期首正値負値ラベル,
        期末正値負値ラベル,
        ドキュメンテーション,
        none
    }
    public enum ResourceType
    {
        labelResource,
        publisherResource,
        none
    }
    public enum UseType
    {
        optional,
        required,
        prohibited,
        none
    }
}
