/*
 * Drives the start-up path with a data folder. StartOn writes a start sheet and a circle log into
 * a fresh folder, builds MainForm on that folder and raises its Load handler, and each fact then
 * checks what followed. One fact saves the results and reads the single .crs file's XML back for
 * beacon and transceiver values. One writes a PDF report and counts its pages and images by
 * scanning the raw text, and one unticks every row and expects a refusal message.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using static ProgramAccess;

/// <summary>
/// A start on a data folder, as Main makes it: the folder's start sheet and log are processed,
/// then the results are exported and reported.
/// </summary>
public class BatchTests
{
    /// <summary>
    /// Both files are written before MainForm is built with the folder and before MainForm_Load is
    /// raised, so both steps find them.
    /// </summary>
    static MainForm StartOn(string folder)
    {
        Write(folder, "start.css", CircleStartSheet());
        Write(folder, "circle.csv", V5CircleLog(new DateTime(2024, 5, 1, 10, 0, 0)));
        var form = new MainForm(folder);
        Call(form, "MainForm_Load", form, EventArgs.Empty);
        return form;
    }

    [Fact]
    public void StartOnADataFolderProcessesItAndExportsTheResults()
    {
        string folder = TempFolder();
        using (MainForm form = StartOn(folder))
        {
            Assert.True(Field<Form>(form, "resultsForm").Visible);
            Assert.True(Field<ToolStripMenuItem>(form, "dataMenu").Enabled);
            Assert.True(Field<ToolStripMenuItem>(form, "exportResultsMenu").Enabled);
            InCommaCulture(form.SaveResultsAndExit);
        }

        string[] results = Directory.GetFiles(folder, "*.crs");
        Assert.Single(results);
        var document = new XmlDocument();
        document.Load(results[0]);
        // Each value is the text of a node under /CASIUSResults/Calibration, and the asserts
        // compare to zero decimal places, so 1000.4 passes as Beacon/Easting but 1000.6 would not.
        Func<string, double> value = path => double.Parse(document.SelectSingleNode("/CASIUSResults/Calibration/" + path).InnerText);
        Assert.Equal(1000, value("Beacon/Easting"), 0);
        Assert.Equal(2000, value("Beacon/Northing"), 0);
        Assert.Equal(100, value("Beacon/Depth"), 0);
        Assert.Equal(2, value("Transceiver/StarboardOffset"), 0);
        Assert.Equal(3, value("Transceiver/ForwardOffset"), 0);
    }

    [Fact]
    public void PdfReportHoldsTheSettingsResultsAndChartPages()
    {
        string folder = TempFolder();
        using (MainForm form = StartOn(folder))
        {
            string pdf = Path.Combine(folder, "report.pdf");
            Assert.True((bool)Call(form, "WritePdfReport", pdf));
            string text = File.ReadAllText(pdf);
            Assert.StartsWith("%PDF", text);
            // The \b after Page keeps /Type /Pages from being counted, so exactly four single page
            // objects are expected.
            Assert.Equal(4, Regex.Matches(text, @"/Type\s*/Page\b").Count);
            Assert.True(Regex.Matches(text, @"/Subtype\s*/Image").Count >= 6);
        }
    }

    [Fact]
    public void ProcessingWithNoTickedDataSaysSo()
    {
        using (MainForm form = StartOn(TempFolder()))
        {
            foreach (ListViewItem row in Field<ListView>(form, "fileList").Items)
            {
                row.Checked = false;
            }
            bool processed = true;
            // processed starts true, so the assert below proves ProcessData ran and returned
            // false.
            Assert.Equal("No Data to process", Message(() => processed = (bool)Call(form, "ProcessData")));
            Assert.False(processed);
        }
    }
}
