/*
 * Checks how PrintDataGridViewCommon pages and lays out a grid, and where PrintCommon.DrawString
 * puts text, by reading pixels of the rendered bitmaps. Grid builds a two-column grid with widths
 * 100 and 300. IsBlack tests one pixel so that column borders can be located on a page image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LorreTec.CommonClassLibrary.PrintCommon;
using Xunit;

/// <summary>
/// Jobs 4 and 5: a DataGridView laid out as page images, and text drawn at an alignment.
/// </summary>
public class PrintTests
{
    private static DataGridView Grid(int rows)
    {
        var grid = new DataGridView();
        grid.Columns.Add("a", "A");
        grid.Columns.Add("b", "B");
        grid.Columns[0].Width = 100;
        grid.Columns[1].Width = 300;
        // Otherwise the grid holds an extra new-row line that would count toward the rows to
        // print.
        grid.AllowUserToAddRows = false;
        for (int i = 0; i < rows; i++)
            grid.Rows.Add("a" + i, "b" + i);
        return grid;
    }

    private static bool IsBlack(Bitmap image, int x, int y)
    {
        return image.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
    }

    [Fact]
    public void PagesHoldEveryRowAndAPageOutOfRangeThrows()
    {
        var print = new PrintDataGridViewCommon(Grid(30), new Size(800, 300), new Size(800, 200));

        // Page 1 holds FirstPageRow rows and every later page holds OtherPageRow, so the count is
        // one plus the rest rounded up. With 10 and 7, for instance, 30 rows give 1 + ceil(20 / 7)
        // = 4.
        int others = (int)Math.Ceiling((30 - print.FirstPageRow) / (double)print.OtherPageRow);
        Assert.Equal(1 + others, print.PageCount);
        Assert.True(print.PageCount > 2);
        Bitmap first = print.GetPageImage(1);
        Assert.Equal(new Size(800, 300), first.Size);
        // GetPageImage also keeps the bitmap it rendered in PageImage.
        Assert.Same(first, print.PageImage);
        Bitmap last = print.GetPageImage(print.PageCount);
        // The first page takes the first size and later pages take the second.
        Assert.Equal(new Size(800, 200), last.Size);
        Assert.Same(last, print.PageImage);
        // Page numbers start at 1, and both 0 and PageCount + 1 throw.
        Assert.Throws<Exception>(() => print.GetPageImage(0));
        Assert.Throws<Exception>(() => print.GetPageImage(print.PageCount + 1));
    }

    [Theory]
    [InlineData(WidthType.Average, 400)]
    [InlineData(WidthType.Ratio, 200)]
    [InlineData(WidthType.Settle, 100)]
    public void WidthTypeSetsWhereTheSecondColumnStarts(WidthType widthType, int secondColumn)
    {
        var print = new PrintDataGridViewCommon(Grid(3), new Size(800, 300), new Size(800, 300));
        print.WidthType = widthType;

        Bitmap page = print.GetPageImage(1);

        // The second column's left border is black in the top row. It sits at 400 for Average (800
        // / 2), at 200 for Ratio (800 × 100 / 400) and at 100 for Settle (the grid's own width);
        // the other two positions stay non-black.
        foreach (int x in new[] { 100, 200, 400 })
            Assert.Equal(x == secondColumn, IsBlack(page, x, 2));
    }

    [Fact]
    public void HeaderAndFitShapeTheLaterPages()
    {
        var print = new PrintDataGridViewCommon(Grid(40), new Size(800, 300), new Size(800, 300));
        // Fit and Header both change later pages, so OtherPageRow is read before Header is
        // switched on and again after it.
        print.Fit = true;
        int withoutHeader = print.OtherPageRow;
        Bitmap plain = print.GetPageImage(2);
        print.Header = true;
        Bitmap headed = print.GetPageImage(2);

        // With Header on, later pages repeat the header and hold as many rows as the first page.
        Assert.Equal(print.FirstPageRow, print.OtherPageRow);
        Assert.True(withoutHeader > print.OtherPageRow);
        Assert.Equal(print.GetPageImage(1).Height, headed.Height);
        // With Fit, the page height shrinks to what is drawn, below the 300 given, and matches
        // page 1.
        Assert.True(headed.Height < 300);
        Assert.NotEqual(plain.GetPixel(50, 2), headed.GetPixel(50, 2));
        // The pixel at (50, 2) differs from the page without a header but matches page 1, where
        // the header row is drawn.
        Assert.Equal(print.GetPageImage(1).GetPixel(50, 2), headed.GetPixel(50, 2));
    }

    [Theory]
    [InlineData(ContentAlignment.TopLeft, 0, 0)]
    [InlineData(ContentAlignment.MiddleCenter, 1, 1)]
    [InlineData(ContentAlignment.BottomRight, 2, 2)]
    public void DrawStringPlacesTheTextAtTheAlignment(ContentAlignment alignment, int column, int row)
    {
        // 300 × 150 splits into a 3 × 3 grid of 100 × 50 cells, and each alignment must land
        // wholly in one cell.
        var image = new Bitmap(300, 150);
        using (Graphics g = Graphics.FromImage(image))
        using (var font = new Font(FontFamily.GenericSansSerif, 12))
            PrintCommon.DrawString(g, "MMM", font, alignment);

        int drawn = 0;
        for (int x = 0; x < 300; x++)
            for (int y = 0; y < 150; y++)
                if (image.GetPixel(x, y).A != 0)
                {
                    Assert.Equal(column, x / 100);
                    Assert.Equal(row, y / 50);
                    drawn++;
                }
        Assert.True(drawn > 0);
    }
}
