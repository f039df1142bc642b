using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CenterSpace.NMath.Core;
using Nevron.Chart;

/// <summary>
/// The results window. MainForm creates it with the first data set and keeps it until the data
/// are cleared. It shows the loaded data sets in plan and, after a run, the box-in and attitude
/// charts beside the solved values. The same charts are drawn into images for the PDF report.
/// Closing the window only hides it; View Results shows it again.
/// </summary>
public class ResultsForm : Form
{
    private readonly MainForm mainForm;
    private TabControl chartTabs;
    private ChartControl planChart;
    private ChartControl rangeResidualChart;
    private ChartControl beforeChart;
    private ChartControl afterChart;
    private ChartControl attitudeResidualChart;
    private TextBox resultsTextBox;
    private ToolStripMenuItem exportResultsMenu;
    private ChartSeries beaconSeries;
    private bool hasBoxInRun;
    private bool hasAttitudeRun;
    private string distanceUnit;
    private string boxInText;
    private string attitudeText;
    private string generalText;

    /// <summary>
    /// The plan chart series of one data set: its USBL beacon fixes and the antenna track. An
    /// instance is kept in the data set's SourceTag and comes back through ShowSeries.
    /// </summary>
    private class DataSetSeries
    {
        public ChartSeries Fixes;
        public ChartSeries Track;
    }

    /// <summary>
    /// With a data folder (batch mode) MainForm disables its Data menu, so the window offers the
    /// results export itself.
    /// </summary>
    public ResultsForm(MainForm mainForm, string dataPath)
    {
        this.mainForm = mainForm;
        boxInText = string.Empty;
        attitudeText = string.Empty;
        generalText = string.Empty;
        InitializeComponent(dataPath != null);
        FormClosing += new FormClosingEventHandler(ResultsForm_FormClosing);
    }

    private void InitializeComponent(bool batchMode)
    {
        SuspendLayout();
        Text = "CASIUS Results";
        ClientSize = new Size(1040, 640);
        StartPosition = FormStartPosition.WindowsDefaultLocation;

        // The axis titles name their unit once a run has given it; see SetDistanceUnit.
        planChart = CreateChart("Plan View", "Easting", "Northing", true);
        rangeResidualChart = CreateChart("Box-in Range Residuals", "Fix", "Range residual", false);
        beforeChart = CreateChart("Fixes Before Attitude Correction", "Easting from beacon",
            "Northing from beacon", true);
        afterChart = CreateChart("Fixes After Attitude Correction", "Easting from beacon",
            "Northing from beacon", true);
        attitudeResidualChart = CreateChart("Attitude Residuals", "Fix", "Distance from beacon", false);

        chartTabs = new TabControl();
        chartTabs.Dock = DockStyle.Fill;
        AddChartTab("Plan", planChart);
        AddChartTab("Range Residuals", rangeResidualChart);
        AddChartTab("Before", beforeChart);
        AddChartTab("After", afterChart);
        AddChartTab("Attitude Residuals", attitudeResidualChart);

        resultsTextBox = new TextBox();
        resultsTextBox.Multiline = true;
        resultsTextBox.ReadOnly = true;
        resultsTextBox.WordWrap = false;
        resultsTextBox.ScrollBars = ScrollBars.Both;
        resultsTextBox.TabStop = false;
        resultsTextBox.BackColor = Color.White;
        resultsTextBox.Font = new Font(FontFamily.GenericMonospace, 9f);
        resultsTextBox.Dock = DockStyle.Fill;
        resultsTextBox.Text = "No results: use Process Data.";

        SplitContainer splitContainer = new SplitContainer();
        splitContainer.Dock = DockStyle.Fill;
        splitContainer.Panel1.Controls.Add(chartTabs);
        splitContainer.Panel2.Controls.Add(resultsTextBox);
        Controls.Add(splitContainer);

        if (batchMode)
        {
            // Enabled once a run has given results to export.
            exportResultsMenu = new ToolStripMenuItem("&Export Results");
            exportResultsMenu.Enabled = false;
            exportResultsMenu.Click += new EventHandler(exportResultsMenu_Click);
            MenuStrip menuStrip = new MenuStrip();
            menuStrip.Items.Add(exportResultsMenu);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
        }

        ResumeLayout(false);
        PerformLayout();
        splitContainer.SplitterDistance = ClientSize.Width - 400;
    }

    private static ChartControl CreateChart(string title, string xAxisTitle, string yAxisTitle, bool equalScale)
    {
        ChartControl chart = new ChartControl();
        chart.Dock = DockStyle.Fill;
        chart.Title = title;
        chart.XAxisTitle = xAxisTitle;
        chart.YAxisTitle = yAxisTitle;
        chart.EqualScale = equalScale;
        return chart;
    }

