using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// The constructors of PositionRecord: from a time and a position, and from the XML that WriteXml
/// writes.
/// </summary>
public partial class PositionRecord
{
    public PositionRecord(XmlElement element, XmlDocument document)
        : base(element, document)
    {
        foreach (XmlElement child in element.ChildNodes)
        {
            if (child.Name.Equals("E"))
            {
                double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out easting);
            }
            else if (child.Name.Equals("N"))
            {
                double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out northing);
            }
        }
    }
    public PositionRecord(DateTime time, double x, double y)
        : base(time)
    {
        easting = x;
        northing = y;
    }
}
