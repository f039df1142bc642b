using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Text;
using Lormetor;
using CASIUS_Settings;

public class AcousticRecord : et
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
                base.ReleaseHandles(true);
            }
        }
    }
    public override void WriteElement(XmlElement parent, XmlDocument document)
    {
        XmlElement record = document.CreateElement("AcousticRecord");
        base.WriteElement(record, document);
        j1.a(document, record, "X", x.ToString("F5"));
        j1.a(document, record, "Y", y.ToString("F5"));
        j1.a(document, record, "Depth", depth.ToString("F5"));
        j1.a(document, record, "Quality", quality.ToString("F5"));
        j1.a(document, record, "Pitch", pitch.ToString("F3"));
        j1.a(document, record, "Roll", roll.ToString("F3"));
        j1.a(document, record, "Heading", heading.ToString("F3"));
        j1.a(document, record, "SlantRange", slantRange.ToString("F3"));
        parent.AppendChild(record);
    }
    public double _Deleted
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
    protected override void ReleaseHandles(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.ReleaseHandles(true);
            }
        }
        else
        {
            base.ReleaseHandles(false);
        }
    }
}
public class PositionRecord : by
{
    public PositionRecord(XmlElement element, XmlDocument document)
        : base(element, document)
    {
    }
    public PositionRecord(DateTime time, double x, double y)
        : base(time, x, y)
    {
    }
    protected override void ReleaseHandles(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.ReleaseHandles(true);
            }
        }
        else
        {
            base.ReleaseHandles(false);
        }
    }
}
public class AcousticDataSet : kk
{
    private g acousticRecords;
    private g positionRecords;
    private DateTime headerTime;
    public AcousticDataSet()
    {
        bool constructed = false;
        try
        {
            acousticRecords = new g();
            positionRecords = new g();
            headerTime = DateTime.MinValue;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                base.a(true);
            }
        }
    }
    public override void WriteElement(XmlElement parent, XmlDocument document)
    {
        XmlElement dataSet = document.CreateElement("DataSet");
        XmlAttribute type = document.CreateAttribute("Type");
        type.InnerText = "V5";
        dataSet.SetAttributeNode(type);
        base.WriteElement(dataSet, document);
        XmlElement acousticData = document.CreateElement("AcousticData");
        foreach (AcousticRecord record in acousticRecords)
        {
            record.WriteElement(acousticData, document);
        }
        dataSet.AppendChild(acousticData);
        XmlElement positionData = document.CreateElement("PositionData");
        foreach (PositionRecord position in positionRecords)
        {
            position.WriteElement(positionData, document);
        }
        dataSet.AppendChild(positionData);
        parent.AppendChild(dataSet);
    }
    public override void Interpolate(cc settings)
    {
        base.o();
        TimeSpan maxGap = new TimeSpan(0, 2, 0);
        TimeSpan offset = new TimeSpan(0L);
        if (!double.IsNaN(settings.aa()))
        {
            // Splits a fractional second count into whole seconds and milliseconds; 12.3456 gives
            // 12 s and 346 ms. The millisecond part comes from rounding the full value, so 1.9996
            // gives 1 s and 0 ms instead of 2 s.
            offset = new TimeSpan(0, 0, 0, (int)Math.Floor(settings.aa()), (int)Math.Round(settings.aa() * 1000) % 1000);
        }
        // Both lists are walked in a single forward merge, which assumes acoustic and position
        // records are each in ascending time order. With fewer than two position records the loop
        // body never runs and nothing is interpolated.
        if (acousticRecords.Count > 0)
        {
            int acousticIndex = 0;
            int positionIndex = 1;
            while (positionIndex < positionRecords.Count)
            {
                AcousticRecord record = (AcousticRecord)acousticRecords[acousticIndex];
                PositionRecord previous = (PositionRecord)positionRecords[positionIndex - 1];
                PositionRecord next = (PositionRecord)positionRecords[positionIndex];
                DateTime time = record.l() + offset;
                // An acoustic time later than the current pair's later fix moves the position
                // window forward; otherwise the acoustic record is used up, whether or not a
                // position is produced for it.
                if (time <= next.l())
                {
                    // Acoustic times before the first fix, or inside a pair of fixes two minutes
                    // or more apart, are skipped with no position instead of being extrapolated
                    // across the gap.
                    if (time >= previous.l() && next.l() - previous.l() < maxGap)
                    {
                        TimeSpan elapsed = time - previous.l();
                        TimeSpan interval = next.l() - previous.l();
                        // This is the linear weight between the two fixes. With fixes at 10:00:00
                        // and 10:00:04 and an acoustic time of 10:00:01, the fraction is 0.25.
                        double fraction = elapsed.TotalSeconds / interval.TotalSeconds;
                        double interpolatedX = previous.c() + (next.c() - previous.c()) * fraction;
                        double interpolatedY = previous.b() + (next.b() - previous.b()) * fraction;
                        base.a(new by(time, interpolatedX, interpolatedY));
                        base.d.a(interpolatedX);
                        base.e.a(interpolatedY);
                    }
                    acousticIndex = acousticIndex + 1;
                }
                else
                {
                    positionIndex = positionIndex + 1;
                }
                // The loop ends when either list runs out; acoustic records left after the last
                // fix get no interpolated position.
                if (acousticIndex >= acousticRecords.Count)
                {
                    break;
                }
            }
        }
    }
    public void AddAcousticRecord(AcousticRecord record)
    {
        acousticRecords.a(record);
    }
    public void AddPositionRecord(PositionRecord position)
    {
        positionRecords.a(position);
    }
    /// <summary>
    /// This detaches the leading run of acoustic records, up to the first gap of at least maxGap,
    /// into a new set returned through segment. The remainder stays in this set. It returns false,
    /// leaving segment unchanged, when there are fewer than two records or no such gap exists.
    /// </summary>
    public bool SplitSegment(ref AcousticDataSet segment, TimeSpan maxGap)
    {
        if (acousticRecords.Count < 2)
        {
            return false;
        }
        AcousticRecord previous = (AcousticRecord)acousticRecords[0];
        AcousticRecord current = null;
        int index = 1;
        bool gapFound = false;
        while (index < acousticRecords.Count)
        {
            current = (AcousticRecord)acousticRecords[index];
            // The test is written as not-less-than, so a gap exactly equal to maxGap also splits.
            if (!(current.l() - previous.l() < maxGap))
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
        AcousticDataSet split = new AcousticDataSet();
        segment = split;
        split.headerTime = headerTime;
        segment.l = l;
        segment.m = m;
        // The new segment's range runs from this set's old start to the last record before the
        // gap, and this set now starts at the first record after it. Both bounds have to be read
        // before base.f is changed.
        segment.f.a(base.f.e());
        segment.f.b(previous.l());
        segment.f.a(base.f.b());
        base.f.a(current.l());
        // The removal always takes index 0, so after index passes the records leave in their
        // original order. The per-record counters move with them, keeping the two sets' totals
        // equal to the old total.
        for (int moved = 0; moved < index; moved++)
        {
            segment.AddAcousticRecord((AcousticRecord)acousticRecords[0]);
            acousticRecords.RemoveAt(0);
            segment.f.b(segment.f.f() + 1);
            base.f.b(base.f.f() - 1);
        }
        // Position fixes are shared out at the middle of the gap, so fixes near either side go
        // with the acoustic data closest to them. A fix exactly at the midpoint goes to the
        // earlier segment.
        TimeSpan halfGap = new TimeSpan((current.l() - previous.l()).Ticks / 2L);
        DateTime midpoint = previous.l() + halfGap;
        while (positionRecords.Count > 0)
        {
            PositionRecord position = (PositionRecord)positionRecords[0];
            if (position.l() > midpoint)
            {
                break;
            }
            segment.AddPositionRecord(position);
            positionRecords.RemoveAt(0);
            segment.f.a(segment.f.c() + 1);
            base.f.a(base.f.c() - 1);
        }
        return true;
    }
    public DateTime _Deleted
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
public class LogFileReader : a8
{
    public LogFileReader()
    {
    }
    public override bool HasRawFields(string line)
    {
        bool hasRawFields = false;
        // The test uses > 0 rather than >= 0, so the marker matches only when it is not at the
        // very start of the line.
        if (line.IndexOf(",raw_x,raw_y,raw_d,", StringComparison.OrdinalIgnoreCase) > 0)
        {
            hasRawFields = true;
        }
        return hasRawFields;
    }
    public override bool LoadFile(string fileName, ig settings, gf feedback)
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
            dataSet.l().a(fileName);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // The prefix stripped here is the ten-character "*selected,", so selected lines
                // are then parsed like plain ones.
                if (line.IndexOf("*selected,", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    line = line.Remove(0, 10);
                }
                // The line type is the leading number plus its comma. "1," cannot match an "11,"
                // line, because the second character must be a comma.
                if (line.IndexOf("0,", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    string[] header = j1.b(line);
                    if (header.Length >= 7)
                    {
                        dataSet.b(header[6]);
                        dataSet.a(header[3]);
                        DateTime headerTime = default(DateTime);
                        if (TryParseTime(header[2], ref headerTime, ref lastTime))
                        {
                            dataSet._Deleted = headerTime;
                            lastTime = headerTime;
                        }
                    }
                }
                else if (line.IndexOf("1,", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Lines carrying the column-name marker are header rows, not data, and are
                    // skipped.
                    if (line.IndexOf(",raw_x,raw_y,raw_d,", StringComparison.OrdinalIgnoreCase) <= 0)
                    {
                        string[] fields = j1.b(line);
                        DateTime time = default(DateTime);
                        // When parsing fails or there are fewer than 17 fields, the line is
                        // dropped. lastTime is passed along so the parser can use the previous
                        // time when reading this one.
                        if (fields.Length >= 17 && TryParseTime(fields[5], ref time, ref lastTime))
                        {
                            double pitch, roll, heading, slantRange;
                            bool attitudeValid = true;
                            attitudeValid &= double.TryParse(fields[9], out pitch);
                            attitudeValid &= double.TryParse(fields[10], out roll);
                            attitudeValid &= double.TryParse(fields[11], out heading);
                            attitudeValid &= double.TryParse(fields[16], out slantRange);
                            double acousticX, acousticY, depth, quality;
                            bool positionValid = true;
                            positionValid &= double.TryParse(fields[6], out acousticX);
                            positionValid &= double.TryParse(fields[7], out acousticY);
                            positionValid &= double.TryParse(fields[8], out depth);
                            positionValid &= double.TryParse(fields[12], out quality);
                            // A record whose position fields fail to parse is still kept for its
                            // attitude and range, with X, Y and depth set to NaN. Quality keeps
                            // whatever TryParse left in it.
                            if (!positionValid)
                            {
                                acousticX = double.NaN;
                                acousticY = double.NaN;
                                depth = double.NaN;
                            }
                            // Without valid pitch, roll, heading and slant range the record is
                            // discarded completely and does not count toward the set's time range
                            // or total.
                            if (attitudeValid)
                            {
                                AcousticRecord record = new AcousticRecord(time, acousticX, acousticY, depth, quality, pitch, roll, heading, slantRange);
                                dataSet.AddAcousticRecord(record);
                                if (time < dataSet.l().e())
                                {
                                    dataSet.l().a(time);
                                }
                                if (time > dataSet.l().d())
                                {
                                    dataSet.l().b(time);
                                }
                                y summary = dataSet.l();
                                summary.b(summary.f() + 1);
                            }
                        }
                    }
                }
                else if (line.IndexOf("11,", StringComparison.OrdinalIgnoreCase) == 0 && line.IndexOf(",dgps_north,dgps_height,", StringComparison.OrdinalIgnoreCase) <= 0)
                {
                    string[] fields = j1.b(line);
                    DateTime time = default(DateTime);
                    if (fields.Length >= 8 && TryParseTime(fields[2], ref time, ref lastTime))
                    {
                        double positionX, positionY;
                        bool valid = true;
                        valid &= double.TryParse(fields[6], out positionX);
                        valid &= double.TryParse(fields[7], out positionY);
                        if (valid)
                        {
                            PositionRecord position = new PositionRecord(time, positionX, positionY);
                            dataSet.AddPositionRecord(position);
                            y summary = dataSet.l();
                            summary.a(summary.c() + 1);
                        }
                    }
                }
            }
            // Each pass cuts the earliest segment before a gap of three minutes or more and adds
            // it to the output. The loop stops when the remaining records hold no such gap. The
            // three-minute limit is separate from the two-minute limit used during interpolation.
            while (true)
            {
                TimeSpan maxGap = new TimeSpan(0, 3, 0);
                if (!dataSet.SplitSegment(ref segment, maxGap))
                {
                    break;
                }
                base.a.Add(segment);
            }
            // The remainder is added only if it still holds acoustic records. This also drops a
            // file with no acoustic data at all, even if it has position fixes.
            if (dataSet.l().f() > 0)
            {
                base.a.Add(dataSet);
            }
            loaded = true;
        }
        catch (IOException)
        {
            StringBuilder message = new StringBuilder();
            message.AppendFormat("Failed to read a line from '{0}' - IO Error", fileName);
            base.a(message.ToString());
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
    /// Two timestamp layouts are accepted: slash-separated dates with whole seconds, or a
    /// day-month-name-year form with up to five optional fraction digits.
    /// </summary>
    private static bool TryParseTime(string text, ref DateTime time, ref DateTime lastTime)
    {
        string[] formats = new string[2];
        formats[0] = "yyyy/MM/dd HH:mm:ss";
        formats[1] = "dd-MMM-yyyy HH:mm:ss.FFFFF";
        return j1.a(text, formats, ref time, ref lastTime);
    }
}