    private void AddChartTab(string name, ChartControl chart)
    {
        TabPage page = new TabPage(name);
        page.Controls.Add(chart);
        chartTabs.TabPages.Add(page);
    }

    /// <summary>
    /// Adds the data set's USBL fixes and antenna track to the plan, in its colour and under its
    /// name, and keeps their handle in the set's SourceTag.
    /// </summary>
    public void AddDataSet(GenericSeries dataSet)
    {
        DataSetSeries handle = new DataSetSeries();
        handle.Fixes = planChart.AddSeries(dataSet.SeriesName, dataSet.SeriesColor, ChartSeriesStyle.Points);
        handle.Track = planChart.AddSeries(TrackName(dataSet.SeriesName), dataSet.SeriesColor, ChartSeriesStyle.Line);
        dataSet.SourceTag = handle;
        FillPlanSeries(dataSet, handle);
        planChart.Invalidate();
    }

    /// <summary>
    /// Shows or hides a data set's plan series; the handle is the set's SourceTag.
    /// </summary>
    public void ShowSeries(object handle, bool visible)
    {
        DataSetSeries series = handle as DataSetSeries;
        if (series != null)
        {
            series.Fixes.Visible = visible;
            series.Track.Visible = visible;
            planChart.Invalidate();
        }
    }

    public void RenameSeries(GenericSeries dataSet, string name)
    {
        DataSetSeries series = dataSet.SourceTag as DataSetSeries;
        if (series != null)
        {
            series.Fixes.Name = name;
            series.Track.Name = TrackName(name);
            planChart.Invalidate();
        }
    }

    private static string TrackName(string seriesName)
    {
        return seriesName + " track";
    }

    /// <summary>
    /// Fills the plan series from the set's used fixes: GetPositions holds the antenna position
    /// interpolated at each of them (the track) and FixRecords, in the same order, the USBL beacon
    /// fixes, which may be NaN.
    /// </summary>
    private static void FillPlanSeries(GenericSeries dataSet, DataSetSeries series)
    {
        series.Fixes.Clear();
        series.Track.Clear();
        foreach (PositionRecord position in dataSet.GetPositions())
        {
            series.Track.Add(position.Easting, position.Northing);
        }

        AcousticDataSet acousticData = dataSet as AcousticDataSet;
        if (acousticData == null)
        {
            return;
        }

        foreach (object record in acousticData.FixRecords)
        {
            AcousticRecord v5Record = record as AcousticRecord;
            SurveyAcousticRecord v6Record = record as SurveyAcousticRecord;
            if (v5Record != null)
            {
                series.Fixes.Add(v5Record.X, v5Record.Y);
            }
            else if (v6Record != null)
            {
                series.Fixes.Add(v6Record.Easting, v6Record.Northing);
            }
        }
    }

    /// <summary>
    /// After a box-in: refreshes the plan from the sets of the run (their used fixes may have
    /// changed with the settings), marks the box-in beacon, and draws the range residuals and the
    /// fixes about the beacon before the attitude correction. The attitude charts and texts of an
    /// earlier run are cleared; ShowAttitudeData fills them again when this run has them.
    /// </summary>
    public void ShowBoxInData(ArrayList dataSets, CalibrationSolver solver)
    {
        SetDistanceUnit(solver);
        foreach (GenericSeries dataSet in dataSets)
        {
            DataSetSeries series = dataSet.SourceTag as DataSetSeries;
            if (series != null)
            {
                FillPlanSeries(dataSet, series);
            }
        }

        double beaconEasting = solver.BoxIn.BeaconEasting;
        double beaconNorthing = solver.BoxIn.BeaconNorthing;
        // The beacon goes last so it is drawn over the fixes.
        if (beaconSeries != null)
        {
            planChart.Series.Remove(beaconSeries);
        }

        beaconSeries = planChart.AddSeries("Box-in beacon", Color.Black, ChartSeriesStyle.Points);
        beaconSeries.MarkerSize = 9f;
        beaconSeries.Add(beaconEasting, beaconNorthing);

        FillResiduals(rangeResidualChart, "Range residual", solver.RangeResiduals);
        FillPositionsAboutBeacon(beforeChart, "Fixes before", solver.BeforePositions, beaconEasting, beaconNorthing);
        afterChart.Series.Clear();
        attitudeResidualChart.Series.Clear();

        hasBoxInRun = true;
        hasAttitudeRun = false;
        boxInText = string.Empty;
        attitudeText = string.Empty;
        generalText = string.Empty;
        RefreshCharts();
    }

