/*
 * Base for records stamped with a time. It reads and writes that time as a Time XML element in
 * round-trip format, and it orders records by that time.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;

public class TimedRecord : IComparable, IDisposable
{
	protected DateTime timestamp;

	public TimedRecord(XmlElement fixElem, XmlDocument xmldoc)
	{
		IEnumerator enumerator = fixElem.ChildNodes.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				XmlElement xmlelem = (XmlElement) enumerator.Current;
				if (xmlelem.Name.Equals("Time")) {
					// A missing or unparsable Time leaves timestamp at DateTime.MinValue.
					_ = DateTime.TryParseExact(xmlelem.InnerText, "o", null, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out timestamp);
				}
			}
		} finally {
			(enumerator as IDisposable)?.Dispose();
		}
	}

	public TimedRecord(DateTime time)
	{
		timestamp = time;
	}

	public virtual void WriteXml(XmlElement xmlElem, XmlDocument xmldoc) => GeneralUtilities.AppendTextElement(xmldoc, xmlElem, "Time", timestamp.ToString("o"));

	public DateTime Time
	{
		get => timestamp;
		set => timestamp = value;
	}

	/// <summary>
	/// Returns -1, 1 or 0 by timestamp, so two records at the same instant compare equal, and
	/// InsertSorted places the newer one after the existing one.
	/// </summary>
	public virtual int CompareTo(object other) => timestamp < (other as TimedRecord).timestamp ? -1 : timestamp > (other as TimedRecord).timestamp ? 1 : 0;

	protected virtual void DisposeCore(bool disposing)
	{
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
