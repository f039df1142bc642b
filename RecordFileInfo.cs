/*
 * Summarises one source file: its start and end times, its counts of acoustic and position
 * records, and its name. It is filled either from a FileInfo XML element or with empty defaults,
 * and WriteXml emits the same child element names that the XML constructor reads.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;

public class RecordFileInfo : IDisposable
{
	private DateTime startTime;

	private DateTime endTime;

	private int acousticCount;

	private int positionCount;

	private string fileName;

	/// <summary>
	/// Elements that are not present leave fields at their defaults: DateTime.MinValue for both
	/// times, 0 for the counts and null for the name. A failed parse also yields MinValue or 0,
	/// because TryParse sets its out value on failure.
	/// </summary>
	public RecordFileInfo(XmlElement fileInfoElem, XmlDocument xmldoc)
	{
		IEnumerator enumerator = fileInfoElem.ChildNodes.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				XmlElement xmlelem = (XmlElement) enumerator.Current;
				if (xmlelem.Name.Equals("StartTime")) {
					// The "o" pattern matches the round-trip text written by WriteXml, so saved
					// times load back with their ticks and kind.
					_ = DateTime.TryParseExact(xmlelem.InnerText, "o", null, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out startTime);
				} else if (xmlelem.Name.Equals("EndTime")) {
					_ = DateTime.TryParseExact(xmlelem.InnerText, "o", null, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out endTime);
				} else if (xmlelem.Name.Equals("NoAcoustic")) {
					_ = int.TryParse(xmlelem.InnerText, out acousticCount);
				} else if (xmlelem.Name.Equals("NoPosition")) {
					_ = int.TryParse(xmlelem.InnerText, out positionCount);
				} else if (xmlelem.Name.Equals("FileName")) {
					fileName = xmlelem.InnerText;
				}
			}
		} finally {
			(enumerator as IDisposable)?.Dispose();
		}
	}

	public RecordFileInfo()
	{
		// A start later than the end marks an empty time range.
		startTime = DateTime.MaxValue;
		endTime = DateTime.MinValue;
		acousticCount = 0;
		positionCount = 0;
		fileName = "";
	}

	public void WriteXml(XmlElement xmlElem, XmlDocument xmldoc)
	{
		GeneralUtilities.AppendTextElement(xmldoc, xmlElem, "StartTime", startTime.ToString("o"));
		GeneralUtilities.AppendTextElement(xmldoc, xmlElem, "EndTime", endTime.ToString("o"));
		// Counts are written in the current culture, which int.TryParse in the XML constructor
		// also uses.
		GeneralUtilities.AppendTextElement(xmldoc, xmlElem, "NoAcoustic", acousticCount.ToString());
		GeneralUtilities.AppendTextElement(xmldoc, xmlElem, "NoPosition", positionCount.ToString());
		GeneralUtilities.AppendTextElement(xmldoc, xmlElem, "FileName", fileName);
	}

	public string FileName
	{
		get => fileName;
		set => fileName = value;
	}

	public DateTime StartTime
	{
		get => startTime;
		set => startTime = value;
	}

	public DateTime EndTime
	{
		get => endTime;
		set => endTime = value;
	}

	public int AcousticCount
	{
		get => acousticCount;
		set => acousticCount = value;
	}

	public int PositionCount
	{
		get => positionCount;
		set => positionCount = value;
	}

	protected virtual void DisposeCore(bool disposing)
	{
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