    /// <summary>
    /// After an attitude solve: the fixes about the box-in beacon after the correction, and the
    /// attitude residuals.
    /// </summary>
    public void ShowAttitudeData(ArrayList dataSets, CalibrationSolver solver)
    {
        FillPositionsAboutBeacon(afterChart, "Fixes after", solver.AfterPositions,
            solver.BoxIn.BeaconEasting, solver.BoxIn.BeaconNorthing);
        FillResiduals(attitudeResidualChart, "Attitude residual", solver.AttitudeResiduals);
        hasAttitudeRun = true;
        RefreshCharts();
    }

    private static void FillResiduals(ChartControl chart, string name, DoubleVector residuals)
    {
        chart.Series.Clear();
        ChartSeries series = chart.AddSeries(name, Color.Blue, ChartSeriesStyle.Points);
        if (residuals != null)
        {
            for (int index = 0; index < residuals.Length; index++)
            {
                series.Add(index + 1, residuals[index]);
            }
        }
    }

    /// <summary>
    /// Plots positions (columns 0 and 1 of the matrix: easting, northing) as offsets from the
    /// box-in beacon, which sits at the origin.
    /// </summary>
    private static void FillPositionsAboutBeacon(ChartControl chart, string name, DoubleMatrix positions,
        double beaconEasting, double beaconNorthing)
    {
        chart.Series.Clear();
        ChartSeries fixes = chart.AddSeries(name, Color.Blue, ChartSeriesStyle.Points);
        if (positions != null)
        {
            for (int row = 0; row < positions.Rows; row++)
            {
                fixes.Add(positions[row, 0] - beaconEasting, positions[row, 1] - beaconNorthing);
            }
        }

        ChartSeries beacon = chart.AddSeries("Box-in beacon", Color.Black, ChartSeriesStyle.Points);
        beacon.MarkerSize = 9f;
        beacon.Add(0, 0);
    }

    /// <summary>
    /// Distances are in feet when the sound velocity estimate is 2000 or more (feet per second),
    /// as on the Settings tab and in the PDF report; otherwise in metres.
    /// </summary>
    private void SetDistanceUnit(CalibrationSolver solver)
    {
        distanceUnit = solver.Settings.SoundVelocityEstimate < 2000.0 ? "m" : "ft";
        string suffix = " (" + distanceUnit + ")";
        planChart.XAxisTitle = "Easting" + suffix;
        planChart.YAxisTitle = "Northing" + suffix;
        rangeResidualChart.YAxisTitle = "Range residual" + suffix;
        foreach (ChartControl chart in new ChartControl[] { beforeChart, afterChart })
        {
            chart.XAxisTitle = "Easting from beacon" + suffix;
            chart.YAxisTitle = "Northing from beacon" + suffix;
        }

        attitudeResidualChart.YAxisTitle = "Distance from beacon" + suffix;
    }

    private void RefreshCharts()
    {
        planChart.Invalidate();
        rangeResidualChart.Invalidate();
        beforeChart.Invalidate();
        afterChart.Invalidate();
        attitudeResidualChart.Invalidate();
    }

    public void ShowBoxInResults(CalibrationSolver solver)
    {
        ResultContainer values = solver.BoxIn;
        ResultContainer accuracy = solver.BoxInAccuracy;
        string distance = " (" + distanceUnit + ")";
        StringBuilder text = new StringBuilder();
        AppendRow(text, "BEACON BOX-IN", "Calculated", "Accuracy");
        AppendValue(text, "Beacon easting" + distance, values.BeaconEasting, accuracy.BeaconEasting, "F2");
        AppendValue(text, "Beacon northing" + distance, values.BeaconNorthing, accuracy.BeaconNorthing, "F2");
        AppendValue(text, "Beacon depth" + distance, values.BeaconDepth, accuracy.BeaconDepth, "F2");
        AppendValue(text, "Sound velocity (" + distanceUnit + "/s)", values.SoundVelocity, accuracy.SoundVelocity, "F2");
        AppendValue(text, "Transceiver stbd" + distance, solver.TransceiverStarboardOffset, accuracy.StarboardOffset, "F3");
        AppendValue(text, "Transceiver fwd" + distance, solver.TransceiverForwardOffset, accuracy.ForwardOffset, "F3");
        boxInText = text.ToString();
        UpdateResultsText();
    }

