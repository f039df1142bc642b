/*
 * Runs a calibration workflow. Acoustic and position records are read from CSV files into series
 * listed on the Data tab, estimates and error limits are entered on the Settings tab, and a solver
 * computes a beacon box-in and a transceiver attitude from the checked series. Work starts from
 * the menus, or, when the form is given a data folder, runs straight through start sheet loading,
 * CSV import and processing at startup. The text boxes are the working copy of the settings, so
 * UpdateSettingsFromControls must run before anything reads the shared settings object. Results
 * leave as an XML results file, a PDF report, a gzip-compressed project file or a CSV of
 * positions.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CenterSpace.NMath.Core;
using Gios.Pdf;
using ICSharpCode.SharpZipLib.GZip;

public partial class MainForm : Form
{
    /// <summary>
    /// Native block set up in the constructor. It stays null when the raw allocation call returns
    /// null, because the constructor carries a null allocation through instead of failing.
    /// </summary>
    private unsafe NativeBuffer* nativeBuffer;
    /// <summary>
    /// Most recent About window. It is used for the startup splash, which splashTimer_Tick closes,
    /// and for the About menu, which replaces this reference on each click.
    /// </summary>
    private AboutForm aboutForm;
    /// <summary>
    /// Folder handed in at construction. Null means an interactive start with a splash window.
    /// Otherwise MainForm_Load processes the folder automatically. SaveResultsAndExit writes its
    /// results file into this folder, and each new ResultsForm is given this path.
    /// </summary>
    private string dataPath;
    /// <summary>
    /// Created on demand when the first series is added or when processing has results to show.
    /// ClearAllData disposes it and sets it back to null, so code here checks it for null before
    /// each use.
    /// </summary>
    private ResultsForm resultsForm;
    /// <summary>
    /// Starts false. ProcessData calls ValidateSettings and then refuses to run while this flag is
    /// false.
    /// </summary>
    private bool settingsValid;
    /// <summary>
    /// When true, MainForm_FormClosing skips the exit confirmation. It is set just before each
    /// programmatic Close, so failures during automatic folder processing and a completed export
    /// close the form without asking the user.
    /// </summary>
    private bool exitWithoutPrompt;
    /// <summary>
    /// Settings object shared with the solver and with every series' Render and Update calls.
    /// UpdateSettingsFromControls fills it from the text boxes, and UpdateControlsFromSettings
    /// copies it back after a project file is loaded.
    /// </summary>
    private SurveySettings settings;
    /// <summary>
    /// Filled by the CSV importers, which receive it in ImportFile, and by project loading. It
    /// feeds the beacon drop-down and turns the stored beacon index into a name for exports.
    /// ClearAllData replaces it with an empty list.
    /// </summary>
    private BeaconList beacons;
    /// <summary>
    /// Transceiver counterpart of beacons. It fills the transceiver drop-down, and
    /// UpdateSettingsFromControls turns the chosen item back into an index through it.
    /// </summary>
    private TransceiverList transceivers;
    /// <summary>
    /// Backing value for ResultsExported. It stays 0 until SaveResultsAndExit has written a results
    /// file, which sets it to 1.
    /// </summary>
    private int resultsExported;
    /// <summary>
    /// Folder of the most recent file picked in any dialog here. It becomes the starting folder of
    /// the next open or save dialog, and it is null until the first pick.
    /// </summary>
    private string lastDirectory;
    /// <summary>
    /// Replaced by a new solver on every ProcessData run and cleared by ClearAllData. The export
    /// and report paths check it for null or for results before reading from it.
    /// </summary>
    private CalibrationSolver solver;
    private System.Windows.Forms.GroupBox attitudeGroupBox;
    private System.Windows.Forms.Label knownHeadingCorrectionLabel;
    private System.Windows.Forms.Label angleGateLabel;
    private System.Windows.Forms.TextBox knownHeadingCorrectionTextBox;
    private System.Windows.Forms.TextBox angleGateTextBox;
    private System.Windows.Forms.GroupBox depthAidingGroupBox;
    private System.Windows.Forms.Label depthDifferenceLimitLabel;
    private System.Windows.Forms.Label boresightAngleLimitLabel;
    private System.Windows.Forms.TextBox depthDifferenceLimitTextBox;
    private System.Windows.Forms.TextBox boresightAngleLimitTextBox;
    private System.Windows.Forms.CheckBox headingCorrectionKnownCheckBox;
    private System.Windows.Forms.Label headingCorrectionKnownLabel;
    private System.Windows.Forms.GroupBox collectionValuesGroupBox;
    private System.Windows.Forms.Label headingCorrectionLabel;
    private System.Windows.Forms.TextBox headingCorrectionTextBox;
    private System.Windows.Forms.Label rollCorrectionLabel;
    private System.Windows.Forms.TextBox rollCorrectionTextBox;
    private System.Windows.Forms.Label pitchCorrectionLabel;
    private System.Windows.Forms.TextBox pitchCorrectionTextBox;
    private System.Windows.Forms.Label dgpsPositionErrorLabel;
    private System.Windows.Forms.TextBox dgpsPositionErrorTextBox;
    /// <summary>
    /// Closes the startup splash. The designer interval of 3000 ms is overridden to 5000 ms in
    /// MainForm_Load before the timer starts.
    /// </summary>
    private System.Windows.Forms.Timer splashTimer;
    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem fileMenu;
    private System.Windows.Forms.ToolStripMenuItem loadCsvDataMenu;
    private System.Windows.Forms.ToolStripMenuItem dataMenu;
    private System.Windows.Forms.ToolStripMenuItem processDataMenu;
    private System.Windows.Forms.ToolStripMenuItem helpMenu;
    private System.Windows.Forms.ToolStripMenuItem manualMenu;
    internal System.Windows.Forms.ToolStripMenuItem aboutMenu;
    private System.Windows.Forms.ToolStripMenuItem loadSettingsMenu;
    /// <summary>
    /// Hidden in the layout, together with its label. Its text is still parsed into settings and
    /// formatted back like the visible fields, so it stays part of saved projects.
    /// </summary>
    private System.Windows.Forms.TextBox soundVelocityFiddleTextBox;
    private System.Windows.Forms.ToolStripMenuItem exportResultsMenu;
    private System.Windows.Forms.ToolStripMenuItem savePdfReportMenu;
    private System.Windows.Forms.ToolStripMenuItem saveCasiusFileMenu;
    private System.Windows.Forms.ToolStripMenuItem loadCasiusFileMenu;
    private System.Windows.Forms.ToolStripMenuItem viewResultsMenu;
    private System.Windows.Forms.ToolStripMenuItem clearAllDataMenu;
    private System.Windows.Forms.Label commentLabel;
    private System.Windows.Forms.TextBox commentTextBox;
    private System.Windows.Forms.TextBox turnaroundTimeTextBox;
    private System.Windows.Forms.GroupBox miscGroupBox;
    private System.Windows.Forms.Label unitsLabel;
    private System.Windows.Forms.Label deviceNoLabel;
    private System.Windows.Forms.Label vesselNameLabel;
    private System.Windows.Forms.TextBox vesselNameTextBox;
    private System.Windows.Forms.TextBox deviceNoTextBox;
    private System.Windows.Forms.ToolStripMenuItem diagnosticsMenu;
    private System.Windows.Forms.ToolStripMenuItem exportAfterCsvMenu;
    private System.Windows.Forms.TextBox unitsTextBox;
    private System.Windows.Forms.Label soundVelocityFiddleLabel;
    private System.Windows.Forms.TabPage settingsTab;
    private System.Windows.Forms.GroupBox initialEstimatesGroupBox;
    private System.Windows.Forms.Label transceiverDepthLabel;
    private System.Windows.Forms.TextBox transceiverDepthTextBox;
    private System.Windows.Forms.Label transceiverDepthOffsetLabel;
    private System.Windows.Forms.Label transceiverForwardOffsetLabel;
    private System.Windows.Forms.TextBox transceiverForwardOffsetTextBox;
    private System.Windows.Forms.TextBox transceiverDepthOffsetTextBox;
    private System.Windows.Forms.TextBox transceiverStarboardOffsetTextBox;
    private System.Windows.Forms.Label transceiverStarboardOffsetLabel;
    private System.Windows.Forms.TextBox beaconNorthingsTextBox;
    private System.Windows.Forms.Label beaconNorthingsLabel;
    private System.Windows.Forms.TextBox beaconDepthTextBox;
    private System.Windows.Forms.Label beaconDepthLabel;
    private System.Windows.Forms.TextBox beaconEastingsTextBox;
    private System.Windows.Forms.Label beaconEastingsLabel;
    private System.Windows.Forms.GroupBox transceiverBeaconGroupBox;
    private System.Windows.Forms.Label turnaroundTimeLabel;
    private System.Windows.Forms.Label beaconLabel;
    private System.Windows.Forms.ComboBox beaconComboBox;
    private System.Windows.Forms.Label transceiverIndexLabel;
    private System.Windows.Forms.ComboBox transceiverComboBox;
    private System.Windows.Forms.TabPage dataTab;
    /// <summary>
    /// Each row's Tag holds its series object. The row's check box decides whether ProcessData uses
    /// the series and whether the results window shows it. The first column is editable and renames
    /// the series.
    /// </summary>
    private System.Windows.Forms.ListView fileList;
    private System.Windows.Forms.ColumnHeader seriesNameColumn;
    private System.Windows.Forms.ColumnHeader fileNameColumn;
    private System.Windows.Forms.ColumnHeader startTimeColumn;
    private System.Windows.Forms.ColumnHeader endTimeColumn;
    private System.Windows.Forms.ColumnHeader acousticObsColumn;
    private System.Windows.Forms.ColumnHeader positionObsColumn;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.Label antennaHeightOffsetLabel;
    private System.Windows.Forms.Label antennaForwardOffsetLabel;
    private System.Windows.Forms.TextBox antennaForwardOffsetTextBox;
    private System.Windows.Forms.TextBox antennaHeightOffsetTextBox;
    private System.Windows.Forms.Label antennaStarboardOffsetLabel;
    private System.Windows.Forms.TextBox antennaStarboardOffsetTextBox;
    private System.Windows.Forms.TextBox soundVelocityEstimateTextBox;
    private System.Windows.Forms.Label soundVelocityEstimateLabel;
    private System.Windows.Forms.GroupBox errorEstimatesGroupBox;
    private System.Windows.Forms.TextBox soundVelocityErrorTextBox;
    private System.Windows.Forms.Label soundVelocityErrorLabel;
    private System.Windows.Forms.Label rangeErrorLabel;
    private System.Windows.Forms.Label transceiverDepthErrorLabel;
    private System.Windows.Forms.TextBox transceiverDepthErrorTextBox;
    private System.Windows.Forms.Label dgpsLagLabel;
    private System.Windows.Forms.TextBox dgpsLagTextBox;
    private System.Windows.Forms.TextBox rangeErrorTextBox;
    private System.Windows.Forms.Label transceiverOffsetErrorLabel;
    private System.Windows.Forms.TextBox transceiverOffsetErrorTextBox;
    private System.Windows.Forms.TextBox beaconDepthErrorTextBox;
    private System.Windows.Forms.Label beaconDepthErrorLabel;
    private System.Windows.Forms.TextBox beaconPositionErrorTextBox;
    private System.Windows.Forms.Label beaconPositionErrorLabel;
    private System.Windows.Forms.Label rangeGateLabel;
    private System.Windows.Forms.TextBox rangeGateTextBox;
    private System.Windows.Forms.TextBox collectionSoundVelocityTextBox;
    private System.Windows.Forms.Label collectionSoundVelocityLabel;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Builds the controls, sets up the native buffer, creates empty settings and lists, attaches
    /// tooltips and runs a first validation. If any step throws, the outer finally disposes the
    /// base form so no half-built window remains, and the exception still reaches the caller.
    /// </summary>
    public unsafe MainForm(string dataPath)
    {
        // Set only as the last statement of the try block, so the finally can tell a normal exit
        // from one caused by an exception.
        bool constructed = false;
        try
        {
            InitializeComponent();
            this.dataPath = dataPath;
            settingsValid = false;

            // Raw allocation sized for one NativeBuffer. A null result is not treated as an error
            // here; it simply becomes a null buffer below.
            NativeBuffer* allocation = (NativeBuffer*)NativeMemory.Allocate((uint)sizeof(NativeBuffer));
            // Stays false if Initialize throws. The finally then releases the raw allocation, so
            // nothing leaks before ownership passes into the field.
            bool initialized = false;
            NativeBuffer* buffer;
            try
            {
                buffer = allocation != null ? NativeMemory.Initialize(allocation) : null;
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    NativeMemory.Release(allocation);
                }
            }

            // The field takes ownership only after initialization finished without throwing.
            nativeBuffer = buffer;
            settings = new SurveySettings();
            transceivers = new TransceiverList();
            beacons = new BeaconList();
            resultsForm = null;
            aboutForm = null;
            resultsExported = 0;
            solver = null;
            lastDirectory = null;
            exitWithoutPrompt = false;

            // Delays are in milliseconds. A tip appears after one second, stays for ten seconds
            // and reappears after half a second when the pointer moves between controls.
            // ShowAlways keeps the tips working while the form is inactive.
            ToolTip toolTip = new ToolTip();
            toolTip.AutoPopDelay = 10000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            toolTip.SetToolTip(transceiverComboBox,
                "Enter the Index of the USBL transceiver.\nThe indices are in the order that transceivers are defined in the system Acoustic Transceivers page starting from 11 to 20.");
            toolTip.SetToolTip(beaconComboBox, "Enter the beacon Name.");
            toolTip.SetToolTip(turnaroundTimeTextBox,
                "Enter the Turn Around Time set for the beacon.");
            toolTip.SetToolTip(beaconEastingsTextBox,
                "Enter the estimated or 'trial' Eastings position of the beacon in the UTM grid (in metres or US feet as appropriate).\nAn example is the beacon Eastings position displayed by the LUSBL system in the Navigation display data box.");
            toolTip.SetToolTip(beaconNorthingsTextBox,
                "Enter the estimated or 'trial' Northings position of the beacon in the UTM grid (in metres or US feet as appropriate).\nAn example is the beacon Northings position displayed by the LUSBL system in the Navigation display data box.");
            toolTip.SetToolTip(beaconDepthTextBox,
                "Enter the estimated or 'trial' Depth of the beacon below the water level (in metres or US feet as appropriate).\nAn example is the beacon Depth displayed  by the LUSBL system in the Navigation display data box.");
            toolTip.SetToolTip(collectionSoundVelocityTextBox,
                "This is the sound velocity through the water column set up in the LUSBL system when collecting the calibration data.");
            toolTip.SetToolTip(soundVelocityEstimateTextBox,
                "Enter the estimated or 'trial' Sound velocity through the water column (in metres or US feet per second as appropriate). This may be that measured by a sound velocity probe, or the sound velocity used by the LUSBL system.");
            toolTip.SetToolTip(transceiverStarboardOffsetTextBox,
                "The Transceiver (starboard positive) offset from the vessel datum. This should be the same value as entered in the LUSBL system in the acoustic transceiver offsets line including the sign.");
            toolTip.SetToolTip(transceiverForwardOffsetTextBox,
                "The Transceiver (forward positive) offset from the vessel datum. This should be the same value as entered in the LUSBL system in the acoustic transceiver offsets line including the sign.");
            toolTip.SetToolTip(transceiverDepthOffsetTextBox,
                "The Transceiver (forward positive) offset from the vessel datum. This should be the same value as entered in the LUSBL system in the acoustic transceiver offsets line including the sign.");
            toolTip.SetToolTip(transceiverDepthTextBox,
                "The Transceiver depth is the best estimate of the Transceiver face below the water level when deployed at operational depth.");
            toolTip.SetToolTip(antennaStarboardOffsetTextBox,
                "The DGPS Antenna (starboard positive)  offset from the vessel datum should be the same value as entered in the USBL system in the GPS antenna offsets line including the sign.");
            toolTip.SetToolTip(antennaForwardOffsetTextBox,
                "The DGPS Antenna (forward positive)  offset from the vessel datum should be the same value as entered in the USBL system in the GPS antenna offsets line including the sign.");
            toolTip.SetToolTip(antennaHeightOffsetTextBox,
                "The DGPS Antenna (above positive)  offset from the vessel datum should be the same value as entered in the USBL system in the GPS antenna offsets line including the sign.");
            toolTip.SetToolTip(beaconPositionErrorTextBox,
                "Enter the accuracy of the estimated or 'trial' UTM position of the beacon entered as a 'Box In' observed value (in metres or US feet as appropriate).\nThis would be usually be known to within 100 metres.");
            toolTip.SetToolTip(beaconDepthErrorTextBox,
                "Enter the accuracy of the estimated or 'trial' depth of the beacon  below the water level entered as the 'Box In' observed value (in metres or US feet as appropriate).\nThis would be usually be known to within 10 metres.");
            toolTip.SetToolTip(soundVelocityErrorTextBox,
                "Enter the accuracy of the estimated or 'trial' Sound velocity through the water column entered as the 'Box In' observed value (in metres or US feet per second as appropriate).");
            toolTip.SetToolTip(dgpsLagTextBox,
                "Enter the number of seconds by which the DGPS time stamps lag behind the USBL clock. (For default enter 0.)");
            toolTip.SetToolTip(transceiverDepthErrorTextBox,
                "Enter the accuracy of the estimated or 'trial'Transceiver depth from the water surface (in metres or US as appropriate).");
            toolTip.SetToolTip(transceiverOffsetErrorTextBox,
                "Enter the accuracy of the estimated or 'trial' Transceiver offsets from vessel datum (in metres or US as appropriate).");
            toolTip.SetToolTip(rangeErrorTextBox,
                "This relates to the value of the range jitter and should normally be 0.2 metres or 0.7 feet at MF frequencies.");
            toolTip.SetToolTip(rangeGateTextBox,
                "If the acoustic ranges disagree with those calculated from DGPS positions by more than this, they will be weighted against. Because DGPS has a position accuracy of 2 to 5 metres it should be set to this sort of value.");
            toolTip.SetToolTip(dgpsPositionErrorTextBox,
                "Enter the accuracy of the DGPS position");
            toolTip.SetToolTip(boresightAngleLimitTextBox,
                "The known 'Box In' depth of the beacon will be used to correct the XY position providing both this limit and the 'depth difference' limit is exceeded.The value should be between 0 and 90 degrees.");
            toolTip.SetToolTip(depthDifferenceLimitTextBox,
                "Fixes with (Acoustic depth - 'Box In' Depth)   > 'depth difference' limit are depth aided provided the 'boresight' limit is exceeded; those with differences > 100 * 'depth difference' limit are rejected.");
            toolTip.SetToolTip(angleGateTextBox,
                "The acoustic directions will be weighted against if they disagree with those calculated via DGPS by more than this amount.\n1 to 2 % of slant range is a normal value, but should be increased as the range reduces. ");
            toolTip.SetToolTip(headingCorrectionKnownCheckBox,
                "Enter 'Yes' if the heading correction of the  LUSBL Transceiver is known to within 0.1 degrees from a previous calibration.\nOtherwise enter 'No', in which case CASIUS will calculate the value.");
            toolTip.SetToolTip(knownHeadingCorrectionTextBox,
                "Enter the heading correction of the  LUSBL Transceiver calculated during a previous calibration to within 0.1 degrees.\nThis is used when just calculating pitch & roll correction while overhead the beacon.");
            toolTip.SetToolTip(pitchCorrectionTextBox,
                "Enter the value used by the LUSBL system when collecting the data.\nFound on the LUSBL 'Installation->Attitude sensors->Corrections Page' as 'Tcvr/Ship grid Pitch Correction'.");
            toolTip.SetToolTip(rollCorrectionTextBox,
                "Enter the value used by the LUSBL system when collecting the data.\nFound on the LUSBL 'Installation->Attitude sensors->Corrections Page' as 'Tcvr/Ship grid ");
            toolTip.SetToolTip(headingCorrectionTextBox,
                "Enter the value used by the LUSBL system when collecting the data.\nFound on the LUSBL 'Installation->Attitude sensors->Corrections Page' as 'Tcvr/Ship grid Heading Correction'.");
            // Validates once after the designer defaults are in place, so settingsValid has a
            // value before any processing. ProcessData repeats this call before every run.
            ValidateSettings(false);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // Runs only on failure. It disposes the base form's components when the
                // constructor did not reach its last statement.
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Public so that code outside this form can read whether results were exported.
    /// SaveResultsAndExit sets it to 1 just before closing.
    /// </summary>
    public int ResultsExported
    {
        get { return resultsExported; }
        set { resultsExported = value; }
    }

    /// <summary>
    /// Creates every control, sets positions, sizes and tab order, fills in default text and wires
    /// the event handlers. Layout is suspended on each container while children are added and
    /// resumed at the end. Several working defaults live only here, such as an angle gate of 2, a
    /// boresight limit of 22, a range error of 0.2 and zero attitude corrections. The combo boxes
    /// start with placeholder items, which RefreshComboBoxes replaces once data is loaded.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));

        exportResultsMenu = new ToolStripMenuItem();
        settingsTab = new TabPage();
        commentLabel = new Label();
        commentTextBox = new TextBox();
        soundVelocityFiddleTextBox = new TextBox();
        soundVelocityFiddleLabel = new Label();
        collectionValuesGroupBox = new GroupBox();
        headingCorrectionLabel = new Label();
        headingCorrectionTextBox = new TextBox();
        rollCorrectionLabel = new Label();
        rollCorrectionTextBox = new TextBox();
        pitchCorrectionLabel = new Label();
        collectionSoundVelocityTextBox = new TextBox();
        collectionSoundVelocityLabel = new Label();
        pitchCorrectionTextBox = new TextBox();
        attitudeGroupBox = new GroupBox();
        headingCorrectionKnownLabel = new Label();
        headingCorrectionKnownCheckBox = new CheckBox();
        knownHeadingCorrectionLabel = new Label();
        angleGateLabel = new Label();
        knownHeadingCorrectionTextBox = new TextBox();
        angleGateTextBox = new TextBox();
        depthAidingGroupBox = new GroupBox();
        depthDifferenceLimitLabel = new Label();
        boresightAngleLimitLabel = new Label();
        depthDifferenceLimitTextBox = new TextBox();
        boresightAngleLimitTextBox = new TextBox();
        errorEstimatesGroupBox = new GroupBox();
        dgpsPositionErrorLabel = new Label();
        dgpsPositionErrorTextBox = new TextBox();
        rangeGateLabel = new Label();
        rangeGateTextBox = new TextBox();
        soundVelocityErrorTextBox = new TextBox();
        soundVelocityErrorLabel = new Label();
        rangeErrorLabel = new Label();
        transceiverDepthErrorLabel = new Label();
        transceiverDepthErrorTextBox = new TextBox();
        dgpsLagLabel = new Label();
        dgpsLagTextBox = new TextBox();
        rangeErrorTextBox = new TextBox();
        transceiverOffsetErrorLabel = new Label();
        transceiverOffsetErrorTextBox = new TextBox();
        beaconDepthErrorTextBox = new TextBox();
        beaconDepthErrorLabel = new Label();
        beaconPositionErrorTextBox = new TextBox();
        beaconPositionErrorLabel = new Label();
        initialEstimatesGroupBox = new GroupBox();
        soundVelocityEstimateTextBox = new TextBox();
        soundVelocityEstimateLabel = new Label();
        antennaHeightOffsetLabel = new Label();
        transceiverDepthLabel = new Label();
        transceiverDepthTextBox = new TextBox();
        antennaForwardOffsetLabel = new Label();
        transceiverDepthOffsetLabel = new Label();
        transceiverForwardOffsetLabel = new Label();
        antennaForwardOffsetTextBox = new TextBox();
        transceiverForwardOffsetTextBox = new TextBox();
        antennaHeightOffsetTextBox = new TextBox();
        antennaStarboardOffsetLabel = new Label();
        transceiverDepthOffsetTextBox = new TextBox();
        antennaStarboardOffsetTextBox = new TextBox();
        transceiverStarboardOffsetTextBox = new TextBox();
        transceiverStarboardOffsetLabel = new Label();
        beaconNorthingsTextBox = new TextBox();
        beaconNorthingsLabel = new Label();
        beaconDepthTextBox = new TextBox();
        beaconDepthLabel = new Label();
        beaconEastingsTextBox = new TextBox();
        beaconEastingsLabel = new Label();
        transceiverBeaconGroupBox = new GroupBox();
        turnaroundTimeTextBox = new TextBox();
        turnaroundTimeLabel = new Label();
        beaconLabel = new Label();
        beaconComboBox = new ComboBox();
        transceiverIndexLabel = new Label();
        transceiverComboBox = new ComboBox();
        miscGroupBox = new GroupBox();
        unitsTextBox = new TextBox();
        vesselNameTextBox = new TextBox();
        deviceNoTextBox = new TextBox();
        deviceNoLabel = new Label();
        vesselNameLabel = new Label();
        unitsLabel = new Label();
        dataTab = new TabPage();
        fileList = new ListView();
        seriesNameColumn = new ColumnHeader();
        fileNameColumn = new ColumnHeader();
        startTimeColumn = new ColumnHeader();
        endTimeColumn = new ColumnHeader();
        acousticObsColumn = new ColumnHeader();
        positionObsColumn = new ColumnHeader();
        tabControl = new TabControl();
        splashTimer = new System.Windows.Forms.Timer(components);
        menuStrip = new MenuStrip();
        fileMenu = new ToolStripMenuItem();
        loadCsvDataMenu = new ToolStripMenuItem();
        loadSettingsMenu = new ToolStripMenuItem();
        savePdfReportMenu = new ToolStripMenuItem();
        saveCasiusFileMenu = new ToolStripMenuItem();
        loadCasiusFileMenu = new ToolStripMenuItem();
        dataMenu = new ToolStripMenuItem();
        processDataMenu = new ToolStripMenuItem();
        viewResultsMenu = new ToolStripMenuItem();
        clearAllDataMenu = new ToolStripMenuItem();
        diagnosticsMenu = new ToolStripMenuItem();
        exportAfterCsvMenu = new ToolStripMenuItem();
        helpMenu = new ToolStripMenuItem();
        manualMenu = new ToolStripMenuItem();
        aboutMenu = new ToolStripMenuItem();
        settingsTab.SuspendLayout();
        collectionValuesGroupBox.SuspendLayout();
        attitudeGroupBox.SuspendLayout();
        depthAidingGroupBox.SuspendLayout();
        errorEstimatesGroupBox.SuspendLayout();
        initialEstimatesGroupBox.SuspendLayout();
        transceiverBeaconGroupBox.SuspendLayout();
        miscGroupBox.SuspendLayout();
        dataTab.SuspendLayout();
        tabControl.SuspendLayout();
        menuStrip.SuspendLayout();
        SuspendLayout();
        exportResultsMenu.Enabled = false;
        exportResultsMenu.Name = "ExportResultsToolStripMenuItem";
        exportResultsMenu.Size = new Size(222, 22);
        exportResultsMenu.Text = "&Export Results to USBL System";
        exportResultsMenu.Click += new EventHandler(exportResultsMenu_Click);
        settingsTab.Controls.Add(commentLabel);
        settingsTab.Controls.Add(commentTextBox);
        settingsTab.Controls.Add(soundVelocityFiddleTextBox);
        settingsTab.Controls.Add(soundVelocityFiddleLabel);
        settingsTab.Controls.Add(collectionValuesGroupBox);
        settingsTab.Controls.Add(attitudeGroupBox);
        settingsTab.Controls.Add(depthAidingGroupBox);
        settingsTab.Controls.Add(errorEstimatesGroupBox);
        settingsTab.Controls.Add(initialEstimatesGroupBox);
        settingsTab.Controls.Add(transceiverBeaconGroupBox);
        settingsTab.Controls.Add(miscGroupBox);
        settingsTab.Location = new Point(4, 22);
        settingsTab.Name = "SettingsTab";
        settingsTab.Padding = new Padding(3);
        settingsTab.Size = new Size(858, 479);
        settingsTab.TabIndex = 1;
        settingsTab.Text = "Settings";
        settingsTab.UseVisualStyleBackColor = true;
        commentLabel.AutoSize = true;
        commentLabel.Location = new Point(301, 418);
        commentLabel.Name = "label34";
        commentLabel.Size = new Size(101, 13);
        commentLabel.TabIndex = 42;
        commentLabel.Text = "Comment for Report";
        commentTextBox.Location = new Point(304, 434);
        commentTextBox.Multiline = true;
        commentTextBox.Name = "Comment";
        commentTextBox.Size = new Size(544, 37);
        commentTextBox.TabIndex = 7;
        soundVelocityFiddleTextBox.Location = new Point(785, 355);
        soundVelocityFiddleTextBox.Name = "SVfiddle";
        soundVelocityFiddleTextBox.Size = new Size(51, 20);
        soundVelocityFiddleTextBox.TabIndex = 8;
        soundVelocityFiddleTextBox.Visible = false;
        soundVelocityFiddleLabel.AutoSize = true;
        soundVelocityFiddleLabel.BackColor = Color.Transparent;
        soundVelocityFiddleLabel.Location = new Point(637, 358);
        soundVelocityFiddleLabel.Name = "label33";
        soundVelocityFiddleLabel.Size = new Size(142, 13);
        soundVelocityFiddleLabel.TabIndex = 40;
        soundVelocityFiddleLabel.Text = "Sound Velocity Fiddle Factor";
        soundVelocityFiddleLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        soundVelocityFiddleLabel.Visible = false;
        collectionValuesGroupBox.BackColor = Color.Transparent;
        collectionValuesGroupBox.Controls.Add(headingCorrectionLabel);
        collectionValuesGroupBox.Controls.Add(headingCorrectionTextBox);
        collectionValuesGroupBox.Controls.Add(rollCorrectionLabel);
        collectionValuesGroupBox.Controls.Add(rollCorrectionTextBox);
        collectionValuesGroupBox.Controls.Add(pitchCorrectionLabel);
        collectionValuesGroupBox.Controls.Add(collectionSoundVelocityTextBox);
        collectionValuesGroupBox.Controls.Add(collectionSoundVelocityLabel);
        collectionValuesGroupBox.Controls.Add(pitchCorrectionTextBox);
        collectionValuesGroupBox.Location = new Point(582, 221);
        collectionValuesGroupBox.Name = "groupBox6";
        collectionValuesGroupBox.Size = new Size(266, 128);
        collectionValuesGroupBox.TabIndex = 6;
        collectionValuesGroupBox.TabStop = false;
        collectionValuesGroupBox.Text = "Values use by USBL During Data Collection";
        headingCorrectionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        headingCorrectionLabel.AutoSize = true;
        headingCorrectionLabel.Location = new Point(4, 79);
        headingCorrectionLabel.Name = "label31";
        headingCorrectionLabel.Size = new Size(193, 13);
        headingCorrectionLabel.TabIndex = 42;
        headingCorrectionLabel.Text = "Transceiver to Ship Heading Correction";
        headingCorrectionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        headingCorrectionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        headingCorrectionTextBox.Location = new Point(203, 76);
        headingCorrectionTextBox.Name = "TransceiverToShipHeadingCorrection";
        headingCorrectionTextBox.Size = new Size(51, 20);
        headingCorrectionTextBox.TabIndex = 2;
        headingCorrectionTextBox.Text = "0";
        rollCorrectionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        rollCorrectionLabel.AutoSize = true;
        rollCorrectionLabel.Location = new Point(26, 50);
        rollCorrectionLabel.Name = "label29";
        rollCorrectionLabel.Size = new Size(171, 13);
        rollCorrectionLabel.TabIndex = 40;
        rollCorrectionLabel.Text = "Transceiver to Ship Roll Correction";
        rollCorrectionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        rollCorrectionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        rollCorrectionTextBox.Location = new Point(203, 47);
        rollCorrectionTextBox.Name = "TransceiverToShipRollCorrection";
        rollCorrectionTextBox.Size = new Size(51, 20);
        rollCorrectionTextBox.TabIndex = 1;
        rollCorrectionTextBox.Text = "0";
        pitchCorrectionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        pitchCorrectionLabel.AutoSize = true;
        pitchCorrectionLabel.Location = new Point(20, 22);
        pitchCorrectionLabel.Name = "label30";
        pitchCorrectionLabel.Size = new Size(177, 13);
        pitchCorrectionLabel.TabIndex = 38;
        pitchCorrectionLabel.Text = "Transceiver to Ship Pitch Correction";
        pitchCorrectionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        collectionSoundVelocityTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        collectionSoundVelocityTextBox.Location = new Point(203, 101);
        collectionSoundVelocityTextBox.Name = "SoundVelocityDuringCollection";
        collectionSoundVelocityTextBox.Size = new Size(51, 20);
        collectionSoundVelocityTextBox.TabIndex = 3;
        collectionSoundVelocityLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        collectionSoundVelocityLabel.AutoSize = true;
        collectionSoundVelocityLabel.BackColor = Color.Transparent;
        collectionSoundVelocityLabel.Location = new Point(45, 104);
        collectionSoundVelocityLabel.Name = "label20";
        collectionSoundVelocityLabel.Size = new Size(152, 13);
        collectionSoundVelocityLabel.TabIndex = 32;
        collectionSoundVelocityLabel.Text = "Sound Velocity (through water)";
        collectionSoundVelocityLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        pitchCorrectionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        pitchCorrectionTextBox.Location = new Point(203, 19);
        pitchCorrectionTextBox.Name = "TransceiverToShipPitchCorrection";
        pitchCorrectionTextBox.Size = new Size(51, 20);
        pitchCorrectionTextBox.TabIndex = 0;
        pitchCorrectionTextBox.Text = "0";
        attitudeGroupBox.BackColor = Color.Transparent;
        attitudeGroupBox.Controls.Add(headingCorrectionKnownLabel);
        attitudeGroupBox.Controls.Add(headingCorrectionKnownCheckBox);
        attitudeGroupBox.Controls.Add(knownHeadingCorrectionLabel);
        attitudeGroupBox.Controls.Add(angleGateLabel);
        attitudeGroupBox.Controls.Add(knownHeadingCorrectionTextBox);
        attitudeGroupBox.Controls.Add(angleGateTextBox);
        attitudeGroupBox.Location = new Point(582, 102);
        attitudeGroupBox.Name = "groupBox5";
        attitudeGroupBox.Size = new Size(266, 95);
        attitudeGroupBox.TabIndex = 5;
        attitudeGroupBox.TabStop = false;
        attitudeGroupBox.Text = "Transceiver Attitude Calculation Inputs";
        headingCorrectionKnownLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        headingCorrectionKnownLabel.AutoSize = true;
        headingCorrectionKnownLabel.Location = new Point(46, 48);
        headingCorrectionKnownLabel.Name = "label28";
        headingCorrectionKnownLabel.Size = new Size(151, 13);
        headingCorrectionKnownLabel.TabIndex = 40;
        headingCorrectionKnownLabel.Text = "Is Heading Correction Known?";
        headingCorrectionKnownLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        headingCorrectionKnownCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        headingCorrectionKnownCheckBox.AutoSize = true;
        headingCorrectionKnownCheckBox.Location = new Point(203, 48);
        headingCorrectionKnownCheckBox.Name = "HeadingCorrectionKnown";
        headingCorrectionKnownCheckBox.Size = new Size(15, 14);
        headingCorrectionKnownCheckBox.TabIndex = 1;
        headingCorrectionKnownCheckBox.UseVisualStyleBackColor = true;
        headingCorrectionKnownCheckBox.CheckedChanged += new EventHandler(headingCorrectionKnownCheckBox_CheckedChanged);
        knownHeadingCorrectionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        knownHeadingCorrectionLabel.AutoSize = true;
        knownHeadingCorrectionLabel.Location = new Point(63, 72);
        knownHeadingCorrectionLabel.Name = "label26";
        knownHeadingCorrectionLabel.Size = new Size(134, 13);
        knownHeadingCorrectionLabel.TabIndex = 38;
        knownHeadingCorrectionLabel.Text = "Known Heading Correction";
        knownHeadingCorrectionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        angleGateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        angleGateLabel.AutoSize = true;
        angleGateLabel.Location = new Point(61, 25);
        angleGateLabel.Name = "label27";
        angleGateLabel.Size = new Size(136, 13);
        angleGateLabel.TabIndex = 38;
        angleGateLabel.Text = "Angle Gate (%Slant Range)";
        angleGateLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        knownHeadingCorrectionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        knownHeadingCorrectionTextBox.Enabled = false;
        knownHeadingCorrectionTextBox.Location = new Point(203, 69);
        knownHeadingCorrectionTextBox.Name = "KnownHeadingCorrection";
        knownHeadingCorrectionTextBox.Size = new Size(51, 20);
        knownHeadingCorrectionTextBox.TabIndex = 2;
        angleGateTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        angleGateTextBox.Location = new Point(203, 22);
        angleGateTextBox.Name = "AngleGate";
        angleGateTextBox.Size = new Size(51, 20);
        angleGateTextBox.TabIndex = 0;
        angleGateTextBox.Text = "2";
        depthAidingGroupBox.BackColor = Color.Transparent;
        depthAidingGroupBox.Controls.Add(depthDifferenceLimitLabel);
        depthAidingGroupBox.Controls.Add(boresightAngleLimitLabel);
        depthAidingGroupBox.Controls.Add(depthDifferenceLimitTextBox);
        depthAidingGroupBox.Controls.Add(boresightAngleLimitTextBox);
        depthAidingGroupBox.Location = new Point(582, 6);
        depthAidingGroupBox.Name = "groupBox4";
        depthAidingGroupBox.Size = new Size(266, 76);
        depthAidingGroupBox.TabIndex = 4;
        depthAidingGroupBox.TabStop = false;
        depthAidingGroupBox.Text = "Depth Aiding";
        depthDifferenceLimitLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        depthDifferenceLimitLabel.AutoSize = true;
        depthDifferenceLimitLabel.Location = new Point(85, 51);
        depthDifferenceLimitLabel.Name = "label23";
        depthDifferenceLimitLabel.Size = new Size(112, 13);
        depthDifferenceLimitLabel.TabIndex = 38;
        depthDifferenceLimitLabel.Text = "Depth Difference Limit";
        depthDifferenceLimitLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        boresightAngleLimitLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        boresightAngleLimitLabel.AutoSize = true;
        boresightAngleLimitLabel.Location = new Point(92, 25);
        boresightAngleLimitLabel.Name = "label22";
        boresightAngleLimitLabel.Size = new Size(105, 13);
        boresightAngleLimitLabel.TabIndex = 38;
        boresightAngleLimitLabel.Text = "Boresight Angle Limit";
        boresightAngleLimitLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        depthDifferenceLimitTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        depthDifferenceLimitTextBox.Location = new Point(203, 48);
        depthDifferenceLimitTextBox.Name = "DepthDifferenceLimit";
        depthDifferenceLimitTextBox.Size = new Size(51, 20);
        depthDifferenceLimitTextBox.TabIndex = 1;
        depthDifferenceLimitTextBox.Text = "1";
        boresightAngleLimitTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        boresightAngleLimitTextBox.Location = new Point(203, 22);
        boresightAngleLimitTextBox.Name = "BoresightAngleLimit";
        boresightAngleLimitTextBox.Size = new Size(51, 20);
        boresightAngleLimitTextBox.TabIndex = 0;
        boresightAngleLimitTextBox.Text = "22";
        errorEstimatesGroupBox.BackColor = Color.Transparent;
        errorEstimatesGroupBox.Controls.Add(dgpsPositionErrorLabel);
        errorEstimatesGroupBox.Controls.Add(dgpsPositionErrorTextBox);
        errorEstimatesGroupBox.Controls.Add(rangeGateLabel);
        errorEstimatesGroupBox.Controls.Add(rangeGateTextBox);
        errorEstimatesGroupBox.Controls.Add(soundVelocityErrorTextBox);
        errorEstimatesGroupBox.Controls.Add(soundVelocityErrorLabel);
        errorEstimatesGroupBox.Controls.Add(rangeErrorLabel);
        errorEstimatesGroupBox.Controls.Add(transceiverDepthErrorLabel);
        errorEstimatesGroupBox.Controls.Add(transceiverDepthErrorTextBox);
        errorEstimatesGroupBox.Controls.Add(dgpsLagLabel);
        errorEstimatesGroupBox.Controls.Add(dgpsLagTextBox);
        errorEstimatesGroupBox.Controls.Add(rangeErrorTextBox);
        errorEstimatesGroupBox.Controls.Add(transceiverOffsetErrorLabel);
        errorEstimatesGroupBox.Controls.Add(transceiverOffsetErrorTextBox);
        errorEstimatesGroupBox.Controls.Add(beaconDepthErrorTextBox);
        errorEstimatesGroupBox.Controls.Add(beaconDepthErrorLabel);
        errorEstimatesGroupBox.Controls.Add(beaconPositionErrorTextBox);
        errorEstimatesGroupBox.Controls.Add(beaconPositionErrorLabel);
        errorEstimatesGroupBox.Location = new Point(304, 128);
        errorEstimatesGroupBox.Name = "groupBox3";
        errorEstimatesGroupBox.Size = new Size(263, 279);
        errorEstimatesGroupBox.TabIndex = 3;
        errorEstimatesGroupBox.TabStop = false;
        errorEstimatesGroupBox.Text = "Error in estimates for BoxIn";
        dgpsPositionErrorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        dgpsPositionErrorLabel.AutoSize = true;
        dgpsPositionErrorLabel.Location = new Point(123, 51);
        dgpsPositionErrorLabel.Name = "label32";
        dgpsPositionErrorLabel.Size = new Size(77, 13);
        dgpsPositionErrorLabel.TabIndex = 35;
        dgpsPositionErrorLabel.Text = "DGPS Position";
        dgpsPositionErrorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        dgpsPositionErrorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        dgpsPositionErrorTextBox.Location = new Point(203, 48);
        dgpsPositionErrorTextBox.Name = "DGPSPositionError";
        dgpsPositionErrorTextBox.Size = new Size(47, 20);
        dgpsPositionErrorTextBox.TabIndex = 1;
        dgpsPositionErrorTextBox.Text = "2";
        rangeGateLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        rangeGateLabel.AutoSize = true;
        rangeGateLabel.Location = new Point(137, 195);
        rangeGateLabel.Name = "label19";
        rangeGateLabel.Size = new Size(63, 13);
        rangeGateLabel.TabIndex = 33;
        rangeGateLabel.Text = "Range gate";
        rangeGateLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        rangeGateTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        rangeGateTextBox.Location = new Point(203, 192);
        rangeGateTextBox.Name = "RangeGateError";
        rangeGateTextBox.Size = new Size(47, 20);
        rangeGateTextBox.TabIndex = 6;
        rangeGateTextBox.Text = "1";
        soundVelocityErrorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        soundVelocityErrorTextBox.Location = new Point(203, 140);
        soundVelocityErrorTextBox.Name = "SoundVelocityError";
        soundVelocityErrorTextBox.Size = new Size(47, 20);
        soundVelocityErrorTextBox.TabIndex = 4;
        soundVelocityErrorTextBox.Text = "15";
        soundVelocityErrorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        soundVelocityErrorLabel.AutoSize = true;
        soundVelocityErrorLabel.Location = new Point(122, 143);
        soundVelocityErrorLabel.Name = "label15";
        soundVelocityErrorLabel.Size = new Size(78, 13);
        soundVelocityErrorLabel.TabIndex = 30;
        soundVelocityErrorLabel.Text = "Sound Velocity";
        soundVelocityErrorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        rangeErrorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        rangeErrorLabel.AutoSize = true;
        rangeErrorLabel.Location = new Point(95, 168);
        rangeErrorLabel.Name = "label16";
        rangeErrorLabel.Size = new Size(105, 13);
        rangeErrorLabel.TabIndex = 29;
        rangeErrorLabel.Text = "Range measurement";
        rangeErrorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverDepthErrorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        transceiverDepthErrorLabel.AutoSize = true;
        transceiverDepthErrorLabel.Location = new Point(107, 254);
        transceiverDepthErrorLabel.Name = "label17";
        transceiverDepthErrorLabel.Size = new Size(93, 13);
        transceiverDepthErrorLabel.TabIndex = 23;
        transceiverDepthErrorLabel.Text = "Transceiver depth";
        transceiverDepthErrorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverDepthErrorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        transceiverDepthErrorTextBox.Location = new Point(203, 251);
        transceiverDepthErrorTextBox.Name = "TransceiverDepthError";
        transceiverDepthErrorTextBox.Size = new Size(47, 20);
        transceiverDepthErrorTextBox.TabIndex = 8;
        transceiverDepthErrorTextBox.Text = "0.5";
        dgpsLagLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        dgpsLagLabel.AutoSize = true;
        dgpsLagLabel.Location = new Point(65, 25);
        dgpsLagLabel.Name = "label18";
        dgpsLagLabel.Size = new Size(135, 13);
        dgpsLagLabel.TabIndex = 28;
        dgpsLagLabel.Text = "DGPS lags USBL by (secs)";
        dgpsLagLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        dgpsLagTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        dgpsLagTextBox.Location = new Point(203, 22);
        dgpsLagTextBox.Name = "DGPS_Lag";
        dgpsLagTextBox.Size = new Size(47, 20);
        dgpsLagTextBox.TabIndex = 0;
        dgpsLagTextBox.Text = "0";
        rangeErrorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        rangeErrorTextBox.Location = new Point(203, 165);
        rangeErrorTextBox.Name = "RangeError";
        rangeErrorTextBox.Size = new Size(47, 20);
        rangeErrorTextBox.TabIndex = 5;
        rangeErrorTextBox.Text = "0.2";
        transceiverOffsetErrorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        transceiverOffsetErrorLabel.AutoSize = true;
        transceiverOffsetErrorLabel.Location = new Point(100, 221);
        transceiverOffsetErrorLabel.Name = "label21";
        transceiverOffsetErrorLabel.Size = new Size(97, 13);
        transceiverOffsetErrorLabel.TabIndex = 24;
        transceiverOffsetErrorLabel.Text = "Transceiver offsets";
        transceiverOffsetErrorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverOffsetErrorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        transceiverOffsetErrorTextBox.Location = new Point(203, 218);
        transceiverOffsetErrorTextBox.Name = "TransceiverOffsetError";
        transceiverOffsetErrorTextBox.Size = new Size(47, 20);
        transceiverOffsetErrorTextBox.TabIndex = 7;
        transceiverOffsetErrorTextBox.Text = "1";
        beaconDepthErrorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        beaconDepthErrorTextBox.Location = new Point(203, 105);
        beaconDepthErrorTextBox.Name = "BeaconDepthError";
        beaconDepthErrorTextBox.Size = new Size(47, 20);
        beaconDepthErrorTextBox.TabIndex = 3;
        beaconDepthErrorTextBox.Text = "5";
        beaconDepthErrorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        beaconDepthErrorLabel.AutoSize = true;
        beaconDepthErrorLabel.Location = new Point(126, 108);
        beaconDepthErrorLabel.Name = "label24";
        beaconDepthErrorLabel.Size = new Size(74, 13);
        beaconDepthErrorLabel.TabIndex = 10;
        beaconDepthErrorLabel.Text = "Beacon depth";
        beaconDepthErrorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        beaconPositionErrorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        beaconPositionErrorTextBox.Location = new Point(203, 79);
        beaconPositionErrorTextBox.Name = "BeaconPositionError";
        beaconPositionErrorTextBox.Size = new Size(47, 20);
        beaconPositionErrorTextBox.TabIndex = 2;
        beaconPositionErrorTextBox.Text = "30";
        beaconPositionErrorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        beaconPositionErrorLabel.AutoSize = true;
        beaconPositionErrorLabel.Location = new Point(117, 82);
        beaconPositionErrorLabel.Name = "label25";
        beaconPositionErrorLabel.Size = new Size(83, 13);
        beaconPositionErrorLabel.TabIndex = 8;
        beaconPositionErrorLabel.Text = "Beacon position";
        beaconPositionErrorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        initialEstimatesGroupBox.BackColor = Color.Transparent;
        initialEstimatesGroupBox.Controls.Add(soundVelocityEstimateTextBox);
        initialEstimatesGroupBox.Controls.Add(soundVelocityEstimateLabel);
        initialEstimatesGroupBox.Controls.Add(antennaHeightOffsetLabel);
        initialEstimatesGroupBox.Controls.Add(transceiverDepthLabel);
        initialEstimatesGroupBox.Controls.Add(transceiverDepthTextBox);
        initialEstimatesGroupBox.Controls.Add(antennaForwardOffsetLabel);
        initialEstimatesGroupBox.Controls.Add(transceiverDepthOffsetLabel);
        initialEstimatesGroupBox.Controls.Add(transceiverForwardOffsetLabel);
        initialEstimatesGroupBox.Controls.Add(antennaForwardOffsetTextBox);
        initialEstimatesGroupBox.Controls.Add(transceiverForwardOffsetTextBox);
        initialEstimatesGroupBox.Controls.Add(antennaHeightOffsetTextBox);
        initialEstimatesGroupBox.Controls.Add(antennaStarboardOffsetLabel);
        initialEstimatesGroupBox.Controls.Add(transceiverDepthOffsetTextBox);
        initialEstimatesGroupBox.Controls.Add(antennaStarboardOffsetTextBox);
        initialEstimatesGroupBox.Controls.Add(transceiverStarboardOffsetTextBox);
        initialEstimatesGroupBox.Controls.Add(transceiverStarboardOffsetLabel);
        initialEstimatesGroupBox.Controls.Add(beaconNorthingsTextBox);
        initialEstimatesGroupBox.Controls.Add(beaconNorthingsLabel);
        initialEstimatesGroupBox.Controls.Add(beaconDepthTextBox);
        initialEstimatesGroupBox.Controls.Add(beaconDepthLabel);
        initialEstimatesGroupBox.Controls.Add(beaconEastingsTextBox);
        initialEstimatesGroupBox.Controls.Add(beaconEastingsLabel);
        initialEstimatesGroupBox.Location = new Point(8, 128);
        initialEstimatesGroupBox.Name = "groupBox2";
        initialEstimatesGroupBox.Size = new Size(281, 345);
        initialEstimatesGroupBox.TabIndex = 1;
        initialEstimatesGroupBox.TabStop = false;
        initialEstimatesGroupBox.Text = "Initial Estimates for BoxIn";
        soundVelocityEstimateTextBox.Location = new Point(148, 107);
        soundVelocityEstimateTextBox.Name = "SoundVelocityEstimate";
        soundVelocityEstimateTextBox.Size = new Size(121, 20);
        soundVelocityEstimateTextBox.TabIndex = 3;
        soundVelocityEstimateTextBox.TextChanged += new EventHandler(soundVelocityEstimateTextBox_TextChanged);
        soundVelocityEstimateLabel.AutoSize = true;
        soundVelocityEstimateLabel.Location = new Point(18, 110);
        soundVelocityEstimateLabel.Name = "label14";
        soundVelocityEstimateLabel.Size = new Size(127, 13);
        soundVelocityEstimateLabel.TabIndex = 30;
        soundVelocityEstimateLabel.Text = "Estimated Sound Velocity";
        soundVelocityEstimateLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        antennaHeightOffsetLabel.AutoSize = true;
        antennaHeightOffsetLabel.Location = new Point(39, 309);
        antennaHeightOffsetLabel.Name = "label11";
        antennaHeightOffsetLabel.Size = new Size(108, 13);
        antennaHeightOffsetLabel.TabIndex = 29;
        antennaHeightOffsetLabel.Text = "Antenna height offset";
        antennaHeightOffsetLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverDepthLabel.AutoSize = true;
        transceiverDepthLabel.Location = new Point(52, 221);
        transceiverDepthLabel.Name = "label10";
        transceiverDepthLabel.Size = new Size(93, 13);
        transceiverDepthLabel.TabIndex = 23;
        transceiverDepthLabel.Text = "Transceiver depth";
        transceiverDepthLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverDepthTextBox.Location = new Point(148, 218);
        transceiverDepthTextBox.Name = "TransceiverDepth";
        transceiverDepthTextBox.Size = new Size(121, 20);
        transceiverDepthTextBox.TabIndex = 7;
        antennaForwardOffsetLabel.AutoSize = true;
        antennaForwardOffsetLabel.Location = new Point(31, 283);
        antennaForwardOffsetLabel.Name = "label12";
        antennaForwardOffsetLabel.Size = new Size(114, 13);
        antennaForwardOffsetLabel.TabIndex = 28;
        antennaForwardOffsetLabel.Text = "Antenna forward offset";
        antennaForwardOffsetLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverDepthOffsetLabel.AutoSize = true;
        transceiverDepthOffsetLabel.Location = new Point(23, 195);
        transceiverDepthOffsetLabel.Name = "label8";
        transceiverDepthOffsetLabel.Size = new Size(122, 13);
        transceiverDepthOffsetLabel.TabIndex = 21;
        transceiverDepthOffsetLabel.Text = "Transceiver depth offset";
        transceiverDepthOffsetLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverForwardOffsetLabel.AutoSize = true;
        transceiverForwardOffsetLabel.Location = new Point(15, 169);
        transceiverForwardOffsetLabel.Name = "label7";
        transceiverForwardOffsetLabel.Size = new Size(130, 13);
        transceiverForwardOffsetLabel.TabIndex = 20;
        transceiverForwardOffsetLabel.Text = "Transceiver forward offset";
        transceiverForwardOffsetLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        antennaForwardOffsetTextBox.Location = new Point(148, 280);
        antennaForwardOffsetTextBox.Name = "AntennaForwardOffset";
        antennaForwardOffsetTextBox.Size = new Size(121, 20);
        antennaForwardOffsetTextBox.TabIndex = 9;
        transceiverForwardOffsetTextBox.Location = new Point(148, 166);
        transceiverForwardOffsetTextBox.Name = "TransceiverForwardOffset";
        transceiverForwardOffsetTextBox.Size = new Size(121, 20);
        transceiverForwardOffsetTextBox.TabIndex = 5;
        antennaHeightOffsetTextBox.Location = new Point(148, 306);
        antennaHeightOffsetTextBox.Name = "AntennaHeightOffset";
        antennaHeightOffsetTextBox.Size = new Size(121, 20);
        antennaHeightOffsetTextBox.TabIndex = 10;
        antennaStarboardOffsetLabel.AutoSize = true;
        antennaStarboardOffsetLabel.Location = new Point(22, 257);
        antennaStarboardOffsetLabel.Name = "label13";
        antennaStarboardOffsetLabel.Size = new Size(123, 13);
        antennaStarboardOffsetLabel.TabIndex = 24;
        antennaStarboardOffsetLabel.Text = "Antenna starboard offset";
        antennaStarboardOffsetLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverDepthOffsetTextBox.Location = new Point(148, 192);
        transceiverDepthOffsetTextBox.Name = "TransceiverDepthOffset";
        transceiverDepthOffsetTextBox.Size = new Size(121, 20);
        transceiverDepthOffsetTextBox.TabIndex = 6;
        antennaStarboardOffsetTextBox.Location = new Point(148, 254);
        antennaStarboardOffsetTextBox.Name = "AntennaStarboardOffset";
        antennaStarboardOffsetTextBox.Size = new Size(121, 20);
        antennaStarboardOffsetTextBox.TabIndex = 8;
        transceiverStarboardOffsetTextBox.Location = new Point(148, 140);
        transceiverStarboardOffsetTextBox.Name = "TransceiverStarboardOffset";
        transceiverStarboardOffsetTextBox.Size = new Size(121, 20);
        transceiverStarboardOffsetTextBox.TabIndex = 4;
        transceiverStarboardOffsetLabel.AutoSize = true;
        transceiverStarboardOffsetLabel.Location = new Point(6, 143);
        transceiverStarboardOffsetLabel.Name = "label9";
        transceiverStarboardOffsetLabel.Size = new Size(139, 13);
        transceiverStarboardOffsetLabel.TabIndex = 14;
        transceiverStarboardOffsetLabel.Text = "Transceiver starboard offset";
        transceiverStarboardOffsetLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        beaconNorthingsTextBox.Location = new Point(148, 46);
        beaconNorthingsTextBox.Name = "BeaconNorthings";
        beaconNorthingsTextBox.Size = new Size(121, 20);
        beaconNorthingsTextBox.TabIndex = 1;
        beaconNorthingsLabel.AutoSize = true;
        beaconNorthingsLabel.Location = new Point(53, 49);
        beaconNorthingsLabel.Name = "label6";
        beaconNorthingsLabel.Size = new Size(92, 13);
        beaconNorthingsLabel.TabIndex = 12;
        beaconNorthingsLabel.Text = "Beacon Northings";
        beaconNorthingsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        beaconDepthTextBox.Location = new Point(148, 72);
        beaconDepthTextBox.Name = "BeaconDepth";
        beaconDepthTextBox.Size = new Size(121, 20);
        beaconDepthTextBox.TabIndex = 2;
        beaconDepthLabel.AutoSize = true;
        beaconDepthLabel.Location = new Point(69, 75);
        beaconDepthLabel.Name = "label5";
        beaconDepthLabel.Size = new Size(76, 13);
        beaconDepthLabel.TabIndex = 10;
        beaconDepthLabel.Text = "Beacon Depth";
        beaconDepthLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        beaconEastingsTextBox.Location = new Point(148, 20);
        beaconEastingsTextBox.Name = "BeaconEastings";
        beaconEastingsTextBox.Size = new Size(121, 20);
        beaconEastingsTextBox.TabIndex = 0;
        beaconEastingsLabel.AutoSize = true;
        beaconEastingsLabel.Location = new Point(58, 23);
        beaconEastingsLabel.Name = "label4";
        beaconEastingsLabel.Size = new Size(87, 13);
        beaconEastingsLabel.TabIndex = 8;
        beaconEastingsLabel.Text = "Beacon Eastings";
        beaconEastingsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverBeaconGroupBox.BackColor = Color.Transparent;
        transceiverBeaconGroupBox.Controls.Add(turnaroundTimeTextBox);
        transceiverBeaconGroupBox.Controls.Add(turnaroundTimeLabel);
        transceiverBeaconGroupBox.Controls.Add(beaconLabel);
        transceiverBeaconGroupBox.Controls.Add(beaconComboBox);
        transceiverBeaconGroupBox.Controls.Add(transceiverIndexLabel);
        transceiverBeaconGroupBox.Controls.Add(transceiverComboBox);
        transceiverBeaconGroupBox.Location = new Point(8, 6);
        transceiverBeaconGroupBox.Name = "groupBox1";
        transceiverBeaconGroupBox.Size = new Size(281, 106);
        transceiverBeaconGroupBox.TabIndex = 0;
        transceiverBeaconGroupBox.TabStop = false;
        transceiverBeaconGroupBox.Text = "Transceiver and Beacons";
        turnaroundTimeTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        turnaroundTimeTextBox.Location = new Point(109, 75);
        turnaroundTimeTextBox.Name = "TurnaroundTime";
        turnaroundTimeTextBox.Size = new Size(92, 20);
        turnaroundTimeTextBox.TabIndex = 2;
        turnaroundTimeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        turnaroundTimeLabel.AutoSize = true;
        turnaroundTimeLabel.Location = new Point(14, 78);
        turnaroundTimeLabel.Name = "label3";
        turnaroundTimeLabel.RightToLeft = RightToLeft.No;
        turnaroundTimeLabel.Size = new Size(92, 13);
        turnaroundTimeLabel.TabIndex = 5;
        turnaroundTimeLabel.Text = "Turn Around Time";
        turnaroundTimeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        beaconLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        beaconLabel.AutoSize = true;
        beaconLabel.Location = new Point(62, 51);
        beaconLabel.Name = "label2";
        beaconLabel.RightToLeft = RightToLeft.No;
        beaconLabel.Size = new Size(44, 13);
        beaconLabel.TabIndex = 4;
        beaconLabel.Text = "Beacon";
        beaconLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        beaconComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        beaconComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        beaconComboBox.Enabled = false;
        beaconComboBox.FormattingEnabled = true;
        beaconComboBox.Items.AddRange(new object[] { "item1", "item2", "item3" });
        beaconComboBox.Location = new Point(109, 48);
        beaconComboBox.Name = "BeaconIndex";
        beaconComboBox.Size = new Size(160, 21);
        beaconComboBox.TabIndex = 1;
        transceiverIndexLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        transceiverIndexLabel.AutoSize = true;
        transceiverIndexLabel.Location = new Point(14, 24);
        transceiverIndexLabel.Name = "label1";
        transceiverIndexLabel.Size = new Size(92, 13);
        transceiverIndexLabel.TabIndex = 3;
        transceiverIndexLabel.Text = "Transceiver Index";
        transceiverIndexLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        transceiverComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        transceiverComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        transceiverComboBox.Enabled = false;
        transceiverComboBox.FormattingEnabled = true;
        transceiverComboBox.Items.AddRange(new object[] { "item1", "item2", "item3" });
        transceiverComboBox.Location = new Point(109, 21);
        transceiverComboBox.Name = "TransceiverIndex";
        transceiverComboBox.Size = new Size(160, 21);
        transceiverComboBox.TabIndex = 0;
        miscGroupBox.Controls.Add(unitsTextBox);
        miscGroupBox.Controls.Add(vesselNameTextBox);
        miscGroupBox.Controls.Add(deviceNoTextBox);
        miscGroupBox.Controls.Add(deviceNoLabel);
        miscGroupBox.Controls.Add(vesselNameLabel);
        miscGroupBox.Controls.Add(unitsLabel);
        miscGroupBox.Location = new Point(304, 6);
        miscGroupBox.Name = "UnitsGroup";
        miscGroupBox.Size = new Size(263, 106);
        miscGroupBox.TabIndex = 2;
        miscGroupBox.TabStop = false;
        miscGroupBox.Text = "Misc";
        unitsTextBox.Enabled = false;
        unitsTextBox.Location = new Point(133, 21);
        unitsTextBox.Name = "Units";
        unitsTextBox.Size = new Size(119, 20);
        unitsTextBox.TabIndex = 43;
        vesselNameTextBox.Location = new Point(133, 48);
        vesselNameTextBox.Name = "VesselName";
        vesselNameTextBox.Size = new Size(119, 20);
        vesselNameTextBox.TabIndex = 6;
        deviceNoTextBox.Location = new Point(133, 75);
        deviceNoTextBox.Name = "TransceiverDeviceNo";
        deviceNoTextBox.Size = new Size(119, 20);
        deviceNoTextBox.TabIndex = 39;
        deviceNoLabel.AutoSize = true;
        deviceNoLabel.Location = new Point(7, 78);
        deviceNoLabel.Name = "label37";
        deviceNoLabel.Size = new Size(120, 13);
        deviceNoLabel.TabIndex = 32;
        deviceNoLabel.Text = "Transceiver Device No.";
        deviceNoLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        vesselNameLabel.AutoSize = true;
        vesselNameLabel.Location = new Point(58, 51);
        vesselNameLabel.Name = "label36";
        vesselNameLabel.Size = new Size(69, 13);
        vesselNameLabel.TabIndex = 31;
        vesselNameLabel.Text = "Vessel Name";
        vesselNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        unitsLabel.AutoSize = true;
        unitsLabel.Location = new Point(51, 24);
        unitsLabel.Name = "label35";
        unitsLabel.Size = new Size(76, 13);
        unitsLabel.TabIndex = 30;
        unitsLabel.Text = "Distance Units";
        unitsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        dataTab.AllowDrop = true;
        dataTab.BackColor = SystemColors.Control;
        dataTab.Controls.Add(fileList);
        dataTab.Location = new Point(4, 22);
        dataTab.Name = "DataTab";
        dataTab.Padding = new Padding(3);
        dataTab.Size = new Size(858, 479);
        dataTab.TabIndex = 0;
        dataTab.Text = "Data";
        fileList.Alignment = ListViewAlignment.Left;
        fileList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        fileList.CheckBoxes = true;
        fileList.Columns.AddRange(new ColumnHeader[] { seriesNameColumn, fileNameColumn, startTimeColumn, endTimeColumn, acousticObsColumn, positionObsColumn });
        fileList.Cursor = Cursors.IBeam;
        fileList.ForeColor = SystemColors.WindowFrame;
        fileList.FullRowSelect = true;
        fileList.GridLines = true;
        fileList.LabelEdit = true;
        fileList.Location = new Point(6, 6);
        fileList.Name = "FileList";
        fileList.ShowGroups = false;
        fileList.Size = new Size(846, 465);
        fileList.TabIndex = 1;
        fileList.UseCompatibleStateImageBehavior = false;
        fileList.View = View.Details;
        fileList.ItemChecked += new ItemCheckedEventHandler(fileList_ItemChecked);
        fileList.AfterLabelEdit += new LabelEditEventHandler(fileList_AfterLabelEdit);
        seriesNameColumn.Text = "Series Name";
        seriesNameColumn.Width = 128;
        fileNameColumn.Text = "Filename";
        fileNameColumn.Width = 320;
        startTimeColumn.Text = "Start Time";
        startTimeColumn.Width = 115;
        endTimeColumn.Text = "End Time";
        endTimeColumn.Width = 115;
        acousticObsColumn.Text = "#Acoustic Obs";
        acousticObsColumn.Width = 85;
        positionObsColumn.Text = "#Position Obs";
        positionObsColumn.Width = 79;
        tabControl.Controls.Add(dataTab);
        tabControl.Controls.Add(settingsTab);
        tabControl.Dock = DockStyle.Fill;
        tabControl.Location = new Point(0, 24);
        tabControl.Name = "CASIUStabctrl";
        tabControl.SelectedIndex = 0;
        tabControl.ShowToolTips = true;
        tabControl.Size = new Size(866, 505);
        tabControl.TabIndex = 0;
        splashTimer.Interval = 3000;
        splashTimer.Tick += new EventHandler(splashTimer_Tick);
        menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, dataMenu, diagnosticsMenu, helpMenu });
        menuStrip.Location = new Point(0, 0);
        menuStrip.Name = "menuStrip1";
        menuStrip.Size = new Size(866, 24);
        menuStrip.TabIndex = 1;
        menuStrip.Text = "menuStrip1";
        fileMenu.DropDownItems.AddRange(new ToolStripItem[] { loadCsvDataMenu, loadSettingsMenu, savePdfReportMenu, saveCasiusFileMenu, loadCasiusFileMenu });
        fileMenu.Name = "fileToolStripMenuItem";
        fileMenu.Size = new Size(35, 20);
        fileMenu.Text = "&File";
        loadCsvDataMenu.Name = "loadCSVDataToolStripMenuItem";
        loadCsvDataMenu.Size = new Size(161, 22);
        loadCsvDataMenu.Text = "Load CSV &Data";
        loadCsvDataMenu.Click += new EventHandler(loadCsvDataMenu_Click);
        loadSettingsMenu.Name = "loadCSSSettingsToolStripMenuItem";
        loadSettingsMenu.ShortcutKeyDisplayString = "";
        loadSettingsMenu.Size = new Size(161, 22);
        loadSettingsMenu.Text = "Load CSS &Settings";
        loadSettingsMenu.Click += new EventHandler(loadSettingsMenu_Click);
        savePdfReportMenu.Name = "savePDFReportToolStripMenuItem";
        savePdfReportMenu.Size = new Size(161, 22);
        savePdfReportMenu.Text = "Save &PDF Report";
        savePdfReportMenu.Click += new EventHandler(savePdfReportMenu_Click);
        saveCasiusFileMenu.Name = "saveCASIUSFileToolStripMenuItem";
        saveCasiusFileMenu.Size = new Size(161, 22);
        saveCasiusFileMenu.Text = "Save &CASIUS File";
        saveCasiusFileMenu.Click += new EventHandler(saveCasiusFileMenu_Click);
        loadCasiusFileMenu.Name = "loadCASIUSFileToolStripMenuItem";
        loadCasiusFileMenu.Size = new Size(161, 22);
        loadCasiusFileMenu.Text = "&Load CASIUS File";
        loadCasiusFileMenu.Click += new EventHandler(loadCasiusFileMenu_Click);
        dataMenu.DropDownItems.AddRange(new ToolStripItem[] { processDataMenu, exportResultsMenu, viewResultsMenu, clearAllDataMenu });
        dataMenu.Name = "processToolStripMenuItem";
        dataMenu.Size = new Size(42, 20);
        dataMenu.Text = "&Data";
        processDataMenu.Name = "boxINToolStripMenuItem";
        processDataMenu.ShortcutKeyDisplayString = "";
        processDataMenu.Size = new Size(222, 22);
        processDataMenu.Text = "&Process Data";
        processDataMenu.Click += new EventHandler(processDataMenu_Click);
        viewResultsMenu.Name = "viewResultsWindowToolStripMenuItem";
        viewResultsMenu.Size = new Size(222, 22);
        viewResultsMenu.Text = "&View Results Window";
        viewResultsMenu.Click += new EventHandler(viewResultsMenu_Click);
        clearAllDataMenu.Name = "clearAllDataToolStripMenuItem";
        clearAllDataMenu.Size = new Size(222, 22);
        clearAllDataMenu.Text = "&Clear All Data";
        clearAllDataMenu.Click += new EventHandler(clearAllDataMenu_Click);
        diagnosticsMenu.DropDownItems.AddRange(new ToolStripItem[] { exportAfterCsvMenu });
        diagnosticsMenu.Name = "diagnosticsToolStripMenuItem";
        diagnosticsMenu.Size = new Size(73, 20);
        diagnosticsMenu.Text = "&Diagnostics";
        exportAfterCsvMenu.Name = "exportAfterCSVToolStripMenuItem";
        exportAfterCsvMenu.Size = new Size(156, 22);
        exportAfterCsvMenu.Text = "&Export After CSV";
        exportAfterCsvMenu.Click += new EventHandler(exportAfterCsvMenu_Click);
        helpMenu.DropDownItems.AddRange(new ToolStripItem[] { manualMenu, aboutMenu });
        helpMenu.Name = "helpToolStripMenuItem";
        helpMenu.Size = new Size(40, 20);
        helpMenu.Text = "&Help";
        manualMenu.Name = "cASIUSManualToolStripMenuItem";
        manualMenu.Size = new Size(148, 22);
        manualMenu.Text = "CASIUS &Manual";
        manualMenu.Click += new EventHandler(manualMenu_Click);
        aboutMenu.Name = "AboutMenuItem";
        aboutMenu.ShortcutKeyDisplayString = "";
        aboutMenu.Size = new Size(148, 22);
        aboutMenu.Text = "&About CASIUS";
        aboutMenu.Click += new EventHandler(aboutMenu_Click);
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(866, 529);
        Controls.Add(tabControl);
        Controls.Add(menuStrip);
        Icon = (Icon)resources.GetObject("$this.Icon");
        MinimumSize = new Size(850, 556);
        Name = "MainForm";
        Text = "CASIUS";
        FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
        Load += new EventHandler(MainForm_Load);
        settingsTab.ResumeLayout(false);
        settingsTab.PerformLayout();
        collectionValuesGroupBox.ResumeLayout(false);
        collectionValuesGroupBox.PerformLayout();
        attitudeGroupBox.ResumeLayout(false);
        attitudeGroupBox.PerformLayout();
        depthAidingGroupBox.ResumeLayout(false);
        depthAidingGroupBox.PerformLayout();
        errorEstimatesGroupBox.ResumeLayout(false);
        errorEstimatesGroupBox.PerformLayout();
        initialEstimatesGroupBox.ResumeLayout(false);
        initialEstimatesGroupBox.PerformLayout();
        transceiverBeaconGroupBox.ResumeLayout(false);
        transceiverBeaconGroupBox.PerformLayout();
        miscGroupBox.ResumeLayout(false);
        miscGroupBox.PerformLayout();
        dataTab.ResumeLayout(false);
        tabControl.ResumeLayout(false);
        menuStrip.ResumeLayout(false);
        menuStrip.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Runs when the form first loads. It checks that the embedded bitmap resource exists, disables
    /// the menus that need data, and then either shows the splash window or processes the folder
    /// given at construction.
    /// </summary>
    private void MainForm_Load(object sender, System.EventArgs e)
    {
        var resourceManager = new System.Resources.ResourceManager("CASIUS.CASIUS",
            System.Reflection.Assembly.GetExecutingAssembly());

        Bitmap bitmap = (Bitmap)resourceManager.GetObject("ixmebex");
        if (bitmap == null)
        {
            // Loading stops with an exception if the bitmap resource is missing. WritePdfReport
            // loads the same bitmap as its logo.
            throw new Exception("Missing Resources");
        }

        // These menu states are set before any folder processing, which enables what it
        // produces.
        viewResultsMenu.Enabled = false;
        savePdfReportMenu.Enabled = false;
        // AddDataFile and ReadCasiusData turn the Data menu and Clear All Data back on when the
        // first series arrives. Creating the results window turns on View Results and Save PDF.
        dataMenu.Enabled = false;
        clearAllDataMenu.Enabled = false;

        // A null path means the program was started without a folder to process, so only the
        // splash is shown and the user drives the rest from the menus.
        if (dataPath == null)
        {
            aboutForm = new AboutForm();
            aboutForm.Visible = true;
            aboutForm.Activate();
            splashTimer.Enabled = true;
            // Replaces the designer interval. The splash closes about five seconds after it
            // appears, when splashTimer_Tick fires once.
            splashTimer.Interval = 5000;
            splashTimer.Start();
        }
        else
        {
            // With a folder, loading continues straight into import and processing. That step may
            // close the form if something is missing.
            ProcessDataFolder();
        }
    }

    /// <summary>
    /// Automatic path for a given folder. It needs, in this order, the folder, a start sheet
    /// (*.css) that loads, and at least one CSV file. Any missing piece or any exception shows a
    /// message and closes the form without the exit prompt. On success every CSV is imported, the
    /// drop-downs are rebuilt and the solver runs. The export menu is enabled only when that run
    /// produced results.
    /// </summary>
    private void ProcessDataFolder()
    {
        if (!Directory.Exists(dataPath))
        {
            // Clearing the path keeps later code from reusing a folder that does not exist.
            dataPath = null;
            MessageBox.Show("Path to CASIUS data not found");
            exitWithoutPrompt = true;
            Close();
            return;
        }

        try
        {
            // Only the folder itself is searched, not its subfolders. The same holds for the CSV
            // search below.
            string[] startSheets = Directory.GetFiles(dataPath, "*.css");
            if (startSheets.Length == 0)
            {
                MessageBox.Show("No CASIUS Start Sheet found");
                exitWithoutPrompt = true;
                Close();
                return;
            }

            // Only the first start sheet returned is read. LoadStartSheet shows its own error
            // message, so none is added here.
            if (!LoadStartSheet(startSheets[0]))
            {
                exitWithoutPrompt = true;
                Close();
                return;
            }

            string[] dataFiles = Directory.GetFiles(dataPath, "*.csv");
            if (dataFiles.Length == 0)
            {
                MessageBox.Show("No CASIUS CSV data found");
                exitWithoutPrompt = true;
                Close();
                return;
            }

            int index = 0;
            // Each CSV is imported in turn. A file that fails shows its own message from
            // AddDataFile, and the loop moves on to the next file.
            while (index < dataFiles.Length)
            {
                string file = dataFiles[index];
                AddDataFile(file);
                index = index + 1;
            }

            // Rebuilds both drop-downs from every transceiver and beacon gathered from the files.
            // This must come before ProcessData, which reads the drop-down text through
            // UpdateSettingsFromControls.
            RefreshComboBoxes();
            // Export to the outside system is offered only after a run that produced results.
            // ProcessData started from the menu later does not enable it again.
            if (ProcessData())
            {
                exportResultsMenu.Enabled = true;
            }
        }
        catch (Exception)
        {
            // Any exception from reading, importing or solving ends the automatic run here and
            // closes the form.
            MessageBox.Show("An error occurred whilst Processing the CASIUS data");
            exitWithoutPrompt = true;
            Close();
        }
    }

    /// <summary>
    /// Event-handler signature around LoadCsvData. It passes nothing from the sender or the
    /// arguments.
    /// </summary>
    private void OnLoadCsvData(object sender, System.EventArgs e)
    {
        LoadCsvData();
    }

    /// <summary>
    /// Lets the user pick one or more CSV files and imports each through AddDataFile. It then
    /// rebuilds the drop-downs and switches to the Data tab. Cancelling the dialog changes nothing,
    /// not even the remembered folder.
    /// </summary>
    private void LoadCsvData()
    {
        OpenFileDialog dialog = new OpenFileDialog();
        // Offers CSV files first, which FilterIndex 1 selects, and all files second. A non-CSV
        // pick is rejected later by ReadDataFile with a message, not by the dialog.
        dialog.Filter = "Comma Separated Files (*.csv)|*.csv|All Files (*.*)|*.*||";
        dialog.FilterIndex = 1;
        dialog.RestoreDirectory = true;
        dialog.Multiselect = true;
        if (lastDirectory != null)
        {
            dialog.InitialDirectory = lastDirectory;
        }

        if (dialog.ShowDialog() == DialogResult.OK)
        {
            int index;

            string[] fileNames = dialog.FileNames;
            index = 0;
            if (0 < fileNames.Length)
            {
                do
                {
                    string fileName = fileNames[index];
                    AddDataFile(fileName);
                    // Updated for every file. After a multi-file pick it holds the folder of the
                    // last name in the list.
                    lastDirectory = Path.GetDirectoryName(fileName);
                    index = index + 1;
                } while (index < fileNames.Length);
            }

            RefreshComboBoxes();
            tabControl.SelectedTab = dataTab;
        }
    }

    /// <summary>
    /// Rebuilds both drop-downs from the shared lists in list order. Each box is disabled first and
    /// enabled only when at least one name is added, so an empty list leaves an empty, disabled
    /// box. Clearing the items also drops any previous selection.
    /// </summary>
    private void RefreshComboBoxes()
    {
        transceiverComboBox.Items.Clear();
        transceiverComboBox.Enabled = false;
        int index = 0;
        // Guards the do-while, which would otherwise read position 0 of an empty list.
        if (0 < transceivers.Count())
        {
            do
            {
                transceiverComboBox.Items.Add(transceivers.GetNameByPosition(index));
                transceiverComboBox.Enabled = true;
                index = index + 1;
            } while (index < transceivers.Count());
        }

        beaconComboBox.Items.Clear();
        beaconComboBox.Enabled = false;
        index = 0;
        if (0 < beacons.Count())
        {
            do
            {
                beaconComboBox.Items.Add(beacons.GetNameByPosition(index));
                beaconComboBox.Enabled = true;
                index = index + 1;
            } while (index < beacons.Count());
        }
    }

    /// <summary>
    /// Imports one file and turns every entry it yields into a checked row of the Data tab list,
    /// with the series stored in the row's Tag. Each entry is rendered with the current settings
    /// and handed to the results window, which is created for the first entry. If the import fails,
    /// only the error text is shown and nothing is added.
    /// </summary>
    private void AddDataFile(string path)
    {
        Cursor.Current = Cursors.WaitCursor;

        ListViewItem listItem;
        GenericSeries item;
        RecordFileInfo info;
        DataSourceBase result = null;
        string error = "";
        // The return value is not needed here. On failure result stays null and error holds the
        // text to show.
        ReadDataFile(path, ref result, ref error);

        // Every entry from one file gets the same name, the file name without its extension, for
        // example "run1" for a file named run1.csv. Users can rename rows afterwards by editing
        // the first column.
        string seriesName = Path.GetFileNameWithoutExtension(path);
        if (result != null)
        {
            // A file that imports but yields no entries adds no rows and shows no message.
            if (result.GetEntryCount() > 0)
            {
                int index = 0;
                if (0 < result.GetEntryCount())
                {
                    do
                    {
                        // Entries are cast to GenericSeries. An entry of any other type would
                        // throw here.
                        item = (GenericSeries)result.GetEntry(index);
                        info = item.FileInfo;
                        item.SeriesName = seriesName;
                        // The palette slot is the row count before this row is added, so rows get
                        // consecutive colours. The first row ever added uses slot 0, the next slot
                        // 1, and so on, across files.
                        item.SeriesColor = GeneralUtilities.PaletteColor(fileList.Items.Count);
                        listItem = new ListViewItem(item.SeriesName);
                        listItem.Checked = true;

                        listItem.SubItems.Add(path);
                        // Start times earlier than year 1000 are shown as time of day only ("T"),
                        // and later ones as date and time ("G"). For example, a time whose date
                        // part is the year-1 default shows only its clock time. The same rule is
                        // used in ReadCasiusData and in the PDF data table.
                        DateTime cutoff = new DateTime(1000, 1, 1, 0, 0, 0);

                        if (info.StartTime < cutoff)
                        {
                            listItem.SubItems.Add(info.StartTime.ToString("T"));
                            listItem.SubItems.Add(info.EndTime.ToString("T"));
                        }
                        else
                        {
                            listItem.SubItems.Add(info.StartTime.ToString("G"));
                            listItem.SubItems.Add(info.EndTime.ToString("G"));
                        }

                        listItem.SubItems.Add(info.AcousticCount.ToString());
                        listItem.SubItems.Add(info.PositionCount.ToString());
                        // Through this Tag, ProcessData, the PDF report, project saving and the
                        // check and rename handlers reach the series behind a row.
                        listItem.Tag = item;
                        fileList.Items.Add(listItem);
                        // The Data menu and Clear All Data become available as soon as one row
                        // exists.
                        dataMenu.Enabled = true;
                        clearAllDataMenu.Enabled = true;
                        // Settings are copied from the text boxes before each render, so the
                        // series is drawn with the values on screen now rather than those of an
                        // earlier run.
                        UpdateSettingsFromControls();
                        item.Render(settings);
                        if (resultsForm != null)
                        {
                            resultsForm.AddDataSet(item);
                            resultsForm.BringToFront();
                        }
                        else
                        {
                            // First series: the results window is created here, which makes View
                            // Results and Save PDF usable. Later series are added to the same
                            // window and bring it to the front.
                            resultsForm = new ResultsForm(this, dataPath);
                            viewResultsMenu.Enabled = true;
                            savePdfReportMenu.Enabled = true;
                            resultsForm.AddDataSet(item);
                            resultsForm.Show();
                        }

                        index = index + 1;
                    } while (index < result.GetEntryCount());
                }
            }
        }
        else
        {
            MessageBox.Show(error);
        }
    }

    /// <summary>
    /// Routes a file by its extension. Only ".csv", compared without regard to letter case, goes to
    /// ReadCsvFile. Anything else gets an explanatory error and returns false with result left
    /// untouched.
    /// </summary>
    private bool ReadDataFile(string path, ref DataSourceBase result, ref string error)
    {
        StringBuilder message;
        bool success = false;
        if (Path.GetExtension(path).Equals(".csv", StringComparison.OrdinalIgnoreCase))
        {
            success = ReadCsvFile(path, ref result, ref error);
        }
        else
        {
            message = new StringBuilder();
            message.AppendFormat("File '{0}' is not CASIUS data", path);
            error = message.ToString();
        }

        return success;
    }

    /// <summary>
    /// Finds the CSV format by reading lines until one importer recognises a line, then closes the
    /// file. The chosen importer then loads the whole file by path and adds to the shared
    /// transceiver and beacon lists. Result is set to that importer only when the import succeeds;
    /// otherwise error carries a message. A file without any recognised line is rejected.
    /// </summary>
    private bool ReadCsvFile(string path, ref DataSourceBase result, ref string error)
    {
        Priority format;
        AcousticLogImporter logImporter;
        LogFileReader logFileReader;
        StreamReader reader;
        FileStream stream;
        bool success = false;
        format = Priority.None;
        stream = null;
        reader = null;
        logFileReader = new LogFileReader();
        logImporter = new AcousticLogImporter();
        string line;
        try
        {
            // Opened read-only and shared for reading, so other readers of the same file are not
            // blocked during the format scan.
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            reader = new StreamReader(stream);
            while (true)
            {
                line = reader.ReadLine();
                // The scan stops at end of file, or on the pass after a format was chosen. That
                // means the line after the recognised one is read but not examined.
                if (line == null || format != Priority.None)
                {
                    break;
                }

                // The V6 test runs before the V5 test. A line that both recognise is therefore
                // treated as the High (V6) format.
                if (logImporter.CanImport(line))
                {
                    format = Priority.High;
                }
                else if (logFileReader.CanImport(line))
                {
                    format = Priority.Normal;
                }
            }
        }
        catch (IOException)
        {
            // A read failure returns false with a message. The finally still closes the reader and
            // the stream.
            StringBuilder message = new StringBuilder();
            message.AppendFormat("Failed to read a line from '{0}' - IO Error",
                path);
            error = message.ToString();
            return success;
        }
        catch (Exception)
        {
            StringBuilder message = new StringBuilder();
            message.AppendFormat("Failed to read file '{0}'", path);
            error = message.ToString();
            return success;
        }
        finally
        {
            // Closed in the finally, so the file is released before the chosen importer opens it
            // again by path.
            if (reader != null)
            {
                reader.Close();
            }

            if (stream != null)
            {
                stream.Close();
            }
        }

        // No recognised line anywhere in the file, so nothing is imported and result stays null.
        if (format == Priority.None)
        {
            StringBuilder message = new StringBuilder();
            message.AppendFormat("CSV file '{0}' is not CASIUS data - no header rows found", path);
            error = message.ToString();
        }
        else if (format == Priority.Normal)
        {
            // Normal priority is the format recognised by the log file reader. On success that
            // reader becomes the data source handed back to AddDataFile.
            if (logFileReader.ImportFile(path, transceivers, beacons))
            {
                result = logFileReader;
                success = true;
            }
            else
            {
                // The importer's own message explains why the import failed.
                error = logFileReader.ErrorMessage;
            }
        }
        else if (format == Priority.High)
        {
            if (logImporter.ImportFile(path, transceivers, beacons))
            {
                // On success the acoustic log importer itself becomes the data source whose
                // entries AddDataFile lists.
                result = logImporter;
                success = true;
            }
            else
            {
                error = logImporter.ErrorMessage;
            }
        }

        return success;
    }

    /// <summary>
    /// Copies every Settings tab field into the shared settings object. Numbers go through
    /// GeneralUtilities.ParseDouble, the comment, device number and vessel name are copied as text,
    /// and the known-heading flag comes from the check box. It must run before settings are
    /// rendered, processed or saved, because nothing else keeps them in step with the controls.
    /// </summary>
    private void UpdateSettingsFromControls()
    {
        int beaconIndex;
        // The current index is passed by reference as the starting value for the lookup of the
        // drop-down text.
        int transceiverIndex = settings.TransceiverIndex;
        transceivers.TryGetIndex(transceiverComboBox.Text, ref transceiverIndex);
        settings.TransceiverIndex = transceiverIndex;
        // When the index is -1 and exactly one transceiver is known, that one is used. For
        // example, with a single transceiver and an empty drop-down, the index becomes the key at
        // position 0.
        if (settings.TransceiverIndex == -1 && transceivers.Count() == 1)
        {
            settings.TransceiverIndex = transceivers.GetKeyAt(0);
        }

        beaconIndex = settings.BeaconIndex;
        beacons.TryGetIndex(beaconComboBox.Text, ref beaconIndex);
        settings.BeaconIndex = beaconIndex;
        // Same single-entry fallback for the beacon index.
        if (settings.BeaconIndex == -1 && beacons.Count() == 1)
        {
            settings.BeaconIndex = beacons.GetKeyAt(0);
        }

        // Each text box is parsed by the shared format helper in a fixed order.
        settings.TurnAroundTime = GeneralUtilities.ParseDouble(turnaroundTimeTextBox.Text);
        settings.BeaconEastings = GeneralUtilities.ParseDouble(beaconEastingsTextBox.Text);
        settings.BeaconNorthings = GeneralUtilities.ParseDouble(beaconNorthingsTextBox.Text);
        settings.BeaconDepth = GeneralUtilities.ParseDouble(beaconDepthTextBox.Text);
        settings.SoundVelocityDuringCollection = GeneralUtilities.ParseDouble(collectionSoundVelocityTextBox.Text);
        settings.SoundVelocityEstimate = GeneralUtilities.ParseDouble(soundVelocityEstimateTextBox.Text);
        settings.TransceiverStarboardOffset = GeneralUtilities.ParseDouble(transceiverStarboardOffsetTextBox.Text);
        settings.TransceiverForwardOffset = GeneralUtilities.ParseDouble(transceiverForwardOffsetTextBox.Text);
        settings.TransceiverDepthOffset = GeneralUtilities.ParseDouble(transceiverDepthOffsetTextBox.Text);
        settings.TransceiverDepth = GeneralUtilities.ParseDouble(transceiverDepthTextBox.Text);
        settings.AntennaStarboardOffset = GeneralUtilities.ParseDouble(antennaStarboardOffsetTextBox.Text);
        settings.AntennaForwardOffset = GeneralUtilities.ParseDouble(antennaForwardOffsetTextBox.Text);
        settings.AntennaHeightOffset = GeneralUtilities.ParseDouble(antennaHeightOffsetTextBox.Text);
        settings.DGPSLag = GeneralUtilities.ParseDouble(dgpsLagTextBox.Text);
        settings.RangeError = GeneralUtilities.ParseDouble(rangeErrorTextBox.Text);
        settings.RangeGateError = GeneralUtilities.ParseDouble(rangeGateTextBox.Text);
        settings.BeaconPositionError = GeneralUtilities.ParseDouble(beaconPositionErrorTextBox.Text);
        settings.BeaconDepthError = GeneralUtilities.ParseDouble(beaconDepthErrorTextBox.Text);
        settings.SoundVelocityError = GeneralUtilities.ParseDouble(soundVelocityErrorTextBox.Text);
        settings.TransceiverDepthError = GeneralUtilities.ParseDouble(transceiverDepthErrorTextBox.Text);
        settings.TransceiverOffsetError = GeneralUtilities.ParseDouble(transceiverOffsetErrorTextBox.Text);
        settings.BoresightAngleLimit = GeneralUtilities.ParseDouble(boresightAngleLimitTextBox.Text);
        settings.DepthDifferenceLimit = GeneralUtilities.ParseDouble(depthDifferenceLimitTextBox.Text);
        settings.AngleGate = GeneralUtilities.ParseDouble(angleGateTextBox.Text);
        // The flag and the value are both stored every time. The value box is parsed even while it
        // is disabled.
        settings.KnownHeadingCorrection = headingCorrectionKnownCheckBox.Checked;
        settings.KnownHeadingCorrectionValue = GeneralUtilities.ParseDouble(knownHeadingCorrectionTextBox.Text);
        settings.TransceiverPitchCorrection = GeneralUtilities.ParseDouble(pitchCorrectionTextBox.Text);
        settings.TransceiverRollCorrection = GeneralUtilities.ParseDouble(rollCorrectionTextBox.Text);
        settings.TransceiverHeadingCorrection = GeneralUtilities.ParseDouble(headingCorrectionTextBox.Text);
        // Stored for project files. The PDF report reads the comment, vessel and device boxes
        // directly rather than from settings.
        settings.Comment = commentTextBox.Text;
        settings.DeviceNumber = deviceNoTextBox.Text;
        settings.VesselName = vesselNameTextBox.Text;
        settings.SoundVelocityFiddle = GeneralUtilities.ParseDouble(soundVelocityFiddleTextBox.Text);
    }

    /// <summary>
    /// Reverse of UpdateSettingsFromControls. It selects drop-down items that match the stored
    /// indices and writes every value back through GeneralUtilities.FormatDouble: turnaround time
    /// with one decimal ("F1"), other numbers with three ("F3"). The drop-downs must already hold
    /// their items, which is why ReadCasiusData rebuilds them first.
    /// </summary>
    private void UpdateControlsFromSettings()
    {
        // Cleared first, so a stored index with no matching item leaves the box unselected instead
        // of keeping an old choice.
        transceiverComboBox.SelectedItem = null;

        double soundVelocity;
        foreach (object transceiverItem in transceiverComboBox.Items)
        {
            int transceiverIndex;
            // Transceiver items are matched by parsing the displayed text as an integer and
            // comparing it with the stored index. Text that is not a number never matches.
            if (int.TryParse((string)transceiverItem, out transceiverIndex) && transceiverIndex == settings.TransceiverIndex)
            {
                transceiverComboBox.SelectedItem = transceiverItem;
                break;
            }
        }

        beaconComboBox.SelectedItem = null;

        foreach (object beaconItem in beaconComboBox.Items)
        {
            // Beacon items are matched by name. The stored index is turned into a name through the
            // beacon list and compared with each item, with letter case significant.
            if (String.Compare((string)beaconItem, beacons.GetName(settings.BeaconIndex)) == 0)
            {
                beaconComboBox.SelectedItem = beaconItem;
                break;
            }
        }

        // FormatDouble turns each value back into text with the given format, so a turnaround time
        // of 12.34 shows as 12.3 in the box.
        turnaroundTimeTextBox.Text = GeneralUtilities.FormatDouble(settings.TurnAroundTime, "F1");
        beaconEastingsTextBox.Text = GeneralUtilities.FormatDouble(settings.BeaconEastings, "F3");
        beaconNorthingsTextBox.Text = GeneralUtilities.FormatDouble(settings.BeaconNorthings, "F3");
        beaconDepthTextBox.Text = GeneralUtilities.FormatDouble(settings.BeaconDepth, "F3");
        collectionSoundVelocityTextBox.Text = GeneralUtilities.FormatDouble(settings.SoundVelocityDuringCollection, "F3");
        soundVelocityEstimateTextBox.Text = GeneralUtilities.FormatDouble(settings.SoundVelocityEstimate, "F3");
        // Distance units follow the estimated sound velocity: below 2000 means metres, anything
        // else feet. For example 1500.000 gives Meters and 4900.000 gives Feet, and text that does
        // not parse clears the box. Setting the text above already fires
        // soundVelocityEstimateTextBox_TextChanged, which applies the same rule.
        if (double.TryParse(soundVelocityEstimateTextBox.Text, out soundVelocity))
        {
            if (soundVelocity < 2000d)
            {
                unitsTextBox.Text = "Meters";
            }
            else
            {
                unitsTextBox.Text = "Feet";
            }
        }
        else
        {
            unitsTextBox.Text = "";
        }

        transceiverStarboardOffsetTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverStarboardOffset, "F3");
        transceiverForwardOffsetTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverForwardOffset, "F3");
        transceiverDepthOffsetTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverDepthOffset, "F3");
        transceiverDepthTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverDepth, "F3");
        antennaStarboardOffsetTextBox.Text = GeneralUtilities.FormatDouble(settings.AntennaStarboardOffset, "F3");
        antennaForwardOffsetTextBox.Text = GeneralUtilities.FormatDouble(settings.AntennaForwardOffset, "F3");
        antennaHeightOffsetTextBox.Text = GeneralUtilities.FormatDouble(settings.AntennaHeightOffset, "F3");
        dgpsLagTextBox.Text = GeneralUtilities.FormatDouble(settings.DGPSLag, "F3");
        rangeErrorTextBox.Text = GeneralUtilities.FormatDouble(settings.RangeError, "F3");
        rangeGateTextBox.Text = GeneralUtilities.FormatDouble(settings.RangeGateError, "F3");
        beaconPositionErrorTextBox.Text = GeneralUtilities.FormatDouble(settings.BeaconPositionError, "F3");
        beaconDepthErrorTextBox.Text = GeneralUtilities.FormatDouble(settings.BeaconDepthError, "F3");
        soundVelocityErrorTextBox.Text = GeneralUtilities.FormatDouble(settings.SoundVelocityError, "F3");
        transceiverDepthErrorTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverDepthError, "F3");
        transceiverOffsetErrorTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverOffsetError, "F3");
        boresightAngleLimitTextBox.Text = GeneralUtilities.FormatDouble(settings.BoresightAngleLimit, "F3");
        depthDifferenceLimitTextBox.Text = GeneralUtilities.FormatDouble(settings.DepthDifferenceLimit, "F3");
        angleGateTextBox.Text = GeneralUtilities.FormatDouble(settings.AngleGate, "F3");
        // Setting Checked raises CheckedChanged, which enables or disables the known heading box
        // to match.
        headingCorrectionKnownCheckBox.Checked = settings.KnownHeadingCorrection;
        knownHeadingCorrectionTextBox.Text = GeneralUtilities.FormatDouble(settings.KnownHeadingCorrectionValue, "F3");
        pitchCorrectionTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverPitchCorrection, "F3");
        rollCorrectionTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverRollCorrection, "F3");
        headingCorrectionTextBox.Text = GeneralUtilities.FormatDouble(settings.TransceiverHeadingCorrection, "F3");
        commentTextBox.Text = settings.Comment;
        deviceNoTextBox.Text = settings.DeviceNumber;
        vesselNameTextBox.Text = settings.VesselName;
        soundVelocityFiddleTextBox.Text = GeneralUtilities.FormatDouble(settings.SoundVelocityFiddle, "F3");
    }

    /// <summary>
    /// Asks for one start sheet, loads it into the controls and switches to the Settings tab.
    /// Returns whether the load succeeded; cancelling the dialog returns false. The loop over
    /// FileNames runs once because multi-select is off.
    /// </summary>
    private bool LoadSettings()
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Filter = "CASIUS Start Sheet Files (*.css)|*.css||";
        dialog.FilterIndex = 1;
        dialog.RestoreDirectory = true;
        dialog.Multiselect = false;
        if (lastDirectory != null)
        {
            dialog.InitialDirectory = lastDirectory;
        }

        bool loaded = false;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            string[] fileNames = dialog.FileNames;
            int index = 0;
            if (0 < fileNames.Length)
            {
                do
                {
                    string fileName = fileNames[index];
                    loaded = LoadStartSheet(fileName);
                    lastDirectory = Path.GetDirectoryName(fileName);
                    tabControl.SelectedTab = settingsTab;
                    index = index + 1;
                } while (index < fileNames.Length);
            }
        }

        return loaded;
    }

    /// <summary>
    /// Reads a start sheet line by line into the Settings tab controls, not into the settings
    /// object. A line's value is the text after its first comma, and the control it goes to depends
    /// only on the line's position in the file. Returns true when the whole file was read, and
    /// shows a message and returns false on a read error.
    /// </summary>
    private bool LoadStartSheet(string path)
    {
        string value;
        StreamReader reader;
        FileStream stream;
        int lineNumber;
        stream = null;
        reader = null;
        string line;
        bool loaded = false;
        try
        {
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            reader = new StreamReader(stream);
            lineNumber = 0;
            while (true)
            {
                line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                // Every line is counted, including lines without a comma, so positions stay fixed
                // even when a line carries no value.
                lineNumber = lineNumber + 1;

                int commaIndex = line.IndexOf(',');
                if (commaIndex >= 0)
                {
                    // Everything after the first comma is taken, so later commas stay in the
                    // value. For example, a line "x,512.5,y" yields "512.5,y".
                    value = line.Substring(commaIndex + 1);
                    switch (lineNumber - 3)
                    {
                        case 0:
                            transceiverComboBox.Text = value;
                            break;
                        case 1:
                            beaconComboBox.Text = value;
                            break;
                        case 2:
                            turnaroundTimeTextBox.Text = value;
                            break;
                        case 4:
                            beaconEastingsTextBox.Text = value;
                            break;
                        case 5:
                            beaconNorthingsTextBox.Text = value;
                            break;
                        case 6:
                            beaconDepthTextBox.Text = value;
                            break;
                        case 7:
                            collectionSoundVelocityTextBox.Text = value;
                            break;
                        case 8:
                            // Setting this text also fires the text-changed handler. The units box
                            // is then set once more here, using the same 2000 threshold.
                            soundVelocityEstimateTextBox.Text = value;
                            double soundVelocity;
                            if (double.TryParse(value, out soundVelocity))
                            {
                                if (soundVelocity < 2000d)
                                {
                                    unitsTextBox.Text = "Meters";
                                }
                                else
                                {
                                    unitsTextBox.Text = "Feet";
                                }
                            }
                            else
                            {
                                unitsTextBox.Text = "";
                            }

                            break;
                        case 9:
                            transceiverStarboardOffsetTextBox.Text = value;
                            break;
                        case 10:
                            transceiverForwardOffsetTextBox.Text = value;
                            break;
                        case 11:
                            transceiverDepthOffsetTextBox.Text = value;
                            break;
                        case 12:
                            transceiverDepthTextBox.Text = value;
                            break;
                        case 13:
                            antennaStarboardOffsetTextBox.Text = value;
                            break;
                        case 14:
                            antennaForwardOffsetTextBox.Text = value;
                            break;
                        case 15:
                            antennaHeightOffsetTextBox.Text = value;
                            break;
                        case 19:
                            beaconPositionErrorTextBox.Text = value;
                            break;
                        case 20:
                            beaconDepthErrorTextBox.Text = value;
                            break;
                        case 21:
                            soundVelocityErrorTextBox.Text = value;
                            break;
                        case 22:
                            dgpsLagTextBox.Text = value;
                            break;
                        case 23:
                            transceiverDepthErrorTextBox.Text = value;
                            break;
                        case 24:
                            transceiverOffsetErrorTextBox.Text = value;
                            break;
                        case 25:
                            rangeErrorTextBox.Text = value;
                            break;
                        case 26:
                            rangeGateTextBox.Text = value;
                            break;
                        case 31:
                            boresightAngleLimitTextBox.Text = value;
                            break;
                        case 32:
                            depthDifferenceLimitTextBox.Text = value;
                            break;
                        case 34:
                            angleGateTextBox.Text = value;
                            break;
                        case 35:
                            // Only "Yes", in any letter case, ticks the box. Any other value,
                            // including "No" or an empty value, clears it.
                            if (string.Compare(value, "Yes", true) == 0)
                            {
                                headingCorrectionKnownCheckBox.Checked = true;
                            }
                            else
                            {
                                headingCorrectionKnownCheckBox.Checked = false;
                            }

                            break;
                        case 36:
                            knownHeadingCorrectionTextBox.Text = value;
                            break;
                        case 38:
                            pitchCorrectionTextBox.Text = value;
                            break;
                        case 39:
                            rollCorrectionTextBox.Text = value;
                            break;
                        case 40:
                            headingCorrectionTextBox.Text = value;
                            break;
                    }
                }
            }

            // Reached only when every line was read without an exception.
            loaded = true;
        }
        catch (IOException)
        {
            StringBuilder message = new StringBuilder();
            message.AppendFormat("Failed to read from '{0}' - IO Error", path);
            MessageBox.Show(message.ToString());
        }
        catch (Exception)
        {
            StringBuilder message = new StringBuilder();
            message.AppendFormat("Failed to read file '{0}'", path);
            MessageBox.Show(message.ToString());
        }
        finally
        {
            // Runs in the finally, so the known heading box matches the check box even after a
            // partial or failed read.
            UpdateKnownHeadingEnabled();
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
    /// Event-handler signature around LoadSettings. Its true or false result is dropped.
    /// </summary>
    private void OnLoadSettings(object sender, System.EventArgs e)
    {
        LoadSettings();
    }

    /// <summary>
    /// Validates, copies the controls into settings, updates and collects each checked series, and
    /// then runs the solver's box-in and attitude steps. The outcome is shown in the results
    /// window. Unchecked series are hidden and left out. Returns false for invalid settings or when
    /// no series is checked; otherwise it returns whether the solver has results.
    /// </summary>
    private bool ProcessData()
    {
        ValidateSettings(false);
        if (!settingsValid)
        {
            return false;
        }

        ArrayList dataSets = new ArrayList();
        // Controls are copied into settings only after validation has passed.
        UpdateSettingsFromControls();
        try
        {
            foreach (ListViewItem listItem in fileList.Items)
            {
                GenericSeries item = (GenericSeries)listItem.Tag;
                if (listItem.Checked)
                {
                    // The PDF report relies on IsVisible to choose which series to date, count and
                    // list, so it reflects the last processing run and not later check changes.
                    item.IsVisible = true;
                    // Each series is updated with the current settings before it is handed to the
                    // solver.
                    item.Update(settings);
                    dataSets.Add(item);
                }
                else
                {
                    item.IsVisible = false;
                }
            }

            // No checked rows: the outer handler shows the message and returns false, and no
            // solver is created.
            if (dataSets.Count == 0)
            {
                throw new ModuleException("No Data to process");
            }

            Cursor.Current = Cursors.WaitCursor;
            // A fresh solver replaces the previous one and its results, even if this run then
            // fails.
            solver = new CalibrationSolver();
            try
            {
                // The order matters: data and settings first, then box-in, then attitude. A
                // ModuleException from any of the three is shown here and processing continues, so
                // results from earlier steps can still be displayed.
                solver.SetData(dataSets, settings);
                solver.SolveBoxIn();
                solver.SolveAttitude();
            }
            catch (ModuleException ex)
            {
                // HasResults is checked below even after a failure, so partial results may still
                // appear after this message.
                MessageBox.Show(ex.Message);
            }

            // The window is shown only when there are results. Attitude data and results are added
            // only when the attitude step produced them.
            if (solver.HasResults)
            {
                if (resultsForm == null)
                {
                    resultsForm = new ResultsForm(this, dataPath);
                }

                resultsForm.ShowBoxInData(dataSets, solver);
                if (solver.HasAttitudeResults)
                {
                    resultsForm.ShowAttitudeData(dataSets, solver);
                }

                resultsForm.ShowBoxInResults(solver);
                if (solver.HasAttitudeResults)
                {
                    resultsForm.ShowAttitudeResults(solver);
                }

                resultsForm.ShowGeneralResults(solver);
                resultsForm.Show();
                resultsForm.BringToFront();
            }
        }
        catch (ModuleException ex)
        {
            dataSets.Clear();
            MessageBox.Show(ex.Message);
            return false;
        }

        // This returns true only when the solver has results to show and export.
        return solver.HasResults;
    }

    private void headingCorrectionKnownCheckBox_CheckedChanged(object sender, System.EventArgs e)
    {
        UpdateKnownHeadingEnabled();
    }

    /// <summary>
    /// The known heading value can be edited only while its check box is ticked. Called from the
    /// check box event and after each start sheet read.
    /// </summary>
    private void UpdateKnownHeadingEnabled()
    {
        knownHeadingCorrectionTextBox.Enabled = headingCorrectionKnownCheckBox.Checked;
    }

    /// <summary>
    /// Fires once. The timer is stopped before the splash closes, so the tick does not repeat.
    /// </summary>
    private void splashTimer_Tick(object sender, System.EventArgs e)
    {
        splashTimer.Stop();
        aboutForm.Close();
    }

    /// <summary>
    /// Opens a new About window on every click, with a tool-window border, and stores it as the
    /// current About window.
    /// </summary>
    private void aboutMenu_Click(object sender, System.EventArgs e)
    {
        AboutForm about = new AboutForm();
        aboutForm = about;
        about.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        aboutForm.Visible = true;
        aboutForm.Activate();
    }

    private void loadCsvDataMenu_Click(object sender, System.EventArgs e)
    {
        LoadCsvData();
    }

    private void loadSettingsMenu_Click(object sender, System.EventArgs e)
    {
        LoadSettings();
    }

    private void processDataMenu_Click(object sender, System.EventArgs e)
    {
        ProcessData();
    }

    /// <summary>
    /// Searches the current working directory for PDF files whose names match the pattern and
    /// starts each match by its name. If nothing matches, a message is shown instead.
    /// </summary>
    private void manualMenu_Click(object sender, System.EventArgs e)
    {
        DirectoryInfo directoryInfo = new DirectoryInfo(".\\");
        FileInfo[] files = directoryInfo.GetFiles("*7942*.pdf");

        int index, count = files.Length;
        if (count != 0)
        {
            index = 0;
            if (0 < files.Length)
            {
                do
                {
                    ProcessStartInfo processStartInfo;
                    // Only the bare file name is passed, so it resolves against the same working
                    // directory that the search used.
                    processStartInfo = new ProcessStartInfo(files[index].Name);
                    Process.Start(processStartInfo);
                    index = index + 1;
                } while (index < files.Length);
            }
        }
        else
        {
            MessageBox.Show("Could not locate the CASIUS User Manual");
        }
    }

    /// <summary>
    /// Ticking or unticking a row shows or hides that series in the results window at once, matched
    /// by the series' SourceTag. The same check state decides whether the next ProcessData includes
    /// the series.
    /// </summary>
    private void fileList_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
    {
        System.Windows.Forms.ListViewItem listItem = e.Item;
        GenericSeries item;
        bool isChecked = listItem.Checked;
        if (resultsForm != null && listItem.Tag != null)
        {
            item = (GenericSeries)listItem.Tag;
            resultsForm.ShowSeries(item.SourceTag, isChecked);
        }
    }

    /// <summary>
    /// Renames a series after its first column is edited. A null label means the edit ended without
    /// a change and is ignored. An empty name is refused: the edit is cancelled and started again.
    /// Otherwise the series and the results window take the new name.
    /// </summary>
    private void fileList_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
    {
        if (e.Label != null)
        {
            string label;
            ListViewItem listItem = fileList.Items[e.Item];
            label = e.Label;
            if (string.IsNullOrEmpty(label))
            {
                MessageBox.Show("Series name cannot be blank");
                e.CancelEdit = true;
                // BeginEdit reopens the label editor so the user can type a name that is not
                // blank.
                listItem.BeginEdit();
            }
            else if (listItem.Tag != null)
            {
                GenericSeries item = (GenericSeries)listItem.Tag;
                item.SeriesName = label;
                if (resultsForm != null)
                {
                    resultsForm.RenameSeries(item, label);
                }
            }
        }
    }

    /// <summary>
    /// Writes the results file and closes the form, but only when writing succeeds.
    /// </summary>
    private void exportResultsMenu_Click(object sender, System.EventArgs e)
    {
        SaveResultsAndExit();
    }

    /// <summary>
    /// Writes results into the data folder under a name built from the current local time as year,
    /// month, day, hour, minute and second digits, with a .crs extension. Only after success does
    /// it mark the export, skip the exit prompt and close the form. On failure the form stays open
    /// with the message from WriteResultsFile.
    /// </summary>
    public void SaveResultsAndExit()
    {
        string path;
        System.DateTime now = System.DateTime.Now;

        // The fixed-width digits make the file names sort in time order and differ from one second
        // to the next.
        path = dataPath + "\\" + now.ToString("yyyyMMddHHmmss") + ".crs";
        if (WriteResultsFile(path))
        {
            // Set before Close, so the value is in place by the time the form closes.
            ResultsExported = 1;
            exitWithoutPrompt = true;
            Close();
        }
    }

    /// <summary>
    /// Builds a small XML document from the solver's settings and results and saves it to path.
    /// Returns false when no solver exists, or after a message when building or saving throws;
    /// returns true once the file is saved.
    /// </summary>
    private bool WriteResultsFile(string path)
    {
        if (solver == null)
        {
            return false;
        }

        XmlDocument document;
        XmlElement beaconElement, transceiverElement, calibration, headingCorrection, rollCorrection, pitchCorrection,
            forwardOffset, starboardOffset, transceiverIndex, soundVelocity, depth, northing, easting, beaconName,
            beaconIndex, root;

        bool written = false;
        try
        {
            document = new XmlDocument();
            // The declaration is inserted before the root once the root is attached, so it ends up
            // as the first node.
            XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", null, null);
            root = document.CreateElement("CASIUSResults");
            document.AppendChild(root);
            document.InsertBefore(declaration, root);
            calibration = document.CreateElement("Calibration");
            // The tree is root, then Calibration, holding Beacon (Index, Name, Easting, Northing,
            // Depth, SoundVelocity) followed by Transceiver (Index, StarboardOffset,
            // ForwardOffset, PitchCorrection, RollCorrection, HeadingCorrection).
            document.DocumentElement.PrependChild(calibration);
            transceiverElement = document.CreateElement("Transceiver");
            beaconElement = document.CreateElement("Beacon");
            beaconIndex = document.CreateElement("Index");
            beaconName = document.CreateElement("Name");
            easting = document.CreateElement("Easting");
            northing = document.CreateElement("Northing");
            depth = document.CreateElement("Depth");
            soundVelocity = document.CreateElement("SoundVelocity");
            // Beacon and Transceiver each get their own Index element: two separate nodes with the
            // same name.
            transceiverIndex = document.CreateElement("Index");
            starboardOffset = document.CreateElement("StarboardOffset");
            forwardOffset = document.CreateElement("ForwardOffset");
            pitchCorrection = document.CreateElement("PitchCorrection");
            rollCorrection = document.CreateElement("RollCorrection");
            headingCorrection = document.CreateElement("HeadingCorrection");
            // Indices are written as plain decimal integers ("D"). The beacon name is looked up in
            // the shared beacon list.
            XmlText beaconIndexText = document.CreateTextNode(solver.Settings.BeaconIndex.ToString("D"));
            XmlText beaconNameText = document.CreateTextNode(beacons.GetName(solver.Settings.BeaconIndex));
            // Position and sound velocity use two decimals, offsets and attitude use three, all in
            // the invariant culture, so the separator is a point on every locale. For example
            // 1500.456 becomes "1500.46".
            XmlText eastingText = document.CreateTextNode(solver.BoxIn.BeaconEasting.ToString("F2", CultureInfo.InvariantCulture));
            XmlText northingText = document.CreateTextNode(solver.BoxIn.BeaconNorthing.ToString("F2", CultureInfo.InvariantCulture));
            XmlText depthText = document.CreateTextNode(solver.BoxIn.BeaconDepth.ToString("F2", CultureInfo.InvariantCulture));
            XmlText soundVelocityText = document.CreateTextNode(solver.BoxIn.SoundVelocity.ToString("F2", CultureInfo.InvariantCulture));
            XmlText transceiverIndexText = document.CreateTextNode(solver.Settings.TransceiverIndex.ToString("D"));
            XmlText starboardOffsetText = document.CreateTextNode(solver.TransceiverStarboardOffset.ToString("F3", CultureInfo.InvariantCulture));
            XmlText forwardOffsetText = document.CreateTextNode(solver.TransceiverForwardOffset.ToString("F3", CultureInfo.InvariantCulture));
            XmlText pitchText = document.CreateTextNode(solver.Attitude.Pitch.ToString("F3", CultureInfo.InvariantCulture));
            XmlText rollText = document.CreateTextNode(solver.Attitude.Roll.ToString("F3", CultureInfo.InvariantCulture));
            XmlText headingText = document.CreateTextNode(solver.Attitude.Heading.ToString("F3", CultureInfo.InvariantCulture));
            calibration.AppendChild(beaconElement);
            beaconElement.AppendChild(beaconIndex);
            beaconElement.AppendChild(beaconName);
            beaconElement.AppendChild(easting);
            beaconElement.AppendChild(northing);
            beaconElement.AppendChild(depth);
            beaconElement.AppendChild(soundVelocity);
            calibration.AppendChild(transceiverElement);
            transceiverElement.AppendChild(transceiverIndex);
            transceiverElement.AppendChild(starboardOffset);
            transceiverElement.AppendChild(forwardOffset);
            transceiverElement.AppendChild(pitchCorrection);
            transceiverElement.AppendChild(rollCorrection);
            transceiverElement.AppendChild(headingCorrection);
            beaconIndex.AppendChild(beaconIndexText);
            beaconName.AppendChild(beaconNameText);
            easting.AppendChild(eastingText);
            northing.AppendChild(northingText);
            depth.AppendChild(depthText);
            soundVelocity.AppendChild(soundVelocityText);
            transceiverIndex.AppendChild(transceiverIndexText);
            starboardOffset.AppendChild(starboardOffsetText);
            forwardOffset.AppendChild(forwardOffsetText);
            pitchCorrection.AppendChild(pitchText);
            rollCorrection.AppendChild(rollText);
            headingCorrection.AppendChild(headingText);
            document.Save(path);
            written = true;
        }
        catch (Exception)
        {
            // Any failure while building or saving is reported here, and the method returns false.
            MessageBox.Show("Failed to write results file");
        }

        return written;
    }

    /// <summary>
    /// Lays out an A4 report. Page 1 holds the title, logo, header fields, settings tables in two
    /// columns, and the results, statistics and general tables. Later pages hold the plan chart,
    /// the table of data used, which spills over pages as needed, and the residual and before/after
    /// charts. Footers with print time, page count and assembly version are added last. Exceptions
    /// show a message instead of escaping.
    /// </summary>
    private bool WritePdfReport(string path)
    {
        Cursor.Current = Cursors.WaitCursor;
        try
        {
            // Nothing is written without solver results.
            if (!solver.HasResults)
            {
                return false;
            }

            string distanceUnit;
            string velocityUnit;
            // Same 2000 threshold as the units box. Below it, values carry metre and
            // metre-per-second suffixes; otherwise feet and feet per second.
            if (solver.Settings.SoundVelocityEstimate < 2000d)
            {
                distanceUnit = "m";
                velocityUnit = "m/s";
            }
            else
            {
                distanceUnit = "ft";
                velocityUnit = "ft/s";
            }

            PdfDocument document = new PdfDocument(PdfDocumentFormat.A4);
            // Coordinates given to PdfArea and to image placement are in layout units. This factor
            // is set on the document, and later the cell positions returned by table pages are
            // divided by it to bring them back into layout units.
            double scaleFactor = 2.834645669291339;
            document.SetScaleFactor(scaleFactor);
            Font normalFont = new Font("Arial", 9f, FontStyle.Regular);
            Font boldFont = new Font("Arial", 9f, FontStyle.Bold);
            Font headingFont = new Font("Arial", 11f, FontStyle.Bold);
            Font titleFont = new Font("Arial", 24f, FontStyle.Bold);
            // Every page is collected here, so the footer pass at the end can number them as "n of
            // total" once the total is known.
            ArrayList pages = new ArrayList();
            PdfPage page = document.NewPage();
            pages.Add(page);
            PdfArea area = new PdfArea(document, 20d, 22d, 120d, 10d, true);
            PdfTextArea title = new PdfTextArea(titleFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleCenter,
                "CASIUS Calibration Report");
            page.Add(title);
            var resourceManager = new System.Resources.ResourceManager("CASIUS.CASIUS",
                System.Reflection.Assembly.GetExecutingAssembly());

            Bitmap logo = (Bitmap)resourceManager.GetObject("ixmebex");
            PdfImage logoImage = document.NewImage(logo);
            page.Add(logoImage, 140d, 20d, 650d);
            // Vertical bounds of the usable page in layout units. Each table area gets the height
            // from its top down to pageBottom, so tables stop at the bottom margin.
            double pageTop = 20d;
            double pageBottom = 277d;
            area = new PdfArea(document, 20d, 35d, 30d, 20d, true);
            page.Add(new PdfTextArea(boldFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, "Vessel:"));
            area = new PdfArea(document, 32d, 35d, 100d, 20d, true);
            // Header fields come from the text boxes as they are now, not from the settings the
            // solver used.
            page.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, vesselNameTextBox.Text));
            area = new PdfArea(document, 90d, 35d, 30d, 20d, true);
            page.Add(new PdfTextArea(boldFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, "Device No:"));
            area = new PdfArea(document, 107d, 35d, 20d, 20d, true);
            page.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, deviceNoTextBox.Text));
            // The header date is the earliest start time among series used in the last processing
            // run. DateTime.MaxValue is the starting point, so any series start time is earlier.
            DateTime earliestStart = DateTime.MaxValue;
            foreach (ListViewItem listItem in fileList.Items)
            {
                GenericSeries item = (GenericSeries)listItem.Tag;
                if (item.IsVisible && item.FileInfo.StartTime < earliestStart)
                {
                    earliestStart = item.FileInfo.StartTime;
                }
            }

            area = new PdfArea(document, 130d, 35d, 30d, 20d, true);
            page.Add(new PdfTextArea(boldFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, "Date/Time:"));
            area = new PdfArea(document, 148d, 35d, 42d, 20d, true);
            DateTime cutoff = new DateTime(1000, 1, 1, 0, 0, 0);
            // Same year-1000 rule as the file list: a very early date prints only the time.
            if (earliestStart < cutoff)
            {
                page.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, earliestStart.ToString("T")));
            }
            else
            {
                page.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft,
                    earliestStart.ToLongDateString() + " " + earliestStart.ToLongTimeString()));
            }

            area = new PdfArea(document, 20d, 39d, 170d, 20d, true);
            page.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, commentTextBox.Text));
            area = new PdfArea(document, 20d, 51d, 120d, 10d, true);
            page.Add(new PdfTextArea(headingFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "Settings:"));
            double posY;
            // Top of the first table in each column. The next table's top is then derived from
            // where the previous table ended.
            double columnY = 58d;
            double cellPadding = 2d;
            // Tracks the lowest bottom edge of the settings tables in both columns, so the Results
            // heading starts below whichever column is longer.
            double maxY = 0d;

            // Two-column tables share relative widths of 70 and 30. The second column is
            // right-aligned on a decimal position.
            int[] twoColumnWidths = new int[] { 70, 30 };

            PdfTable table = document.NewTable(normalFont, 5, 2, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(twoColumnWidths);
            table.HeadersRow[0].ColSpan = 2;
            table.HeadersRow[0].SetFont(boldFont);
            table.HeadersRow[0].SetContent("Initial Estimates for BoxIn");
            table.Columns[0].SetContentAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            table.Columns[1].SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Columns[1].SetCellDecimalAlignment(27d);
            table.Cell(0, 0).SetContent("Transceiver depth offset");
            // Values here are taken from solver.Settings rather than from the text boxes, so they
            // match the run being reported.
            table.Cell(0, 1).SetContent(solver.Settings.TransceiverDepthOffset.ToString("F3") + distanceUnit);
            table.Cell(1, 0).SetContent("Transceiver depth");
            table.Cell(1, 1).SetContent(solver.Settings.TransceiverDepth.ToString("F3") + distanceUnit);
            table.Cell(2, 0).SetContent("Antenna starboard offset");
            table.Cell(2, 1).SetContent(solver.Settings.AntennaStarboardOffset.ToString("F3") + distanceUnit);
            table.Cell(3, 0).SetContent("Antenna forward offset");
            table.Cell(3, 1).SetContent(solver.Settings.AntennaForwardOffset.ToString("F3") + distanceUnit);
            table.Cell(4, 0).SetContent("Antenna height offset");
            table.Cell(4, 1).SetContent(solver.Settings.AntennaHeightOffset.ToString("F3") + distanceUnit);
            // Tables at the top of either column share this height, which reaches from 58 down to
            // the bottom bound.
            double firstColumnHeight = pageBottom - 58d;
            PdfTablePage tablePage = table.CreateTablePage(new PdfArea(document, 20d, 58d, 80d, firstColumnHeight, true));
            page.Add(tablePage);
            PdfArea lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            // The bottom of the last row, divided by the scale factor, becomes the base for the
            // next table. For example, a last cell ending at 283.46 scaled units gives a columnY
            // of about 100.
            columnY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            // maxY starts at 0, so any positive bottom replaces it.
            if (columnY > 0d)
            {
                maxY = columnY;
            }

            // A five-unit gap separates tables stacked in the same column.
            columnY = columnY + 5d;
            table = document.NewTable(normalFont, 9, 2, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(twoColumnWidths);
            table.HeadersRow[0].ColSpan = 2;
            table.HeadersRow[0].SetFont(boldFont);
            table.HeadersRow[0].SetContent("Error Estimates for BoxIn");
            table.Columns[0].SetContentAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            table.Columns[1].SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Columns[1].SetCellDecimalAlignment(27d);
            table.Cell(0, 0).SetContent("DGPS lags USBL");
            // The time lag prints with two decimals and "s"; distances and errors print with one
            // decimal and the chosen unit.
            table.Cell(0, 1).SetContent(solver.Settings.DGPSLag.ToString("F2") + "s");
            table.Cell(1, 0).SetContent("Range measurement");
            table.Cell(1, 1).SetContent(solver.Settings.RangeError.ToString("F1") + distanceUnit);
            table.Cell(2, 0).SetContent("Range gate");
            table.Cell(2, 1).SetContent(solver.Settings.RangeGateError.ToString("F1") + distanceUnit);
            table.Cell(3, 0).SetContent("DGPS position");
            table.Cell(3, 1).SetContent(solver.Settings.DGPSError.ToString("F1") + distanceUnit);
            table.Cell(4, 0).SetContent("Beacon position");
            table.Cell(4, 1).SetContent(solver.Settings.BeaconPositionError.ToString("F1") + distanceUnit);
            table.Cell(5, 0).SetContent("Beacon depth");
            table.Cell(5, 1).SetContent(solver.Settings.BeaconDepthError.ToString("F1") + distanceUnit);
            table.Cell(6, 0).SetContent("Sound velocity");
            table.Cell(6, 1).SetContent(solver.Settings.SoundVelocityError.ToString("F1") + velocityUnit);
            table.Cell(7, 0).SetContent("Transceiver depth");
            table.Cell(7, 1).SetContent(solver.Settings.TransceiverDepthError.ToString("F1") + distanceUnit);
            table.Cell(8, 0).SetContent("Transceiver offset");
            table.Cell(8, 1).SetContent(solver.Settings.TransceiverOffsetError.ToString("F1") + distanceUnit);
            tablePage = table.CreateTablePage(new PdfArea(document, 20d, columnY, 80d, pageBottom - columnY, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            columnY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            if (columnY > maxY)
            {
                maxY = columnY;
            }

            // The right column starts again at the top, 58, and stacks four tables at x 110.
            columnY = 58d;
            table = document.NewTable(normalFont, 3, 2, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(twoColumnWidths);
            table.HeadersRow[0].ColSpan = 2;
            table.HeadersRow[0].SetFont(boldFont);
            table.HeadersRow[0].SetContent("Transceiver & Beacon");
            table.Columns[0].SetContentAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            table.Columns[1].SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Columns[1].SetCellDecimalAlignment(27d);
            table.Cell(0, 0).SetContent("Transceiver Index");
            table.Cell(0, 1).SetContent(solver.Settings.TransceiverIndex.ToString());
            table.Cell(1, 0).SetContent("Beacon Name");
            table.Cell(1, 1).SetContent(beacons.GetName(solver.Settings.BeaconIndex));
            table.Cell(2, 0).SetContent("Turn Around Time");
            // Turnaround time is labelled in milliseconds.
            table.Cell(2, 1).SetContent(solver.Settings.TurnAroundTime.ToString("F1") + "ms");
            tablePage = table.CreateTablePage(new PdfArea(document, 110d, 58d, 80d, firstColumnHeight, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            columnY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            if (columnY > maxY)
            {
                maxY = columnY;
            }

            columnY = columnY + 5d;
            table = document.NewTable(normalFont, 2, 2, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(twoColumnWidths);
            table.HeadersRow[0].ColSpan = 2;
            table.HeadersRow[0].SetFont(boldFont);
            table.HeadersRow[0].SetContent("Depth Aiding");
            table.Columns[0].SetContentAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            table.Columns[1].SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Columns[1].SetCellDecimalAlignment(27d);
            table.Cell(0, 0).SetContent("Boresight Angle Limit");
            table.Cell(0, 1).SetContent(solver.Settings.BoresightAngleLimit.ToString("F1") + "°");
            table.Cell(1, 0).SetContent("Depth Difference Limit");
            table.Cell(1, 1).SetContent(solver.Settings.DepthDifferenceLimit.ToString("F1") + distanceUnit);
            tablePage = table.CreateTablePage(new PdfArea(document, 110d, columnY, 80d, pageBottom - columnY, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            columnY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            if (columnY > maxY)
            {
                maxY = columnY;
            }

            columnY = columnY + 5d;
            table = document.NewTable(normalFont, 2, 2, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(twoColumnWidths);
            table.HeadersRow[0].ColSpan = 2;
            table.HeadersRow[0].SetFont(boldFont);
            table.HeadersRow[0].SetContent("Transceiver Attitude Calculation Inputs");
            table.Columns[0].SetContentAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            table.Columns[1].SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Columns[1].SetCellDecimalAlignment(27d);
            table.Cell(0, 0).SetContent("Angle Gate");
            table.Cell(0, 1).SetContent(solver.Settings.AngleGate.ToString("F1") + "°");
            table.Cell(1, 0).SetContent("Known Heading Correction");
            // The known heading value is printed only when it was flagged as known; otherwise the
            // cell reads "n/a".
            if (solver.Settings.KnownHeadingCorrection)
            {
                table.Cell(1, 1).SetContent(solver.Settings.KnownHeadingCorrectionValue.ToString("F1") + "°");
            }
            else
            {
                table.Cell(1, 1).SetContent("n/a");
            }

            tablePage = table.CreateTablePage(new PdfArea(document, 110d, columnY, 80d, pageBottom - columnY, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            columnY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            if (columnY > maxY)
            {
                maxY = columnY;
            }

            columnY = columnY + 5d;
            table = document.NewTable(normalFont, 4, 2, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(twoColumnWidths);
            table.HeadersRow[0].ColSpan = 2;
            table.HeadersRow[0].SetFont(boldFont);
            table.HeadersRow[0].SetContent("Values Used During Data Collection");
            table.Columns[0].SetContentAlignment(System.Drawing.ContentAlignment.MiddleLeft);
            table.Columns[1].SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Columns[1].SetCellDecimalAlignment(27d);
            table.Cell(0, 0).SetContent("Transceiver Pitch Correction");
            table.Cell(0, 1).SetContent(solver.Settings.TransceiverPitchCorrection.ToString("F2") + "°");
            table.Cell(1, 0).SetContent("Transceiver Roll Correction");
            table.Cell(1, 1).SetContent(solver.Settings.TransceiverRollCorrection.ToString("F2") + "°");
            table.Cell(2, 0).SetContent("Transceiver Heading Correction");
            table.Cell(2, 1).SetContent(solver.Settings.TransceiverHeadingCorrection.ToString("F2") + "°");
            table.Cell(3, 0).SetContent("Sound Velocity");
            table.Cell(3, 1).SetContent(solver.Settings.SoundVelocityDuringCollection.ToString("F1") + velocityUnit);
            tablePage = table.CreateTablePage(new PdfArea(document, 110d, columnY, 80d, pageBottom - columnY, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            columnY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            if (columnY > maxY)
            {
                maxY = columnY;
            }

            // The Results heading starts at the lower of the two column bottoms, and the table
            // below it starts seven units further down.
            area = new PdfArea(document, 20d, maxY, 120d, 10d, true);
            page.Add(new PdfTextArea(headingFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "Results:"));
            posY = maxY + 7d;
            table = document.NewTable(normalFont, 3, 7, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.Columns[0].SetFont(boldFont);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(new int[] { 30, 20, 20, 20, 20, 20, 20 });
            table.HeadersRow.SetFont(boldFont);
            table.HeadersRow[0].SetContent("Beacon\n BoxIn");
            table.Cell(0, 0).SetContent("Before");
            table.Cell(1, 0).SetContent("Calculated");
            table.Cell(2, 0).SetContent("Calculated Accuracy");
            table.HeadersRow[1].SetContent("Beacon\n Eastings");
            table.CellRange(0, 1, 2, 6).SetCellDecimalAlignment(22d);
            table.CellRange(0, 1, 2, 6).SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            // Each results column compares the value before calibration (row 0), the calculated
            // value (row 1) and its computed accuracy (row 2).
            table.Cell(0, 1).SetContent(solver.Settings.BeaconEastings.ToString("F2") + distanceUnit);
            table.Cell(1, 1).SetContent(solver.BoxIn.BeaconEasting.ToString("F2") + distanceUnit);
            table.Cell(2, 1).SetContent(solver.BoxInAccuracy.BeaconEasting.ToString("F2") + distanceUnit);
            table.HeadersRow[2].SetContent("Beacon\n Northings");
            table.Cell(0, 2).SetContent(solver.Settings.BeaconNorthings.ToString("F2") + distanceUnit);
            table.Cell(1, 2).SetContent(solver.BoxIn.BeaconNorthing.ToString("F2") + distanceUnit);
            table.Cell(2, 2).SetContent(solver.BoxInAccuracy.BeaconNorthing.ToString("F2") + distanceUnit);
            table.HeadersRow[3].SetContent("Beacon\n Depth");
            table.Cell(0, 3).SetContent(solver.Settings.BeaconDepth.ToString("F2") + distanceUnit);
            table.Cell(1, 3).SetContent(solver.BoxIn.BeaconDepth.ToString("F2") + distanceUnit);
            table.Cell(2, 3).SetContent(solver.BoxInAccuracy.BeaconDepth.ToString("F2") + distanceUnit);
            table.HeadersRow[4].SetContent("Sound\n Velocity");
            table.Columns[4].SetCellDecimalAlignment(27d);
            table.Cell(0, 4).SetContent(solver.Settings.SoundVelocityEstimate.ToString("F2") + velocityUnit);
            table.Cell(1, 4).SetContent(solver.BoxIn.SoundVelocity.ToString("F2") + velocityUnit);
            table.Cell(2, 4).SetContent(solver.BoxInAccuracy.SoundVelocity.ToString("F2") + velocityUnit);
            table.HeadersRow[5].SetContent("Transceiver\n Starboard\n Offset");
            table.Cell(0, 5).SetContent(solver.Settings.TransceiverStarboardOffset.ToString("F2") + distanceUnit);
            table.Cell(1, 5).SetContent(solver.TransceiverStarboardOffset.ToString("F2") + distanceUnit);
            table.Cell(2, 5).SetContent(solver.BoxInAccuracy.StarboardOffset.ToString("F2") + distanceUnit);
            table.HeadersRow[6].SetContent("Transceiver\n Forward\n Offset");
            table.Cell(0, 6).SetContent(solver.Settings.TransceiverForwardOffset.ToString("F2") + distanceUnit);
            table.Cell(1, 6).SetContent(solver.TransceiverForwardOffset.ToString("F2") + distanceUnit);
            table.Cell(2, 6).SetContent(solver.BoxInAccuracy.ForwardOffset.ToString("F2") + distanceUnit);
            table.Columns[0].SetColors(Color.Black, Color.Gainsboro);
            tablePage = table.CreateTablePage(new PdfArea(document, 20d, posY, 170d, pageBottom - posY, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            posY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            posY = posY + 5d;
            table = document.NewTable(normalFont, 3, 4, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.Columns[0].SetFont(boldFont);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(new int[] { 30, 20, 20, 20 });
            table.HeadersRow.SetFont(boldFont);
            table.HeadersRow[0].SetContent("Transceiver\n Attitude");
            table.CellRange(0, 1, 2, 3).SetCellDecimalAlignment(22d);
            table.CellRange(0, 1, 2, 3).SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Cell(0, 0).SetContent("Before");
            table.Cell(1, 0).SetContent("Calculated");
            table.Cell(2, 0).SetContent("Calculated Accuracy");
            table.HeadersRow[1].SetContent("Pitch\n Correction");
            table.Cell(0, 1).SetContent(solver.Settings.TransceiverPitchCorrection.ToString("F2") + "°");
            // Attitude cells below the "Before" row are filled only when the attitude step
            // produced results. The calculated values are shown in bold red.
            if (solver.HasAttitudeResults)
            {
                table.CellRange(1, 1, 1, 3).SetCellBorderWidth(2.5, -2d);
                table.Cell(1, 1).SetFont(boldFont);
                table.Cell(1, 1).SetForegroundColor(Color.Red);
                table.Cell(1, 1).SetContent(solver.Attitude.Pitch.ToString("F2") + "°");
                table.Cell(2, 1).SetContent(solver.AttitudeAccuracy.Pitch.ToString("F2") + "°");
            }

            table.HeadersRow[2].SetContent("Roll\n Correction");
            table.Cell(0, 2).SetContent(solver.Settings.TransceiverRollCorrection.ToString("F2") + "°");
            if (solver.HasAttitudeResults)
            {
                table.Cell(1, 2).SetFont(boldFont);
                table.Cell(1, 2).SetForegroundColor(Color.Red);
                table.Cell(1, 2).SetContent(solver.Attitude.Roll.ToString("F2") + "°");
                table.Cell(2, 2).SetContent(solver.AttitudeAccuracy.Roll.ToString("F2") + "°");
            }

            table.HeadersRow[3].SetContent("Heading\n Correction");
            table.Cell(0, 3).SetContent(solver.Settings.TransceiverHeadingCorrection.ToString("F2") + "°");
            if (solver.HasAttitudeResults)
            {
                table.Cell(1, 3).SetFont(boldFont);
                table.Cell(1, 3).SetForegroundColor(Color.Red);
                table.Cell(1, 3).SetContent(solver.Attitude.Heading.ToString("F2") + "°");
                table.Cell(2, 3).SetContent(solver.AttitudeAccuracy.Heading.ToString("F2") + "°");
            }

            table.Columns[0].SetColors(Color.Black, Color.Gainsboro);
            tablePage = table.CreateTablePage(new PdfArea(document, 20d, posY, 102d, pageBottom - posY, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            posY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            posY = posY + 3d;
            area = new PdfArea(document, 20d, posY, 120d, 10d, true);
            page.Add(new PdfTextArea(headingFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "Statistics:"));
            posY = posY + 7d;
            table = document.NewTable(System.Drawing.ContentAlignment.MiddleCenter, normalFont, Color.Black, 5, 5, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.Columns[0].SetColors(Color.Black, Color.Gainsboro);
            table.Columns[0].SetFont(boldFont);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(new int[] { 50, 20, 20, 20, 20 });
            table.HeadersRow.SetFont(boldFont);
            table.HeadersRow[0].SetContent("");
            table.CellRange(0, 1, 4, 4).SetCellDecimalAlignment(22d);
            table.CellRange(0, 1, 4, 4).SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Cell(0, 0).SetContent("39.4% Beacon Positions (1 sigma)");
            table.Cell(1, 0).SetContent("50.0% Beacon Positions (CEP)");
            table.Cell(2, 0).SetContent("63.2% Beacon Positions (1 Drms)");
            table.Cell(3, 0).SetContent("86.5% Beacon Positions (2 sigma)");
            table.Cell(4, 0).SetContent("98.2% Beacon Positions (2 Drms)");
            table.HeadersRow[1].SetContent("Before CASIUS\n (distance)");
            // Distances are requested at the percentages named in the row labels, from 39.35 up to
            // 98.2. The "After" column is filled only when attitude results exist.
            table.Cell(0, 1).SetContent(solver.DistanceBefore(39.35).ToString("F1") + distanceUnit);
            table.Cell(1, 1).SetContent(solver.DistanceBefore(50d).ToString("F1") + distanceUnit);
            table.Cell(2, 1).SetContent(solver.DistanceBefore(63.2).ToString("F1") + distanceUnit);
            table.Cell(3, 1).SetContent(solver.DistanceBefore(86.5).ToString("F1") + distanceUnit);
            table.Cell(4, 1).SetContent(solver.DistanceBefore(98.2).ToString("F1") + distanceUnit);
            table.HeadersRow[2].SetContent("After CASIUS\n (distance)");
            if (solver.HasAttitudeResults)
            {
                table.Cell(0, 2).SetContent(solver.DistanceAfter(39.35).ToString("F1") + distanceUnit);
                table.Cell(1, 2).SetContent(solver.DistanceAfter(50d).ToString("F1") + distanceUnit);
                table.Cell(2, 2).SetContent(solver.DistanceAfter(63.2).ToString("F1") + distanceUnit);
                table.Cell(3, 2).SetContent(solver.DistanceAfter(86.5).ToString("F1") + distanceUnit);
                table.Cell(4, 2).SetContent(solver.DistanceAfter(98.2).ToString("F1") + distanceUnit);
            }

            table.HeadersRow[3].SetContent("Before CASIUS\n (% depth)");
            // The percent-of-depth columns divide each distance by the calculated beacon depth and
            // multiply by 100. For example, a distance of 2.5 with a depth of 500 prints 0.50.
            double beaconDepth = solver.BoxIn.BeaconDepth;
            table.Cell(0, 3).SetContent((solver.DistanceBefore(39.35) * 100.0 / beaconDepth).ToString("F2"));
            table.Cell(1, 3).SetContent((solver.DistanceBefore(50d) * 100.0 / beaconDepth).ToString("F2"));
            table.Cell(2, 3).SetContent((solver.DistanceBefore(63.2) * 100.0 / beaconDepth).ToString("F2"));
            table.Cell(3, 3).SetContent((solver.DistanceBefore(86.5) * 100.0 / beaconDepth).ToString("F2"));
            table.Cell(4, 3).SetContent((solver.DistanceBefore(98.2) * 100.0 / beaconDepth).ToString("F2"));
            table.HeadersRow[4].SetContent("After CASIUS\n (% depth)");
            if (solver.HasAttitudeResults)
            {
                table.Cell(0, 4).SetContent((solver.DistanceAfter(39.35) * 100.0 / beaconDepth).ToString("F2"));
                table.Cell(1, 4).SetContent((solver.DistanceAfter(50d) * 100.0 / beaconDepth).ToString("F2"));
                table.Cell(2, 4).SetContent((solver.DistanceAfter(63.2) * 100.0 / beaconDepth).ToString("F2"));
                table.Cell(3, 4).SetContent((solver.DistanceAfter(86.5) * 100.0 / beaconDepth).ToString("F2"));
                table.Cell(4, 4).SetContent((solver.DistanceAfter(98.2) * 100.0 / beaconDepth).ToString("F2"));
            }

            tablePage = table.CreateTablePage(new PdfArea(document, 20d, posY, 170d, pageBottom - posY, true));
            page.Add(tablePage);
            lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
            posY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
            posY = posY + 3d;
            area = new PdfArea(document, 20d, posY, 120d, 10d, true);
            page.Add(new PdfTextArea(headingFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "General:"));
            posY = posY + 7d;
            table = document.NewTable(System.Drawing.ContentAlignment.MiddleCenter, normalFont, Color.Black, 4, 3, 2d);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.Columns[0].SetFont(boldFont);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(new int[] { 50, 20, 20 });
            table.HeadersRow.SetFont(boldFont);
            table.HeadersRow[0].SetContent("");
            table.CellRange(0, 1, 3, 2).SetCellDecimalAlignment(22d);
            table.CellRange(0, 1, 3, 2).SetContentAlignment(System.Drawing.ContentAlignment.MiddleRight);
            table.Cell(0, 0).SetContent("Number of Iterations");
            table.Cell(1, 0).SetContent("Number of Fixes Used");
            table.Cell(2, 0).SetContent("Number Depth Aided");
            table.Cell(3, 0).SetContent("Average weighted residuals");
            table.HeadersRow[1].SetContent("Beacon\n BoxIn");
            // Box-in iteration, fix and residual values are always printed. The depth-aided row
            // has no box-in value, and the attitude column is filled only with attitude results.
            table.Cell(0, 1).SetContent(solver.BoxInIterations.ToString());
            table.Cell(1, 1).SetContent(solver.BoxInFixesUsed.ToString());
            table.Cell(3, 1).SetContent(solver.BoxInAverageResidual.ToString("F3"));
            table.HeadersRow[2].SetContent("Transceiver\n Attitude");
            if (solver.HasAttitudeResults)
            {
                table.Cell(0, 2).SetContent(solver.AttitudeIterations.ToString());
                table.Cell(1, 2).SetContent(solver.AttitudeFixesUsed.ToString());
                table.Cell(2, 2).SetContent(solver.DepthAidedCount.ToString());
                table.Cell(3, 2).SetContent(solver.AttitudeAverageResidual.ToString("F3"));
            }

            table.Columns[0].SetColors(Color.Black, Color.Gainsboro);
            tablePage = table.CreateTablePage(new PdfArea(document, 20d, posY, 117d, pageBottom - posY, true));
            page.Add(tablePage);
            // Everything after the general table starts on page 2, at the top bound.
            page = document.NewPage();
            pages.Add(page);
            posY = pageTop;
            if (resultsForm != null)
            {
                // Charts are drawn into memory streams as 800 by 600 images (800 × 0.75 = 600) and
                // then placed on the page.
                int chartHeight = System.Convert.ToInt32(800 * 0.75);
                Stream chartStream = new MemoryStream();
                // The chart is placed only if the results window drew it. The next item then
                // starts 127.5 units lower; otherwise it starts at the page top.
                if (resultsForm.DrawPlanChart(chartStream, 800, chartHeight, 130f))
                {
                    PdfImage chartImage = document.NewImage(chartStream);
                    page.Add(chartImage, 20d, pageTop, 119.52941176470587);
                    posY = pageTop + 127.5;
                }
            }

            area = new PdfArea(document, 20d, posY, 120d, 10d, true);
            page.Add(new PdfTextArea(headingFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "Data used:"));
            posY = posY + 10d;
            // Counting first sizes the table to one row per series used in the last processing
            // run.
            int usedCount = 0;
            foreach (ListViewItem listItem in fileList.Items)
            {
                GenericSeries item = (GenericSeries)listItem.Tag;
                if (item.IsVisible)
                {
                    usedCount = usedCount + 1;
                }
            }

            table = document.NewTable(System.Drawing.ContentAlignment.MiddleCenter, normalFont, Color.Black, usedCount, 6, cellPadding);
            table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
            table.HeadersRow.SetFont(boldFont);
            table.SetColors(Color.Black, Color.White);
            table.SetBorders(Color.Black, 1d, BorderType.CompleteGrid);

            table.SetColumnsWidth(new int[] { 40, 80, 20, 20, 20, 20 });
            int row = 0;
            foreach (ListViewItem listItem in fileList.Items)
            {
                GenericSeries item = (GenericSeries)listItem.Tag;
                if (item.IsVisible)
                {
                    table.Cell(row, 0).SetContent(item.SeriesName);
                    table.Cell(row, 1).SetContent(item.FileInfo.FileName);
                    if (item.FileInfo.StartTime < cutoff)
                    {
                        table.Cell(row, 2).SetContent(item.FileInfo.StartTime.ToString("T"));
                        table.Cell(row, 3).SetContent(item.FileInfo.EndTime.ToString("T"));
                    }
                    else
                    {
                        table.Cell(row, 2).SetContent(item.FileInfo.StartTime.ToString("G"));
                        table.Cell(row, 3).SetContent(item.FileInfo.EndTime.ToString("G"));
                    }

                    table.Cell(row, 4).SetContent(item.FileInfo.AcousticCount.ToString());
                    table.Cell(row, 5).SetContent(item.FileInfo.PositionCount.ToString());
                    row = row + 1;
                }
            }

            table.HeadersRow[0].SetContent("Name");
            table.HeadersRow[1].SetContent("Filename");
            table.HeadersRow[2].SetContent("Start");
            table.HeadersRow[3].SetContent("End");
            table.HeadersRow[4].SetContent("#Acoustic");
            table.HeadersRow[5].SetContent("#Position");
            // The table is placed in as many pieces as needed. Each piece fills the rest of the
            // current page, and a new page is started only while rows remain.
            while (!table.AllTablePagesCreated)
            {
                tablePage = table.CreateTablePage(new PdfArea(document, 20d, posY, 170d, pageBottom - posY, true));
                page.Add(tablePage);
                lastCellArea = tablePage.CellArea(tablePage.LastRow, 0);
                posY = (lastCellArea.PosY + lastCellArea.Height) / scaleFactor;
                if (!table.AllTablePagesCreated)
                {
                    page = document.NewPage();
                    pages.Add(page);
                    posY = pageTop;
                }
            }

            // The residual and before charts share one page. The after chart and the attitude
            // residual chart get another page only when attitude results exist.
            if (resultsForm != null)
            {
                page = document.NewPage();
                pages.Add(page);
                posY = pageTop;
                int chartHeight = System.Convert.ToInt32(800 * 0.75);
                Stream chartStream = new MemoryStream();
                if (resultsForm.DrawRangeResidualChart(chartStream, 800, chartHeight, 130f))
                {
                    PdfImage chartImage = document.NewImage(chartStream);
                    page.Add(chartImage, 20d, pageTop, 119.52941176470587);
                    posY = pageTop + 127.5;
                }

                chartStream = new MemoryStream();
                if (resultsForm.DrawBeforeChart(chartStream, 800, chartHeight, 130f))
                {
                    PdfImage chartImage = document.NewImage(chartStream);
                    page.Add(chartImage, 20d, posY, 119.52941176470587);
                }

                posY = posY + 127.5;
                if (solver.HasAttitudeResults)
                {
                    page = document.NewPage();
                    pages.Add(page);
                    posY = pageTop;
                    chartStream = new MemoryStream();
                    if (resultsForm.DrawAfterChart(chartStream, 800, chartHeight, 130f))
                    {
                        PdfImage chartImage = document.NewImage(chartStream);
                        page.Add(chartImage, 20d, pageTop, 119.52941176470587);
                        posY = pageTop + 127.5;
                    }

                    chartStream = new MemoryStream();
                    if (resultsForm.DrawAttitudeResidualChart(chartStream, 800, chartHeight, 130f))
                    {
                        PdfImage chartImage = document.NewImage(chartStream);
                        page.Add(chartImage, 20d, posY, 119.52941176470587);
                    }

                    posY = posY + 127.5;
                }
            }

            int pageNumber = 1;
            DateTime printTime = DateTime.Now;
            // Footers are added only once all pages exist, so the total count is final. Each page
            // is then written into the document with SaveToDocument before the file is saved.
            foreach (PdfPage footerPage in pages)
            {
                area = new PdfArea(document, 20d, 280d, 70d, 10d, true);
                footerPage.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft,
                    printTime.ToLongDateString() + " " + printTime.ToLongTimeString()));
                area = new PdfArea(document, 90d, 280d, 30d, 10d, true);
                footerPage.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleCenter,
                    pageNumber.ToString() + " of " + pages.Count.ToString()));
                area = new PdfArea(document, 120d, 280d, 70d, 10d, true);
                // The version text comes from the running assembly's version number.
                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                footerPage.Add(new PdfTextArea(normalFont, Color.Black, area, System.Drawing.ContentAlignment.MiddleRight,
                    "Version " + version));
                footerPage.SaveToDocument();
                pageNumber = pageNumber + 1;
            }

            document.SaveToFile(path);
        }
        catch (Exception)
        {
            MessageBox.Show("Failed to write PDF file");
        }

        return true;
    }

    /// <summary>
    /// Checks that a solver exists and has results, then asks for a PDF file name and writes the
    /// report. Both missing-result cases show the same message.
    /// </summary>
    private void savePdfReportMenu_Click(object sender, System.EventArgs e)
    {
        SaveFileDialog dialog;
        int index;
        string[] fileNames;
        if (solver == null)
        {
            MessageBox.Show("No Results available to PDF");
        }
        else if (!solver.HasResults)
        {
            MessageBox.Show("No Results available to PDF");
        }
        else
        {
            dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.CheckPathExists = true;
            dialog.DefaultExt = "pdf";
            dialog.FileName = "CASIUSReport";
            dialog.Filter = "PDF files (*.pdf)|*.pdf";
            dialog.OverwritePrompt = true;
            if (lastDirectory != null)
            {
                dialog.InitialDirectory = lastDirectory;
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                fileNames = dialog.FileNames;
                index = 0;
                if (0 < fileNames.Length)
                {
                    do
                    {
                        // Writes the report once for each returned name; a save dialog returns a
                        // single name.
                        WritePdfReport(fileNames[index]);
                        index = index + 1;
                    } while (index < fileNames.Length);
                }
            }
        }
    }

    /// <summary>
    /// Saves the whole project — settings, beacons, transceivers and every listed series, checked
    /// or not — as gzip-compressed XML in a .cas file. loadCasiusFileMenu_Click can read that file
    /// back.
    /// </summary>
    private void saveCasiusFileMenu_Click(object sender, System.EventArgs e)
    {
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.AddExtension = true;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = "cas";
        dialog.FileName = "CASIUSData";
        dialog.Filter = "CASIUS files (*.cas)|*.cas";
        dialog.OverwritePrompt = true;
        if (lastDirectory != null)
        {
            dialog.InitialDirectory = lastDirectory;
        }

        if (dialog.ShowDialog() == DialogResult.OK)
        {
            XmlDocument document;
            int index;
            XmlElement root;
            string[] fileNames = dialog.FileNames;
            index = 0;
            if (0 < fileNames.Length)
            {
                do
                {
                    GZipOutputStream output;
                    string fileName = fileNames[index];
                    document = new XmlDocument();
                    XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", null, null);
                    root = document.CreateElement("CASIUSData");
                    // The root is filled before it is attached to the document, and the
                    // declaration is then placed in front of it.
                    WriteCasiusData(root, document);
                    document.AppendChild(root);
                    document.InsertBefore(declaration, root);
                    // File.Create replaces any existing file. The dialog has already asked before
                    // overwriting.
                    output = new GZipOutputStream(File.Create(fileName));
                    document.Save(output);
                    lastDirectory = Path.GetDirectoryName(fileName);
                    // Finish completes the gzip stream before the underlying file is closed.
                    output.Finish();
                    output.Close();
                    index = index + 1;
                } while (index < fileNames.Length);
            }
        }
    }

    /// <summary>
    /// Copies the controls into settings first, so the saved file matches the screen. It then
    /// appends the Settings, Beacons, Transceivers and DataSets sections in that order, and each
    /// object writes its own XML into its section.
    /// </summary>
    private void WriteCasiusData(System.Xml.XmlElement root, System.Xml.XmlDocument document)
    {
        Cursor.Current = Cursors.WaitCursor;
        UpdateSettingsFromControls();
        var settingsElement = document.CreateElement("Settings");
        settings.WriteXml(settingsElement, document);
        root.AppendChild(settingsElement);
        var beaconsElement = document.CreateElement("Beacons");
        beacons.WriteXml(beaconsElement, document);
        root.AppendChild(beaconsElement);
        var transceiversElement = document.CreateElement("Transceivers");
        transceivers.WriteXml(transceiversElement, document);
        root.AppendChild(transceiversElement);
        var dataSetsElement = document.CreateElement("DataSets");
        foreach (ListViewItem listItem in fileList.Items)
        {
            ((GenericSeries)listItem.Tag).WriteXml(dataSetsElement, document);
        }

        root.AppendChild(dataSetsElement);
    }

    /// <summary>
    /// Loads a gzip-compressed project file chosen by the user. Only a document whose root has the
    /// name that saveCasiusFileMenu_Click writes is read; any other root is skipped without a
    /// message. Any exception shows a single message, and the finally closes the file stream.
    /// </summary>
    private void loadCasiusFileMenu_Click(object sender, System.EventArgs e)
    {
        FileStream stream = null;
        try
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "CASIUS files (*.cas)|*.cas";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.Multiselect = false;
            if (lastDirectory != null)
            {
                dialog.InitialDirectory = lastDirectory;
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                int index;
                XmlDocument document;
                XmlElement root;
                string fileName;
                string[] fileNames = dialog.FileNames;
                index = 0;
                while (index < fileNames.Length)
                {
                    fileName = fileNames[index];
                    Cursor.Current = Cursors.WaitCursor;
                    document = new XmlDocument();
                    // With no resolver set, loading does not fetch external DTDs or entities that
                    // the file refers to.
                    document.XmlResolver = null;
                    stream = File.OpenRead(fileName);
                    GZipInputStream input = new GZipInputStream(stream);
                    document.Load(input);
                    root = document.DocumentElement;
                    if (root.Name == "CASIUSData")
                    {
                        ReadCasiusData(root, document);
                    }

                    lastDirectory = Path.GetDirectoryName(fileName);
                    // Closed for each file. The finally closes the last stream again if an
                    // exception cut the loop short.
                    stream.Close();
                    index = index + 1;
                }
            }
        }
        catch (Exception)
        {
            MessageBox.Show("Failed to Load CASIUS File");
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Reads a project's sections. Settings, beacons and transceivers load through their own
    /// ReadXml, and each DataSet element becomes a series whose class depends on its Type
    /// attribute. Series are added as checked rows the same way AddDataFile adds them, but keep
    /// their saved name and file name. The drop-downs are then rebuilt before the controls are
    /// refreshed, because selection needs the items in place.
    /// </summary>
    private void ReadCasiusData(System.Xml.XmlElement root, System.Xml.XmlDocument document)
    {
        Cursor.Current = Cursors.WaitCursor;

        ListViewItem listItem;
        GenericSeries item;
        RecordFileInfo info;
        foreach (System.Xml.XmlElement section in root.ChildNodes)
        {
            if (section.Name.Equals("Settings"))
            {
                settings.ReadXml(section, document);
            }
            else if (section.Name.Equals("Beacons"))
            {
                beacons.ReadXml(section, document);
            }
            else if (section.Name.Equals("Transceivers"))
            {
                transceivers.ReadXml(section, document);
            }
            else if (section.Name.Equals("DataSets"))
            {
                string type;
                DateTime cutoff;
                foreach (System.Xml.XmlElement dataSetElement in section.ChildNodes)
                {
                    if (dataSetElement.Name.Equals("DataSet"))
                    {
                        type = dataSetElement.GetAttribute("Type");
                        item = null;
                        // "V5" and "V6" correspond to the two CSV formats; any other Type is
                        // skipped without a message.
                        if (type.Equals("V5"))
                        {
                            item = new AcousticDataSet(dataSetElement, document);
                        }
                        else if (type.Equals("V6"))
                        {
                            item = new SurveyLog(dataSetElement, document);
                        }

                        if (item != null)
                        {
                            info = item.FileInfo;
                            item.SeriesColor = GeneralUtilities.PaletteColor(fileList.Items.Count);
                            listItem = new ListViewItem(item.SeriesName);
                            listItem.Checked = true;
                            listItem.SubItems.Add(info.FileName);
                            cutoff = new DateTime(1000, 1, 1, 0, 0, 0);
                            if (info.StartTime < cutoff)
                            {
                                listItem.SubItems.Add(info.StartTime.ToString("T"));
                                listItem.SubItems.Add(info.EndTime.ToString("T"));
                            }
                            else
                            {
                                listItem.SubItems.Add(info.StartTime.ToString("G"));
                                listItem.SubItems.Add(info.EndTime.ToString("G"));
                            }

                            listItem.SubItems.Add(info.AcousticCount.ToString());
                            listItem.SubItems.Add(info.PositionCount.ToString());
                            listItem.Tag = item;
                            fileList.Items.Add(listItem);
                            dataMenu.Enabled = true;
                            clearAllDataMenu.Enabled = true;
                            // Files written by WriteCasiusData put Settings before DataSets, so
                            // the loaded settings are already in place when each series is
                            // rendered.
                            item.Render(settings);
                            if (resultsForm != null)
                            {
                                resultsForm.AddDataSet(item);
                                resultsForm.BringToFront();
                            }
                            else
                            {
                                resultsForm = new ResultsForm(this, dataPath);
                                viewResultsMenu.Enabled = true;
                                savePdfReportMenu.Enabled = true;
                                resultsForm.AddDataSet(item);
                                resultsForm.Show();
                            }
                        }
                    }
                }
            }
        }

        RefreshComboBoxes();
        UpdateControlsFromSettings();
    }

    /// <summary>
    /// Shows the existing results window and brings it to the front. Does nothing when there is
    /// none.
    /// </summary>
    private void viewResultsMenu_Click(object sender, System.EventArgs e)
    {
        if (resultsForm != null)
        {
            resultsForm.Show();
            resultsForm.BringToFront();
        }
    }

    /// <summary>
    /// Clears all data only after the user confirms with OK.
    /// </summary>
    private void clearAllDataMenu_Click(object sender, System.EventArgs e)
    {
        if (MessageBox.Show("Clear all data from CASIUS?", "CASIUS",
                MessageBoxButtons.OKCancel) == DialogResult.OK)
        {
            ClearAllData();
        }
    }

    /// <summary>
    /// Empties the file list, closes and disposes the results window, replaces the beacon and
    /// transceiver lists with empty ones, disables every data-dependent menu and drops the solver.
    /// The settings object and the Settings tab text are kept, so a new import uses the same
    /// values.
    /// </summary>
    private void ClearAllData()
    {
        Cursor.Current = Cursors.WaitCursor;
        fileList.Items.Clear();

        if (resultsForm != null)
        {
            // Closed only while visible. Disposal below happens either way.
            if (resultsForm.Visible)
            {
                resultsForm.Close();
            }
        }

        beacons = new BeaconList();
        transceivers = new TransceiverList();
        // With empty lists, both drop-downs end up empty and disabled.
        RefreshComboBoxes();
        if (resultsForm != null)
        {
            resultsForm.Dispose();
        }

        resultsForm = null;
        viewResultsMenu.Enabled = false;
        savePdfReportMenu.Enabled = false;
        dataMenu.Enabled = false;
        clearAllDataMenu.Enabled = false;
        // Export stays off until the next successful ProcessDataFolder run.
        exportResultsMenu.Enabled = false;
        solver = null;
    }

    /// <summary>
    /// Writes the solver's positions as "x,y" lines with four decimals in the invariant culture,
    /// one line per position row. Does nothing unless attitude results exist.
    /// </summary>
    private void exportAfterCsvMenu_Click(object sender, System.EventArgs e)
    {
        if (solver == null || !solver.HasAttitudeResults)
        {
            return;
        }

        SaveFileDialog dialog = new SaveFileDialog();
        dialog.AddExtension = true;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = "csv";
        dialog.FileName = "AfterCASIUS";
        dialog.Filter = "CSV files (*.csv)|*.csv";
        dialog.OverwritePrompt = true;
        if (lastDirectory != null)
        {
            dialog.InitialDirectory = lastDirectory;
        }

        if (dialog.ShowDialog() == DialogResult.OK)
        {
            FileStream stream = null;
            StreamWriter writer = null;
            string[] fileNames = dialog.FileNames;
            int fileIndex = 0;
            if (0 < fileNames.Length)
            {
                do
                {
                    // FileMode.Create replaces any existing file with the same name.
                    stream = new FileStream(fileNames[fileIndex], FileMode.Create, FileAccess.Write, FileShare.Write);
                    writer = new StreamWriter(stream);
                    // Only the first two columns of the position matrix are written, and
                    // AfterPositionCount limits how many rows are read.
                    DoubleMatrix positions = solver.AfterPositions;
                    int rowCount = solver.AfterPositionCount;
                    int row = 0;
                    if (0 < rowCount)
                    {
                        do
                        {
                            double x = positions[row, 0];
                            double y = positions[row, 1];
                            writer.WriteLine(x.ToString("F4", CultureInfo.InvariantCulture) + "," + y.ToString("F4", CultureInfo.InvariantCulture));
                            row = row + 1;
                        } while (row < rowCount);
                    }

                    fileIndex = fileIndex + 1;
                } while (fileIndex < fileNames.Length);
            }

            if (writer != null)
            {
                writer.Close();
            }

            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Keeps the units box in step with the estimated sound velocity while the user types. For
    /// example 1480 shows Meters, 4850 shows Feet, and text that does not parse, such as an empty
    /// box, shows nothing.
    /// </summary>
    private void soundVelocityEstimateTextBox_TextChanged(object sender, System.EventArgs e)
    {
        double soundVelocity;
        if (double.TryParse(soundVelocityEstimateTextBox.Text, out soundVelocity))
        {
            if (soundVelocity < 2000d)
            {
                unitsTextBox.Text = "Meters";
            }
            else
            {
                unitsTextBox.Text = "Feet";
            }
        }
        else
        {
            unitsTextBox.Text = "";
        }
    }

    /// <summary>
    /// Asks for confirmation unless exitWithoutPrompt is set. Answering No cancels the close and
    /// keeps the form open.
    /// </summary>
    private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
        if (!exitWithoutPrompt)
        {
            if (MessageBox.Show("Are you sure you want to exit CASIUS?", "CASIUS", MessageBoxButtons.YesNo) ==
                DialogResult.No)
            {
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// When disposing, ReleaseResources runs first, and the base form is disposed in the finally
    /// even if that call throws. When not disposing, only the base disposal runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                ReleaseResources();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
