// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
using System;
using System.Collections.Generic;
using System.Drawing;
using PdfSharpCore.Drawing;

namespace Gios.Pdf
{
    /// <summary>The part of a table laid out into one area: the header row and some data rows.</summary>
    public class PdfTablePage
    {
        private readonly double[] columnX;
        private readonly double[] columnWidth;
        private readonly Color borderColor;
        private readonly double borderWidth;
        private readonly double padding;
        private readonly List<PlacedRow> placedRows = new List<PlacedRow>();

        internal PdfTablePage(double[] columnX, double[] columnWidth, Color borderColor, double borderWidth, double padding)
        {
            this.columnX = columnX;
            this.columnWidth = columnWidth;
            this.borderColor = borderColor;
            this.borderWidth = borderWidth;
            this.padding = padding;
            LastRow = -1;
        }

        /// <summary>Index of the last data row on this page; -1 (the header row) when none is.</summary>
        public int LastRow { get; private set; }

        /// <summary>Area of a cell in points; row -1 is the header row.</summary>
        public PdfArea CellArea(int row, int column)
        {
            foreach (PlacedRow placed in placedRows)
            {
                if (placed.Row == row)
                {
                    return new PdfArea(columnX[column], placed.Top, columnWidth[column], placed.Height);
                }
            }

            throw new ArgumentOutOfRangeException("row", "Row " + row + " is not on this table page.");
        }

        internal void AddRow(int row, double top, double height, List<PlacedCell> cells)
        {
            placedRows.Add(new PlacedRow { Row = row, Top = top, Height = height, Cells = cells });
            if (row >= 0)
            {
                LastRow = row;
            }
        }

        internal void Draw(XGraphics g)
        {
            XPen grid = borderWidth > 0d ? new XPen(ToXColor(borderColor), borderWidth) : null;
            foreach (PlacedRow row in placedRows)
            {
                foreach (PlacedCell cell in row.Cells)
                {
                    XRect rect = new XRect(cell.X, row.Top, cell.Width, row.Height);
                    if (cell.Back.HasValue)
                    {
                        g.DrawRectangle(new XSolidBrush(ToXColor(cell.Back.Value)), rect);
                    }

                    XRect inner = new XRect(rect.X + padding, rect.Y + padding / 2d,
                        Math.Max(0d, rect.Width - 2d * padding), Math.Max(0d, rect.Height - padding));
                    GiosText.Draw(g, cell.Lines, cell.Font, GiosText.Brush(cell.Fore), inner, cell.Alignment, cell.DecimalOffset);
                }
            }

            foreach (PlacedRow row in placedRows)
            {
                foreach (PlacedCell cell in row.Cells)
                {
                    XRect rect = new XRect(cell.X, row.Top, cell.Width, row.Height);
                    if (grid != null)
                    {
                        g.DrawRectangle(grid, rect);
                    }

                    if (cell.BorderWidth.HasValue && cell.BorderWidth.Value > 0d)
                    {
                        rect.Inflate(-cell.BorderInset, -cell.BorderInset);
                        g.DrawRectangle(new XPen(ToXColor(borderColor), cell.BorderWidth.Value), rect);
                    }
                }
            }
        }

        private static XColor ToXColor(Color color)
        {
            return XColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        internal sealed class PlacedCell
        {
            internal double X;
            internal double Width;
            internal List<string> Lines;
            internal XFont Font;
            internal Color Fore;
            internal Color? Back;
            internal ContentAlignment Alignment;
            internal double? DecimalOffset;
            internal double? BorderWidth;
            internal double BorderInset;
        }

        private sealed class PlacedRow
        {
            internal int Row;
            internal double Top;
            internal double Height;
            internal List<PlacedCell> Cells;
        }
    }
}
