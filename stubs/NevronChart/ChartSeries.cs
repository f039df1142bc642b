// A stand-in for the Nevron chart control, written for this project: the vendor's library is
// served by no package registry. It holds only what ResultsForm draws.
using System.Collections.Generic;
using System.Drawing;

namespace Nevron.Chart
{
    public enum ChartSeriesStyle
    {
        Points,
        Line
    }

    /// <summary>
    /// A named, coloured list of (x, y) values drawn either as markers or as a joined line.
    /// Values are kept as doubles so that grid coordinates of several million metres keep their
    /// centimetres; NaN values are skipped when drawn and break a line.
    /// </summary>
    public class ChartSeries
    {
        private readonly List<double> xValues = new List<double>();
        private readonly List<double> yValues = new List<double>();

        public ChartSeries(string name, Color color, ChartSeriesStyle style)
        {
            Name = name;
            Color = color;
            Style = style;
            Visible = true;
            MarkerSize = 3f;
        }

        public string Name { get; set; }

        public Color Color { get; set; }

        public ChartSeriesStyle Style { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// Marker diameter in pixels at 96 dpi; scaled with the dpi when drawn.
        /// </summary>
        public float MarkerSize { get; set; }

        public int Count
        {
            get { return xValues.Count; }
        }

        public double GetX(int index)
        {
            return xValues[index];
        }

        public double GetY(int index)
        {
            return yValues[index];
        }

        public void Add(double x, double y)
        {
            xValues.Add(x);
            yValues.Add(y);
        }

        public void Clear()
        {
            xValues.Clear();
            yValues.Clear();
        }
    }
}
