/*
 * Holds a set of survey settings as plain fields behind get/set properties, and copies them to and
 * from the child elements of an XML element that the caller supplies. WriteXml appends one text
 * element per setting. ReadXml walks the child elements and matches each one back to a field by
 * its name. Validate throws a ModuleException naming the first required double that is NaN. The
 * known heading correction has no flag element: the flag travels as the presence of its value
 * element, so ReadXml clears the flag before it scans. Doubles are formatted and parsed with the
 * invariant culture, and Clone gives a separate copy that can be edited.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;

/// TECHNICAL NOTES: This class describes the behaviour of an object which contains the CASIUS settings, including
/// default values
/// 
/// DESCRIPTION: Stores the CASIUS settings.
public class SurveySettings
{
    /// <summary>
    /// Index kept as a plain int with no range check here. The constructor sets it to -1, and
    /// WriteXml and ReadXml carry it as a decimal integer.
    /// </summary>
    int m_transceiver;
    /// <summary>
    /// Same handling as m_transceiver: it starts at -1 and no code here checks it against any list.
    /// </summary>
    int m_beacon;
    /// <summary>
    /// This and the other doubles that the constructor doesn't set start at 0.0, the C# field
    /// default. They are not NaN, so Validate passes on a fresh object.
    /// </summary>
    double m_turnAroundTime;
    
    /// <summary>
    /// Beacon position and depth, plus the two sound velocities. Each is written with three
    /// decimals and checked for NaN by Validate.
    /// </summary>
    double m_beaconEastings;
    double m_beaconNorthings;
    double m_beaconDepth;
    double m_soundVelocityCollect;
    double m_soundVelocityEstimate;

    /// <summary>
    /// Transceiver offsets and depth. Like the other settings, they are stored exactly as given,
    /// with no sign or range rule.
    /// </summary>
    double m_transceiverStarboard;
    double m_transceiverForward;
    double m_transceiverDepthOffset;
    double m_transceiverDepth;

    /// <summary>
    /// Antenna offsets. These are stored, written, read and checked for NaN the same way as the
    /// transceiver offsets.
    /// </summary>
    double m_antennaStarboard;
    double m_antennaForward;
    double m_antennaHeight;

    /// <summary>
    /// Stored in whatever unit the caller uses. WriteXml rounds it to three decimals, so 0.12345
    /// comes back from a file as 0.123.
    /// </summary>
    double m_dGPSLag;

    /// <summary>
    /// Error and limit settings. Validate checks each for NaN in declaration order, so if several
    /// are missing, the user only hears about the first.
    /// </summary>
    double m_rangeError;
    double m_rangeGateError;
    double m_dGPSError;
    double m_beaconPositionError;
    double m_beaconDepthError;
    double m_soundVelocityError;
    double m_transceiverDepthError;
    double m_transceiverOffsetError;
    double m_boresightAngleLimit;
    double m_depthDifferenceLimit;
    double m_angleGate;
        
    /// <summary>
    /// Marks whether m_knownHeadingCorrectionVal holds a value. When it is false, WriteXml leaves
    /// out the KnownHeadingCorrection element and Validate skips its check.
    /// </summary>
    bool m_knownHeadingCorrection;
    /// <summary>
    /// Only meaningful while m_knownHeadingCorrection is true. If the flag is false, this value is
    /// neither written nor checked, so it doesn't survive a save and reload.
    /// </summary>
    double m_knownHeadingCorrectionVal;
    double m_transceiverPitchCorrection;
    double m_transceiverRollCorrection;
    double m_transceiverHeadingCorrection;
    double m_boresightCorrection;
    /// <summary>
    /// Reached only through SoundVelocityFiddle. WriteXml and ReadXml don't carry it, so it is lost
    /// over a file round trip but kept by Clone.
    /// </summary>
    double m_soundVelocityFiddle;

    /// <summary>
    /// The three free-text settings. The constructor makes them empty rather than null, and ReadXml
    /// replaces each with the InnerText of its matching element.
    /// </summary>
    string comments;
    string vessel;
    string deNo;

   /// <summary>
   /// Sets the few fields that need a start value other than the C# default. Every other double
   /// starts at 0.0, so Validate passes until some value is set to NaN.
   /// </summary>
   public SurveySettings()
    {
        m_boresightCorrection = 1;
        m_dGPSError = 2;
        // -1 in both index fields means no transceiver or beacon has been chosen. WriteXml writes
        // it as "-1" and ReadXml reads it back as -1.
        m_transceiver = -1;
        m_beacon = -1;
        // Empty strings give WriteXml real text to write, so a new object saves as empty Comment,
        // VesselName and DeviceNumber elements.
        string s = "";
        comments = s;
        vessel = s;
        deNo = s;
    }

    /// <summary>
    /// Appends the settings to xmlelement, one child per setting, in a fixed order. The xmldocument
    /// argument is passed on to GeneralUtilities.AppendTextElement, which creates the nodes.
    /// Nothing is cleared first, so calling this twice on the same element adds a second full set
    /// of children.
    /// </summary>
    public void WriteXml(XmlElement xmlelement, XmlDocument xmldocument)
    {
        // The ints use int.ToString() with no format, so -1 is written as "-1", which int.TryParse
        // in ReadXml turns back into -1.
        int i = m_transceiver;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverIndex", i.ToString());
        int j = m_beacon;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "BeaconIndex", j.ToString());
        double d31 = m_turnAroundTime;
        // "F3" with the invariant culture writes a point as the decimal separator on every machine.
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TurnAroundTime", d31.ToString("F3", CultureInfo.InvariantCulture));
        // F3 rounds half away from zero to three decimals, so 123456.78951 is written as
        // "123456.790". A NaN is written as "NaN", which ReadXml parses back to NaN, so a missing
        // value is still missing after a reload.
        double d32 = m_beaconEastings;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "BeaconEastings", d32.ToString("F3", CultureInfo.InvariantCulture));
        double d33 = m_beaconNorthings;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "BeaconNorthings", d33.ToString("F3", CultureInfo.InvariantCulture));
        double d34 = m_beaconDepth;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "BeaconDepth", d34.ToString("F3", CultureInfo.InvariantCulture));
        double d35 = m_soundVelocityCollect;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "SoundVelocityDuringCollection", d35.ToString("F3", CultureInfo.InvariantCulture));
        double d36 = m_soundVelocityEstimate;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "SoundVelocityEstimate", d36.ToString("F3", CultureInfo.InvariantCulture));
        double d43 = m_transceiverStarboard;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverStarboardOffset", d43.ToString("F3", CultureInfo.InvariantCulture));
        double d44 = m_transceiverForward;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverForwardOffset", d44.ToString("F3", CultureInfo.InvariantCulture));
        double d45 = m_transceiverDepthOffset;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverDepthOffset", d45.ToString("F3", CultureInfo.InvariantCulture));
        double d46 = m_transceiverDepth;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverDepth", d46.ToString("F3", CultureInfo.InvariantCulture));
        double d47 = m_antennaStarboard;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "AntennaStarboardOffset", d47.ToString("F3", CultureInfo.InvariantCulture));
        double d48 = m_antennaForward;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "AntennaForwardOffset", d48.ToString("F3", CultureInfo.InvariantCulture));
        double d49 = m_antennaHeight;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "AntennaHeightOffset", d49.ToString("F3", CultureInfo.InvariantCulture));
        double d50 = m_dGPSLag;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "DGPSLag", d50.ToString("F3", CultureInfo.InvariantCulture));
        double d51 = m_rangeError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "RangeError", d51.ToString("F3", CultureInfo.InvariantCulture));
        double d52 = m_rangeGateError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "RangeGateError", d52.ToString("F3", CultureInfo.InvariantCulture));
        double d53 = m_dGPSError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "DGPSError", d53.ToString("F3", CultureInfo.InvariantCulture));
        double d54 = m_beaconPositionError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "BeaconPositionError", d54.ToString("F3", CultureInfo.InvariantCulture));
        double d55 = m_beaconDepthError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "BeaconDepthError", d55.ToString("F3", CultureInfo.InvariantCulture));
        double d56 = m_soundVelocityError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "SoundVelocityError", d56.ToString("F3", CultureInfo.InvariantCulture));
        double d57 = m_transceiverDepthError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverDepthError", d57.ToString("F3", CultureInfo.InvariantCulture));
        double d58 = m_transceiverOffsetError;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverOffsetError", d58.ToString("F3", CultureInfo.InvariantCulture));
        double d59 = m_boresightAngleLimit;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "BoresightAngleLimit", d59.ToString("F3", CultureInfo.InvariantCulture));
        double d60 = m_depthDifferenceLimit;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "DepthDifferenceLimit", d60.ToString("F3", CultureInfo.InvariantCulture));
        double d61 = m_angleGate;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "AngleGate", d61.ToString("F3", CultureInfo.InvariantCulture));
        // The element is written only when the flag is set. ReadXml rebuilds the flag from whether
        // this element is there, so the flag and its value are saved together or not at all.
        if (m_knownHeadingCorrection) {
            double d64 = m_knownHeadingCorrectionVal;
            GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "KnownHeadingCorrection", d64.ToString("F3", CultureInfo.InvariantCulture));
        }
        double d65 = m_transceiverPitchCorrection;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverToShipPitchCorrection", d65.ToString("F3", CultureInfo.InvariantCulture));
        double d66 = m_transceiverRollCorrection;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverToShipRollCorrection", d66.ToString("F3", CultureInfo.InvariantCulture));
        double d67 = m_transceiverHeadingCorrection;
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "TransceiverToShipHeadingCorrection", d67.ToString("F3", CultureInfo.InvariantCulture));
        // The three strings are written as they are, without formatting. They come back from
        // ReadXml as the elements' InnerText.
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "Comment", comments);
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "VesselName", vessel);
        GeneralUtilities.AppendTextElement(xmldocument, xmlelement, "DeviceNumber", deNo);
    }
    
    /// <summary>
    /// Checks the required doubles in a fixed order and throws a ModuleException for the first one
    /// that is NaN. Its message names the setting and the Settings Tab. It tests only for NaN:
    /// zero, negative and infinite values all pass, and the ints and strings aren't checked.
    /// </summary>
    public void Validate()
    {
        // Double.IsNaN is needed because NaN never equals itself, so a test such as
        // m_turnAroundTime == double.NaN would always be false.
        if (Double.IsNaN(m_turnAroundTime))
            throw new ModuleException("Please enter a Turn Around Time, on the Settings Tab");
        if (Double.IsNaN(m_beaconEastings))
            throw new ModuleException("Please enter an estimate of Beacon Eastings, on the Settings Tab");
        if (Double.IsNaN(m_beaconNorthings))
            throw new ModuleException("Please enter an estimate of Beacon Northings, on the Settings Tab");
        if (Double.IsNaN(m_beaconDepth))
            throw new ModuleException("Please enter an estimate of Beacon Depth, on the Settings Tab");
        if (Double.IsNaN(m_soundVelocityCollect))
            throw new ModuleException("Please enter the Sound Velocity during data collection, on the Settings Tab");
        if (Double.IsNaN(m_soundVelocityEstimate))
            throw new ModuleException("Please enter an estimate of Sound Velocity, on the Settings Tab");
        if (Double.IsNaN(m_transceiverStarboard))
            throw new ModuleException("Please enter an estimate of Transceiver Starboard Offset, on the Settings Tab");
        if (Double.IsNaN(m_transceiverForward))
            throw new ModuleException("Please enter an estimate of Transceiver Forward Offset, on the Settings Tab");
        if (Double.IsNaN(m_transceiverDepthOffset))
            throw new ModuleException("Please enter an estimate of Transceiver Depth Offset, on the Settings Tab");
        if (Double.IsNaN(m_transceiverDepth))
            throw new ModuleException("Please enter an estimate of Transceiver Depth, on the Settings Tab");
        if (Double.IsNaN(m_antennaStarboard))
            throw new ModuleException("Please enter an estimate of Antenna Starboard Offset, on the Settings Tab");
        if (Double.IsNaN(m_antennaForward))
            throw new ModuleException("Please enter an estimate of Antenna Forward Offset, on the Settings Tab");
        if (Double.IsNaN(m_antennaHeight))
            throw new ModuleException("Please enter an estimate of Antenna Height Offset, on the Settings Tab");
        if (Double.IsNaN(m_dGPSLag))
            throw new ModuleException("Please enter the DGPS Lag, on the Settings Tab");
        if (Double.IsNaN(m_rangeError))
            throw new ModuleException("Please enter the Range Error, on the Settings Tab");
        if (Double.IsNaN(m_rangeGateError))
            throw new ModuleException("Please enter the Range Gate Error, on the Settings Tab");
        if (Double.IsNaN(m_dGPSError))
            throw new ModuleException("Please enter the DGPS Error, on the Settings Tab");
        if (Double.IsNaN(m_beaconPositionError))
            throw new ModuleException("Please enter the Beacon Position Estimate Error, on the Settings Tab");
        if (Double.IsNaN(m_beaconDepthError))
            throw new ModuleException("Please enter the Beacon Depth Estimate Error, on the Settings Tab");
        if (Double.IsNaN(m_soundVelocityError))
            throw new ModuleException("Please enter the Sound Velocity Estimate Error, on the Settings Tab");
        if (Double.IsNaN(m_transceiverDepthError))
            throw new ModuleException("Please enter the Transceiver Depth Estimate Error, on the Settings Tab");
        if (Double.IsNaN(m_transceiverOffsetError))
            throw new ModuleException("Please enter the Transceiver Offset Estimate Error, on the Settings Tab");
        if (Double.IsNaN(m_boresightAngleLimit))
            throw new ModuleException("Please enter the Boresight Angle Limit, on the Settings Tab");
        if (Double.IsNaN(m_depthDifferenceLimit))
            throw new ModuleException("Please enter the Depth Difference Limit, on the Settings Tab");
        if (Double.IsNaN(m_angleGate))
            throw new ModuleException("Please enter the Angle Gate, on the Settings Tab");
        // This check applies only while the flag is set. With the flag false, the stored value may
        // be NaN without an error. The message also offers clearing the flag as a way out.
        if (m_knownHeadingCorrection && Double.IsNaN(m_knownHeadingCorrectionVal))
            throw new ModuleException("Please enter the Known Heading Correction, on the Settings Tab, or deselect that you know the heading correction");
        // The three transceiver-to-ship corrections are checked last, after the known heading
        // correction, so they are reported only when everything above them is set.
        if (Double.IsNaN(m_transceiverPitchCorrection))
            throw new ModuleException("Please enter the Transceiver to Ship Pitch Correction during data collection, on the Settings Tab");
        if (Double.IsNaN(m_transceiverRollCorrection))
            throw new ModuleException("Please enter the Transceiver to Ship Roll Correction during data collection, on the Settings Tab");
        if (Double.IsNaN(m_transceiverHeadingCorrection))
            throw new ModuleException("Please enter the Transceiver to Ship Heading Correction during data collection, on the Settings Tab");
    }
    
    /// <summary>
    /// Reads settings back from the child elements of xmlelement, in document order, matching each
    /// element's name with a case-sensitive ordinal comparison. If a setting's element is missing,
    /// the field keeps its current value. The known heading flag is the one exception. Unknown
    /// names are skipped, and if a name appears twice the later element wins. The xmldocument
    /// argument isn't used.
    /// </summary>
    public void ReadXml(XmlElement xmlelement, XmlDocument xmldocument)
    {
        // Clearing the flag first means it ends up true only if a KnownHeadingCorrection element
        // is found during this call. A flag left over from earlier settings doesn't carry through.
        m_knownHeadingCorrection = false;
        // The enumerator is driven by hand, with a finally block that disposes it if it is
        // IDisposable, which matches what a foreach loop does.
        System.Collections.IEnumerator ienumerator = xmlelement.ChildNodes.GetEnumerator();
        try {
            while (ienumerator.MoveNext()) {
                // Each child node is cast straight to XmlElement. A comment or text node among the
                // children makes this cast throw InvalidCastException, and the fields read before
                // that point stay changed.
                XmlElement xmlelement1 = (XmlElement)ienumerator.Current;
                if (xmlelement1.Name.Equals("TransceiverIndex")) {
                    // If parsing fails, TryParse stores 0 and returns false, and the false is
                    // ignored. So "abc" or an empty element sets the index to 0, not -1.
                    int.TryParse(xmlelement1.InnerText, out m_transceiver);
                    continue;
                }
                if (xmlelement1.Name.Equals("BeaconIndex")) {
                    int.TryParse(xmlelement1.InnerText, out m_beacon);
                    continue;
                }
                if (xmlelement1.Name.Equals("TurnAroundTime")) {
                    // Parsing uses the invariant culture, just as the "F3" formatting in WriteXml
                    // does, so a file reads back the same on any machine.
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_turnAroundTime);
                    continue;
                }
                if (xmlelement1.Name.Equals("BeaconEastings")) {
                    // A failed parse stores 0.0, not NaN, so bad text such as "1,5" becomes 0.0
                    // and then passes Validate. The text "NaN" parses to NaN and is still caught.
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_beaconEastings);
                    continue;
                }
                if (xmlelement1.Name.Equals("BeaconNorthings")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_beaconNorthings);
                    continue;
                }
                if (xmlelement1.Name.Equals("BeaconDepth")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_beaconDepth);
                    continue;
                }
                if (xmlelement1.Name.Equals("SoundVelocityDuringCollection")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_soundVelocityCollect);
                    continue;
                }
                if (xmlelement1.Name.Equals("SoundVelocityEstimate")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_soundVelocityEstimate);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverStarboardOffset")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverStarboard);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverForwardOffset")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverForward);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverDepthOffset")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverDepthOffset);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverDepth")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverDepth);
                    continue;
                }
                if (xmlelement1.Name.Equals("AntennaStarboardOffset")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_antennaStarboard);
                    continue;
                }
                if (xmlelement1.Name.Equals("AntennaForwardOffset")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_antennaForward);
                    continue;
                }
                if (xmlelement1.Name.Equals("AntennaHeightOffset")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_antennaHeight);
                    continue;
                }
                if (xmlelement1.Name.Equals("DGPSLag")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_dGPSLag);
                    continue;
                }
                if (xmlelement1.Name.Equals("RangeError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_rangeError);
                    continue;
                }
                if (xmlelement1.Name.Equals("RangeGateError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_rangeGateError);
                    continue;
                }
                if (xmlelement1.Name.Equals("DGPSError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_dGPSError);
                    continue;
                }
                if (xmlelement1.Name.Equals("BeaconPositionError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_beaconPositionError);
                    continue;
                }
                if (xmlelement1.Name.Equals("BeaconDepthError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_beaconDepthError);
                    continue;
                }
                if (xmlelement1.Name.Equals("SoundVelocityError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_soundVelocityError);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverDepthError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverDepthError);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverOffsetError")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverOffsetError);
                    continue;
                }
                if (xmlelement1.Name.Equals("BoresightAngleLimit")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_boresightAngleLimit);
                    continue;
                }
                if (xmlelement1.Name.Equals("DepthDifferenceLimit")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_depthDifferenceLimit);
                    continue;
                }
                if (xmlelement1.Name.Equals("AngleGate")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_angleGate);
                    continue;
                }
                // When the element is present, the flag is set even if the text fails to parse.
                // Empty text gives a value of 0.0 with the flag true.
                if (xmlelement1.Name.Equals("KnownHeadingCorrection")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_knownHeadingCorrectionVal);
                    m_knownHeadingCorrection = true;
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverToShipPitchCorrection")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverPitchCorrection);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverToShipRollCorrection")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverRollCorrection);
                    continue;
                }
                if (xmlelement1.Name.Equals("TransceiverToShipHeadingCorrection")) {
                    double.TryParse(xmlelement1.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_transceiverHeadingCorrection);
                    continue;
                }
                // InnerText joins the text of every descendant node, and an empty element gives an
                // empty string rather than null.
                if (xmlelement1.Name.Equals("Comment")) {
                    comments = xmlelement1.InnerText;
                    continue;
                }
                if (xmlelement1.Name.Equals("VesselName")) {
                    vessel = xmlelement1.InnerText;
                    continue;
                }
                if (xmlelement1.Name.Equals("DeviceNumber")) {
                    deNo = xmlelement1.InnerText;
                    continue;
                }
            }
        }finally {
            // This mirrors the cleanup that foreach generates. XmlNodeList enumerators may or may
            // not implement IDisposable, so the "as" test covers both cases.
            IDisposable idisposable = ienumerator as IDisposable;
            if (idisposable != null) {
                idisposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Like every property below, this stores the value as given, with no range check. Validate is
    /// the only check, and it runs only when called.
    /// </summary>
    public int TransceiverIndex
    {
        get
        {
            return m_transceiver;
        }

        set
        {
            m_transceiver = value;
        }
    }

    /// <summary>
    /// Setting double.NaN here is how a caller marks the value as not entered. Validate then
    /// rejects it with the Turn Around Time message.
    /// </summary>
    public double TurnAroundTime
    {
        get
        {
            return m_turnAroundTime;
        }

        set
        {
            m_turnAroundTime = value;
        }
    }

    /// <summary>
    /// This sets only the flag. The value is kept separately in KnownHeadingCorrectionValue, and
    /// WriteXml writes that value only while this flag is true.
    /// </summary>
    public bool KnownHeadingCorrection {
        get
        {
            return m_knownHeadingCorrection;
        }

        set
        {
            m_knownHeadingCorrection = value;
        }
    }

    /// <summary>
    /// A null assigned here is stored as null, unlike the empty string the constructor uses.
    /// WriteXml passes it on to AppendTextElement as given.
    /// </summary>
    public string Comment
    {
        get
        {
            return comments;
        }

        set
        {
            comments = value;
        }
    }

    public int BeaconIndex
    {
        get
        {
            return m_beacon;
        }

        set
        {
            m_beacon = value;
        }
    }

    public double BeaconEastings
    {
        get
        {
            return m_beaconEastings;
        }

        set
        {
            m_beaconEastings = value;
        }
    }

    public double BeaconNorthings
    {
        get
        {
            return m_beaconNorthings;
        }

        set
        {
            m_beaconNorthings = value;
        }
    }

    public double BeaconDepth
    {
        get
        {
            return m_beaconDepth;
        }

        set
        {
            m_beaconDepth = value;
        }
    }

    public double SoundVelocityDuringCollection
    {
        get
        {
            return m_soundVelocityCollect;
        }

        set
        {
            m_soundVelocityCollect = value;
        }
    }

    public double SoundVelocityEstimate
    {
        get
        {
            return m_soundVelocityEstimate;
        }

        set
        {
            m_soundVelocityEstimate = value;
        }
    }

    public double TransceiverStarboardOffset
    {
        get
        {
            return m_transceiverStarboard;
        }

        set
        {
            m_transceiverStarboard = value;
        }
    }

    public double TransceiverForwardOffset
    {
        get
        {
            return m_transceiverForward;
        }

        set
        {
            m_transceiverForward = value;
        }
    }

    public double TransceiverDepthOffset
    {
        get
        {
            return m_transceiverDepthOffset;
        }

        set
        {
            m_transceiverDepthOffset = value;
        }
    }

    public double TransceiverDepth
    {
        get
        {
            return m_transceiverDepth;
        }

        set
        {
            m_transceiverDepth = value;
        }
    }

    public double AntennaStarboardOffset
    {
        get
        {
            return m_antennaStarboard;
        }

        set
        {
            m_antennaStarboard = value;
        }
    }

    public double AntennaForwardOffset
    {
        get
        {
            return m_antennaForward;
        }

        set
        {
            m_antennaForward = value;
        }
    }

    public double AntennaHeightOffset
    {
        get
        {
            return m_antennaHeight;
        }

        set
        {
            m_antennaHeight = value;
        }
    }

    public double DGPSLag
    {
        get
        {
            return m_dGPSLag;
        }

        set
        {
            m_dGPSLag = value;
        }
    }

    public double RangeError
    {
        get
        {
            return m_rangeError;
        }

        set
        {
            m_rangeError = value;
        }
    }

    public double RangeGateError
    {
        get
        {
            return m_rangeGateError;
        }

        set
        {
            m_rangeGateError = value;
        }
    }

    public double DGPSError
    {
        get
        {
            return m_dGPSError;
        }

        set
        {
            m_dGPSError = value;
        }
    }

    public double BeaconPositionError
    {
        get
        {
            return m_beaconPositionError;
        }

        set
        {
            m_beaconPositionError = value;
        }
    }

    public double BeaconDepthError
    {
        get
        {
            return m_beaconDepthError;
        }

        set
        {
            m_beaconDepthError = value;
        }
    }

    public double SoundVelocityError
    {
        get
        {
            return m_soundVelocityError;
        }

        set
        {
            m_soundVelocityError = value;
        }
    }

    public double TransceiverDepthError
    {
        get
        {
            return m_transceiverDepthError;
        }

        set
        {
            m_transceiverDepthError = value;
        }
    }

    public double TransceiverOffsetError
    {
        get
        {
            return m_transceiverOffsetError;
        }

        set
        {
            m_transceiverOffsetError = value;
        }
    }

    public double BoresightAngleLimit
    {
        get
        {
            return m_boresightAngleLimit;
        }

        set
        {
            m_boresightAngleLimit = value;
        }
    }

    public double DepthDifferenceLimit
    {
        get
        {
            return m_depthDifferenceLimit;
        }

        set
        {
            m_depthDifferenceLimit = value;
        }
    }

    public double AngleGate
    {
        get
        {
            return m_angleGate;
        }

        set
        {
            m_angleGate = value;
        }
    }

    /// <summary>
    /// Setting this alone doesn't set KnownHeadingCorrection. Without the flag, the value is
    /// dropped by WriteXml and ignored by Validate.
    /// </summary>
    public double KnownHeadingCorrectionValue
    {
        get
        {
            return m_knownHeadingCorrectionVal;
        }

        set
        {
            m_knownHeadingCorrectionVal = value;
        }
    }

    public double TransceiverPitchCorrection
    {
        get
        {
            return m_transceiverPitchCorrection;
        }

        set
        {
            m_transceiverPitchCorrection = value;
        }
    }

    public double TransceiverRollCorrection
    {
        get
        {
            return m_transceiverRollCorrection;
        }

        set
        {
            m_transceiverRollCorrection = value;
        }
    }

    public double TransceiverHeadingCorrection
    {
        get
        {
            return m_transceiverHeadingCorrection;
        }

        set
        {
            m_transceiverHeadingCorrection = value;
        }
    }

    public string VesselName
    {
        get
        {
            return vessel;
        }

        set
        {
            vessel = value;
        }
    }

    public string DeviceNumber
    {
        get
        {
            return deNo;
        }

        set
        {
            deNo = value;
        }
    }

    /// <summary>
    /// No other method here reads or writes this value. Only Clone copies it.
    /// </summary>
    public double SoundVelocityFiddle
    {
        get
        {
            return m_soundVelocityFiddle;
        }

        set
        {
            m_soundVelocityFiddle = value;
        }
    }

    /// <summary>
    /// Returns a shallow copy made by MemberwiseClone. Every field is a number, a bool or a string,
    /// and strings can't be changed in place. So setting a property on the copy leaves the
    /// original's values as they were, and the reverse holds too.
    /// </summary>
    public SurveySettings Clone()
    {
        return (SurveySettings)MemberwiseClone();
    }
}
