/*
 * Builds a MainForm with no folder and loads a circle log and its start sheet through the form's
 * own methods: add the file, refresh the combo boxes, then load the sheet. The facts then work the
 * Data tab's list and menus and the Settings tab. They check the results window's plan chart, the
 * menu states, the solver the form holds and an exported CSV.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nevron.Chart;
using Xunit;
using static ProgramAccess;

/// <summary>
/// An interactive start: the circle log and its start sheet loaded as the File menu loads them,
/// then the Data tab list, the Data and Diagnostics menus and the Settings tab as a user works
/// them.
/// </summary>
public class DataTabTests
{
    /// <summary>
    /// Each call gives a new form in a new temporary folder, and the caller disposes it.
    /// </summary>
    static MainForm Loaded()
    {
        string folder = TempFolder();
        var form = new MainForm(null);
        Call(form, "AddDataFile", Write(folder, "circle.csv", V5CircleLog(new DateTime(2024, 5, 1, 10, 0, 0))));
        Call(form, "RefreshComboBoxes");
        Call(form, "LoadStartSheet", Write(folder, "start.css", CircleStartSheet()));
        return form;
    }

    /// <summary>
    /// Returns, in the chart's series order, the names of plan chart series whose Visible flag
    /// equals the argument; each data row shows as a marker series and a second series named with "
    /// track" appended.
    /// </summary>
    static string[] PlanSeries(MainForm form, bool visible)
    {
        var plan = Field<ChartControl>(Field<ResultsForm>(form, "resultsForm"), "planChart");
        return plan.Series.Where(series => series.Visible == visible).Select(series => series.Name).ToArray();
    }

    [Fact]
    public void TickingAndRenamingARowReachTheResultsWindow()
    {
        using (MainForm form = Loaded())
        {
            var fileList = Field<ListView>(form, "fileList");
            fileList.Items[0].Checked = false;
            // Unticking row 0 hides both of its series, and ticking it again shows them.
            Assert.Equal(new[] { "circle", "circle track" }, PlanSeries(form, false));
            fileList.Items[0].Checked = true;
            Assert.Equal(new[] { "circle", "circle track" }, PlanSeries(form, true));

            // OnAfterLabelEdit is called directly on the ListView, as when a user finishes
            // renaming row 0 in place, and the rename reaches both series names.
            Call(fileList, "OnAfterLabelEdit", new LabelEditEventArgs(0, "Pass 1"));
            Assert.Equal(new[] { "Pass 1", "Pass 1 track" }, PlanSeries(form, true));
            // A blank label is refused with this message, and the names from the earlier rename
            // stay.
            Assert.Equal("Series name cannot be blank",
                Message(() => Call(fileList, "OnAfterLabelEdit", new LabelEditEventArgs(0, ""))));
            Assert.Equal(new[] { "Pass 1", "Pass 1 track" }, PlanSeries(form, true));
        }
    }

    [Fact]
    public void ClearAllDataEmptiesTheListAndDisablesTheDataMenus()
    {
        using (MainForm form = Loaded())
        {
            var menus = new[] { "dataMenu", "viewResultsMenu", "savePdfReportMenu" }.Select(name => Field<ToolStripMenuItem>(form, name)).ToArray();
            Assert.All(menus, menu => Assert.True(menu.Enabled));
            // The click is answered with OK. Afterwards the list is empty and the Data, View
            // Results and Save PDF Report menus are disabled.
            Message(() => Field<ToolStripMenuItem>(form, "clearAllDataMenu").PerformClick(), DialogResult.OK);

            Assert.Empty(Field<ListView>(form, "fileList").Items);
            Assert.All(menus, menu => Assert.False(menu.Enabled));
        }
    }

    [Fact]
    public void KnownHeadingCorrectionIsHeldByProcessData()
    {
        using (MainForm form = Loaded())
        {
            // A known heading correction of 1.5 must pass through ProcessData into the solver's
            // attitude heading, compared to three decimals.
            Field<CheckBox>(form, "headingCorrectionKnownCheckBox").Checked = true;
            Field<TextBox>(form, "knownHeadingCorrectionTextBox").Text = "1.5";
            Call(form, "ProcessData");

            var solver = Field<CalibrationSolver>(form, "solver");
            Assert.True(solver.HasAttitudeResults);
            Assert.Equal(1.5, solver.Attitude.Heading, 3);
        }
    }

    [Fact]
    public void ExportAfterCsvWritesEachCorrectedFixNearTheBeacon()
    {
        using (MainForm form = Loaded())
        {
            Call(form, "ProcessData");
            var solver = Field<CalibrationSolver>(form, "solver");
            string path = Path.Combine(TempFolder(), "after.csv");
            InCommaCulture(() => SaveAs(() => Field<ToolStripMenuItem>(form, "exportAfterCsvMenu").PerformClick(), path));

            string[] lines = File.ReadAllLines(path);
            Assert.Equal(solver.AfterPositionCount, lines.Length);
            Assert.True(lines.Length > 50);
            foreach (string line in lines)
            {
                double[] point = line.Split(',').Select(double.Parse).ToArray();
                Assert.Equal(2, point.Length);
                Assert.True(Math.Abs(point[0] - solver.BoxIn.BeaconEasting) < 5 && Math.Abs(point[1] - solver.BoxIn.BeaconNorthing) < 5, line);
            }
        }
    }
}
