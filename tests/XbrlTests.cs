/*
 * Tests the XBRL readers on the sample filing in data/. It covers linkbase parsing, the files a
 * schema links, what Create reads from the instance, the labelled document trees, and statements
 * built either from a role or from column settings. Read loads the filing the way a caller would
 * and can record each file Xbrl reports through ReadFile. InCommaCulture switches the thread
 * culture around one action. Setting and Columns build a settings tree in code for
 * FinancialStatementInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using LorreTec.XBRLClassLibrary;
using LorreTec.XBRLClassLibrary.data;
using Xunit;

/// <summary>
/// Jobs 8 to 13 on the sample filing in data/: linkbases, schema, instance, trees and statements.
/// </summary>
public class XbrlTests
{
    private const string CashFlows = "http://info.edinet-fsa.go.jp/jp/fr/gaap/role/ConsolidatedStatementsOfCashFlows";
    private const string LabelLink = "http://www.xbrl.org/2003/role/link";
    private const string Ordering = "http://sample.test/role/Ordering";
    /// <summary>
    /// Resolved against the test assembly's folder, so data/ has to sit beside the built tests.
    /// </summary>
    private static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

    /// <summary>Reads the sample filing as a caller does: schema validation that loads the schemas.</summary>
    private static Xbrl Read(List<string> readFiles = null)
    {
        var settings = new XmlReaderSettings();
        settings.ValidationType = ValidationType.Schema;
        settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
        // An empty handler keeps validation problems from throwing, so reading continues past
        // them.
        settings.ValidationEventHandler += (sender, e) => { };
        var xbrl = new Xbrl();
        if (readFiles != null)
            xbrl.ReadFile += readFiles.Add;
        xbrl.Create(Path.Combine(Data, "sample.xbrl"), settings);
        return xbrl;
    }

    /// <summary>Runs an action on a machine culture whose decimal separator is a comma.</summary>
    private static void InCommaCulture(Action action)
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // de-DE writes decimals with a comma, so the action runs where culture-sensitive number
        // parsing differs from the invariant culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so that a failing assertion does not leave later code on de-DE.
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    /// <summary>
    /// Builds one settings node: a non-null value becomes firstFinanceData, and the children are
    /// keyed 1, 2, 3 in argument order.
    /// </summary>
    private static FinanceTree Setting(string elementID, string value, params FinanceTree[] children)
    {
        var tree = new FinanceTree { elementID = elementID };
        if (value != null)
            tree.firstFinanceData = new Taxonomy { Values = value };
        for (int i = 0; i < children.Length; i++)
            tree.childFinanceTree.Add(i + 1, children[i]);
        return tree;
    }

    private static FinancialStatementInfo Columns()
    {
        var info = new FinancialStatementInfo();
        // The first column sets the presentation role and all three context ids, and the second
        // sets only a beginning id. The third sets an unknown period id and an end id. The label
        // link role sits at the top level.
        info.setInfo(Setting("Settings", null,
            Setting("jpfr-set_ExtendedLinkRoleLabel", LabelLink),
            Setting("jpfr-set_FirstColumn", null,
                Setting("jpfr-set_ExtendedLinkRolePresentation", CashFlows),
                Setting("jpfr-set_ContextIDBeginningOfPeriod", "Prior1YearConsolidatedInstant"),
                Setting("jpfr-set_ContextIDPeriod", "CurrentYearConsolidatedDuration"),
                Setting("jpfr-set_ContextIDEndOfPeriod", "CurrentYearConsolidatedInstant")),
            Setting("jpfr-set_SecondColumn", null,
                Setting("jpfr-set_ContextIDBeginningOfPeriod", "Prior1YearConsolidatedInstant")),
            Setting("jpfr-set_ThirdColumn", null,
                Setting("jpfr-set_ContextIDPeriod", "UnknownContext"),
                Setting("jpfr-set_ContextIDEndOfPeriod", "CurrentYearConsolidatedInstant"))));
        return info;
    }

    [Fact]
    public void XmlInfoReadsALinkbaseIntoExtendedLinksByRole()
    {
        var labels = new XmlInfo(Path.Combine(Data, "sample-lab.xml"));

        Assert.Equal("サンプル ラベル", labels.Documentation);
        Assert.Equal("ja", labels.Lang);
        // XLinks is keyed by extended link role.
        XLink link = labels.XLinks[LabelLink];
        Assert.Equal("labelLink", link.linkName);
        // Locators, arcs and resources are grouped by label, each group holding a list because one
        // label can map to several entries.
        Assert.EndsWith("/data/sample.xsd#jpfr-sample_EntityName", link.locators["EntityName"].Single().href);
        // Arcs from EntityName keep document order: the default label first, then the English one.
        Assert.Equal(new[] { "label_EntityName", "label_EntityName_en" }, link.arcs["EntityName"].Select(a => a.to));
        Resource english = link.resources["label_EntityName_en"].Single();
        Assert.Equal(LanguageType.en, english.lang);
        Assert.Equal("Company name", english.name);
        Assert.Equal(LabelType.合計ラベル, link.resources["label_NetIncreaseInCash_total"].Single().LabelType);
        // Four resources share one label and are told apart by role. The expected types run in
        // document order, with the last type appearing twice.
        Assert.Equal(new[] { LabelType.標準ラベル, LabelType.期首ラベル, LabelType.期末ラベル, LabelType.期末ラベル },
            link.resources["label_CashAndCashEquivalents"].Select(r => r.LabelType).ToArray());
        Assert.Equal(LabelType.標準ラベル, link.resources["label_DocumentTitle"].Single().LabelType);

        // The reference linkbase is filed under the same link role, and its resources expose a
        // publisher and an article.
        Resource reference = new XmlInfo(Path.Combine(Data, "sample-ref.xml")).XLinks[LabelLink].resources["ref_NotesReceivable"].Single();
        Assert.Equal(ResourceType.publisherResource, reference.ResourceType);
        Assert.Equal("FSA", reference.publisher);
        Assert.Equal("17", reference.article);
    }

    [Fact]
    public void SchemaInfoKeepsEachLinkedFile()
    {
        var schema = new SchemaInfo(Path.Combine(Data, "sample.xsd"));

        // One entry per linked file: the first holds the cash flow role and more, while the second
        // holds only the label link.
        Assert.Equal(3, schema.XmlList.Count);
        Assert.Contains(CashFlows, schema.XmlList[0].XLinks.Keys);
        Assert.Equal(new[] { LabelLink }, schema.XmlList[1].XLinks.Keys);
    }

    [Fact]
    public void CreateReadsElementsRolesLinkbasesContextsAndFacts()
    {
        var readFiles = new List<string>();
        Xbrl xbrl = Read(readFiles);

        Element cash = xbrl.Elements["jpfr-sample_CashAndCashEquivalents"];
        Assert.Equal("CashAndCashEquivalents", cash.Name);
        Assert.Equal(ItemType.monetaryItemType, cash.ItemType);
        Assert.Equal(Balance.debit, cash.Balance);
        Assert.Equal(PeriodType.instant, cash.PeriodType);
        Assert.False(cash.AbstractFlg);
        Element heading = xbrl.Elements["jpfr-sample_CashFlowsHeading"];
        Assert.Equal(ItemType.stringItemType, heading.ItemType);
        Assert.Equal(PeriodType.duration, heading.PeriodType);
        Assert.True(heading.AbstractFlg);

        RoleInfo role = xbrl.xsdInfo.roleInfoes["ConsolidatedStatementsOfCashFlows"];
        // roleInfoes is keyed by the role's id, and the full role URI is kept in _roleUri.
        Assert.Equal(CashFlows, role._roleUri);
        Assert.Equal("連結キャッシュ・フロー計算書", role._definition);
        Assert.Equal(new[] { "link:presentationLink" }, role._usedOn);

        string[] linkbases = new[] { "sample-pre.xml", "sample-lab.xml", "sample-ref.xml" }.Select(f => new Uri(Path.Combine(Data, f)).AbsoluteUri).ToArray();
        // Linkbases are reported as absolute file URIs in the order presentation, label,
        // reference.
        Assert.Equal(linkbases, readFiles);
        // The reference linkbase's linkbaseRef has no role, so its type is none.
        Assert.Equal(LinkbaseType.none, xbrl.xsdInfo.xmlInfoes[linkbases[2]].LinkbaseType);
        // The presentation linkbase yields four extended links.
        Assert.Equal(4, xbrl.PresentationLinkbaseRef.ExtendedLinks.Count);
        Assert.Contains(LabelLink, xbrl.LabelLinkbaseRef.ExtendedLinks.Keys);

        Context duration = xbrl.Contexts["CurrentYearConsolidatedDuration"];
        Assert.Equal("2008-04-01", duration.StartDate);
        Assert.Equal("2009-03-31", duration.EndDate);
        Assert.Equal("2009-03-31", xbrl.Contexts["CurrentYearConsolidatedInstant"].Instant);
        // Facts are found by context id and then by element name without its prefix.
        Taxonomy fact = xbrl.Contexts["Prior1YearConsolidatedInstant"].FinanceData["CashAndCashEquivalents"];
        Assert.Equal("1000000000", fact.Values);
        // Decimals and unit stay as the instance's text.
        Assert.Equal("-6", fact.Decimals);
        Assert.Equal("JPY", fact.UnitRef);
        // The keys are sorted before comparing, so only which facts are present is checked.
        Assert.Equal(new[] { "DocumentTitle", "EntityName" }, xbrl.Contexts["DocumentInfo"].FinanceData.Keys.OrderBy(k => k));
    }

    [Fact]
    public void DocumentAndEntityTreesAreLabelledInTheLanguage()
    {
        Xbrl xbrl = Read();

        FinanceTree document = xbrl.FinanceDocument;
        // Node names are labels in the current language, while each fact's text stays in
        // firstFinanceData.
        Assert.Equal("提出書類情報", document.name);
        FinanceTree title = document.childFinanceTree.Values.Single();
        Assert.Equal("提出書類", title.name);
        Assert.Equal("有価証券報告書", title.firstFinanceData.Values);

        FinanceTree entityName = xbrl.EntityInfoDocument.childFinanceTree.Values.Single();
        Assert.Equal("サンプル株式会社", entityName.firstFinanceData.Values);
        Assert.Equal("会社名", xbrl.GetEntityName(entityName, LabelType.標準ラベル));
        // After Language changes, both GetEntityName and the tree's node names return the English
        // label.
        xbrl.Language = LanguageType.en;
        Assert.Equal("Company name", xbrl.GetEntityName(entityName, LabelType.標準ラベル));
        Assert.Equal("Company name", xbrl.EntityInfoDocument.childFinanceTree.Values.Single().name);
        // A label type the element has no resource for gives an empty string, not null.
        Assert.Equal("", xbrl.GetEntityName(entityName, LabelType.合計ラベル));
    }

    [Fact]
    public void FinanceReportOrdersLabelsAndPrunesRows()
    {
        Xbrl xbrl = Read();

        // The context ids choose which facts fill the rows, and the label link role picks the
        // labels.
        FinanceTree report = xbrl.GetFinanceReport(new[] { "CurrentYearConsolidatedInstant", "CurrentYearConsolidatedDuration" }, CashFlows, LabelLink);

        Assert.Equal("連結キャッシュ・フロー計算書", report.name);
        Assert.Equal(new[] { "現金及び現金同等物の期首残高", "現金及び現金同等物の増加額合計", "現金及び現金同等物の期末残高" },
            report.childFinanceTree.Values.Select(c => c.name));
        // Keys are the presentation order values, and with no 3 among them that row is left out of
        // the report.
        Assert.Equal(new[] { 1f, 2f, 4f }, report.childFinanceTree.Keys);
        Assert.Equal(new[] { "1500000000", "500000000", "1500000000" },
            report.childFinanceTree.Values.Select(c => c.firstFinanceData.Values));
        // The raw 500000000 divided by 10^6 gives 500, so this fact's decimals scale by six
        // places.
        Assert.Equal(500, report.childFinanceTree[2].firstFinanceData.NumericalValue);
    }

    [Fact]
    public void PresentationTreeKeepsChildrenOfOneOrderAndLeavesOutProhibitedArcs()
    {
        var linkbase = new presentationLinkbaseRef();
        // Reading under a comma culture checks that order values parse the same whatever the
        // machine culture.
        InCommaCulture(() => linkbase.Add(new XmlInfo(Path.Combine(Data, "sample-pre.xml"))));

        // The Ordering role has children with equal order and prohibited arcs: the former must all
        // stay, and the latter must be dropped.
        FinanceTree tree = linkbase.ExtendedLinks[Ordering].getFinanceTree();

        Assert.Equal(new[] { "jpfr-sample_NotesReceivable", "jpfr-sample_DocumentTitle", "jpfr-sample_EntityName" },
            tree.childFinanceTree.Values.Select(c => c.elementID));
    }

    [Fact]
    public void NumericalValueScalesByDecimals()
    {
        // 1234500 with decimals -3 is divided by 10^3 to give 1234.5, while INF leaves the value
        // unscaled.
        Assert.Equal(1234.5, new Taxonomy { Values = "1234500", Decimals = "-3" }.NumericalValue);
        Assert.Equal(12, new Taxonomy { Values = "12", Decimals = "INF" }.NumericalValue);
        // Decimals 0 leaves 1.5 unchanged even where the separator is a comma.
        InCommaCulture(() => Assert.Equal(1.5, new Taxonomy { Values = "1.5", Decimals = "0" }.NumericalValue));
    }

    [Fact]
    public void StatementFromSettingsFillsThreeColumnsByPeriodLabel()
    {
        Xbrl xbrl = Read();
        FinancialStatementInfo info = Columns();

        // Each row gets one fact per column, taken from the context that matches the row's period
        // label.
        FinanceTree report = xbrl.GetFinanceReport(info);

        FinanceTree[] rows = report.childFinanceTree.Values.ToArray();
        Assert.Equal(new[] { "1000000000", "500000000", "1500000000" }, rows.Select(r => r.firstFinanceData.Values));
        Assert.Equal("1000000000", rows[0].secondFinanceData.Values);
        // The second column sets only a beginning context, so the end-of-period row has no second
        // value.
        Assert.Null(rows[2].secondFinanceData);
        // The third column sets no beginning context, so the beginning row stays empty there while
        // the end row uses CurrentYearConsolidatedInstant.
        Assert.Null(rows[0].thirdFinanceData);
        Assert.Equal("1500000000", rows[2].thirdFinanceData.Values);
        Assert.True(report.CheckClumn(2));
        // The middle row is a period row, and only the first column resolves a period context for
        // it.
        Assert.True(rows[1].CheckClumn(1));
        Assert.False(rows[1].CheckClumn(2));
        Assert.False(report.CheckClumn(4));
    }

    [Fact]
    public void GetContextsFallsBackFromPeriodToBeginningToEnd()
    {
        Xbrl xbrl = Read();

        // One context per column: the period id if it is found, otherwise the beginning id,
        // otherwise the end id. Column 3's unknown period id and missing beginning id therefore
        // fall through to its end id.
        List<Context> contexts = xbrl.GetContexts(Columns());

        Assert.Same(xbrl.Contexts["CurrentYearConsolidatedDuration"], contexts[0]);
        Assert.Same(xbrl.Contexts["Prior1YearConsolidatedInstant"], contexts[1]);
        Assert.Same(xbrl.Contexts["CurrentYearConsolidatedInstant"], contexts[2]);
        // Unknown and empty ids return null instead of throwing.
        Assert.Null(xbrl.GetContext("UnknownContext"));
        Assert.Null(xbrl.GetContext(""));
    }
}
