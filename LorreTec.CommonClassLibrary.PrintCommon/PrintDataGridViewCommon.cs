/*
 * Renders the rows of a DataGridView as page-sized bitmaps, one page per call. The constructor
 * measures visible headers and non-null visible cells once, to fix a single header height and a
 * single row height, and records each visible column's width. Rows per page and the page count are
 * derived from those heights and the two page sizes. GetPageImage makes the bitmap and hands it to
 * setImage, which recomputes column widths, draws the header band and the page's rows through
 * wrLine, and closes the grid. Each text goes through wrCellString onto its own cell-sized bitmap,
 * so it is cut at the cell edge.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Resources;
using System.Drawing.Printing;
using Common = LorreTec.CommonClassLibrary;
using VisualStyles = System.Windows.Forms.VisualStyles;
namespace LorreTec.CommonClassLibrary.PrintCommon
{
    public class PrintDataGridViewCommon
    {
        /// <summary>
        /// Repeats the column header on pages after the first; page 1 gets a header whatever this
        /// holds.
        /// </summary>
        private bool _header;
        private Size _firstPageSize = new Size(300, 300);
        private Size _otherPageSize = new Size(300, 300);
        
        /// <summary>
        /// When set, GetPageImage crops the bitmap height to the whole rows that fit plus any
        /// header, instead of using the full page height.
        /// </summary>
        private bool _fit;
        private Bitmap _pageImage;
        private DataGridView _dataGridView;
        /// <summary>
        /// Tallest measured header text plus 1, then plus 4 pixels of padding; fixed in the
        /// constructor.
        /// </summary>
        private int _headerHeight;
        /// <summary>
        /// Tallest measured cell text plus 1, then plus 4 pixels of padding. Every printed row uses
        /// this height, so one tall cell makes all rows taller. It is at least 4, so FirstPageRow
        /// and OtherPageRow never divide by zero.
        /// </summary>
        private int _lineHeight;
        /// <summary>
        /// Width per visible column, keyed by the column object. It is filled from the grid in the
        /// constructor and then replaced by getColumnWidth on every render, so later reads, the
        /// Settle rule included, see the widths of the last rendered page.
        /// </summary>
        private Dictionary<DataGridViewColumn, int> _columnWidths = new Dictionary<DataGridViewColumn, int>();
        private WidthType _widthType;
        /// <summary>
        /// Page being rendered; setImage sets it before calling getColumnWidth, which reads it
        /// under the Ratio rule.
        /// </summary>
        private int _page;

        private Dictionary<DataGridViewColumn, int> ColumnWidths
        {
            get
            {
                return _columnWidths;
            }
        }

        public bool Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
            }
        }

        /// <summary>
        /// Counts visible columns at the time of the call, not at construction; the Average rule
        /// divides the first page width by this count.
        /// </summary>
        public int ActiveColumnCount
        {
            get
            {
                int num=0;
                foreach (DataGridViewColumn c in _dataGridView.Columns)
                {
                    if (c.Visible)
                    {
                        num++;
                    }
                }
                return num;
            }
        }
        public bool Fit
        {
            get
            {
                return _fit;
            }
            set
            {
                _fit = value;
            }
        }

        public Size FirstPageSize
        {
            get
            {
                return _firstPageSize;
            }
            set
            {
                _firstPageSize = value;
            }
        }

        public Size OtherPageSize
        {
            get
            {
                return _otherPageSize;
            }
            set
            {
                _otherPageSize = value;
            }
        }

        public Image PageImage
        {
            get
            {
                return _pageImage;
            }
        }

        /// <summary>
        /// 最初の頁の表示可能な行数
        /// </summary>
        public int FirstPageRow
        {
            get
            {
                int row = 0;
                // Whole rows that fit under the header on page 1, which always has one. With a
                // 300-pixel-high page, a 20-pixel header and 21-pixel rows, floor(280 / 21) = 13.
                row = (int)Math.Floor((double)(FirstPageSize.Height - _headerHeight) / _lineHeight);
                return row;
            }
        }

        public int OtherPageRow
        {
            get
            {
                int row=0;
                int height = OtherPageSize.Height;
                // Header height is taken off only when Header is set; with the same numbers and no
                // header, floor(300 / 21) = 14 rows fit.
                if (Header)
                {
                    height -= _headerHeight;
                }
                row = (int)Math.Floor((double)height / _lineHeight);
                return row;
            }
        }

        public int PageCount
        {
            get
            {
                int i = 1;
                int rowCount = _dataGridView.RowCount;
                int firstPageRow = FirstPageRow;
                // Page 1 always counts, even for an empty grid, and the remaining rows fill
                // further pages, rounding up. For 40 rows with 13 on page 1 and 14 on later pages,
                // 1 + ceil(27 / 14) = 3 pages. RowCount is read live, so rows added after
                // construction change the count but not the row height.
                if (rowCount > firstPageRow)
                {
                    i += (int)Math.Ceiling((double)(rowCount - firstPageRow) / OtherPageRow);
                }
                return i;
            }
        }

        public WidthType WidthType
        {
            get
            {
                return _widthType;
            }
            set
            {
                _widthType = value;
            }
        }

        //コンストラクタ
        public PrintDataGridViewCommon(DataGridView dataGridView, Size firstPageSize, Size otherPageSize)
        {
            _page = 0;
            _dataGridView = dataGridView;
            FirstPageSize = firstPageSize;
            OtherPageSize = otherPageSize;
            // The 1x1 bitmap only supplies a Graphics for MeasureString; both are disposed at the
            // end of the constructor.
            Bitmap bit = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bit);
            //列幅の取得と、ヘッダーの高さの取得
            foreach (DataGridViewColumn col in dataGridView.Columns)
            {
                if (col.Visible)
                {
                    //ヘッダーの高さは、スタイルを継承したフォントに依存する必要がある。
                    Font font = col.HeaderCell.InheritedStyle.Font;
                    SizeF sizeStr = g.MeasureString(col.HeaderText, font);
                    Size size = sizeStr.ToSize();
                    // The tallest header across visible columns wins. Hidden columns are neither
                    // measured nor given a width entry, so every later ColumnWidths lookup must
                    // skip them too.
                    int height = size.Height + 1;
                    if (_headerHeight < height)
                    {
                        _headerHeight = height;
                    }

                    ColumnWidths.Add(col, col.Width);
                }
            }
            // Padding is added after taking the maximum; wrHeader's text area is 4 pixels smaller
            // to match.
            _headerHeight += 4;

            //行幅
            //スタイルから幅を取得して、一番大きな値を行高さとする。
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // Null values are skipped, so empty cells never raise the row height; other
                    // values are measured through ToString with the cell's inherited font.
                    if (cell.Value != null)
                    {
                        if (cell.Visible)
                        {
                            Font font = cell.InheritedStyle.Font;
                            SizeF sizeStr = g.MeasureString(cell.Value.ToString(), font);
                            int height = sizeStr.ToSize().Height + 1;
                            if (_lineHeight < height)
                            {
                                _lineHeight = height;
                            }
                        }
                    }
                }
            }
            _lineHeight += 4;            
            g.Dispose();
            bit.Dispose();
        }
        /// <summary>
        /// 該当頁の印刷イメージを返します。
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public Bitmap GetPageImage(int page)
        {
            Bitmap img = null;
            // Valid pages run from 1 to PageCount inclusive; anything else, 0 included, throws
            // before any bitmap is made.
            if (page >= 1 && page <= PageCount)
            {
                if (Fit)
                {   
                    int height;
                    int width;
                    if (page == 1)
                    {   
                        // With Fit the height covers only whole rows, and the width stays the page
                        // width. For 13 rows of 21 pixels under a 20-pixel header the height is 13
                        // * 21 + 20 = 293 instead of 300.
                        height = FirstPageRow * _lineHeight + _headerHeight;
                        width = FirstPageSize.Width;
                    }
                    else
                    {
                        width = OtherPageSize.Width;
                        height = OtherPageRow * _lineHeight;
                        if (Header)
                        {
                            height += _headerHeight;
                        }
                    }
                    img = new Bitmap(width, height);
                }
                else
                {
                    if (page == 1)
                    {
                        img = new Bitmap(FirstPageSize.Width, FirstPageSize.Height);
                    }
                    else
                    {
                        img = new Bitmap(OtherPageSize.Width, OtherPageSize.Height);
                    }
                }
                //イメージを作成する。
                Graphics g = Graphics.FromImage(img);
                
                setImage(g, page);
                g.Dispose();
                // The returned bitmap is the same object that PageImage exposes afterwards.
                _pageImage = img;
            }
            else
            {
                //エラーメッセージ
                throw new System.Exception("The page number is outside the range.");
            }
            return img;
        }
        /// <summary>
        /// 印刷イメージを作成する。
        /// </summary>
        /// <param name="g"></param>
        /// <param name="page"></param>
        /// <remarks></remarks>
        private void setImage(Graphics g, int page)
        {
            int index = 0;
            int maxInd = 0;
            int y = 0;
            Pen p = new Pen(Color.Black, 1);
            // This must come before getColumnWidth, because the Ratio rule reads _page to choose
            // between the first and other page widths.
            _page = page;

            //列幅
            _columnWidths = getColumnWidth();
   
            if (page == 1) //差がないが、ロジック的な配慮
            {
                wrHeader(g); //ヘッダーの描画
                y = _headerHeight; 
                index = 0; 
                maxInd = FirstPageRow;
            }
            else
            {
                if (Header)
                {
                    wrHeader(g); //ヘッダーの描画
                    y = _headerHeight;
                }
                // Row indexes run on across pages: a page n above 1 starts after page 1's rows and
                // n - 2 full later pages. With 13 and 14 rows per page, page 3 covers indexes 27
                // up to 40, and the check below stops at the grid's row count.
                index = FirstPageRow + (page - 2) * OtherPageRow;
                maxInd = index + OtherPageRow;
            }
            int i;
            for (i = index; i < maxInd; i++)
            {
                if (i >= _dataGridView.RowCount)
                {
                    break;
                }
                wrLine(g, i, y);
                y += _lineHeight;
            }

            int width = 0;
            foreach (int w in ColumnWidths.Values)
            {
                width += w;
            }
            // Cells draw only their top and left edges, so this line closes the bottom of the last
            // row across the summed column widths.
            g.DrawLine(p, 0, y, width, y);
            p.Dispose();
        }
        /// <summary>
        /// セルに文字列を書きこむ。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="font"></param>
        /// <param name="brush"></param>
        /// <param name="size"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        private Bitmap wrCellString(string value, Font font, Brush brush, Size size, DataGridViewContentAlignment alignment)
        {
            // Drawing on a separate bitmap of the text area cuts off any text beyond it. The
            // Bitmap constructor throws for a width or height of zero or less, so columns must be
            // wider than 4 pixels.
            Bitmap img = new Bitmap(size.Width, size.Height);
            Graphics g = Graphics.FromImage(img);
            Point point;
            //文字の大きさを取得
            SizeF sizeStr = g.MeasureString(value, font);
            switch (alignment)
            {
                case DataGridViewContentAlignment.TopLeft:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Top, HorizontalAlignment.Left);
                    break;
                case DataGridViewContentAlignment.TopCenter:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Top, HorizontalAlignment.Center);
                    break;
                case DataGridViewContentAlignment.TopRight:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Top, HorizontalAlignment.Right);
                    break;
                case DataGridViewContentAlignment.MiddleLeft:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Center, HorizontalAlignment.Left);
                    break;
                case DataGridViewContentAlignment.MiddleCenter:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Center, HorizontalAlignment.Center);
                    break;
                case DataGridViewContentAlignment.MiddleRight:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Center, HorizontalAlignment.Right);
                    break;
                case DataGridViewContentAlignment.BottomLeft:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Bottom, HorizontalAlignment.Left);
                    break;
                case DataGridViewContentAlignment.BottomCenter:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Bottom, HorizontalAlignment.Center);
                    break;
                case DataGridViewContentAlignment.BottomRight:
                    point = getPoint(size, sizeStr, VisualStyles.VerticalAlignment.Bottom, HorizontalAlignment.Right);
                    break;
                default:
                    // An unmatched alignment draws at the top-left corner without the padding
                    // calculation.
                    point = new Point(0, 0);
                    break;
            }
            g.DrawString(value, font, brush, point);
            g.Dispose();
            return img;
        }

        protected Point getPoint(Size size, SizeF sizeStr, VisualStyles.VerticalAlignment vAlignment, HorizontalAlignment hAlignment)
        {
            // Same placement as PrintCommon.getPoint. For a 96x17 text area and text measured as
            // 30.6x12.2 (padded to 31x13), MiddleRight gives x = 65 and y = 2.
            Size sizetmp = sizeStr.ToSize();
            sizetmp.Height += 1;
            sizetmp.Width += 1;
            Point point = new Point(0, 0);
            int x = 0;
            int y = 0;

            switch (vAlignment)
            {
                case System.Windows.Forms.VisualStyles.VerticalAlignment.Top:
                    y = 0;
                    break;
                case System.Windows.Forms.VisualStyles.VerticalAlignment.Center:
                    y = (int)((size.Height - sizetmp.Height) / (double)2);
                    break;
                case System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom:
                    y = size.Height - sizetmp.Height;
                    break;
                default:
                    y = 0;
                    break;
            }
            switch (hAlignment)
            {
                case HorizontalAlignment.Left:
                    x = 0;
                    break;
                case HorizontalAlignment.Center:
                    x = (int)((size.Width - sizetmp.Width) / (double)2);
                    break;
                case HorizontalAlignment.Right:
                    x = size.Width - sizetmp.Width;
                    break;
                default:
                    x = 0;
                    break;
            }
            point.X = x;
            point.Y = y;
            return point;

        }
        /// <summary>
        /// データテーブルの一行を書く。
        /// </summary>
        /// <param name="g"></param>
        /// <param name="index"></param>
        /// <param name="y"></param>
        /// <remarks></remarks>
        private void wrLine(Graphics g, int index, int y)
        {
            int x = 0;
            DataGridViewRow row = _dataGridView.Rows[index];
            //セルの大きさのグラフィックにセルの文字列を書く。
            Pen p = new Pen(Color.Black, 1);
            //データ行を書く。
            foreach (DataGridViewCell cell in row.Cells)
            {
                if (cell.Visible)
                {
                    DataGridViewColumn col = _dataGridView.Columns[cell.ColumnIndex]; //ColumnIdではNG
                    Font font = cell.InheritedStyle.Font;
                    DataGridViewContentAlignment alignment = cell.InheritedStyle.Alignment;
                    // The column object, not its index, keys ColumnWidths, so this is the width
                    // getColumnWidth set for the current page.
                    int width = ColumnWidths[col];
                    Rectangle rect = new Rectangle(x, y, width, _lineHeight);
                    // The text area is the cell minus 4 pixels each way and is drawn at an offset
                    // of 4, so text starts 4 pixels inside the top-left border and runs to the
                    // cell's right and bottom edges.
                    Size size = new Size(width - 4, _lineHeight - 4);
                    //色々なセルの属性値の取得
                    Color color = cell.InheritedStyle.ForeColor;
                    SolidBrush brush = new SolidBrush(color);
                    Color backColor = cell.InheritedStyle.BackColor;
                    SolidBrush backBrush = new SolidBrush(backColor);
                    // The background is filled first so that the borders and text land on top.
                    // Each cell draws only its top and left edges, leaving its right edge to the
                    // next cell or to the line after the loop.
                    g.FillRectangle(backBrush, rect);
                    g.DrawLine(p, rect.X, rect.Y, rect.Right, rect.Y);
                    g.DrawLine(p, rect.X, rect.Y, rect.X, rect.Bottom);

                    Bitmap img = wrCellString(Convert.ToString(cell.Value), font, brush, size, alignment);
                    g.DrawImage(img, x + 4, y + 4);
                    img.Dispose();
                    brush.Dispose();
                    backBrush.Dispose();
                    x += ColumnWidths[col];
                }
            }
            // After the loop x is the row's total width, and x - 1 keeps the right border inside
            // the last column.
            g.DrawLine(p, x - 1, y, x - 1, y + _lineHeight);
            p.Dispose();
        }
        private void wrHeader(Graphics g)
        {
            int x = 0;
            Pen p = new Pen(Color.Black, 1);
            foreach (DataGridViewColumn col in _dataGridView.Columns)
            {
                if (col.Visible)
                {
                    Font font = col.HeaderCell.InheritedStyle.Font;
                    int width = ColumnWidths[col];
                    // Header cells sit at y = 0 with the header height; their text area is also 4
                    // pixels smaller than the cell but is inset by 2, not the 4 used for data
                    // rows.
                    Rectangle rect = new Rectangle(x, 0, width, _headerHeight);
                    DataGridViewContentAlignment alignment = col.HeaderCell.InheritedStyle.Alignment;
                    Size size = new Size(width - 4, _headerHeight - 4);
                    //色々なセルの属性値の取得
                    Color color = col.HeaderCell.InheritedStyle.ForeColor;
                    SolidBrush brush = new SolidBrush(color);
                    Color backColor = col.HeaderCell.InheritedStyle.BackColor;
                    SolidBrush backBrush = new SolidBrush(backColor);
                    g.FillRectangle(backBrush, rect);
                    g.DrawLine(p, rect.X, rect.Y, rect.Right, rect.Y);
                    g.DrawLine(p, rect.X, rect.Y, rect.X, rect.Bottom);

                    Bitmap img = wrCellString(col.HeaderText, font, brush, size, alignment);
                    g.DrawImage(img, x + 2, 2);
                    img.Dispose();
                    brush.Dispose();
                    backBrush.Dispose();
                    x += ColumnWidths[col];
                }
            }
            // Closes the right edge of the header band. Its bottom edge comes from the first row's
            // top line or, on a page without rows, from setImage's closing line.
            g.DrawLine(p, x - 1, 0, x - 1, _headerHeight);
            p.Dispose();
        }
        /// <returns></returns>
        /// <remarks>列幅は、比率のものにする。すなわち、開始時に列幅を指定している。だたし別のタイプで表示する。</remarks>
        private Dictionary<DataGridViewColumn, int> getColumnWidth()
        {
            // Ratio and the default rule build this fresh dictionary; Settle returns ColumnWidths
            // itself, so setImage assigns _columnWidths back to the same object.
            Dictionary<DataGridViewColumn, int> widths = new Dictionary<DataGridViewColumn, int>();
            int colW = 0;
            switch (WidthType)
            {
                case WidthType.Ratio:
                    int sum = 0;
                    foreach (DataGridViewColumn col in _dataGridView.Columns)
                    {
                        if (col.Visible)
                        {
                            sum += col.Width;
                        }
                    }
                    foreach (DataGridViewColumn col in _dataGridView.Columns)
                    {
                        if (col.Visible)
                        {
                            int w;
                            if (_page == 1)
                            {
                                w = FirstPageSize.Width;
                            }
                            else
                            {
                                w = OtherPageSize.Width;
                            }
                            // Each visible column gets its proportional share of the page width,
                            // rounded down. Widths 100, 50 and 50 on a 300-pixel page give 150, 75
                            // and 75, while three 100-pixel columns on a 200-pixel page give 66
                            // each, leaving 2 pixels.
                            colW = (int)Math.Floor((double)(w * col.Width) / sum);
                            widths.Add(col, colW);
                        }
                    }
                    break;
                case WidthType.Settle:
                    widths = ColumnWidths;
                    break;
                default:
                    // Average and any unlisted value split FirstPageSize.Width equally on every
                    // page, including pages sized by OtherPageSize; three visible columns on a
                    // 300-pixel page get 100 each.
                    colW = (int)Math.Floor((double)FirstPageSize.Width / ActiveColumnCount);
                    foreach (DataGridViewColumn col in _dataGridView.Columns)
                    {
                        if (col.Visible)
                        {
                            widths.Add(col, colW);
                        }
                    }
                    break;
            }
            return widths;
        }
    }
    
}
