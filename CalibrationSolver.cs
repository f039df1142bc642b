using System;
using System.Collections;
using CenterSpace.NMath.Core;

/// <summary>
/// Calibrates a USBL system from the ticked acoustic data sets: a box-in of the seabed beacon
/// (beacon easting, northing and depth, sound velocity, transceiver starboard and forward offset)
/// from the slant ranges, then the transceiver-to-ship pitch, roll and heading corrections from
/// the USBL fixes of that beacon. Call SetData, SolveBoxIn, SolveAttitude in that order; a failure
/// throws a ModuleException whose message is meant for the user.
/// </summary>
/// <remarks>
/// Conventions:
/// - Grid frame: easting, northing, depth (positive down), in the units of the settings.
/// - Vessel frame: starboard, forward, down. Transceiver frame: the same axes as mounted, so its
///   boresight is its down axis.
/// - Angles are in degrees everywhere outside this class. Heading is clockwise from grid north,
///   pitch is positive bow up, roll is positive starboard down.
/// - A rotation by (pitch p, roll r, heading h) is R = H(h) P(p) L(r): roll about the forward
///   axis first, then pitch about the starboard axis, then heading about the down axis. R turns
///   the components of a vector in the rotated frame into those in the frame it is rotated in:
///   the vessel attitude turns vessel into grid components (V), the transceiver-to-ship
///   corrections turn transceiver into vessel components (M).
///   GeneralUtilities.RotateAngles/RotateMatrix describe a tilt by the sines of two angles plus a
///   declination turn, with no pitch-roll-heading sequence and with their first two outputs
///   swapped; the attitude solve needs the derivative of the rotation by each Euler angle, so the
///   three elementary rotations are written out below instead.
/// - The USBL system computed each fix as T + V Mc u rc, with Mc the corrections in use during
///   collection, u the measured direction in the transceiver frame and rc the range at the
///   collection sound velocity; the beacon lies at T + V M u r with the true corrections M and
///   r = rc SV / SVc. Hence V'(B - T) = M Mc' V'(fix - T) SV / SVc, which the attitude solve fits.
///   The fixes are taken as relative to the transceiver position the box-in solves.
/// - Transceiver position of a fix: antenna position plus the horizontal lever arm (transceiver
///   offsets less antenna offsets) turned by the vessel heading; its depth is the settings'
///   TransceiverDepth. Turn-around time, transceiver depth offset and antenna height do not enter
///   this model (the slant range in the log is taken as already free of the turn-around time).
/// - Accuracies are one sigma, from the inverse of the weighted normal matrix, scaled up by the
///   a-posteriori variance factor when that exceeds one (never scaled down).
/// </remarks>
public class CalibrationSolver
{
	#region Constants
	/// <summary>Unknowns of the box-in, in the order of the ModelState columns 19 to 24.</summary>
	private const int EastingIndex = 0;
	private const int NorthingIndex = 1;
	private const int DepthIndex = 2;
	private const int SoundVelocityIndex = 3;
	private const int StarboardIndex = 4;
	private const int ForwardIndex = 5;
	private const int BoxInUnknowns = 6;
	/// <summary>ModelState keeps the six a-priori rows above the fix rows.</summary>
	private const int HeaderRows = 6;

	/// <summary>Unknowns of the attitude solve: pitch, roll and heading correction.</summary>
	private const int PitchIndex = 0;
	private const int RollIndex = 1;
	private const int HeadingIndex = 2;
	private const int AttitudeUnknowns = 3;

	private const int MinimumBoxInFixes = BoxInUnknowns;
	private const int MinimumAttitudeFixes = AttitudeUnknowns;
	private const int MaximumIterations = 50;
	private const int MaximumGatePasses = 10;
	/// <summary>Box-in corrections below this (distance units, and units per second for the sound
	/// velocity) count as negligible.</summary>
	private const double BoxInTolerance = 1e-4;
	/// <summary>Attitude corrections below this (radians) count as negligible.</summary>
	private const double AttitudeTolerance = 1e-9;
	/// <summary>A fix outside its gate keeps this fraction of its weight: it no longer pulls the
	/// solution but keeps its row.</summary>
	private const double GatedWeightFactor = 1e-6;
	/// <summary>Weight of an a-priori row whose stated error is zero: the value is held, as
	/// SeriesModel.Constrained holds a known heading.</summary>
	private const double HeldWeight = 1e9;
	/// <summary>Depth aiding rejects a fix whose depth is further than this many depth
	/// difference limits from the box-in depth.</summary>
	private const double DepthRejectionFactor = 100.0;
	private const double DegreesPerRadian = 180.0 / Math.PI;
	#endregion

	#region Nested types
	/// <summary>
	/// One acoustic fix with the interpolated antenna position that goes with it.
	/// </summary>
	private class AcousticFix
	{
		public double AntennaEasting;
		public double AntennaNorthing;
		/// <summary>Vessel attitude in degrees; NaN on V6 fixes, which carry none.</summary>
		public double Pitch = double.NaN;
		public double Roll = double.NaN;
		public double Heading = double.NaN;
		/// <summary>Slant range at the collection sound velocity: measured on V5 fixes, the
		/// distance from the transceiver to the beacon fix on V6 fixes; NaN when unknown.</summary>
		public double SlantRange = double.NaN;
		/// <summary>The USBL beacon fix; NaN when the record has none.</summary>
		public double FixEasting = double.NaN;
		public double FixNorthing = double.NaN;
		public double FixDepth = double.NaN;

		public bool HasHeading {
			get { return IsFinite(Heading); }
		}
		public bool HasAttitude {
			get { return IsFinite(Pitch) && IsFinite(Roll) && IsFinite(Heading); }
		}
		public bool HasPosition {
			get { return IsFinite(FixEasting) && IsFinite(FixNorthing) && IsFinite(FixDepth); }
		}
		public bool HasRange {
			get { return IsFinite(SlantRange) && IsFinite(AntennaEasting) && IsFinite(AntennaNorthing); }
		}
	}

	/// <summary>
	/// One USBL fix prepared for the attitude solve.
	/// </summary>
	private class AttitudeFix
	{
		public double TransceiverEasting;
		public double TransceiverNorthing;
		/// <summary>The fix as logged.</summary>
		public double FixEasting;
		public double FixNorthing;
		/// <summary>Vessel to grid rotation at the fix.</summary>
		public double[,] Vessel;
		/// <summary>Unit direction to the (depth aided) fix in the transceiver frame.</summary>
		public double[] Measured;
		/// <summary>Unit direction to the box-in beacon in the vessel frame.</summary>
		public double[] Expected;
		/// <summary>Distance to the (depth aided) fix at the solved sound velocity.</summary>
		public double Length;
		public double Weight;
		public bool DepthAided;
		public bool Gated;
	}

