/*
 * Tests the small shared helpers: row checks on a DataTable, enum name lookup, and the add-to
 * methods that create a null outer collection through a ref argument. It also covers the config
 * round trip through file URIs and URI path joining. Each test stands alone, and the config tests
 * write a uniquely named temp file that a finally block deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using LorreTec.CommonClassLibrary;
using LorreTec.CommonClassLibrary.DbCommon;
using LorreTec.CommonClassLibrary.FileCommon;
using Xunit;

/// <summary>
/// Jobs 1, 2, 3, 6 and 7: the small common helpers.
/// </summary>
public class CommonTests
{
    /// <summary>
    /// Marked Serializable so ConfigFileCommon can write it. Its fields cover a string, a number, a
    /// list, an enum and an object-typed field, and that last field tests which runtime types Load
    /// accepts.
    /// </summary>
    [Serializable]
    public class SampleConfig : ConfigInfo
    {
        public string Name;
        public int Count;
        public List<string> Items;
        public DayOfWeek Day;
        public object Extra;
    }

    [Fact]
    public void RowDataCheckTellsAValueFromDBNullAndAMissingColumn()
    {
        var table = new DataTable();
        table.Columns.Add("name", typeof(string));
        table.Columns.Add("note", typeof(string));
        // The second column holds DBNull, which the check must tell apart from a real string
        // value.
        DataRow row = table.Rows.Add("a", DBNull.Value);

        Assert.True(DBCommon.RowDataCheck(row, "name"));
        Assert.False(DBCommon.RowDataCheck(row, "note"));
        // A column that is not in the table gives false rather than an exception.
        Assert.False(DBCommon.RowDataCheck(row, "missing"));
    }

    [Fact]
    public void ExistentMatchesAnEnumNameInAnyCase()
    {
        // The match ignores case: "monday" and "FRIDAY" both count, while a name outside the enum
        // does not.
        Assert.True(EnumEx.Existent(typeof(DayOfWeek), "monday"));
        Assert.True(EnumEx.Existent(typeof(DayOfWeek), "FRIDAY"));
        Assert.False(EnumEx.Existent(typeof(DayOfWeek), "Funday"));
    }

    [Fact]
    public void AddToMethodsCreateANullCollectionAndGroupValuesByKey()
    {
        Hashtable table = null;
        // The table starts null. Passing it by ref lets the helper create the Hashtable and write
        // it back, so the second call appends to the same list.
        CollectionsCommon.HashtableAddToList<string>(ref table, "k", "a");
        CollectionsCommon.HashtableAddToList<string>(ref table, "k", "b");
        Assert.Equal(new[] { "a", "b" }, (List<string>)table["k"]);

        Dictionary<string, List<int>> lists = null;
        CollectionsCommon.DictionaryAddToList(ref lists, "k", 1);
        // The plain list variant keeps duplicates, so adding 1 twice under "k" gives [1, 1].
        CollectionsCommon.DictionaryAddToList(ref lists, "k", 1);
        CollectionsCommon.DictionaryAddToList(ref lists, "j", 2);
        Assert.Equal(new[] { 1, 1 }, lists["k"]);
        Assert.Equal(new[] { 2 }, lists["j"]);

        Dictionary<string, Dictionary<int, string>> inner = null;
        CollectionsCommon.DictionaryAddToDictionary(ref inner, "k", 1, "a");
        CollectionsCommon.DictionaryAddToDictionary(ref inner, "k", 2, "b");
        Assert.Equal("b", inner["k"][2]);

        Dictionary<string, SortedDictionary<int, string>> sorted = null;
        CollectionsCommon.DictionaryAddToSortedDictionary(ref sorted, "k", 3, "c");
        CollectionsCommon.DictionaryAddToSortedDictionary(ref sorted, "k", 1, "a");
        // The inner SortedDictionary orders by key, so inserting 3 and then 1 yields the values a,
        // c.
        Assert.Equal(new[] { "a", "c" }, sorted["k"].Values);
    }

    [Fact]
    public void DictionaryAddToListNSkipsARepeatedValue()
    {
        Dictionary<string, List<int>> lists = null;
        CollectionsCommon.DictionaryAddToListN(ref lists, "k", 1);
        CollectionsCommon.DictionaryAddToListN(ref lists, "k", 2);
        // The N variant skips a value the list already holds: adding 1, 2, 1 ends as [1, 2].
        CollectionsCommon.DictionaryAddToListN(ref lists, "k", 1);

        Assert.Equal(new[] { 1, 2 }, lists["k"]);
    }

    [Fact]
    public void DictionaryAddToDictionaryRefusesARepeatedInnerKey()
    {
        Dictionary<string, Dictionary<int, string>> inner = null;
        CollectionsCommon.DictionaryAddToDictionary(ref inner, "k", 1, "a");

        // Adding inner key 1 again under "k" throws ArgumentException rather than overwriting "a".
        Assert.Throws<ArgumentException>(() => CollectionsCommon.DictionaryAddToDictionary(ref inner, "k", 1, "b"));
    }

    [Fact]
    public void SaveAndLoadRoundTripAConfigInfo()
    {
        // A GUID file name keeps runs apart. The path becomes a file URI because Save and Load
        // take a URI string.
        string uri = new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config")).AbsoluteUri;
        try
        {
            // Non-ASCII text and a double array in the object field check that both survive the
            // round trip.
            Assert.True(ConfigFileCommon.Save(uri, new SampleConfig { Name = "会社", Count = 3, Items = new List<string> { "a" }, Day = DayOfWeek.Friday, Extra = new[] { 1.5 } }));
            var loaded = (SampleConfig)ConfigFileCommon.Load(uri);

            Assert.Equal("会社", loaded.Name);
            Assert.Equal(3, loaded.Count);
            Assert.Equal(new[] { "a" }, loaded.Items);
            Assert.Equal(DayOfWeek.Friday, loaded.Day);
            Assert.Equal(new[] { 1.5 }, loaded.Extra);
        }
        finally
        {
            // File.Delete needs a local path, so the URI is converted back.
            File.Delete(new Uri(uri).LocalPath);
        }
    }

    [Fact]
    public void LoadRefusesATypeThatIsNoConfigValue()
    {
        string uri = new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config")).AbsoluteUri;
        try
        {
            // A StringBuilder in the object field saves without complaint, but Load refuses it
            // with a SerializationException.
            ConfigFileCommon.Save(uri, new SampleConfig { Extra = new StringBuilder("text") });

            Assert.Throws<SerializationException>(() => ConfigFileCommon.Load(uri));
        }
        finally
        {
            File.Delete(new Uri(uri).LocalPath);
        }
    }

    [Fact]
    public void LoadOfAMissingFileGivesNull()
    {
        string uri = new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config")).AbsoluteUri;

        // A file that was never written loads as null rather than throwing.
        Assert.Null(ConfigFileCommon.Load(uri));
    }

    [Fact]
    public void JoinPathResolvesARelativePathAgainstTheBase()
    {
        // "../a-lab.xml" climbs out of x/ into the filing folder. An absolute second argument
        // replaces the base entirely, fragment included.
        Assert.Equal("file:///data/filing/a-lab.xml", FileCommon.joinPath("file:///data/filing/x/a.xsd", "../a-lab.xml").AbsoluteUri);
        Assert.Equal("http://host/b.xsd#id", FileCommon.joinPath("file:///data/a.xsd", "http://host/b.xsd#id").AbsoluteUri);
    }
}
