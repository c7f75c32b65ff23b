/*
 * Places a string at one of nine anchor positions on a drawing surface and draws it in black.
 * DrawString measures the text with the surface's own Graphics and maps the ContentAlignment to a
 * vertical and a horizontal choice. getPoint then turns those two choices into the top-left
 * drawing point inside the visible clip bounds. The WidthType enum declared here is read by
 * PrintDataGridViewCommon to choose how printed column widths are computed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Drawing.Printing;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace LorreTec.CommonClassLibrary.PrintCommon
{
    #region Enum
    /// <summary>
    /// Selects the rule in PrintDataGridViewCommon.getColumnWidth. Ratio scales each visible
    /// column's width to the page width, and Settle keeps the widths already held. Any other value,
    /// Average included, splits the first page width equally among the visible columns.
    /// </summary>
    public enum WidthType
    {
        Average,
        Ratio,
        Settle
    }
    #endregion
    public class PrintCommon
    {
        #region Method

        #region 計算用関数
        /// <summary>
        /// 
        /// </summary>
        /// <param name="g"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="alignment"></param>
        public static void DrawString(Graphics g, string text, Font font, ContentAlignment alignment)
        {
            // The target area is the visible clip bounds truncated to whole pixels, so a clip
            // region set on g narrows where the text can be aligned.
            Size sizeImg = g.VisibleClipBounds.Size.ToSize();
            SizeF sizeStr = g.MeasureString(text, font);
            Point point;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Top, HorizontalAlignment.Left);
                    break;
                case ContentAlignment.TopCenter:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Top, HorizontalAlignment.Center);
                    break;
                case ContentAlignment.TopRight:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Top, HorizontalAlignment.Right);
                    break;
                case ContentAlignment.MiddleLeft:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Center, HorizontalAlignment.Left);
                    break;
                case ContentAlignment.MiddleCenter:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Center, HorizontalAlignment.Center);
                    break;
                case ContentAlignment.MiddleRight:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Center, HorizontalAlignment.Right);
                    break;
                case ContentAlignment.BottomLeft:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom, HorizontalAlignment.Left);
                    break;
                case ContentAlignment.BottomCenter:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom, HorizontalAlignment.Center);
                    break;
                case ContentAlignment.BottomRight:
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom, HorizontalAlignment.Right);
                    break;
                default:
                    // Values outside the nine named anchors fall back to the same position as
                    // TopLeft.
                    point = getPoint(sizeImg, sizeStr, System.Windows.Forms.VisualStyles.VerticalAlignment.Top, HorizontalAlignment.Left);
                    break;
            }
            g.DrawString(text, font, Brushes.Black, point);
        }

        /// <summary>
        /// Returns the top-left point for text of the measured size inside an area of the given
        /// size; nothing is clamped, so the point goes negative when the text is larger than the
        /// area.
        /// </summary>
        private static Point getPoint(Size size, SizeF sizeStr, VisualStyles.VerticalAlignment vAlignment, HorizontalAlignment hAlignment)
        {
            Size sizetmp = sizeStr.ToSize();
            // The measured size is truncated to whole pixels and then padded by one pixel on each
            // axis. For a 100x50 area and text measured as 40.3x12.6 the padded size is 41x13, so
            // Right gives x = 59 and Bottom gives y = 37.
            sizetmp.Height += 1;
            sizetmp.Width += 1;
            Point point = new Point(0, 0);
            int x = 0;
            int y = 0;

            switch (vAlignment)
            {
                case VisualStyles.VerticalAlignment.Top:
                    y = 0;
                    break;
                case VisualStyles.VerticalAlignment.Center:
                    // Centering halves the free space as a double and casts back, truncating
                    // toward zero: with the numbers above, Center gives x = (100 - 41) / 2 = 29.5,
                    // stored as 29.
                    y = (int)((size.Height - sizetmp.Height) / (double)2);
                    break;
                case VisualStyles.VerticalAlignment.Bottom:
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

        #endregion

        #endregion
    }

}
