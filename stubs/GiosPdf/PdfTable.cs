// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
using System;
using System.Collections.Generic;
using System.Drawing;
using PdfSharpCore.Drawing;

namespace Gios.Pdf
{
    public enum BorderType
    {
        /// <summary>A line round every cell.</summary>
        CompleteGrid,
    }

    /// <summary>
    /// A table of a header row and data rows. The table's own font, colours and alignment are
    /// defaults; between a cell's own setting and its column's (the header row's, for header
    /// cells) the one made last wins. Header cells are centred unless told otherwise. Cell padding
    /// is in points, left and right of the text, shared out half above and half below it. Cell
    /// text is wrapped at spaces to fit inside the padding; a word wider than the whole cell is cut.
    /// </summary>
    public class PdfTable
    {
        private readonly PdfDocument document;
        private readonly Font font;
        private Color foreground;
        private Color? background;
        private readonly ContentAlignment alignment;
        private readonly PdfCell[,] cells;
        private readonly int rows;
        private readonly int columns;
        private readonly double padding;
        private int[] columnWidths;
        private Color borderColor = Color.Black;
        private double borderWidth;
        private int nextRow;
        private bool pageCreated;

        internal PdfTable(PdfDocument document, ContentAlignment alignment, Font font, Color foregroundColor, int rows,
            int columns, double cellPadding)
        {
            this.document = document;
            this.rows = rows;
            this.columns = columns;
            padding = cellPadding;
            this.font = font;
            foreground = foregroundColor;
            this.alignment = alignment;
            cells = new PdfCell[rows, columns];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    cells[r, c] = new PdfCell();
                }
            }

