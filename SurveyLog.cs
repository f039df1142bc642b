/*
 * Adapts a generic acoustic data set to V6 logs: SurveyLog supplies the type name "V6" and a
 * factory for segments, and it turns each stored record element into a SurveyAcousticRecord. That
 * record holds one timed beacon fix, four acoustic values and three indices. WriteXml saves them
 * as an AcousticRecord element, and the XML constructor reads the same child names back.
 */
using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// A V6 log's data set: the AcousticDataSet's splitting, interpolation and XML, holding
/// SurveyAcousticRecords and saved with Type "V6".
/// </summary>
public class SurveyLog : AcousticDataSet {

	public SurveyLog() : base() { }

	public SurveyLog(XmlElement element, XmlDocument document) : base(element, document) { }

	protected override string TypeName => "V6";

	/// <summary>
	/// Each record element handed here is parsed as a SurveyAcousticRecord, whatever its content.
	/// </summary>
	protected override TimedRecord ReadRecord(XmlElement element, XmlDocument document) => new SurveyAcousticRecord(element, document);

	/// <summary>
	/// The segment is a SurveyLog, so it keeps the "V6" type name and this record reader.
	/// </summary>
	protected override AcousticDataSet NewSegment() => new SurveyLog();
}

/// <summary>
/// One ACOUSTIC line of a V6 log: the beacon fix (easting, northing, depth), the four acoustic
/// values and the three indices named on the line.
/// </summary>
public class SurveyAcousticRecord : TimedRecord {

	private double easting;
	private double northing;
	private double depth;
	private double hrHigh;
	private double hrLow;
	private double bsum;
	private double ns;
	private int transceiverIndex;
	private int beaconIndex;
	private int secondTransceiverIndex;

	public SurveyAcousticRecord(DateTime time, double easting, double northing, double depth, double hrHigh, double hrLow,
		double bsum, double ns, int transceiverIndex, int beaconIndex, int secondTransceiverIndex) : base(time)
	{
		this.easting = easting;
		this.northing = northing;
		this.depth = depth;
		this.hrHigh = hrHigh;
		this.hrLow = hrLow;
		this.bsum = bsum;
		this.ns = ns;
		this.transceiverIndex = transceiverIndex;
		this.beaconIndex = beaconIndex;
		this.secondTransceiverIndex = secondTransceiverIndex;
	}

	/// <summary>
	/// Reads back what WriteXml writes; an absent or unparsable value reads as 0.
	/// </summary>
	public SurveyAcousticRecord(XmlElement element, XmlDocument document) : base(element, document)
	{
		// Children are matched by name and unmatched names are ignored. If a name repeats, the
		// last one wins, and a last one that fails to parse leaves 0.
		foreach (XmlElement child in element.ChildNodes) {
			switch (child.Name) {
				// The invariant culture matches the F5 invariant text WriteXml produces, so
				// "12.50000" parses the same on any machine locale.
				case "E": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out easting); break;
				case "N": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out northing); break;
				case "Depth": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out depth); break;
				case "HRHigh": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out hrHigh); break;
				case "HRLow": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out hrLow); break;
				case "BSum": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out bsum); break;
				case "NS": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out ns); break;
				// The three indices are stored under the element names Algo, BumFactor and
				// Threshold, the same names WriteXml uses.
				case "Algo": int.TryParse(child.InnerText, out transceiverIndex); break;
				case "BumFactor": int.TryParse(child.InnerText, out beaconIndex); break;
				case "Threshold": int.TryParse(child.InnerText, out secondTransceiverIndex); break;
			}
		}
	}

	public double Easting => easting;
	public double Northing => northing;
	public double Depth => depth;

	public override void WriteXml(XmlElement xmlElem, XmlDocument xmldoc)
	{
		XmlElement record = xmldoc.CreateElement("AcousticRecord");
		// The base part is written first, into the new element, and the element joins xmlElem only
		// once it is complete.
		base.WriteXml(record, xmldoc);
		// F5 keeps five decimals, so a round trip rounds: 0.123456 is saved as "0.12346" and read
		// back as 0.12346.
		GeneralUtilities.AppendTextElement(xmldoc, record, "E", easting.ToString("F5", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, record, "N", northing.ToString("F5", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, record, "Depth", depth.ToString("F5", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, record, "HRHigh", hrHigh.ToString("F5", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, record, "HRLow", hrLow.ToString("F5", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, record, "BSum", bsum.ToString("F5", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, record, "NS", ns.ToString("F5", CultureInfo.InvariantCulture));
		GeneralUtilities.AppendTextElement(xmldoc, record, "Algo", transceiverIndex.ToString());
		GeneralUtilities.AppendTextElement(xmldoc, record, "BumFactor", beaconIndex.ToString());
		GeneralUtilities.AppendTextElement(xmldoc, record, "Threshold", secondTransceiverIndex.ToString());
		xmlElem.AppendChild(record);
	}
}
