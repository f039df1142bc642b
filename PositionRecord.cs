/*
 * Adds an easting and northing to a timed record and writes them as a PositionRecord XML element.
 */
using System.Globalization;
using System.Xml;

/// <summary>
/// A timed easting and northing; its constructors stand in PositionRecord.Constructors.cs.
/// </summary>
public partial class PositionRecord : TimedRecord
{
	private double easting;

	private double northing;

	public override void WriteXml(XmlElement xmlElem, XmlDocument xmldoc)
	{
		XmlElement newFixElem = xmldoc.CreateElement("PositionRecord");
		base.WriteXml(newFixElem, xmldoc);
		// base.WriteXml adds Time first. E and N use three decimals in the invariant culture, so
		// 1234.56789 becomes "1234.568" with a dot whatever the locale.
		GeneralUtilities.AppendTextElement(xmldoc, newFixElem, "E", this.easting.ToString("F3", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, newFixElem, "N", this.northing.ToString("F3", CultureInfo.InvariantCulture));
		xmlElem.AppendChild(newFixElem);
	}

	public double Easting
	{
		get => this.easting;
		set => this.easting = value;
	}

	public double Northing
	{
		get => this.northing;
		set => this.northing = value;
	}

	/// <summary>
	/// Passes the disposing flag straight to the base hook.
	/// </summary>
	protected override void DisposeCore(bool disposing)
	{
		if (disposing) {
			base.DisposeCore(true);
		} else {
			base.DisposeCore(false);
		}
	}
}