	/// <summary>
	/// Weighted normal equations (A'WA) x = A'Wl of a small least-squares problem, solved by a
	/// Cholesky factorisation. The inverse of A'WA is the covariance of the unknowns.
	/// </summary>
	private sealed class NormalEquations
	{
		private readonly int size;
		private readonly double[,] matrix;
		private readonly double[] rightSide;
		private readonly string singularMessage;

		public NormalEquations(int size, string singularMessage)
		{
			this.size = size;
			this.singularMessage = singularMessage;
			matrix = new double[size, size];
			rightSide = new double[size];
		}

		/// <summary>
		/// Adds one observation row: design row a, misclosure l (observed less computed) and
		/// weight w.
		/// </summary>
		public void AddRow(double[] design, double misclosure, double weight)
		{
			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < size; j++)
				{
					matrix[i, j] += weight * design[i] * design[j];
				}
				rightSide[i] += weight * design[i] * misclosure;
			}
		}

		public double[] Solve()
		{
			return Substitute(Factor(), rightSide);
		}

		public double[,] Inverse()
		{
			double[,] lower = Factor();
			double[,] inverse = new double[size, size];
			for (int j = 0; j < size; j++)
			{
				double[] unit = new double[size];
				unit[j] = 1.0;
				double[] column = Substitute(lower, unit);
				for (int i = 0; i < size; i++)
				{
					inverse[i, j] = column[i];
				}
			}
			return inverse;
		}

		/// <summary>
		/// The lower triangle L with L L' = A'WA. A pivot that is not clearly positive means an
		/// unknown the rows do not determine: that is reported as a ModuleException.
		/// </summary>
		private double[,] Factor()
		{
			double largest = 0.0;
			for (int i = 0; i < size; i++)
			{
				largest = Math.Max(largest, Math.Abs(matrix[i, i]));
			}
			double[,] lower = new double[size, size];
			for (int j = 0; j < size; j++)
			{
				double pivot = matrix[j, j];
				for (int k = 0; k < j; k++)
				{
					pivot -= lower[j, k] * lower[j, k];
				}
				if (!(pivot > largest * 1e-14))
				{
					throw new ModuleException(singularMessage);
				}
				lower[j, j] = Math.Sqrt(pivot);
				for (int i = j + 1; i < size; i++)
				{
					double sum = matrix[i, j];
					for (int k = 0; k < j; k++)
					{
						sum -= lower[i, k] * lower[j, k];
					}
					lower[i, j] = sum / lower[j, j];
				}
			}
			return lower;
		}

		/// <summary>
		/// Solves L L' x = b by forward then back substitution.
		/// </summary>
		private double[] Substitute(double[,] lower, double[] right)
		{
			double[] y = new double[size];
			for (int i = 0; i < size; i++)
			{
				double sum = right[i];
				for (int k = 0; k < i; k++)
				{
					sum -= lower[i, k] * y[k];
				}
				y[i] = sum / lower[i, i];
			}
			double[] x = new double[size];
			for (int i = size - 1; i >= 0; i--)
			{
				double sum = y[i];
				for (int k = i + 1; k < size; k++)
				{
					sum -= lower[k, i] * x[k];
				}
				x[i] = sum / lower[i, i];
			}
			return x;
		}
	}
	#endregion

	#region Fields
	private SurveySettings settings;
	private ArrayList fixes;
	private ModelContainer models;
	private bool hasResults;
	private bool hasAttitudeResults;

	private int boxInIterations;
	private int boxInFixesUsed;
	private double boxInAverageResidual;
	private DoubleVector rangeResiduals;

	private int attitudeIterations;
	private int attitudeFixesUsed;
	private int depthAidedCount;
	private double attitudeAverageResidual;
	private DoubleVector attitudeResiduals;

	private DoubleMatrix beforePositions;
	private DoubleMatrix afterPositions;
	#endregion

	#region Constructors
	public CalibrationSolver()
	{
		fixes = new ArrayList();
		models = new ModelContainer();
		models.ClearResults();
		beforePositions = new DoubleMatrix(0, 2);
		afterPositions = new DoubleMatrix(0, 2);
		rangeResiduals = new DoubleVector(0);
		attitudeResiduals = new DoubleVector(0);
	}
	#endregion

	#region Properties
	/// <summary>True once SolveBoxIn has succeeded.</summary>
	public bool HasResults {
		get { return hasResults; }
	}
	/// <summary>True once SolveAttitude has succeeded; false when no fix carried an attitude.</summary>
	public bool HasAttitudeResults {
		get { return hasAttitudeResults; }
	}
	/// <summary>A copy of the settings given to SetData.</summary>
	public SurveySettings Settings {
		get { return settings; }
	}
	/// <summary>Box-in values: BeaconEasting, BeaconNorthing, BeaconDepth, SoundVelocity,
	/// StarboardOffset, ForwardOffset.</summary>
	public ResultContainer BoxIn {
		get { return models.Results; }
	}
	/// <summary>One-sigma accuracies of the box-in values, same fields.</summary>
	public ResultContainer BoxInAccuracy {
		get { return models.Accuracies; }
	}
	public double TransceiverStarboardOffset {
		get { return models.Results.StarboardOffset; }
	}
	public double TransceiverForwardOffset {
		get { return models.Results.ForwardOffset; }
	}
	/// <summary>Transceiver-to-ship Pitch, Roll and Heading: collection value plus the solved
	/// correction, in degrees.</summary>
	public ResultContainer Attitude {
		get { return models.Results; }
	}
	/// <summary>One-sigma accuracies of Pitch, Roll and Heading, in degrees.</summary>
	public ResultContainer AttitudeAccuracy {
		get { return models.Accuracies; }
	}
	/// <summary>Gauss-Newton iterations of the box-in, over all range gate passes.</summary>
	public int BoxInIterations {
		get { return boxInIterations; }
	}
	/// <summary>Fixes inside the range gate.</summary>
	public int BoxInFixesUsed {
		get { return boxInFixesUsed; }
	}
	/// <summary>Weighted mean of the absolute range residuals of the fixes used (distance
	/// units).</summary>
	public double BoxInAverageResidual {
		get { return boxInAverageResidual; }
	}
	/// <summary>Observed less computed slant range of each box-in fix at the solution, in the
	/// order of the data sets and their fixes.</summary>
	public DoubleVector RangeResiduals {
		get { return rangeResiduals; }
	}
	/// <summary>Gauss-Newton iterations of the attitude solve, over all angle gate passes.</summary>
	public int AttitudeIterations {
		get { return attitudeIterations; }
	}
	/// <summary>USBL fixes in the attitude solve: not rejected by depth, inside the angle
	/// gate.</summary>
	public int AttitudeFixesUsed {
		get { return attitudeFixesUsed; }
	}
	/// <summary>Fixes among those used that were depth aided.</summary>
	public int DepthAidedCount {
		get { return depthAidedCount; }
	}
	/// <summary>Weighted mean, over the fixes used, of the distance between the corrected
	/// direction to each fix and the box-in beacon, taken at the fix's range (distance
	/// units).</summary>
	public double AttitudeAverageResidual {
		get { return attitudeAverageResidual; }
	}
	/// <summary>One per row of AfterPositions: horizontal distance between the corrected fix and
	/// the box-in beacon.</summary>
	public DoubleVector AttitudeResiduals {
		get { return attitudeResiduals; }
	}
	/// <summary>
	/// Columns 0 and 1: easting and northing of the USBL fixes as logged. After the attitude solve
	/// these are the fixes it used (same rows as AfterPositions); after the box-in alone, every
	/// fix that carries a USBL position.
	/// </summary>
	public DoubleMatrix BeforePositions {
		get { return beforePositions; }
	}
	/// <summary>Columns 0 and 1: easting and northing of each fix used in the attitude solve,
	/// recomputed with the solved corrections, sound velocity and offsets.</summary>
	public DoubleMatrix AfterPositions {
		get { return afterPositions; }
	}
	public int AfterPositionCount {
		get { return afterPositions.Rows; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// Takes the fixes of the data sets (each already updated with the settings: GetPositions holds
	/// the interpolated antenna position of each fix in FixRecords) and a copy of the settings.
	/// Clears the results of any former run.
	/// </summary>
	public void SetData(ArrayList dataSets, SurveySettings settings)
	{
		if (settings == null)
		{
			throw new ModuleException("No settings to process the data with");
		}
		if (dataSets == null || dataSets.Count == 0)
		{
			throw new ModuleException("No Data to process");
		}
		this.settings = settings.Clone();
		hasResults = false;
		hasAttitudeResults = false;
		models.ClearResults();
		fixes = new ArrayList();
		foreach (object item in dataSets)
		{
			AcousticDataSet dataSet = item as AcousticDataSet;
			if (dataSet != null)
			{
				AddFixes(dataSet);
			}
		}
	}

	/// <summary>
	/// Least-squares box-in, iterated from the settings' estimates. One row per fix (observed less
	/// computed slant range) under the six a-priori rows of ModelState. Once converged, fixes whose
	/// range residual exceeds the range gate are weighted down and the solve is repeated until
	/// the set of gated fixes settles. A range gate of zero or less is off.
	/// </summary>
	public void SolveBoxIn()
	{
		if (settings == null)
		{
			throw new ModuleException("No Data to process");
		}
		hasResults = false;
		hasAttitudeResults = false;
		models.ClearResults();
		CheckPositive(settings.SoundVelocityDuringCollection, "Please enter a Sound Velocity during data collection greater than zero, on the Settings Tab");
		CheckPositive(settings.RangeError, "Please enter a Range Error greater than zero, on the Settings Tab");

		ArrayList boxInFixes = new ArrayList();
		foreach (AcousticFix fix in fixes)
		{
			if (fix.HasRange)
			{
				boxInFixes.Add(fix);
			}
		}
		if (boxInFixes.Count < MinimumBoxInFixes)
		{
			throw new ModuleException(String.Format("Too few fixes for the box-in: {0} fixes with a slant range and a DGPS position, at least {1} are needed", boxInFixes.Count, MinimumBoxInFixes));
		}

		int fixCount = boxInFixes.Count;
		ModelState model = new ModelState(fixCount);
		models.BoxInModel = model;
		double[] estimate = {
			settings.BeaconEastings, settings.BeaconNorthings, settings.BeaconDepth,
			settings.SoundVelocityEstimate, settings.TransceiverStarboardOffset, settings.TransceiverForwardOffset };
		double[] priorWeight = {
			PriorWeight(settings.BeaconPositionError), PriorWeight(settings.BeaconPositionError),
			PriorWeight(settings.BeaconDepthError), PriorWeight(settings.SoundVelocityError),
			PriorWeight(settings.TransceiverOffsetError), PriorWeight(settings.TransceiverOffsetError) };
		double[] solution = (double[])estimate.Clone();
		bool[] gated = new bool[fixCount];
		double gate = settings.RangeGateError;

		boxInIterations = 0;
		for (int pass = 0; ; pass++)
		{
			IterateBoxIn(model, boxInFixes, solution, estimate, priorWeight, gated);
			if (!(gate > 0) || pass == MaximumGatePasses)
			{
				break;
			}
			DoubleVector misclosures = model.Misclosures;
			bool changed = false;
			for (int i = 0; i < fixCount; i++)
			{
				bool outside = Math.Abs(misclosures[HeaderRows + i]) > gate;
				changed |= outside != gated[i];
				gated[i] = outside;
			}
			if (!changed)
			{
				break;
			}
		}

		boxInFixesUsed = 0;
		foreach (bool isGated in gated)
		{
			if (!isGated)
			{
				boxInFixesUsed++;
			}
		}
		if (boxInFixesUsed < MinimumBoxInFixes)
		{
			throw new ModuleException(String.Format("Too few fixes inside the range gate: {0} of {1}, at least {2} are needed. Check the estimates and the Range Gate on the Settings Tab", boxInFixesUsed, fixCount, MinimumBoxInFixes));
		}

		// Statistics and covariance at the solution; the rows were last filled there.
		DoubleVector misclosure = model.Misclosures;
		DoubleVector weight = model.Weights;
		rangeResiduals = new DoubleVector(fixCount);
		double weightedSquares = 0.0;
		double weightedAbsolute = 0.0;
		double weightSum = 0.0;
		for (int row = 0; row < HeaderRows + fixCount; row++)
		{
			bool isFix = row >= HeaderRows;
			if (isFix)
			{
				rangeResiduals[row - HeaderRows] = misclosure[row];
				if (gated[row - HeaderRows])
				{
					continue;
				}
				weightedAbsolute += weight[row] * Math.Abs(misclosure[row]);
				weightSum += weight[row];
			}
			weightedSquares += weight[row] * misclosure[row] * misclosure[row];
		}
		boxInAverageResidual = weightedAbsolute / weightSum;
		// Rows less unknowns: the six a-priori rows balance the six unknowns.
		double varianceFactor = Math.Max(1.0, weightedSquares / boxInFixesUsed);
		double[,] covariance = BoxInNormalEquations(model).Inverse();

		ResultContainer values = models.Results;
		values.BeaconEasting = solution[EastingIndex];
		values.BeaconNorthing = solution[NorthingIndex];
		values.BeaconDepth = solution[DepthIndex];
		values.SoundVelocity = solution[SoundVelocityIndex];
		values.StarboardOffset = solution[StarboardIndex];
		values.ForwardOffset = solution[ForwardIndex];
		ResultContainer accuracies = models.Accuracies;
		accuracies.BeaconEasting = Math.Sqrt(covariance[EastingIndex, EastingIndex] * varianceFactor);
		accuracies.BeaconNorthing = Math.Sqrt(covariance[NorthingIndex, NorthingIndex] * varianceFactor);
		accuracies.BeaconDepth = Math.Sqrt(covariance[DepthIndex, DepthIndex] * varianceFactor);
		accuracies.SoundVelocity = Math.Sqrt(covariance[SoundVelocityIndex, SoundVelocityIndex] * varianceFactor);
		accuracies.StarboardOffset = Math.Sqrt(covariance[StarboardIndex, StarboardIndex] * varianceFactor);
		accuracies.ForwardOffset = Math.Sqrt(covariance[ForwardIndex, ForwardIndex] * varianceFactor);

		// Until an attitude solve replaces them, the before positions are every logged USBL fix.
		ArrayList logged = new ArrayList();
		foreach (AcousticFix fix in fixes)
		{
			if (fix.HasPosition)
			{
				logged.Add(fix);
			}
		}
		beforePositions = new DoubleMatrix(logged.Count, 2);
		for (int i = 0; i < logged.Count; i++)
		{
			beforePositions[i, 0] = ((AcousticFix)logged[i]).FixEasting;
			beforePositions[i, 1] = ((AcousticFix)logged[i]).FixNorthing;
		}
		afterPositions = new DoubleMatrix(0, 2);
		attitudeResiduals = new DoubleVector(0);
		hasResults = true;
	}

	/// <summary>
	/// Solves the transceiver-to-ship pitch, roll and heading from the USBL fixes of the V5 data:
	/// for each fix the direction to the fix (collection corrections taken off) against the
	/// direction to the box-in beacon, both in the vessel frame. Iterated Gauss-Newton from the
	/// collection values; a known heading correction is held through SeriesModel.Constrained.
	/// Once converged, fixes whose direction disagrees by more than the angle gate (percent of the
	/// slant range) are weighted down and the solve repeated until the gated set settles. Does
	/// nothing, and leaves HasAttitudeResults false, when no fix carries an attitude (V6 data).
	/// </summary>
	public void SolveAttitude()
	{
		if (!hasResults)
		{
			throw new ModuleException("The attitude calibration needs the box-in results: process the data first");
		}
		hasAttitudeResults = false;

		double[,] collectionMount = Rotation(settings.TransceiverPitchCorrection, settings.TransceiverRollCorrection, settings.TransceiverHeadingCorrection);
		int withAttitude = 0;
		ArrayList attitudeFixes = new ArrayList();
		foreach (AcousticFix fix in fixes)
		{
			if (!fix.HasAttitude)
			{
				continue;
			}
			withAttitude++;
			if (fix.HasPosition)
			{
				AttitudeFix prepared = PrepareAttitudeFix(fix, collectionMount);
				if (prepared != null)
				{
					attitudeFixes.Add(prepared);
				}
			}
		}
		if (withAttitude == 0)
		{
			return;
		}
		if (attitudeFixes.Count < MinimumAttitudeFixes)
		{
			throw new ModuleException(String.Format("Too few USBL fixes for the attitude calibration: {0} usable, at least {1} are needed", attitudeFixes.Count, MinimumAttitudeFixes));
		}

		int fixCount = attitudeFixes.Count;
		SeriesModel model = new SeriesModel(fixCount);
		models.AttitudeModel = model;
		model.Constrained = settings.KnownHeadingCorrection;
		double[] angles = {
			settings.TransceiverPitchCorrection / DegreesPerRadian,
			settings.TransceiverRollCorrection / DegreesPerRadian,
			settings.TransceiverHeadingCorrection / DegreesPerRadian };
		double knownHeading = double.NaN;
		if (settings.KnownHeadingCorrection)
		{
			knownHeading = settings.KnownHeadingCorrectionValue / DegreesPerRadian;
			angles[HeadingIndex] = knownHeading;
		}
		double gate = settings.AngleGate / 100.0;

		attitudeIterations = 0;
		for (int pass = 0; ; pass++)
		{
			DoubleVector weights = new DoubleVector(fixCount);
			for (int i = 0; i < fixCount; i++)
			{
				AttitudeFix fix = (AttitudeFix)attitudeFixes[i];
				weights[i] = fix.Gated ? fix.Weight * GatedWeightFactor : fix.Weight;
			}
			model.FixWeights = weights;
			IterateAttitude(model, attitudeFixes, angles, knownHeading);
			if (!(gate > 0) || pass == MaximumGatePasses)
			{
				break;
			}
			double[,] mount = ToArray(model.Rotation);
			bool changed = false;
			foreach (AttitudeFix fix in attitudeFixes)
			{
				bool outside = Disagreement(fix, mount) > gate;
				changed |= outside != fix.Gated;
				fix.Gated = outside;
			}
			if (!changed)
			{
				break;
			}
		}

		ArrayList used = new ArrayList();
		foreach (AttitudeFix fix in attitudeFixes)
		{
			if (!fix.Gated)
			{
				used.Add(fix);
			}
		}
		attitudeFixesUsed = used.Count;
		if (attitudeFixesUsed < MinimumAttitudeFixes)
		{
			throw new ModuleException(String.Format("Too few USBL fixes inside the angle gate: {0} of {1}, at least {2} are needed. Check the Angle Gate on the Settings Tab", attitudeFixesUsed, fixCount, MinimumAttitudeFixes));
		}

		// Statistics, after positions and covariance at the solution.
		double[,] solvedMount = ToArray(model.Rotation);
		ResultContainer boxIn = models.Results;
		afterPositions = new DoubleMatrix(attitudeFixesUsed, 2);
		beforePositions = new DoubleMatrix(attitudeFixesUsed, 2);
		attitudeResiduals = new DoubleVector(attitudeFixesUsed);
		depthAidedCount = 0;
		double weightedSquares = 0.0;
		double weightedDistance = 0.0;
		double weightSum = 0.0;
		for (int i = 0; i < attitudeFixesUsed; i++)
		{
			AttitudeFix fix = (AttitudeFix)used[i];
			double[] toFix = Multiply(fix.Vessel, Multiply(solvedMount, fix.Measured));
			double easting = fix.TransceiverEasting + toFix[0] * fix.Length;
			double northing = fix.TransceiverNorthing + toFix[1] * fix.Length;
			afterPositions[i, 0] = easting;
			afterPositions[i, 1] = northing;
			beforePositions[i, 0] = fix.FixEasting;
			beforePositions[i, 1] = fix.FixNorthing;
			attitudeResiduals[i] = Hypotenuse(easting - boxIn.BeaconEasting, northing - boxIn.BeaconNorthing);
			if (fix.DepthAided)
			{
				depthAidedCount++;
			}
			double disagreement = Disagreement(fix, solvedMount);
			weightedSquares += fix.Weight * disagreement * disagreement;
			weightedDistance += fix.Weight * disagreement * fix.Length;
			weightSum += fix.Weight;
		}
		attitudeAverageResidual = weightedDistance / weightSum;
		// A unit-vector residual has two free components per fix; three unknowns, one more row
		// when the heading is held.
		int redundancy = 2 * attitudeFixesUsed - AttitudeUnknowns + (settings.KnownHeadingCorrection ? 1 : 0);
		double varianceFactor = Math.Max(1.0, weightedSquares / Math.Max(1, redundancy));
		double[,] covariance = AttitudeNormalEquations(model, attitudeFixes, angles, knownHeading).Inverse();

		ResultContainer values = models.Results;
		values.Pitch = angles[PitchIndex] * DegreesPerRadian;
		values.Roll = angles[RollIndex] * DegreesPerRadian;
		values.Heading = GeneralUtilities.Modulus(angles[HeadingIndex] * DegreesPerRadian + 540.0, 360.0) - 180.0;
		ResultContainer accuracies = models.Accuracies;
		accuracies.Pitch = Math.Sqrt(covariance[PitchIndex, PitchIndex] * varianceFactor) * DegreesPerRadian;
		accuracies.Roll = Math.Sqrt(covariance[RollIndex, RollIndex] * varianceFactor) * DegreesPerRadian;
		accuracies.Heading = Math.Sqrt(covariance[HeadingIndex, HeadingIndex] * varianceFactor) * DegreesPerRadian;
		hasAttitudeResults = true;
	}

	/// <summary>
	/// The horizontal distance from the box-in beacon within which the given percentage of the
	/// BeforePositions lie (the fixes as logged). NaN when there are none.
	/// </summary>
	public double DistanceBefore(double percent)
	{
		return DistanceWithin(beforePositions, percent);
	}

	/// <summary>
	/// The horizontal distance from the box-in beacon within which the given percentage of the
	/// AfterPositions lie (the fixes after the attitude correction). NaN when there are none.
	/// </summary>
	public double DistanceAfter(double percent)
	{
		return DistanceWithin(afterPositions, percent);
	}

	#region Data
	/// <summary>
	/// Pairs each fix record of a data set with its interpolated antenna position.
	/// </summary>
	private void AddFixes(AcousticDataSet dataSet)
	{
		SortedRecordList positions = dataSet.GetPositions();
		ArrayList records = dataSet.FixRecords;
		if (positions == null || records == null || positions.Count != records.Count)
		{
			throw new ModuleException("The acoustic fixes of a data set do not pair up with its DGPS positions: load the data again");
		}
		for (int i = 0; i < records.Count; i++)
		{
			PositionRecord antenna = (PositionRecord)positions[i];
			AcousticFix fix = new AcousticFix();
			fix.AntennaEasting = antenna.Easting;
			fix.AntennaNorthing = antenna.Northing;
			SurveyAcousticRecord surveyRecord = records[i] as SurveyAcousticRecord;
			AcousticRecord acousticRecord = records[i] as AcousticRecord;
			if (surveyRecord != null)
			{
				// V6: a beacon fix and no attitude; the range is the distance from the transceiver,
				// taken at the antenna, to the fix.
				fix.FixEasting = surveyRecord.Easting;
				fix.FixNorthing = surveyRecord.Northing;
				fix.FixDepth = surveyRecord.Depth;
				if (fix.HasPosition)
				{
					fix.SlantRange = Distance(fix.FixEasting - fix.AntennaEasting, fix.FixNorthing - fix.AntennaNorthing, fix.FixDepth - settings.TransceiverDepth);
				}
			}
			else if (acousticRecord != null)
			{
				fix.FixEasting = acousticRecord.X;
				fix.FixNorthing = acousticRecord.Y;
				fix.FixDepth = acousticRecord.Depth;
				fix.Pitch = acousticRecord.Pitch;
				fix.Roll = acousticRecord.Roll;
				fix.Heading = acousticRecord.Heading;
				// Without a heading the lever arm cannot be turned, so the range is not used.
				if (fix.HasHeading)
				{
					fix.SlantRange = acousticRecord.SlantRange;
				}
			}
			else
			{
				continue;
			}
			fixes.Add(fix);
		}
	}
	#endregion

	#region Box-in
	/// <summary>
	/// Gauss-Newton from the current solution until the corrections are negligible; the rows are
	/// then filled once more at the solution.
	/// </summary>
	private void IterateBoxIn(ModelState model, ArrayList boxInFixes, double[] solution, double[] estimate, double[] priorWeight, bool[] gated)
	{
		for (int iteration = 0; ; iteration++)
		{
			if (iteration == MaximumIterations)
			{
				throw new ModuleException(String.Format("The box-in did not converge in {0} iterations: check the beacon and sound velocity estimates on the Settings Tab", MaximumIterations));
			}
			FillBoxInRows(model, boxInFixes, solution, estimate, priorWeight, gated);
			double[] correction = BoxInNormalEquations(model).Solve();
			boxInIterations++;
			if (ApplyCorrection(solution, correction, BoxInTolerance, "The box-in failed: the fixes give no finite solution. Check the data and the Settings Tab"))
			{
				break;
			}
		}
		FillBoxInRows(model, boxInFixes, solution, estimate, priorWeight, gated);
	}

	/// <summary>
	/// Writes the design rows (columns 19-24), misclosures (25) and weights (26) of ModelState at
	/// the given solution. A-priori rows: ModelState holds their coefficients (1, and -1 in the
	/// sound velocity row); each misclosure takes the same sign, so every row reads "unknown =
	/// estimate" with weight 1/error². Fix rows: the derivatives of the computed less the
	/// observed slant range by the unknowns, the observed less computed range, and 1/sigma² with
	/// sigma² = range error² + the DGPS error and the transceiver depth error projected on the
	/// line of sight.
	/// </summary>
	private void FillBoxInRows(ModelState model, ArrayList boxInFixes, double[] solution, double[] estimate, double[] priorWeight, bool[] gated)
	{
		DoubleMatrix design = model.DesignMatrix;
		double[] prior = new double[BoxInUnknowns];
		for (int k = 0; k < BoxInUnknowns; k++)
		{
			prior[k] = design[k, k] * (estimate[k] - solution[k]);
		}
		model.SetPriorMisclosures(prior[0], prior[1], prior[2], prior[3], prior[4], prior[5]);
		model.SetPriorWeights(priorWeight[0], priorWeight[1], priorWeight[2], priorWeight[3], priorWeight[4], priorWeight[5]);

		DoubleVector misclosure = model.Misclosures;
		DoubleVector weight = model.Weights;
		double collectionVelocity = settings.SoundVelocityDuringCollection;
		for (int i = 0; i < boxInFixes.Count; i++)
		{
			AcousticFix fix = (AcousticFix)boxInFixes[i];
			double transceiverEasting, transceiverNorthing;
			TransceiverPosition(fix, solution[StarboardIndex], solution[ForwardIndex], out transceiverEasting, out transceiverNorthing);
			double toEasting = solution[EastingIndex] - transceiverEasting;
			double toNorthing = solution[NorthingIndex] - transceiverNorthing;
			double toDepth = solution[DepthIndex] - settings.TransceiverDepth;
			double computed = Distance(toEasting, toNorthing, toDepth);
			if (!(computed > 0))
			{
				throw new ModuleException("The beacon estimate lies on a transceiver position: check the beacon estimate on the Settings Tab");
			}
			double unitEasting = toEasting / computed;
			double unitNorthing = toNorthing / computed;
			double unitDepth = toDepth / computed;

			int row = HeaderRows + i;
			design[row, EastingIndex] = unitEasting;
			design[row, NorthingIndex] = unitNorthing;
			design[row, DepthIndex] = unitDepth;
			design[row, SoundVelocityIndex] = -fix.SlantRange / collectionVelocity;
			if (fix.HasHeading)
			{
				double heading = fix.Heading / DegreesPerRadian;
				double sin = Math.Sin(heading);
				double cos = Math.Cos(heading);
				design[row, StarboardIndex] = -(unitEasting * cos - unitNorthing * sin);
				design[row, ForwardIndex] = -(unitEasting * sin + unitNorthing * cos);
			}
			else
			{
				design[row, StarboardIndex] = 0.0;
				design[row, ForwardIndex] = 0.0;
			}
			double observed = fix.SlantRange * solution[SoundVelocityIndex] / collectionVelocity;
			misclosure[row] = observed - computed;

			double horizontal = unitEasting * unitEasting + unitNorthing * unitNorthing;
			double variance = settings.RangeError * settings.RangeError
				+ settings.DGPSError * settings.DGPSError * horizontal
				+ settings.TransceiverDepthError * settings.TransceiverDepthError * unitDepth * unitDepth;
			weight[row] = (gated[i] ? GatedWeightFactor : 1.0) / variance;
		}
	}

	/// <summary>
	/// Normal equations of every ModelState row, a-priori rows included.
	/// </summary>
	private static NormalEquations BoxInNormalEquations(ModelState model)
	{
		NormalEquations normal = new NormalEquations(BoxInUnknowns, "The box-in cannot be solved: the fixes do not determine the beacon. Sail around the beacon at several headings, or check the errors on the Settings Tab");
		DoubleMatrix design = model.DesignMatrix;
		DoubleVector misclosure = model.Misclosures;
		DoubleVector weight = model.Weights;
		double[] row = new double[BoxInUnknowns];
		for (int r = 0; r < HeaderRows + model.RowCount; r++)
		{
			for (int k = 0; k < BoxInUnknowns; k++)
			{
				row[k] = design[r, k];
			}
			normal.AddRow(row, misclosure[r], weight[r]);
		}
		return normal;
	}

	/// <summary>
	/// The weight of an a-priori row: 1/error², or HeldWeight for an error of zero or less.
	/// </summary>
	private static double PriorWeight(double error)
	{
		return error > 0 ? 1.0 / (error * error) : HeldWeight;
	}

	/// <summary>
	/// Horizontal transceiver position at a fix for the given offsets. A fix with no heading (V6)
	/// takes the antenna position.
	/// </summary>
	private void TransceiverPosition(AcousticFix fix, double starboardOffset, double forwardOffset, out double easting, out double northing)
	{
		easting = fix.AntennaEasting;
		northing = fix.AntennaNorthing;
		if (fix.HasHeading)
		{
			double starboard = starboardOffset - settings.AntennaStarboardOffset;
			double forward = forwardOffset - settings.AntennaForwardOffset;
			double heading = fix.Heading / DegreesPerRadian;
			easting += starboard * Math.Cos(heading) + forward * Math.Sin(heading);
			northing += -starboard * Math.Sin(heading) + forward * Math.Cos(heading);
		}
	}
	#endregion

	#region Attitude
	/// <summary>
	/// Builds the attitude data of one fix from the box-in results, or returns null when depth
	/// aiding rejects it. The fix vector from the transceiver is rescaled to the solved sound
	/// velocity. Depth aiding: when that fix lies more than the depth difference limit from the
	/// box-in depth and its boresight angle (in the transceiver frame, from the collection
	/// corrections) exceeds the boresight limit, its depth is set to the box-in depth and its
	/// horizontal offset rescaled so that its distance from the transceiver stays the same. Any
	/// fix further than 100 limits from the box-in depth is rejected. A limit of zero or less
	/// turns both off.
	/// </summary>
	private AttitudeFix PrepareAttitudeFix(AcousticFix fix, double[,] collectionMount)
	{
		ResultContainer boxIn = models.Results;
		AttitudeFix prepared = new AttitudeFix();
		TransceiverPosition(fix, boxIn.StarboardOffset, boxIn.ForwardOffset, out prepared.TransceiverEasting, out prepared.TransceiverNorthing);
		prepared.FixEasting = fix.FixEasting;
		prepared.FixNorthing = fix.FixNorthing;
		prepared.Vessel = Rotation(fix.Pitch, fix.Roll, fix.Heading);

		double transceiverDepth = settings.TransceiverDepth;
		double scale = boxIn.SoundVelocity / settings.SoundVelocityDuringCollection;
		double[] toFix = {
			(fix.FixEasting - prepared.TransceiverEasting) * scale,
			(fix.FixNorthing - prepared.TransceiverNorthing) * scale,
			(fix.FixDepth - transceiverDepth) * scale };
		double length = Norm(toFix);
		if (!(length > 0))
		{
			return null;
		}
		double[] measured = Divide(TransposeMultiply(collectionMount, TransposeMultiply(prepared.Vessel, toFix)), length);

		double limit = settings.DepthDifferenceLimit;
		double depthDifference = Math.Abs(transceiverDepth + toFix[2] - boxIn.BeaconDepth);
		if (limit > 0 && depthDifference > limit)
		{
			if (depthDifference > DepthRejectionFactor * limit)
			{
				return null;
			}
			double boresightAngle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, measured[2]))) * DegreesPerRadian;
			if (boresightAngle > settings.BoresightAngleLimit)
			{
				double vertical = boxIn.BeaconDepth - transceiverDepth;
				double horizontal = Math.Sqrt(Math.Max(0.0, length * length - vertical * vertical));
				double loggedHorizontal = Hypotenuse(toFix[0], toFix[1]);
				if (loggedHorizontal > 0)
				{
					toFix[0] *= horizontal / loggedHorizontal;
					toFix[1] *= horizontal / loggedHorizontal;
				}
				toFix[2] = vertical;
				length = Norm(toFix);
				measured = Divide(TransposeMultiply(collectionMount, TransposeMultiply(prepared.Vessel, toFix)), length);
				prepared.DepthAided = true;
			}
		}
		prepared.Measured = measured;
		prepared.Length = length;

		double[] toBeacon = {
			boxIn.BeaconEasting - prepared.TransceiverEasting,
			boxIn.BeaconNorthing - prepared.TransceiverNorthing,
			boxIn.BeaconDepth - transceiverDepth };
		double beaconDistance = Norm(toBeacon);
		if (!(beaconDistance > 0))
		{
			return null;
		}
		prepared.Expected = Divide(TransposeMultiply(prepared.Vessel, toBeacon), beaconDistance);
		// The direction to the box-in beacon is uncertain by the DGPS error over the range.
		double positionError = settings.DGPSError > 0 ? settings.DGPSError : 1.0;
		prepared.Weight = (length / positionError) * (length / positionError);
		return prepared;
	}

	/// <summary>
	/// Gauss-Newton on the three angles until the corrections are negligible. The current mount
	/// rotation is kept in the SeriesModel header and the fix weights in its FixWeights.
	/// </summary>
	private void IterateAttitude(SeriesModel model, ArrayList attitudeFixes, double[] angles, double knownHeading)
	{
		for (int iteration = 0; ; iteration++)
		{
			if (iteration == MaximumIterations)
			{
				throw new ModuleException(String.Format("The attitude calibration did not converge in {0} iterations: check the data and the Settings Tab", MaximumIterations));
			}
			double[] correction = AttitudeNormalEquations(model, attitudeFixes, angles, knownHeading).Solve();
			attitudeIterations++;
			if (ApplyCorrection(angles, correction, AttitudeTolerance, "The attitude calibration failed: the fixes give no finite solution"))
			{
				break;
			}
		}
		model.Rotation = ToMatrix(Rotation(angles[PitchIndex] * DegreesPerRadian, angles[RollIndex] * DegreesPerRadian, angles[HeadingIndex] * DegreesPerRadian));
	}

	/// <summary>
	/// Normal equations of the attitude at the given angles, which are also written into the
	/// SeriesModel header. Each fix gives three rows, one per vessel axis: expected less
	/// corrected direction, with the derivatives of M(angles) m by the angles, weighted by the
	/// fix's weight in FixWeights. A held heading adds the row "heading = known" with the weight
	/// Constrained set.
	/// </summary>
	private static NormalEquations AttitudeNormalEquations(SeriesModel model, ArrayList attitudeFixes, double[] angles, double knownHeading)
	{
		double pitch = angles[PitchIndex];
		double roll = angles[RollIndex];
		double heading = angles[HeadingIndex];
		double[,] mount = Multiply(HeadingRotation(heading, false), Multiply(PitchRotation(pitch, false), RollRotation(roll, false)));
		model.Rotation = ToMatrix(mount);
		double[][,] derivative = {
			Multiply(HeadingRotation(heading, false), Multiply(PitchRotation(pitch, true), RollRotation(roll, false))),
			Multiply(HeadingRotation(heading, false), Multiply(PitchRotation(pitch, false), RollRotation(roll, true))),
			Multiply(HeadingRotation(heading, true), Multiply(PitchRotation(pitch, false), RollRotation(roll, false))) };

		NormalEquations normal = new NormalEquations(AttitudeUnknowns, "The attitude calibration cannot be solved: the USBL fixes do not determine pitch, roll and heading. Use fixes away from the vertical, in several directions");
		DoubleVector weights = model.FixWeights;
		double[] row = new double[AttitudeUnknowns];
		for (int i = 0; i < attitudeFixes.Count; i++)
		{
			AttitudeFix fix = (AttitudeFix)attitudeFixes[i];
			double[] corrected = Multiply(mount, fix.Measured);
			double[][] partial = new double[AttitudeUnknowns][];
			for (int k = 0; k < AttitudeUnknowns; k++)
			{
				partial[k] = Multiply(derivative[k], fix.Measured);
			}
			for (int axis = 0; axis < 3; axis++)
			{
				for (int k = 0; k < AttitudeUnknowns; k++)
				{
					row[k] = partial[k][axis];
				}
				normal.AddRow(row, fix.Expected[axis] - corrected[axis], weights[i]);
			}
		}
		if (model.HeadingWeight > 0)
		{
			normal.AddRow(new double[] { 0.0, 0.0, 1.0 }, knownHeading - heading, model.HeadingWeight);
		}
		return normal;
	}

	/// <summary>
	/// Length of the difference between the corrected and the expected unit direction: about the
	/// angle between them in radians, or the miss as a fraction of the slant range.
	/// </summary>
	private static double Disagreement(AttitudeFix fix, double[,] mount)
	{
		double[] corrected = Multiply(mount, fix.Measured);
		return Distance(corrected[0] - fix.Expected[0], corrected[1] - fix.Expected[1], corrected[2] - fix.Expected[2]);
	}
	#endregion

	#region Rotations and small helpers
	/// <summary>
	/// R = H(heading) P(pitch) L(roll), angles in degrees (see the class remarks).
	/// </summary>
	private static double[,] Rotation(double pitch, double roll, double heading)
	{
		return Multiply(HeadingRotation(heading / DegreesPerRadian, false),
			Multiply(PitchRotation(pitch / DegreesPerRadian, false), RollRotation(roll / DegreesPerRadian, false)));
	}

	/// <summary>
	/// Turn about the down axis, clockwise seen from above: (s, f) goes to (s cos h + f sin h,
	/// -s sin h + f cos h). With derivative true, the derivative of that matrix by h.
	/// </summary>
	private static double[,] HeadingRotation(double angle, bool derivative)
	{
		double sin = Math.Sin(angle);
		double cos = Math.Cos(angle);
		if (derivative)
		{
			return new double[,] { { -sin, cos, 0 }, { -cos, -sin, 0 }, { 0, 0, 0 } };
		}
		return new double[,] { { cos, sin, 0 }, { -sin, cos, 0 }, { 0, 0, 1 } };
	}

	/// <summary>
	/// Turn about the starboard axis, bow up: forward (0, 1, 0) goes to (0, cos p, -sin p).
	/// </summary>
	private static double[,] PitchRotation(double angle, bool derivative)
	{
		double sin = Math.Sin(angle);
		double cos = Math.Cos(angle);
		if (derivative)
		{
			return new double[,] { { 0, 0, 0 }, { 0, -sin, cos }, { 0, -cos, -sin } };
		}
		return new double[,] { { 1, 0, 0 }, { 0, cos, sin }, { 0, -sin, cos } };
	}

	/// <summary>
	/// Turn about the forward axis, starboard down: starboard (1, 0, 0) goes to (cos r, 0, sin r).
	/// </summary>
	private static double[,] RollRotation(double angle, bool derivative)
	{
		double sin = Math.Sin(angle);
		double cos = Math.Cos(angle);
		if (derivative)
		{
			return new double[,] { { -sin, 0, -cos }, { 0, 0, 0 }, { cos, 0, -sin } };
		}
		return new double[,] { { cos, 0, -sin }, { 0, 1, 0 }, { sin, 0, cos } };
	}

	private static double[,] Multiply(double[,] left, double[,] right)
	{
		double[,] product = new double[3, 3];
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				for (int k = 0; k < 3; k++)
					product[i, j] += left[i, k] * right[k, j];
		return product;
	}

	private static double[] Multiply(double[,] matrix, double[] vector)
	{
		double[] product = new double[3];
		for (int i = 0; i < 3; i++)
			for (int k = 0; k < 3; k++)
				product[i] += matrix[i, k] * vector[k];
		return product;
	}

	/// <summary>
	/// The transpose of the matrix times the vector: for a rotation, the turn back.
	/// </summary>
	private static double[] TransposeMultiply(double[,] matrix, double[] vector)
	{
		double[] product = new double[3];
		for (int i = 0; i < 3; i++)
			for (int k = 0; k < 3; k++)
				product[i] += matrix[k, i] * vector[k];
		return product;
	}

	private static double[] Divide(double[] vector, double divisor)
	{
		return new double[] { vector[0] / divisor, vector[1] / divisor, vector[2] / divisor };
	}

	private static DoubleMatrix ToMatrix(double[,] values)
	{
		DoubleMatrix matrix = new DoubleMatrix(3, 3);
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				matrix[i, j] = values[i, j];
		return matrix;
	}

	private static double[,] ToArray(DoubleMatrix matrix)
	{
		double[,] values = new double[3, 3];
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				values[i, j] = matrix[i, j];
		return values;
	}

	private static double Norm(double[] vector)
	{
		return Distance(vector[0], vector[1], vector[2]);
	}

	private static double Distance(double x, double y, double z)
	{
		return Math.Sqrt(x * x + y * y + z * z);
	}

	private static double Hypotenuse(double x, double y)
	{
		return Math.Sqrt(x * x + y * y);
	}

	private static bool IsFinite(double value)
	{
		return !double.IsNaN(value) && !double.IsInfinity(value);
	}

	/// <summary>
	/// Adds one Gauss-Newton correction to the unknowns; true when every step was below the
	/// tolerance. A step that is not finite throws the failure message.
	/// </summary>
	private static bool ApplyCorrection(double[] unknowns, double[] correction, double tolerance, string failure)
	{
		bool negligible = true;
		for (int k = 0; k < unknowns.Length; k++)
		{
			if (!IsFinite(correction[k]))
			{
				throw new ModuleException(failure);
			}
			unknowns[k] += correction[k];
			negligible &= Math.Abs(correction[k]) < tolerance;
		}
		return negligible;
	}

	private static void CheckPositive(double value, string message)
	{
		if (!(value > 0))
		{
			throw new ModuleException(message);
		}
	}

	/// <summary>
	/// The smallest horizontal distance from the box-in beacon within which at least the given
	/// percentage of the positions lie.
	/// </summary>
	private double DistanceWithin(DoubleMatrix positions, double percent)
	{
		int count = positions.Rows;
		if (count == 0 || !hasResults)
		{
			return double.NaN;
		}
		ResultContainer boxIn = models.Results;
		double[] distances = new double[count];
		for (int i = 0; i < count; i++)
		{
			distances[i] = Hypotenuse(positions[i, 0] - boxIn.BeaconEasting, positions[i, 1] - boxIn.BeaconNorthing);
		}
		Array.Sort(distances);
		int index = (int)Math.Ceiling(percent / 100.0 * count) - 1;
		return distances[Math.Max(0, Math.Min(count - 1, index))];
	}
	#endregion
	#endregion
}
