using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Imports acoustic survey logs with acoustic sample and position lines.
/// </summary>
public class AcousticLogImporter : ImporterBase {

	public AcousticLogImporter() : base() { }

	public override bool CanImport( string fileName )
	{
		bool flag = false;
		if (fileName.IndexOf(",l,m,Qbsum", StringComparison.OrdinalIgnoreCase) > 0)
			flag = true;
		return flag;
	}
	public override bool ImportFile(string fileName, ISampleSink guildLookup, IChannelSink targetLkp)
	{
		bool successful = false;
		string currentLine = null;
		DateTime headerTime = DateTime.MinValue;
		SurveyLog surveyLog = new SurveyLog();
		FileStream stream = null;
		StreamReader reader = null;
		try
		{
			stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			reader = new StreamReader(stream);

			surveyLog.Details.Path = fileName;

			while ((currentLine = reader.ReadLine()) != null)
			{
				if (currentLine.IndexOf("*selected,", StringComparison.OrdinalIgnoreCase) == 0)
				{
					// Drops the "*selected," prefix (10 characters) so a selected line is then
					// handled like any other line.
					currentLine = currentLine.Remove(0, 10);
				}
				// Numeric record tags are rewritten to their word form, so "6,1,..." becomes
				// "ACOUSTIC,..." and the prefix tests below match either spelling.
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
					string[] lHeadSteps = LineParser.CustomSplitString(currentLine);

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

					surveyLog.EchoSounder = lHeadSteps[6];
					surveyLog.Vessel = lHeadSteps[3];

					DateTime dateResult = new DateTime();
					// The previous header time is passed by reference so that time-only formats
					// can take their date from it.
					if (TryParseDates(lHeadSteps[2], ref dateResult, ref headerTime))
						headerTime = dateResult;

				}
				else if (currentLine.IndexOf("TPDR", StringComparison.OrdinalIgnoreCase) == 0)
				{
					// A line containing ",name,index" after its start is the column heading row,
					// so it is skipped; the same test guards the ACOUSTIC and POSITION branches.
					if (currentLine.IndexOf(",name,index", StringComparison.OrdinalIgnoreCase) <= 0)
					{
						string[] lTPDRSteps = LineParser.CustomSplitString(currentLine);

						if ((lTPDRSteps.Length >= 4) && int.TryParse(lTPDRSteps[3], out int index))
						{
							targetLkp.UpdateOrAddTarget(index, lTPDRSteps[2]);
						}
					}
				}
				else if (currentLine.IndexOf("ACOUSTIC", StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (currentLine.IndexOf(",l,m,Qbsum", StringComparison.OrdinalIgnoreCase) <= 0)
					{
						string[] lQbHRSteps = LineParser.CustomSplitString(currentLine);

						DateTime timestamp = new DateTime();
						if (lQbHRSteps.Length >= 14 && TryParseDates(lQbHRSteps[6], ref timestamp, ref headerTime))
						{
							bool OK = true;
							string numbersPart = lQbHRSteps[4];
							// Strips the first and last character of field 4 before splitting it
							// into three integers, e.g. "(1,2,3)" gives "1,2,3".
							numbersPart = numbersPart.Substring(1, numbersPart.Length - 2);
							string[] twoSplits = LineParser.CustomSplitString(numbersPart);
							int algo = int.MinValue;
							int bumFactor = int.MinValue;
							int threshold = int.MinValue;
							if (twoSplits.Length != 3)
								OK = false;
							else
							{
								OK &= int.TryParse(twoSplits[0], out algo);
								OK &= int.TryParse(twoSplits[1], out bumFactor);
								OK &= int.TryParse(twoSplits[2], out threshold);
							}

							OK &= double.TryParse(lQbHRSteps[7], out double hrHigh);
							OK &= double.TryParse(lQbHRSteps[8], out double hrLow);
							OK &= double.TryParse(lQbHRSteps[9], out double bsum);
							OK &= double.TryParse(lQbHRSteps[10], out double ns);

							// Coordinates are optional: if any of the three fails to parse, all
							// three become NaN and the sample is still kept.
							bool dmsGPS = true;
							dmsGPS &= double.TryParse(lQbHRSteps[11], out double easting);
							dmsGPS &= double.TryParse(lQbHRSteps[12], out double northing);
							dmsGPS &= double.TryParse(lQbHRSteps[13], out double depth);

							if (!dmsGPS)
							{
								easting      = double.NaN;
								northing     = double.NaN;
								depth        = double.NaN;
							}

							// A sample is stored only when the three integers and the four
							// acoustic values all parse; otherwise the line is dropped without
							// reporting an error.
							if (OK)
							{
								guildLookup.AddOrUpdatePulse( algo, null );
								targetLkp.UpdateOrAddTarget( bumFactor, null );
								guildLookup.AddOrUpdatePulse( threshold, null );

								AcousticRecord lQbHRData = new AcousticRecord(timestamp, easting, northing, depth,
									hrHigh, hrLow, bsum, ns, algo, bumFactor, threshold);

								surveyLog.AddQbHRData(lQbHRData);
								// Start and End are widened with every stored sample, so
								// out-of-order timestamps still give the full span.
								if (timestamp < surveyLog.Details.Start)
									surveyLog.Details.Start = timestamp;
								if (timestamp > surveyLog.Details.End)
									surveyLog.Details.End = timestamp;
								surveyLog.Details.SampleCount += 1;
							}
						}
					}
				}
				else if (currentLine.IndexOf("POSITION", StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (currentLine.IndexOf(",East,North", StringComparison.OrdinalIgnoreCase) <= 0)
					{
						string[] lPositionSteps = LineParser.CustomSplitString(currentLine);

						DateTime timestamp = new DateTime();
						if (lPositionSteps.Length >= 11 && TryParseDates(lPositionSteps[5], ref timestamp, ref headerTime))
						{
							bool OK = true;
							// Position lines have northing in column 9 before easting in column
							// 10, the reverse of acoustic lines.
							OK &= double.TryParse(lPositionSteps[9], out double northing);
							OK &= double.TryParse(lPositionSteps[10], out double easting);
							if (OK)
							{
								PositionFix positionData = new PositionFix(timestamp, northing, easting);
								surveyLog.AddPositionData(positionData);
								surveyLog.Details.PositionCount++;
							}
						}

					}

				}
			}
			SurveyLog splinterData = null;
			// Each call removes one block that is separated by a gap of three minutes or more and
			// returns it, until none is left.
			while (surveyLog.PickOutSubset(ref splinterData, new TimeSpan(0, 3, 0)))
			{
				surveyList.Add(splinterData);
			}
			// The remainder is added only if it still holds acoustic samples, so a file with only
			// positions gives no survey.
			if (surveyLog.Details.SampleCount > 0)
				surveyList.Add(surveyLog);

			successful = true;
		}
		catch (IOException)
		{
			StringBuilder errorMessage = new StringBuilder();
			errorMessage.AppendFormat("Failed to read a line from '{0}' - IO Error", fileName);
			appendError(errorMessage.ToString());
		}
		finally
		{
			// The reader is closed before the stream so its buffer is released first; both are
			// checked for null because either constructor may have thrown.
			if (reader != null)
				reader.Close();
			if (stream != null)
				stream.Close();
		}
		return successful;
	}

	private static bool TryParseDates( string currentline, ref DateTime result, ref DateTime previousTime )
	{
		string[] formats = { "yyyy/M/d HH:mm:ss.FFFFF", "yyyy/MM/dd HH:mm:ss.FFFFF", "HH:m:s.FFFFF", "HH:mm:ss.FFFFF"};
		return LineParser.TryParseDates( currentline, formats, ref result, ref previousTime );
	}
}
