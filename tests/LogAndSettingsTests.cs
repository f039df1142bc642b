/*
 * Covers reading input: start sheet rows into SurveySettings, V5 and V6 survey logs into the Data
 * tab, a round trip of the form's state through a gzipped XML .cas file, the V5 reader's splitting
 * and lag interpolation, and refusal of files that are not logs. StartSheet and SheetRows work as
 * a pair: each numeric row carries 100 plus its row number, so a setting read from the wrong row
 * shows up with the wrong value. Most facts call MainForm's non-public methods in the File menu's
 * order: add the files, refresh the combo boxes, then load the start sheet.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.GZip;
using Xunit;
using static ProgramAccess;

public class LogAndSettingsTests
{
    static readonly DateTime Start = new DateTime(2024, 5, 1, 10, 0, 0);

    /// <summary>
    /// Start sheet row and the setting its value must reach (rows 1 and 2 are headings).
    /// </summary>
    static readonly object[,] SheetRows =
    {
        { 5, "TurnAroundTime" }, { 7, "BeaconEastings" }, { 8, "BeaconNorthings" }, { 9, "BeaconDepth" },
        { 10, "SoundVelocityDuringCollection" }, { 11, "SoundVelocityEstimate" }, { 12, "TransceiverStarboardOffset" },
        { 13, "TransceiverForwardOffset" }, { 14, "TransceiverDepthOffset" }, { 15, "TransceiverDepth" },
        { 16, "AntennaStarboardOffset" }, { 17, "AntennaForwardOffset" }, { 18, "AntennaHeightOffset" },
        { 22, "BeaconPositionError" }, { 23, "BeaconDepthError" }, { 24, "SoundVelocityError" }, { 25, "DGPSLag" },
        { 26, "TransceiverDepthError" }, { 27, "TransceiverOffsetError" }, { 28, "RangeError" }, { 29, "RangeGateError" },
        { 34, "BoresightAngleLimit" }, { 35, "DepthDifferenceLimit" }, { 37, "AngleGate" },
        { 39, "KnownHeadingCorrectionValue" }, { 41, "TransceiverPitchCorrection" }, { 42, "TransceiverRollCorrection" },
        { 43, "TransceiverHeadingCorrection" },
    };

    /// <summary>
    /// Rows 3, 4 and 38 hold the text 11, Alpha and Yes. Every other row holds 100 plus its number,
    /// so row 7 holds 107 and row 43 holds 143.
    /// </summary>
    static string StartSheet(string folder)
    {
        var sheet = new StringBuilder();
        for (int row = 1; row <= 43; row++)
        {
            string value = row == 3 ? "11" : row == 4 ? "Alpha" : row == 38 ? "Yes" : (100 + row).ToString();
            sheet.AppendLine("Row " + row + "," + value);
        }
        return Write(folder, "start.css", sheet);
    }

    [Fact]
    public void StartSheetReachesTheSettingsTheSolverIsGiven()
    {
        string folder = TempFolder();
        using (var form = new MainForm(null))
        {
            Call(form, "AddDataFile", Write(folder, "log6.csv", V6Log(10, Start)));
            Call(form, "RefreshComboBoxes");
            // ValidateSettings is called before settingsValid and the settings object are read.
            Assert.True((bool)Call(form, "LoadStartSheet", StartSheet(folder)));
            Call(form, "ValidateSettings", false);

            Assert.True(Field<bool>(form, "settingsValid"));
            var settings = Field<SurveySettings>(form, "settings");
            for (int i = 0; i < SheetRows.GetLength(0); i++)
            {
                // Each listed property is read by name through reflection and must equal 100 plus
                // its row, so BeaconDepth, from row 9, must be 109.
                double value = (double)typeof(SurveySettings).GetProperty((string)SheetRows[i, 1]).GetValue(settings);
                Assert.True(100 + (int)SheetRows[i, 0] == value, SheetRows[i, 1] + " is " + value);
            }
            // The text rows land elsewhere: row 3's 11 becomes TransceiverIndex, the beacon named
            // Alpha in row 4 gets index 3, and row 38's Yes sets KnownHeadingCorrection.
            Assert.Equal(11, settings.TransceiverIndex);
            Assert.Equal(3, settings.BeaconIndex);
            Assert.True(settings.KnownHeadingCorrection);
            Assert.Equal("Meters", Field<TextBox>(form, "unitsTextBox").Text);
        }
    }

    [Fact]
    public void BothLogFormatsLoadIntoTheDataTabAndComeBackFromACasFile()
    {
        string folder = TempFolder();
        // This small V5 log has one line led by 0 that names the vessel and the units, a column
        // list, four lines led by 1 one second apart, and one line led by 11 with a position.
        var v5 = new StringBuilder();
        v5.AppendLine("0,1,2024/05/01 10:00:00,Vessel A,x,x,Meters");
        v5.AppendLine("1,a,b,c,d,time,raw_x,raw_y,raw_d,pitch,roll,heading,quality,x,x,x,range");
        for (int i = 0; i < 4; i++)
        {
            v5.AppendLine("1,a,b,c,d," + Start.AddSeconds(i).ToString("yyyy/MM/dd HH:mm:ss") + ",1000,2000,100,0.5,0.2,45,1,x,x,x,101");
        }
        v5.AppendLine("11,a," + Start.ToString("yyyy/MM/dd HH:mm:ss") + ",x,x,x,990,1990");

        // A V6 header too short to name the vessel is skipped, and the log still loads.
        string shortHeader = V6Log(10, Start).ToString().Replace(",Vessel B,x,ES,Echo,5,0,0,0", "");
        // The importer must still return true after the vessel fields are cut from the V6 header.
        Assert.True(new AcousticLogImporter().ImportFile(Write(folder, "short.csv", new StringBuilder(shortHeader)), new TransceiverList(), new BeaconList()));

        using (var form = new MainForm(null))
        {
            Call(form, "AddDataFile", Write(folder, "log5.csv", v5));
            Call(form, "AddDataFile", Write(folder, "log6.csv", V6Log(10, Start)));
            Call(form, "RefreshComboBoxes");
            Call(form, "LoadStartSheet", StartSheet(folder));
            var rows = Field<ListView>(form, "fileList").Items;
            // Columns 4 and 5 hold 4 and 1 for the V5 row, matching its four lines led by 1 and
            // one led by 11. The V6 row holds 10 and 5, and its column 3 shows Start plus 18
            // seconds in the general date-time format.
            Assert.Equal(new[] { "log5", "4", "1" }, new[] { rows[0].Text, rows[0].SubItems[4].Text, rows[0].SubItems[5].Text });
            Assert.Equal(new[] { "log6", "10", "5" }, new[] { rows[1].Text, rows[1].SubItems[4].Text, rows[1].SubItems[5].Text });
            Assert.Equal(Start.AddSeconds(18).ToString("G"), rows[1].SubItems[3].Text);
            Assert.Contains("Alpha", Field<ComboBox>(form, "beaconComboBox").Items.Cast<object>());

            Field<TextBox>(form, "dgpsLagTextBox").Text = "0";
            // Saved and loaded back as the File menu does: gzipped XML.
            string cas = Path.Combine(folder, "state.cas");
            var document = new XmlDocument();
            XmlElement root = document.CreateElement("CASIUSData");
            InCommaCulture(() => Call(form, "WriteCasiusData", root, document));
            document.AppendChild(root);
            using (var output = new GZipOutputStream(File.Create(cas)))
            {
                document.Save(output);
            }

            // A new form must rebuild everything from the file alone. Checked are the same rows
            // with the same text in columns 2 to 5, a V6 row whose Tag is a SurveyLog with 10 fix
            // records and a first easting of 1000, the sheet's beacon easting 107, Alpha at beacon
            // index 3, and transceiver 11.
            using (var loaded = new MainForm(null))
            {
                var read = new XmlDocument();
                using (var input = new GZipInputStream(File.OpenRead(cas)))
                {
                    read.Load(input);
                }
                Call(loaded, "ReadCasiusData", read.DocumentElement, read);
                var again = Field<ListView>(loaded, "fileList").Items;
                Assert.Equal(rows.Count, again.Count);
                for (int r = 0; r < rows.Count; r++)
                {
                    for (int c = 2; c < 6; c++)
                    {
                        Assert.Equal(rows[r].SubItems[c].Text, again[r].SubItems[c].Text);
                    }
                }
                Assert.IsType<SurveyLog>(again[1].Tag);
                Assert.Equal(10, ((SurveyLog)again[1].Tag).FixRecords.Count);
                Assert.Equal(1000, ((PositionRecord)((SurveyLog)again[1].Tag).GetPositions()[0]).Easting);
                var settings = Field<SurveySettings>(loaded, "settings");
                Assert.Equal(107, settings.BeaconEastings);
                Assert.Equal(3, settings.BeaconIndex);
                Assert.Equal("Alpha", Field<BeaconList>(loaded, "beacons").GetName(3));
                Assert.Equal("11", Field<ComboBox>(loaded, "transceiverComboBox").Text);
            }
        }
    }

    [Fact]
    public void V5ReaderSplitsAtAThreeMinuteGapAndInterpolatesWithTheDgpsLag()
    {
        // There are five acoustic lines at 0, 2, 4, 300 and 302 s and four positions at 0, 10, 290
        // and 310 s, with easting 1000 + t and northing 2000 + 2t + 0.5.
        var log = new StringBuilder();
        log.AppendLine("0,1,2024/05/01 10:00:00,Vessel A,x,x,Meters");
        foreach (int second in new[] { 0, 2, 4, 300, 302 })
        {
            log.AppendLine("1,a,b,c,d," + Start.AddSeconds(second).ToString("yyyy/MM/dd HH:mm:ss") + ",1,2,3,0,0,0,1,x,x,x,50");
        }
        foreach (int second in new[] { 0, 10, 290, 310 })
        {
            log.AppendLine("11,a," + Start.AddSeconds(second).ToString("yyyy/MM/dd HH:mm:ss") + ",x,x,x," + (1000 + second) + "," + (2000 + 2 * second) + ".5");
        }
        var reader = new LogFileReader();
        string path = Write(TempFolder(), "log.csv", log);
        bool read = false;
        // Import runs inside InCommaCulture, while the position text uses a point as its decimal
        // separator.
        InCommaCulture(() => read = reader.ImportFile(path, new TransceiverList(), new BeaconList()));
        Assert.True(read);

        // The 296 s jump from 4 s to 300 s is over three minutes, so the records split into two
        // entries: three acoustic records ending at 4 s and two starting at 300 s, each entry with
        // two positions.
        Assert.Equal(2, reader.GetEntryCount());
        var first = (AcousticDataSet)reader.GetEntry(0);
        var second5 = (AcousticDataSet)reader.GetEntry(1);
        Assert.Equal(new[] { 3, 2 }, new[] { first.FileInfo.AcousticCount, first.FileInfo.PositionCount });
        Assert.Equal(new[] { 2, 2 }, new[] { second5.FileInfo.AcousticCount, second5.FileInfo.PositionCount });
        Assert.Equal(Start.AddSeconds(4), first.FileInfo.EndTime);
        Assert.Equal(Start.AddSeconds(300), second5.FileInfo.StartTime);

        // With a 1.5 s DGPS lag there is one position per acoustic record. The first is placed at
        // 1.5 s, between the fixes at 0 and 10, which gives easting 1000 + 1.5 = 1001.5 and
        // northing 2000.5 + 2 × 1.5 = 2003.5.
        first.Update(new SurveySettings { DGPSLag = 1.5 });
        var position = (PositionRecord)first.GetPositions()[0];
        Assert.Equal(3, first.GetPositions().Count);
        Assert.Equal(Start.AddSeconds(1.5), position.Time);
        Assert.Equal(1001.5, position.Easting, 6);
        Assert.Equal(2003.5, position.Northing, 6);
    }

    [Fact]
    public void FilesThatAreNotLogsAreRefusedWithAMessage()
    {
        string folder = TempFolder();
        using (var form = new MainForm(null))
        {
            var noHeader = new StringBuilder("1,2,3\n4,5,6\n");
            // A CSV with no log header and a V6 log saved as .txt are both refused. The argument
            // array is kept so that, after the reflected call, the second entry is seen to stay
            // null and the third to hold the message.
            foreach (var file in new[] { Write(folder, "plain.csv", noHeader), Write(folder, "log.txt", V6Log(3, Start)) })
            {
                object[] args = { file, null, "" };
                Assert.False((bool)form.GetType().GetMethod("ReadDataFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, args));
                Assert.Null(args[1]);
                Assert.Contains("is not CASIUS data", (string)args[2]);
            }
        }
    }
}
