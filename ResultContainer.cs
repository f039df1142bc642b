using System;

/// <summary>
/// One set of calibration values, or of their one-sigma accuracies: the box-in beacon position,
/// the sound velocity and the transceiver offsets, and the transceiver-to-ship attitude.
/// Distances are in the units of the settings (metres or feet), the sound velocity in those units
/// per second, angles in degrees. A value the solver has not reached is NaN.
/// </summary>
public class ResultContainer
{
	#region Fields
	private double beaconEasting = double.NaN;
	private double beaconNorthing = double.NaN;
	private double beaconDepth = double.NaN;
	private double soundVelocity = double.NaN;
	private double starboardOffset = double.NaN;
	private double forwardOffset = double.NaN;
	private double pitch = double.NaN;
	private double roll = double.NaN;
	private double heading = double.NaN;
	#endregion

	#region Properties
	public double BeaconEasting {
		get { return beaconEasting; }
		set { beaconEasting = value; }
	}
	public double BeaconNorthing {
		get { return beaconNorthing; }
		set { beaconNorthing = value; }
	}
	public double BeaconDepth {
		get { return beaconDepth; }
		set { beaconDepth = value; }
	}
	public double SoundVelocity {
		get { return soundVelocity; }
		set { soundVelocity = value; }
	}
	/// <summary>
	/// Transceiver starboard offset from the vessel reference point.
	/// </summary>
	public double StarboardOffset {
		get { return starboardOffset; }
		set { starboardOffset = value; }
	}
	/// <summary>
	/// Transceiver forward offset from the vessel reference point.
	/// </summary>
	public double ForwardOffset {
		get { return forwardOffset; }
		set { forwardOffset = value; }
	}
	/// <summary>
	/// Transceiver-to-ship pitch correction: the collection value plus the solved correction.
	/// </summary>
	public double Pitch {
		get { return pitch; }
		set { pitch = value; }
	}
	/// <summary>
	/// Transceiver-to-ship roll correction: the collection value plus the solved correction.
	/// </summary>
	public double Roll {
		get { return roll; }
		set { roll = value; }
	}
	/// <summary>
	/// Transceiver-to-ship heading correction: the collection value plus the solved correction.
	/// </summary>
	public double Heading {
		get { return heading; }
		set { heading = value; }
	}
	#endregion
}
