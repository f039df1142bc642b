/*
 * Stores one named series of time-ordered position and sensor records, plus a vessel name, units,
 * colour, visibility flag and a RecordFileInfo summary. A series is built either from a
 * GenericData XML element or empty. WriteXml emits the same GenericData layout that the XML
 * constructor reads, so name, vessel, units and file info round-trip, while colour and visibility
 * do not. Subclasses supply Render and Update, which take SurveySettings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

/// <summary>
/// Named series holding time-sorted position and sensor records, with
/// display and source-file details.
/// </summary>
public abstract class GenericSeries : IDisposable
{
	protected object sourceTag;
	protected object sourceValue;
	protected object sourceLabel;
	protected ArrayList eastings;
	protected ArrayList northings;
	protected RecordFileInfo fileInfo;
	protected string seriesName;
	protected Color seriesColor;
	protected bool isVisible;
	protected SortedRecordList positions;
	protected SortedRecordList sensors;
	protected string vesselName;
	protected string units;

	public abstract void Render(SurveySettings settings);

	public abstract void Update(SurveySettings settings);

	/// <summary>
	/// Scans only the direct children of root for a GenericData element and reads that element's
	/// children. Names that are not found stay null, and a missing FileInfo leaves fileInfo null.
	/// Every child visited is cast to XmlElement, so a text or comment node throws
	/// InvalidCastException.
	/// </summary>
	protected GenericSeries(XmlElement root, XmlDocument xmldoc)
	{
		positions = new SortedRecordList();
		sensors = new SortedRecordList();
		this.eastings = new ArrayList();
		this.northings = new ArrayList();
		sourceTag = null;
		sourceValue = null;
		sourceLabel = null;
		isVisible = false;
		IEnumerator enumerator = root.ChildNodes.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				XmlElement nextNode = (XmlElement) enumerator.Current;
				if (nextNode.Name.Equals("GenericData")) {
					IEnumerator enumerator2 = nextNode.ChildNodes.GetEnumerator();
					try {
						while (enumerator2.MoveNext()) {
							XmlElement xmlelem = (XmlElement) enumerator2.Current;
							if (xmlelem.Name.Equals("SeriesName")) {
								seriesName = xmlelem.InnerText;
							}
							if (xmlelem.Name.Equals("VesselName")) {
								vesselName = xmlelem.InnerText;
							}
							if (xmlelem.Name.Equals("Units")) {
								units = xmlelem.InnerText;
							} else if (xmlelem.Name.Equals("FileInfo")) {
								fileInfo = new RecordFileInfo(xmlelem, xmldoc);
							}
						}
					} finally {
						(enumerator2 as IDisposable)?.Dispose();
					}
				}
			}
		} finally {
			(enumerator as IDisposable)?.Dispose();
		}
		// Colour is not stored in the XML, so a loaded series starts black, the same as a new one.
		this.seriesColor =  Color.FromArgb(0, 0, 0);
	}

	protected GenericSeries()
	{
		positions = new SortedRecordList();
		sensors = new SortedRecordList();
		this.eastings = new ArrayList();
		this.northings = new ArrayList();
		sourceTag = null;
		sourceValue = null;
		sourceLabel = null;
		isVisible = false;
		// A default RecordFileInfo has StartTime at DateTime.MaxValue and EndTime at
		// DateTime.MinValue.
		fileInfo = new RecordFileInfo();
		seriesName = string.Empty;
		vesselName = string.Empty;
		units = string.Empty;
		this.seriesColor =  Color.FromArgb(0, 0, 0);
	}

	public string VesselName
	{
		get => vesselName;
		set => vesselName = value;
	}

	public string SeriesName
	{
		get => seriesName;
		set => seriesName = value;
	}

	public string Units
	{
		get => units;
		set => units = value;
	}

	public object SourceTag
	{
		get => sourceTag;
		set => sourceTag = value;
	}

	public ArrayList Eastings
	{
		get => eastings;
		set => eastings = value;
	}

	public RecordFileInfo FileInfo
	{
		get => fileInfo;
		set => fileInfo = value;
	}

	public Color SeriesColor
	{
		get => seriesColor;
		set => seriesColor = value;
	}

	public bool IsVisible
	{
		get => isVisible;
		set => isVisible = value;
	}

	public void ClearPositions()
	{
		positions.Clear();
	}

	public void AddPosition(PositionRecord value)
	{
		// Keeps positions in time order; see InsertSorted for how ties are placed.
		positions.InsertSorted(value);
	}

	public SortedRecordList GetPositions() => positions;

	public void ClearSensors()
	{
		sensors.Clear();
	}

	public void AddSensor(SensorRecord value)
	{
		// Sensor records use the same timestamp ordering as positions.
		sensors.InsertSorted(value);
	}

	public SortedRecordList GetSensors() => sensors;

	/// <summary>
	/// Overrides can add their own elements to root. GenericData is appended as a child of root,
	/// and the file info is nested inside its FileInfo element.
	/// </summary>
	public virtual void WriteXml(XmlElement root, XmlDocument xmldoc)
	{
		XmlElement xmlElement = xmldoc.CreateElement("GenericData");
		GeneralUtilities.AppendTextElement(xmldoc, xmlElement, "SeriesName", seriesName);
		GeneralUtilities.AppendTextElement(xmldoc, xmlElement, "VesselName", vesselName);
		GeneralUtilities.AppendTextElement(xmldoc, xmlElement, "Units", units);
		XmlElement fileInfoElement = xmldoc.CreateElement("FileInfo");
		fileInfo.WriteXml(fileInfoElement, xmldoc);
		xmlElement.AppendChild(fileInfoElement);
		root.AppendChild(xmlElement);
	}

	protected virtual void DisposeCore(bool disposing)
	{
	}

	/// <summary>
	/// Calls the DisposeCore hook, which does nothing here, and suppresses finalization; the record
	/// lists are not cleared.
	/// </summary>
	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