            HeadersRow = new PdfTableRow(columns);
            Columns = new PdfColumn[columns];
            columnWidths = new int[columns];
            for (int c = 0; c < columns; c++)
            {
                Columns[c] = new PdfColumn();
                columnWidths[c] = 1;
            }
        }

        public PdfTableRow HeadersRow { get; }

        public PdfColumn[] Columns { get; }

        /// <summary>True once a table page has been created and every data row has been placed.</summary>
        public bool AllTablePagesCreated
        {
            get { return pageCreated && nextRow >= rows; }
        }

        /// <summary>Text and background colour of every cell.</summary>
        public void SetColors(Color foregroundColor, Color backgroundColor)
        {
            foreground = foregroundColor;
            background = backgroundColor;
        }

        /// <summary>Border colour and line width in points.</summary>
        public void SetBorders(Color color, double width, BorderType type)
        {
            borderColor = color;
            borderWidth = width;
        }

        /// <summary>Column widths as proportions of the table page's width.</summary>
        public void SetColumnsWidth(int[] widths)
        {
            if (widths.Length != columns)
            {
                throw new ArgumentException("One width per column is needed.", "widths");
            }

            columnWidths = (int[])widths.Clone();
        }

        public PdfCell Cell(int row, int column)
        {
            return cells[row, column];
        }

        /// <summary>The data cells from (row1, column1) to (row2, column2), both included.</summary>
        public PdfCellRange CellRange(int row1, int column1, int row2, int column2)
        {
            List<PdfCell> range = new List<PdfCell>();
            for (int r = Math.Min(row1, row2); r <= Math.Max(row1, row2); r++)
            {
                for (int c = Math.Min(column1, column2); c <= Math.Max(column1, column2); c++)
                {
                    range.Add(cells[r, c]);
                }
            }

            return new PdfCellRange(range);
        }

        /// <summary>
        /// Lays the header row and then as many of the remaining data rows as fit into the area
        /// (at least one, so that a caller looping until all pages are created always ends).
        /// </summary>
        public PdfTablePage CreateTablePage(PdfArea area)
        {
            double total = 0d;
            foreach (int width in columnWidths)
            {
                total += width;
            }

            double[] x = new double[columns];
            double[] w = new double[columns];
            double left = area.PosX;
            for (int c = 0; c < columns; c++)
            {
                x[c] = left;
                w[c] = total > 0d ? area.Width * columnWidths[c] / total : area.Width / columns;
                left += w[c];
            }

            PdfTablePage page = new PdfTablePage(x, w, borderColor, borderWidth, padding);
            double y = area.PosY;
            double height;
            List<PdfTablePage.PlacedCell> placed = LayOutRow(-1, x, w, out height);
            page.AddRow(-1, y, height, placed);
            y += height;
            bool placedAny = false;
            while (nextRow < rows)
            {
                placed = LayOutRow(nextRow, x, w, out height);
                if (placedAny && y + height > area.PosY + area.Height)
                {
                    break;
                }

                page.AddRow(nextRow, y, height, placed);
                y += height;
                nextRow++;
                placedAny = true;
            }

            pageCreated = true;
            return page;
        }

        /// <summary>Row -1 is the header row.</summary>
        private List<PdfTablePage.PlacedCell> LayOutRow(int row, double[] x, double[] w, out double height)
        {
            List<PdfTablePage.PlacedCell> placed = new List<PdfTablePage.PlacedCell>();
            height = 0d;
            int c = 0;
            while (c < columns)
            {
                PdfCell cell = row < 0 ? HeadersRow[c] : cells[row, c];
                CellStyle layer = row < 0 ? HeadersRow.Style : Columns[c].Style;
                int span = Math.Max(1, Math.Min(cell.ColSpan, columns - c));
                PdfTablePage.PlacedCell result = new PdfTablePage.PlacedCell();
                result.Font = GiosText.Font(Pick(cell.Style.Font, layer.Font, font));
                result.Fore = Pick(cell.Style.Fore, layer.Fore, foreground);
                result.Back = Pick(cell.Style.Back, layer.Back, background);
                result.Alignment = Pick(cell.Style.Alignment, layer.Alignment,
                    row < 0 ? ContentAlignment.MiddleCenter : alignment);
                result.DecimalOffset = Pick(cell.Style.DecimalOffset, layer.DecimalOffset, null);
                result.BorderWidth = cell.BorderWidth;
                result.BorderInset = cell.BorderInset;
                result.X = x[c];
                result.Width = x[c + span - 1] + w[c + span - 1] - x[c];
                result.Lines = GiosText.Wrap(document.Measure, cell.Content, result.Font, result.Width - 2d * padding,
                    result.Width);
                height = Math.Max(height, result.Lines.Count * result.Font.GetHeight() + padding);
                placed.Add(result);
                c += span;
            }

            return placed;
        }

        private static T Pick<T>(Setting<T> own, Setting<T> layer, T fallback)
        {
            Setting<T> latest = own.Stamp >= layer.Stamp ? own : layer;
            return latest.Stamp > 0 ? latest.Value : fallback;
        }
    }

    /// <summary>Settings that a cell, a column or the header row may hold.</summary>
    internal sealed class CellStyle
    {
        internal Setting<Font> Font;
        internal Setting<Color> Fore;
        internal Setting<Color?> Back;
        internal Setting<ContentAlignment> Alignment;
        internal Setting<double?> DecimalOffset;
    }

    /// <summary>A value with the order in which it was set (stamp 0: never set).</summary>
    internal struct Setting<T>
    {
        internal readonly T Value;
        internal readonly long Stamp;

        internal Setting(T value, long stamp)
        {
            Value = value;
            Stamp = stamp;
        }
    }

    internal static class Setting
    {
        private static long clock;

        internal static Setting<T> Of<T>(T value)
        {
            return new Setting<T>(value, System.Threading.Interlocked.Increment(ref clock));
        }
    }

    public class PdfCell
    {
        internal readonly CellStyle Style = new CellStyle();
        internal string Content = "";
        internal double? BorderWidth;
        internal double BorderInset;

        /// <summary>Number of columns the cell covers; the cells it covers are not drawn.</summary>
        public int ColSpan { get; set; } = 1;

        /// <summary>'\n' starts a new line.</summary>
        public void SetContent(string content)
        {
            Content = content ?? "";
        }

        public void SetFont(Font font)
        {
            Style.Font = Setting.Of(font);
        }

        public void SetForegroundColor(Color color)
        {
            Style.Fore = Setting.Of(color);
        }
    }

    public class PdfTableRow
    {
        internal readonly CellStyle Style = new CellStyle();
        private readonly PdfCell[] cells;

        internal PdfTableRow(int columns)
        {
            cells = new PdfCell[columns];
            for (int c = 0; c < columns; c++)
            {
                cells[c] = new PdfCell();
            }
        }

        public PdfCell this[int column]
        {
            get { return cells[column]; }
        }

        public void SetColors(Color foregroundColor, Color backgroundColor)
        {
            Style.Fore = Setting.Of(foregroundColor);
            Style.Back = Setting.Of<Color?>(backgroundColor);
        }

        public void SetFont(Font font)
        {
            Style.Font = Setting.Of(font);
        }
    }

    /// <summary>Settings for the data cells of one column.</summary>
    public class PdfColumn
    {
        internal readonly CellStyle Style = new CellStyle();

        public void SetContentAlignment(ContentAlignment alignment)
        {
            Style.Alignment = Setting.Of(alignment);
        }

        /// <summary>
        /// Text holding a decimal separator is placed with the separator this many points left of
        /// the cell's padded right edge.
        /// </summary>
        public void SetCellDecimalAlignment(double offset)
        {
            Style.DecimalOffset = Setting.Of<double?>(offset);
        }

        public void SetFont(Font font)
        {
            Style.Font = Setting.Of(font);
        }

        public void SetColors(Color foregroundColor, Color backgroundColor)
        {
            Style.Fore = Setting.Of(foregroundColor);
            Style.Back = Setting.Of<Color?>(backgroundColor);
        }
    }

    /// <summary>Sets the same thing on each cell of a block of data cells.</summary>
    public class PdfCellRange
    {
        private readonly List<PdfCell> cells;

        internal PdfCellRange(List<PdfCell> cells)
        {
            this.cells = cells;
        }

        /// <summary>As PdfColumn.SetCellDecimalAlignment, for these cells.</summary>
        public void SetCellDecimalAlignment(double offset)
        {
            foreach (PdfCell cell in cells)
            {
                cell.Style.DecimalOffset = Setting.Of<double?>(offset);
            }
        }

        public void SetContentAlignment(ContentAlignment alignment)
        {
            foreach (PdfCell cell in cells)
            {
                cell.Style.Alignment = Setting.Of(alignment);
            }
        }

        /// <summary>
        /// Draws an extra border of the table's border colour round each of these cells, width in
        /// points, inset points inside the cell's edge (a negative inset puts it outside).
        /// </summary>
        public void SetCellBorderWidth(double width, double inset)
        {
            foreach (PdfCell cell in cells)
            {
                cell.BorderWidth = width;
                cell.BorderInset = inset;
            }
        }
    }
}
