/*
 * Loads an XBRL instance with schema validation, builds the statement tree for one presentation
 * role and set of context ids, and renders it as page images. Main reads its arguments in this
 * order: instance path, role, comma-separated contexts and output folder. AddRows walks the tree
 * depth-first into a two-column grid, and PrintDataGridViewCommon then lays that grid out as PNG
 * pages.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using LorreTec.CommonClassLibrary.PrintCommon;
using LorreTec.XBRLClassLibrary;

namespace LorreTec.Example
{
    /// <summary>
    /// Reads a filing, prints one statement's rows and saves them as page images.
    /// Arguments: instance path, presentation role, context ids (comma separated), output folder.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Schema validation is the caller's part: it loads the schemas the instance names.
            var settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            // ProcessSchemaLocation makes the reader load the schemas named by schemaLocation
            // attributes in the instance; without it there are no schemas to validate against.
            settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
            // With a handler attached, validation problems go to standard error and reading
            // carries on instead of throwing.
            settings.ValidationEventHandler += (sender, e) => Console.Error.WriteLine(e.Message);

            var xbrl = new Xbrl();
            xbrl.Create(args[0], settings);
            FinanceTree statement = xbrl.GetFinanceReport(args[2].Split(','), args[1], "http://www.xbrl.org/2003/role/link");

            var grid = new DataGridView();
            // Otherwise the grid keeps an empty new-row line, which would be laid out as a blank
            // row.
            grid.AllowUserToAddRows = false;
            grid.Columns.Add("label", "Label");
            grid.Columns.Add("value", "Value");
            grid.Columns[0].Width = 300;
            AddRows(statement, 0, grid);

            Directory.CreateDirectory(args[3]);
            var print = new PrintDataGridViewCommon(grid, new Size(600, 400), new Size(600, 400));
            print.WidthType = WidthType.Ratio;
            // Pages are numbered from 1 to PageCount inclusive.
            for (int page = 1; page <= print.PageCount; page++)
            {
                string file = Path.Combine(args[3], "page" + page + ".png");
                print.GetPageImage(page).Save(file, ImageFormat.Png);
                Console.WriteLine("Saved " + file);
            }
        }

        private static void AddRows(FinanceTree tree, int depth, DataGridView grid)
        {
            // Two spaces per level, so a grandchild of the root gets four leading spaces.
            string label = new string(' ', depth * 2) + tree.name;
            // A node without a first-column fact shows an empty value.
            string value = tree.firstFinanceData == null ? "" : tree.firstFinanceData.Values;
            Console.WriteLine(label + "\t" + value);
            grid.Rows.Add(label, value);
            // Children follow childFinanceTree's enumeration order, so each parent's row comes
            // before its children's rows.
            foreach (FinanceTree child in tree.childFinanceTree.Values)
                AddRows(child, depth + 1, grid);
        }
    }
}