    public void ShowAttitudeResults(CalibrationSolver solver)
    {
        ResultContainer values = solver.Attitude;
        ResultContainer accuracy = solver.AttitudeAccuracy;
        StringBuilder text = new StringBuilder();
        AppendRow(text, "TRANSCEIVER ATTITUDE", "Calculated", "Accuracy");
        AppendValue(text, "Pitch correction (deg)", values.Pitch, accuracy.Pitch, "F3");
        AppendValue(text, "Roll correction (deg)", values.Roll, accuracy.Roll, "F3");
        AppendValue(text, "Heading correction (deg)", values.Heading, accuracy.Heading, "F3");
        attitudeText = text.ToString();
        UpdateResultsText();
    }

    /// <summary>
    /// Iterations, fixes used and residuals of both solves, and the distances from the box-in
    /// beacon within which the given shares of the fixes lie, before and (with an attitude solve)
    /// after the correction.
    /// </summary>
    public void ShowGeneralResults(CalibrationSolver solver)
    {
        bool attitude = solver.HasAttitudeResults;
        StringBuilder text = new StringBuilder();
        AppendRow(text, "GENERAL", "Box-in", "Attitude");
        AppendRow(text, "Iterations", solver.BoxInIterations.ToString(),
            attitude ? solver.AttitudeIterations.ToString() : "");
        AppendRow(text, "Fixes used", solver.BoxInFixesUsed.ToString(),
            attitude ? solver.AttitudeFixesUsed.ToString() : "");
        AppendRow(text, "Depth aided", "", attitude ? solver.DepthAidedCount.ToString() : "");
        AppendRow(text, "Average weighted residual", solver.BoxInAverageResidual.ToString("F3"),
            attitude ? solver.AttitudeAverageResidual.ToString("F3") : "");
        text.AppendLine();
        AppendRow(text, "DISTANCE FROM BEACON (" + distanceUnit + ")", "Before", "After");
        double[] percentages = { 39.35, 50.0, 63.2, 86.5, 98.2 };
        foreach (double percent in percentages)
        {
            AppendRow(text, percent.ToString("F1") + "% of fixes", solver.DistanceBefore(percent).ToString("F2"),
                attitude ? solver.DistanceAfter(percent).ToString("F2") : "");
        }

        generalText = text.ToString();
        UpdateResultsText();
        if (exportResultsMenu != null)
        {
            exportResultsMenu.Enabled = true;
        }
    }

    private static void AppendValue(StringBuilder text, string name, double value, double accuracy, string format)
    {
        AppendRow(text, name, value.ToString(format), "±" + accuracy.ToString(format));
    }

    private static void AppendRow(StringBuilder text, string name, string first, string second)
    {
        text.AppendFormat("{0,-26}{1,12}{2,11}", name, first, second);
        text.AppendLine();
    }

    private void UpdateResultsText()
    {
        StringBuilder text = new StringBuilder();
        foreach (string part in new string[] { boxInText, attitudeText, generalText })
        {
            if (part.Length > 0)
            {
                text.AppendLine(part);
            }
        }

        resultsTextBox.Text = text.ToString();
        resultsTextBox.Select(0, 0);
    }

    /// <summary>
    /// The fixes and tracks of the data sets in plan; drawn whenever the window exists.
    /// </summary>
    public bool DrawPlanChart(Stream stream, int width, int height, float dpi)
    {
        planChart.SaveImage(stream, width, height, dpi);
        return true;
    }

    public bool DrawRangeResidualChart(Stream stream, int width, int height, float dpi)
    {
        return DrawRunChart(rangeResidualChart, hasBoxInRun, stream, width, height, dpi);
    }

    public bool DrawBeforeChart(Stream stream, int width, int height, float dpi)
    {
        return DrawRunChart(beforeChart, hasBoxInRun, stream, width, height, dpi);
    }

    public bool DrawAfterChart(Stream stream, int width, int height, float dpi)
    {
        return DrawRunChart(afterChart, hasAttitudeRun, stream, width, height, dpi);
    }

    public bool DrawAttitudeResidualChart(Stream stream, int width, int height, float dpi)
    {
        return DrawRunChart(attitudeResidualChart, hasAttitudeRun, stream, width, height, dpi);
    }

    /// <summary>
    /// A chart of a run is drawn only once the run has filled it; otherwise nothing is written.
    /// </summary>
    private static bool DrawRunChart(ChartControl chart, bool filled, Stream stream, int width, int height, float dpi)
    {
        if (!filled)
        {
            return false;
        }

        chart.SaveImage(stream, width, height, dpi);
        return true;
    }

    private void exportResultsMenu_Click(object sender, EventArgs e)
    {
        mainForm.SaveResultsAndExit();
    }

    /// <summary>
    /// A user's close hides the window so View Results can show it again; MainForm disposes it
    /// when the data are cleared.
    /// </summary>
    private void ResultsForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
