/*
 * Reads a comma-separated survey log into acoustic fixes and vessel positions, splits them into
 * segments at long pauses, and then interpolates a position for each acoustic time. LogFileReader
 * picks the line type from its leading code: a header line sets units, vessel and header time, and
 * "1," and "11," lines become AcousticRecord and PositionRecord entries in one AcousticDataSet.
 * Once the whole file is read, SplitSegment repeatedly moves the records before each gap of three
 * minutes or more into a new set, and each such set is added to entries ahead of the remainder.
 * When a set is rendered, Update walks both time-sorted lists together to build interpolated
 * positions and the matching FixRecords. WriteXml and the XML constructors write and rebuild both
 * record types.
 */
using System;
using System.IO;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Text;
using System.Collections;

/// <summary>
/// One timed acoustic fix: horizontal position, depth, quality, vessel attitude and slant range.
/// </summary>
public class AcousticRecord : TimedRecord
{
    private double x;
    private double y;
    private double depth;
    private double quality;
    private double pitch;
    private double roll;
    private double heading;
    private double slantRange;
    public AcousticRecord(DateTime time, double x, double y, double depth, double quality, double pitch, double roll, double heading, double slantRange)
        : base(time)
    {
        // If anything before the flag is set throws, the finally block has the base release what
        // it set up, so a half-built record holds nothing.
        bool constructed = false;
        try
        {
            this.x = x;
            this.y = y;
            this.depth = depth;
            this.quality = quality;
            this.pitch = pitch;
            this.roll = roll;
            this.heading = heading;
            this.slantRange = slantRange;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                base.DisposeCore(true);
            }
        }
    }
    /// <summary>
    /// Reads back what WriteXml writes; an absent or unparsable value reads as 0.
    /// </summary>
    public AcousticRecord(XmlElement element, XmlDocument document)
        : base(element, document)
    {
        // Child elements written by the base class have names that no case matches, so the switch
        // passes over them.
        foreach (XmlElement child in element.ChildNodes)
        {
            switch (child.Name)
            {
                case "X": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out x); break;
                case "Y": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out y); break;
                case "Depth": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out depth); break;
                case "Quality": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out quality); break;
                case "Pitch": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out pitch); break;
                case "Roll": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out roll); break;
                case "Heading": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out heading); break;
                case "SlantRange": double.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out slantRange); break;
            }
        }
    }
    public double X => x;
    public double Y => y;
    public double Depth => depth;
    public double Pitch => pitch;
    public double Roll => roll;
    public double Heading => heading;
    public double SlantRange => slantRange;
    /// <summary>
    /// The base class writes its children first, then the fields in the order the XML constructor
    /// looks for. Positions, depth and quality keep five decimals and angles and range keep three;
    /// a pitch of 1.23456 is stored as "1.235". The invariant culture keeps a dot as the decimal
    /// sign in every locale.
    /// </summary>
    public override void WriteXml(XmlElement parent, XmlDocument document)
    {
        XmlElement record = document.CreateElement("AcousticRecord");
        base.WriteXml(record, document);
        GeneralUtilities.AppendTextElement(document, record, "X", x.ToString("F5", CultureInfo.InvariantCulture));
        GeneralUtilities.AppendTextElement(document, record, "Y", y.ToString("F5", CultureInfo.InvariantCulture));
        GeneralUtilities.AppendTextElement(document, record, "Depth", depth.ToString("F5", CultureInfo.InvariantCulture));
        GeneralUtilities.AppendTextElement(document, record, "Quality", quality.ToString("F5", CultureInfo.InvariantCulture));
        GeneralUtilities.AppendTextElement(document, record, "Pitch", pitch.ToString("F3", CultureInfo.InvariantCulture));
        GeneralUtilities.AppendTextElement(document, record, "Roll", roll.ToString("F3", CultureInfo.InvariantCulture));
        GeneralUtilities.AppendTextElement(document, record, "Heading", heading.ToString("F3", CultureInfo.InvariantCulture));
        GeneralUtilities.AppendTextElement(document, record, "SlantRange", slantRange.ToString("F3", CultureInfo.InvariantCulture));
        parent.AppendChild(record);
    }
    /// <summary>
    /// Reads and writes the same field as X, so setting it moves the easting.
    /// </summary>
    public double Reading
    {
        get
        {
            return x;
        }
        set
        {
            x = value;
        }
    }
    /// <summary>
    /// The record has nothing of its own to release, so both paths just pass the disposing flag on
    /// to the base.
    /// </summary>
    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.DisposeCore(true);
            }
        }
        else
        {
            base.DisposeCore(false);
        }
    }
}
/// <summary>
/// Holds the acoustic and position records of one continuous stretch of a log. It also keeps the
/// interpolated fixes built from them.
/// </summary>
public class AcousticDataSet : GenericSeries
{
    /// <summary>
    /// Both lists are kept in time order by InsertSorted; Update and SplitSegment rely on index 0
    /// being the earliest record.
    /// </summary>
    private SortedRecordList acousticRecords;
    private SortedRecordList positionRecords;
    private ArrayList fixRecords;
    private DateTime headerTime;
    public AcousticDataSet()
    {
        bool constructed = false;
        try
        {
            acousticRecords = new SortedRecordList();
            positionRecords = new SortedRecordList();
            fixRecords = new ArrayList();
            headerTime = DateTime.MinValue;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                base.DisposeCore(true);
            }
        }
    }
    /// <summary>
    /// Rebuilds a set that WriteXml wrote, records included.
    /// </summary>
    public AcousticDataSet(XmlElement element, XmlDocument document)
        : base(element, document)
    {
        acousticRecords = new SortedRecordList();
        positionRecords = new SortedRecordList();
        fixRecords = new ArrayList();
        headerTime = DateTime.MinValue;
        // Records come from the AcousticData and PositionData sections; acoustic ones go through
        // ReadRecord so a subclass can supply its own record type.
        foreach (XmlElement section in element.ChildNodes)
        {
            foreach (XmlNode child in section.ChildNodes)
            {
                if (section.Name.Equals("AcousticData"))
                {
                    AddAcousticRecord(ReadRecord((XmlElement)child, document));
                }
                else if (section.Name.Equals("PositionData"))
                {
                    AddPositionRecord(new PositionRecord((XmlElement)child, document));
                }
            }
        }
    }
    /// <summary>
    /// The log format written as the DataSet's Type attribute.
    /// </summary>
    protected virtual string TypeName => "V5";
    /// <summary>
    /// ReadRecord, NewSegment and TypeName are the points a subclass overrides to keep its own
    /// record type, segment type and Type attribute.
    /// </summary>
    protected virtual TimedRecord ReadRecord(XmlElement element, XmlDocument document) => new AcousticRecord(element, document);
    protected virtual AcousticDataSet NewSegment() => new AcousticDataSet();
    /// <summary>
    /// After Update, the acoustic record of each interpolated position, in the same order.
    /// </summary>
    public ArrayList FixRecords => fixRecords;
    /// <summary>
    /// A set is drawn with the positions that Update interpolates at its acoustic times.
    /// </summary>
    public override void Render(SurveySettings settings)
    {
        Update(settings);
    }
    /// <summary>
    /// Records are written in their sorted order under AcousticData and PositionData, the two
    /// section names the XML constructor reads.
    /// </summary>
    public override void WriteXml(XmlElement parent, XmlDocument document)
    {
        XmlElement dataSet = document.CreateElement("DataSet");
        XmlAttribute type = document.CreateAttribute("Type");
        type.InnerText = TypeName;
        dataSet.SetAttributeNode(type);
        base.WriteXml(dataSet, document);
        XmlElement acousticData = document.CreateElement("AcousticData");
        foreach (TimedRecord record in acousticRecords)
        {
            record.WriteXml(acousticData, document);
        }
        dataSet.AppendChild(acousticData);
        XmlElement positionData = document.CreateElement("PositionData");
        foreach (PositionRecord position in positionRecords)
        {
            position.WriteXml(positionData, document);
        }
        dataSet.AppendChild(positionData);
        parent.AppendChild(dataSet);
    }
    public override void Update(SurveySettings settings)
    {
        base.ClearPositions();
        fixRecords.Clear();
        // A pair of positions two minutes or more apart is never interpolated across; an acoustic
        // record in such a span yields no fix.
        TimeSpan maxGap = new TimeSpan(0, 2, 0);
        TimeSpan offset = new TimeSpan(0L);
        if (!double.IsNaN(settings.DGPSLag))
        {
            // The lag is in seconds, split into whole seconds by Floor and milliseconds by
            // rounding the total to milliseconds modulo 1000; a lag of 1.25 gives 1 s and 250 ms.
            // A NaN lag leaves the offset at zero.
            offset = new TimeSpan(0, 0, 0, (int)Math.Floor(settings.DGPSLag), (int)Math.Round(settings.DGPSLag * 1000) % 1000);
        }
        if (acousticRecords.Count > 0)
        {
            int acousticIndex = 0;
            // Two-index merge walk: positionIndex marks the later position of the bracketing pair.
            // An acoustic time at or before that position is used up, and a fix is made only if it
            // is not before the earlier one. Otherwise the pair moves one position later. With
            // fewer than two positions the loop never runs, and acoustic times after the last
            // position get no fix.
            int positionIndex = 1;
            while (positionIndex < positionRecords.Count)
            {
                TimedRecord record = (TimedRecord)acousticRecords[acousticIndex];
                PositionRecord previous = (PositionRecord)positionRecords[positionIndex - 1];
                PositionRecord next = (PositionRecord)positionRecords[positionIndex];
                DateTime time = record.Time + offset;
                if (time <= next.Time)
                {
                    if (time >= previous.Time && next.Time - previous.Time < maxGap)
                    {
                        TimeSpan elapsed = time - previous.Time;
                        TimeSpan interval = next.Time - previous.Time;
                        // Linear interpolation by elapsed time; positions at 10:00:00 and 10:00:04
                        // with an acoustic time of 10:00:01 give a fraction of 0.25, so an easting
                        // running from 100 to 108 becomes 102. When both positions share a time,
                        // the fraction is 0 and the earlier position is used.
                        double fraction = interval.Ticks == 0 ? 0 : elapsed.TotalSeconds / interval.TotalSeconds;
                        double interpolatedX = previous.Easting + (next.Easting - previous.Easting) * fraction;
                        double interpolatedY = previous.Northing + (next.Northing - previous.Northing) * fraction;
                        // These four appends happen together, so index i of the positions,
                        // FixRecords, eastings and northings all refer to the same fix.
                        base.AddPosition(new PositionRecord(time, interpolatedX, interpolatedY));
                        fixRecords.Add(record);
                        base.eastings.Add(interpolatedX);
                        base.northings.Add(interpolatedY);
                    }
                    acousticIndex = acousticIndex + 1;
                }
                else
                {
                    positionIndex = positionIndex + 1;
                }
                // Stops as soon as every acoustic record has been consumed, even if positions
                // remain.
                if (acousticIndex >= acousticRecords.Count)
                {
                    break;
                }
            }
        }
    }
    public void AddAcousticRecord(TimedRecord record)
    {
        acousticRecords.InsertSorted(record);
    }
    public void AddPositionRecord(PositionRecord position)
    {
        positionRecords.InsertSorted(position);
    }
    /// <summary>
    /// Moves the acoustic records before the first gap of at least maxGap into a new set returned
    /// through segment; this set keeps the rest. Returns false, leaving segment untouched, when
    /// there are fewer than two records or no such gap.
    /// </summary>
    public bool SplitSegment(ref AcousticDataSet segment, TimeSpan maxGap)
    {
        if (acousticRecords.Count < 2)
        {
            return false;
        }
        TimedRecord previous = (TimedRecord)acousticRecords[0];
        TimedRecord current = null;
        int index = 1;
        bool gapFound = false;
        while (index < acousticRecords.Count)
        {
            current = (TimedRecord)acousticRecords[index];
            // A gap exactly equal to maxGap counts as a split point.
            if (!(current.Time - previous.Time < maxGap))
            {
                gapFound = true;
                break;
            }
            previous = current;
            index = index + 1;
        }
        if (!gapFound)
        {
            return false;
        }
        // NewSegment keeps the subclass type; header time, vessel name and units are copied so the
        // segment describes the same log.
        AcousticDataSet split = NewSegment();
        segment = split;
        split.headerTime = headerTime;
        segment.vesselName = vesselName;
        segment.units = units;
        // The new segment's range runs from this set's old start to the last record before the
        // gap, and this set now starts at the first record after it. Both bounds have to be read
        // before base.fileInfo is changed.
        segment.fileInfo.StartTime = base.fileInfo.StartTime;
        segment.fileInfo.EndTime = previous.Time;
        segment.fileInfo.FileName = base.fileInfo.FileName;
        base.fileInfo.StartTime = current.Time;
        // Moves the first index records, those before current; index 0 is taken each time because
        // the list shrinks. With times at 0, 1 and 5 minutes and a three-minute maxGap, index is
        // 2, so two records move. Counts on both sets move with them.
        for (int moved = 0; moved < index; moved++)
        {
            segment.AddAcousticRecord((TimedRecord)acousticRecords[0]);
            acousticRecords.RemoveAt(0);
            segment.fileInfo.AcousticCount = segment.fileInfo.AcousticCount + 1;
            base.fileInfo.AcousticCount = base.fileInfo.AcousticCount - 1;
        }
        // Positions at or before the midpoint of the gap go with the segment. If the gap runs from
        // 10:01 to 10:05, the midpoint is 10:03, so a position at 10:03 moves and one at 10:03:01
        // stays.
        TimeSpan halfGap = new TimeSpan((current.Time - previous.Time).Ticks / 2L);
        DateTime midpoint = previous.Time + halfGap;
        while (positionRecords.Count > 0)
        {
            PositionRecord position = (PositionRecord)positionRecords[0];
            if (position.Time > midpoint)
            {
                break;
            }
            segment.AddPositionRecord(position);
            positionRecords.RemoveAt(0);
            segment.fileInfo.PositionCount = segment.fileInfo.PositionCount + 1;
            base.fileInfo.PositionCount = base.fileInfo.PositionCount - 1;
        }
        return true;
    }
    /// <summary>
    /// Set by LogFileReader from the header line and copied into every segment split off from this
    /// set.
    /// </summary>
    public DateTime HeaderTime
    {
        get
        {
            return headerTime;
        }
        set
        {
            headerTime = value;
        }
    }
}
/// <summary>
/// Imports comma-separated survey logs whose lines start with a numeric record code.
/// </summary>
public class LogFileReader : DataSourceBase
{
    public LogFileReader()
    {
    }
    /// <summary>
    /// The column-name line carries this marker after its leading code; a match at position 0 or no
    /// match returns false. The match ignores case.
    /// </summary>
    public override bool CanImport(string line)
    {
        bool hasRawFields = false;
        if (line.IndexOf(",raw_x,raw_y,raw_d,", StringComparison.OrdinalIgnoreCase) > 0)
        {
            hasRawFields = true;
        }
        return hasRawFields;
    }
    public override bool ImportFile(string fileName, TransceiverList transceivers, BeaconList beacons)
    {
        FileStream stream = null;
        StreamReader reader = null;
        bool loaded = false;
        DateTime lastTime = DateTime.MinValue;
        AcousticDataSet dataSet = new AcousticDataSet();
        AcousticDataSet segment = null;
        try
        {
            stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            reader = new StreamReader(stream);
            dataSet.FileInfo.FileName = fileName;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // The ten-character "*selected," prefix is stripped so a marked line parses like
                // any other line of its type.
                if (line.IndexOf("*selected,", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    line = line.Remove(0, 10);
                }
                if (line.IndexOf("0,", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Header fields: index 2 is the time, 3 the vessel name and 6 the units; lines
                    // with fewer than seven fields are ignored. A parsed header time also becomes
                    // lastTime for the record lines after it.
                    string[] header = GeneralUtilities.SplitCsvLine(line);
                    if (header.Length >= 7)
                    {
                        dataSet.Units = header[6];
                        dataSet.VesselName = header[3];
                        DateTime headerTime = default(DateTime);
                        if (TryParseTime(header[2], ref headerTime, ref lastTime))
                        {
                            dataSet.HeaderTime = headerTime;
                            lastTime = headerTime;
                        }
                    }
                }
                else if (line.IndexOf("1,", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The column-name line also starts with "1," and carries the marker, so this
                    // test keeps it out of the data.
                    if (line.IndexOf(",raw_x,raw_y,raw_d,", StringComparison.OrdinalIgnoreCase) <= 0)
                    {
                        string[] fields = GeneralUtilities.SplitCsvLine(line);
                        DateTime time = default(DateTime);
                        // Acoustic fields: 5 is the time, 6 to 8 are x, y and depth, 9 to 11 are
                        // pitch, roll and heading, 12 is quality and 16 is slant range, so at
                        // least 17 fields are needed.
                        if (fields.Length >= 17 && TryParseTime(fields[5], ref time, ref lastTime))
                        {
                            double pitch, roll, heading, slantRange;
                            bool attitudeValid = true;
                            attitudeValid &= double.TryParse(fields[9], NumberStyles.Float, CultureInfo.InvariantCulture, out pitch);
                            attitudeValid &= double.TryParse(fields[10], NumberStyles.Float, CultureInfo.InvariantCulture, out roll);
                            attitudeValid &= double.TryParse(fields[11], NumberStyles.Float, CultureInfo.InvariantCulture, out heading);
                            attitudeValid &= double.TryParse(fields[16], NumberStyles.Float, CultureInfo.InvariantCulture, out slantRange);
                            double acousticX, acousticY, depth, quality;
                            bool positionValid = true;
                            positionValid &= double.TryParse(fields[6], NumberStyles.Float, CultureInfo.InvariantCulture, out acousticX);
                            positionValid &= double.TryParse(fields[7], NumberStyles.Float, CultureInfo.InvariantCulture, out acousticY);
                            positionValid &= double.TryParse(fields[8], NumberStyles.Float, CultureInfo.InvariantCulture, out depth);
                            positionValid &= double.TryParse(fields[12], NumberStyles.Float, CultureInfo.InvariantCulture, out quality);
                            // A bad position field does not drop the line. x, y and depth become
                            // NaN instead, and quality keeps whatever its parse left, which is 0
                            // on failure.
                            if (!positionValid)
                            {
                                acousticX = double.NaN;
                                acousticY = double.NaN;
                                depth = double.NaN;
                            }
                            // A line with any unparsable attitude or slant-range field is dropped
                            // and not counted.
                            if (attitudeValid)
                            {
                                AcousticRecord record = new AcousticRecord(time, acousticX, acousticY, depth, quality, pitch, roll, heading, slantRange);
                                dataSet.AddAcousticRecord(record);
                                if (time < dataSet.FileInfo.StartTime)
                                {
                                    dataSet.FileInfo.StartTime = time;
                                }
                                if (time > dataSet.FileInfo.EndTime)
                                {
                                    dataSet.FileInfo.EndTime = time;
                                }
                                dataSet.FileInfo.AcousticCount++;
                            }
                        }
                    }
                }
                else if (line.IndexOf("11,", StringComparison.OrdinalIgnoreCase) == 0 && line.IndexOf(",dgps_north,dgps_height,", StringComparison.OrdinalIgnoreCase) <= 0)
                {
                    // Position fields: 2 is the time, 6 and 7 are x and y, so at least eight
                    // fields are needed; the column-name line is skipped by the marker test above.
                    string[] fields = GeneralUtilities.SplitCsvLine(line);
                    DateTime time = default(DateTime);
                    if (fields.Length >= 8 && TryParseTime(fields[2], ref time, ref lastTime))
                    {
                        double positionX, positionY;
                        bool valid = true;
                        valid &= double.TryParse(fields[6], NumberStyles.Float, CultureInfo.InvariantCulture, out positionX);
                        valid &= double.TryParse(fields[7], NumberStyles.Float, CultureInfo.InvariantCulture, out positionY);
                        if (valid)
                        {
                            PositionRecord position = new PositionRecord(time, positionX, positionY);
                            dataSet.AddPositionRecord(position);
                            dataSet.FileInfo.PositionCount++;
                        }
                    }
                }
            }
            // Each pass peels the earliest stretch off dataSet, so entries receive segments in
            // time order. Every call assigns a new object to segment, so each added entry is a
            // distinct set.
            while (true)
            {
                TimeSpan maxGap = new TimeSpan(0, 3, 0);
                if (!dataSet.SplitSegment(ref segment, maxGap))
                {
                    break;
                }
                base.entries.Add(segment);
            }
            // The remainder is added only if it still holds acoustic records after the splits.
            if (dataSet.FileInfo.AcousticCount > 0)
            {
                base.entries.Add(dataSet);
            }
            loaded = true;
        }
        catch (IOException)
        {
            // Entries are added only after every line is read, so a read failure adds no set from
            // this file and ImportFile returns false.
            StringBuilder message = new StringBuilder();
            message.AppendFormat("Failed to read a line from '{0}' - IO Error", fileName);
            base.ErrorMessage = message.ToString();
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            if (stream != null)
            {
                stream.Close();
            }
        }
        return loaded;
    }
    /// <summary>
    /// Accepts a slash-separated year-first time with whole seconds, or a day, month-name and year
    /// time with up to five fractional-second digits. lastTime is passed on by reference together
    /// with the result.
    /// </summary>
    private static bool TryParseTime(string text, ref DateTime time, ref DateTime lastTime)
    {
        string[] formats = new string[2];
        formats[0] = "yyyy/MM/dd HH:mm:ss";
        formats[1] = "dd-MMM-yyyy HH:mm:ss.FFFFF";
        return GeneralUtilities.TryParseDateRange(text, formats, ref time, ref lastTime);
    }
}
