/*
 * Reads a comma-separated survey log line by line, first turning a leading "*selected," and the
 * numeric codes "6,1" and "6,2" into the ACOUSTIC and POSITION record names, then branching on
 * HEAD, TPDR, ACOUSTIC and POSITION lines. The HEAD line sets units, vessel name and a reference
 * time that every later date parse receives by reference. TPDR lines name beacons, and acoustic
 * and position lines become records on one SurveyLog. After the read, segments from SplitSegment
 * are added to entries, followed by the whole log if it holds acoustic records. An IOException
 * sets ErrorMessage and returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Imports acoustic survey logs with acoustic sample and position lines.
/// </summary>
public class AcousticLogImporter : DataSourceBase {

	public AcousticLogImporter() : base() { }

	/// <summary>
	/// A match at position 0 still returns false, because the column text must appear after the
	/// start of the line.
	/// </summary>
	public override bool CanImport( string line )
	{
		return line.IndexOf(",l,m,Qbsum", StringComparison.OrdinalIgnoreCase) > 0;
	}
	public override bool ImportFile(string fileName, TransceiverList transceivers, BeaconList beacons)
	{
		bool successful = false;
		string currentLine = null;
		// This is passed by reference to every date parse, which may read or change it. It keeps
		// its last value whenever a HEAD date fails to parse.
		DateTime headerTime = DateTime.MinValue;
		SurveyLog surveyLog = new SurveyLog();
		FileStream stream = null;
		StreamReader reader = null;
		try
		{
			stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			reader = new StreamReader(stream);

			surveyLog.FileInfo.FileName = fileName;

			while ((currentLine = reader.ReadLine()) != null)
			{
				if (currentLine.IndexOf("*selected,", StringComparison.OrdinalIgnoreCase) == 0)
				{
					// Removes exactly the ten characters of "*selected," so the rest of the line
					// is then sorted like any other line.
					currentLine = currentLine.Remove(0, 10);
				}
				// For example, "6,1,x" becomes "ACOUSTIC,x": only the three-character code is
				// replaced and the comma after it is kept.
				if (currentLine.IndexOf("6,1", StringComparison.OrdinalIgnoreCase) == 0)
				{
					currentLine = "ACOUSTIC" + currentLine.Remove(0, 3);
				}
				else if (currentLine.IndexOf("6,2", StringComparison.OrdinalIgnoreCase) == 0)
				{
					currentLine = "POSITION" + currentLine.Remove(0, 3);
				}
				if (currentLine.IndexOf("HEAD", StringComparison.OrdinalIgnoreCase) == 0)
				{
					string[] lHeadSteps = GeneralUtilities.SplitCsvLine(currentLine);

					/*	HEAD[0], .
						VERSION[1], 	
						DATE[2], 
						VESSEL[3], 
						VESSEL[4], 
						ECHOSOUNDER[5], 
						ECHO[6], 
						TRANSDUCERDEPTH[7], .
						HEADINGOFFSET[8], .
						heave[9], .
						toss[10] .*/

					// A header with fewer than seven fields is skipped, as the V5 reader does.
					if (lHeadSteps.Length >= 7)
					{
						surveyLog.Units = lHeadSteps[6];
						surveyLog.VesselName = lHeadSteps[3];

						DateTime dateResult = new DateTime();
						if (TryParseDates(lHeadSteps[2], ref dateResult, ref headerTime))
							headerTime = dateResult;
					}

				}
				else if (currentLine.IndexOf("TPDR", StringComparison.OrdinalIgnoreCase) == 0)
				{
					// Column-name lines are skipped. Because the test is <= 0, only a match after
					// position 0 counts as a column line.
					if (currentLine.IndexOf(",name,index", StringComparison.OrdinalIgnoreCase) <= 0)
					{
						string[] lTPDRSteps = GeneralUtilities.SplitCsvLine(currentLine);

						if ((lTPDRSteps.Length >= 4) && int.TryParse(lTPDRSteps[3], out int index))
						{
							// Field 3 is the beacon index and field 2 is its name.
							beacons.Set(index, lTPDRSteps[2]);
						}
					}
				}
				else if (currentLine.IndexOf("ACOUSTIC", StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (currentLine.IndexOf(",l,m,Qbsum", StringComparison.OrdinalIgnoreCase) <= 0)
					{
						string[] lQbHRSteps = GeneralUtilities.SplitCsvLine(currentLine);

						DateTime timestamp = new DateTime();
						// Needs at least 14 fields: field 4 holds the index triple, field 6 the
						// time, and fields 7 to 13 the values.
						if (lQbHRSteps.Length >= 14 && TryParseDates(lQbHRSteps[6], ref timestamp, ref headerTime))
						{
							bool OK = true;
							string numbersPart = lQbHRSteps[4];
							// Drops the first and last character of field 4. For example,
							// "(3,7,4)" becomes "3,7,4", which splits into three indices.
							numbersPart = numbersPart.Substring(1, numbersPart.Length - 2);
							string[] indexFields = GeneralUtilities.SplitCsvLine(numbersPart);
							int transceiverIndex = int.MinValue;
							int beaconIndex = int.MinValue;
							int secondTransceiverIndex = int.MinValue;
							// Any count other than three, or any index that is not an integer,
							// rejects the record.
							if (indexFields.Length != 3)
								OK = false;
							else
							{
								OK &= int.TryParse(indexFields[0], out transceiverIndex);
								OK &= int.TryParse(indexFields[1], out beaconIndex);
								OK &= int.TryParse(indexFields[2], out secondTransceiverIndex);
							}

							OK &= double.TryParse(lQbHRSteps[7], NumberStyles.Float, CultureInfo.InvariantCulture, out double hrHigh);
							OK &= double.TryParse(lQbHRSteps[8], NumberStyles.Float, CultureInfo.InvariantCulture, out double hrLow);
							OK &= double.TryParse(lQbHRSteps[9], NumberStyles.Float, CultureInfo.InvariantCulture, out double bsum);
							OK &= double.TryParse(lQbHRSteps[10], NumberStyles.Float, CultureInfo.InvariantCulture, out double ns);

							// A bad coordinate does not reject the record. All three coordinates
							// become NaN together, even if only one of them failed.
							bool positionValid = true;
							positionValid &= double.TryParse(lQbHRSteps[11], NumberStyles.Float, CultureInfo.InvariantCulture, out double easting);
							positionValid &= double.TryParse(lQbHRSteps[12], NumberStyles.Float, CultureInfo.InvariantCulture, out double northing);
							positionValid &= double.TryParse(lQbHRSteps[13], NumberStyles.Float, CultureInfo.InvariantCulture, out double depth);

							if (!positionValid)
							{
								easting      = double.NaN;
								northing     = double.NaN;
								depth        = double.NaN;
							}

							if (OK)
							{
								// Registers each index seen, with null in the argument that TPDR
								// lines use for the name.
								transceivers.Set( transceiverIndex, null );
								beacons.Set( beaconIndex, null );
								transceivers.Set( secondTransceiverIndex, null );

								SurveyAcousticRecord lQbHRData = new SurveyAcousticRecord(timestamp, easting, northing, depth,
									hrHigh, hrLow, bsum, ns, transceiverIndex, beaconIndex, secondTransceiverIndex);

								surveyLog.AddAcousticRecord(lQbHRData);
								// StartTime and EndTime are widened only by accepted acoustic
								// timestamps; position records never move them.
								if (timestamp < surveyLog.FileInfo.StartTime)
									surveyLog.FileInfo.StartTime = timestamp;
								if (timestamp > surveyLog.FileInfo.EndTime)
									surveyLog.FileInfo.EndTime = timestamp;
								surveyLog.FileInfo.AcousticCount += 1;
							}
						}
					}
				}
				else if (currentLine.IndexOf("POSITION", StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (currentLine.IndexOf(",East,North", StringComparison.OrdinalIgnoreCase) <= 0)
					{
						string[] lPositionSteps = GeneralUtilities.SplitCsvLine(currentLine);

						DateTime timestamp = new DateTime();
						if (lPositionSteps.Length >= 11 && TryParseDates(lPositionSteps[5], ref timestamp, ref headerTime))
						{
							bool OK = true;
							// Field 9 is northing and field 10 is easting, the reverse of the
							// east-then-north order in acoustic lines.
							OK &= double.TryParse(lPositionSteps[9], NumberStyles.Float, CultureInfo.InvariantCulture, out double northing);
							OK &= double.TryParse(lPositionSteps[10], NumberStyles.Float, CultureInfo.InvariantCulture, out double easting);
							if (OK)
							{
								PositionRecord positionData = new PositionRecord(timestamp, easting, northing);
								surveyLog.AddPositionRecord(positionData);
								surveyLog.FileInfo.PositionCount++;
							}
						}

					}

				}
			}
			AcousticDataSet segment = null;
			// segment starts as null and is passed by reference. Each true return yields one more
			// segment, and false ends the loop.
			while (surveyLog.SplitSegment(ref segment, new TimeSpan(0, 3, 0)))
			{
				entries.Add(segment);
			}
			// A log with position records but no acoustic records adds only its segments.
			if (surveyLog.FileInfo.AcousticCount > 0)
				entries.Add(surveyLog);

			successful = true;
		}
		catch (IOException)
		{
			StringBuilder errorMessage = new StringBuilder();
			errorMessage.AppendFormat("Failed to read a line from '{0}' - IO Error", fileName);
			ErrorMessage = errorMessage.ToString();
		}
		finally
		{
			// The reader is closed before its stream. Any exception other than IOException still
			// passes through this block and then leaves the method.
			if (reader != null)
				reader.Close();
			if (stream != null)
				stream.Close();
		}
		return successful;
	}

	private static bool TryParseDates( string currentline, ref DateTime result, ref DateTime previousTime )
	{
		// Accepts full dates with one- or two-digit month and day, or a time of day alone. FFFFF
		// allows up to five fractional digits, which may be absent.
		string[] formats = { "yyyy/M/d HH:mm:ss.FFFFF", "yyyy/MM/dd HH:mm:ss.FFFFF", "HH:m:s.FFFFF", "HH:mm:ss.FFFFF"};
		return GeneralUtilities.TryParseDateRange( currentline, formats, ref result, ref previousTime );
	}
}
