using System;
using System.Collections;
using Xunit;

/// <summary>
/// The box-in and attitude calibration run on V5 data sets made from a known beacon, transceiver
/// offsets, sound velocity and transceiver-to-ship attitude, through the program's own classes.
/// </summary>
public class SolverTests
{
    const double BeaconEasting = 5000, BeaconNorthing = 8000, BeaconDepth = 100;
    const double SoundVelocity = 1500, CollectionSoundVelocity = 1480;
    const double StarboardOffset = 1.5, ForwardOffset = 3.0, TransceiverDepth = 5;
    const double AntennaStarboard = -0.5, AntennaForward = -4.0;
    // The true transceiver-to-ship attitude; the collection used 0, 0, 0.
    const double Pitch = 1.0, Roll = -0.8, Heading = 2.5;
    static readonly DateTime Start = new DateTime(2024, 5, 1, 10, 0, 0);

    [Fact]
    public void SolvesBeaconOffsetsSoundVelocityAndAttitude()
    {
        CalibrationSolver solver = Solve(Survey(null), Settings());

        ResultContainer boxIn = solver.BoxIn, accuracy = solver.BoxInAccuracy;
        Within(BeaconEasting, boxIn.BeaconEasting, accuracy.BeaconEasting);
        Within(BeaconNorthing, boxIn.BeaconNorthing, accuracy.BeaconNorthing);
        Within(BeaconDepth, boxIn.BeaconDepth, accuracy.BeaconDepth);
        Within(SoundVelocity, boxIn.SoundVelocity, accuracy.SoundVelocity);
        Within(StarboardOffset, solver.TransceiverStarboardOffset, accuracy.StarboardOffset);
        Within(ForwardOffset, solver.TransceiverForwardOffset, accuracy.ForwardOffset);
        Assert.True(solver.HasAttitudeResults);
        Within(Pitch, solver.Attitude.Pitch, solver.AttitudeAccuracy.Pitch);
        Within(Roll, solver.Attitude.Roll, solver.AttitudeAccuracy.Roll);
        Within(Heading, solver.Attitude.Heading, solver.AttitudeAccuracy.Heading);
        Assert.Equal(solver.BoxInFixesUsed, solver.AfterPositionCount);
        Assert.True(solver.DistanceAfter(50) < solver.DistanceBefore(50) / 5);
    }

    [Fact]
    public void GatesRangeOutliersAndDepthAidsOffDepthFixes()
    {
        // Fix 5 has a range 10 m long; every tenth fix far off the vertical has its depression
        // angle wrong by 20 m of depth at the right range; fix 7 is 600 m too deep.
        int offDepth = 0;
        AcousticDataSet data = Survey((index, horizontal, record) =>
        {
            if (index == 5) record[8] += 10;
            if (index == 7) record[3] += 600;
            if (index % 10 == 3 && horizontal > 40) { offDepth++; return -20; }
            return 0;
        });
        CalibrationSolver solver = Solve(data, Settings());

        Assert.Equal(data.FixRecords.Count - 1, solver.BoxInFixesUsed);
        Assert.Equal(data.FixRecords.Count - 1, solver.AttitudeFixesUsed);
        Assert.Equal(offDepth, solver.DepthAidedCount);
        Within(BeaconEasting, solver.BoxIn.BeaconEasting, solver.BoxInAccuracy.BeaconEasting);
        Within(Heading, solver.Attitude.Heading, solver.AttitudeAccuracy.Heading);
        Within(Pitch, solver.Attitude.Pitch, solver.AttitudeAccuracy.Pitch);
    }

    [Fact]
    public void TooFewFixesAreReportedNotCrashed()
    {
        AcousticDataSet data = new AcousticDataSet();
        for (int i = 0; i < 3; i++)
        {
            data.AddAcousticRecord(new AcousticRecord(Start.AddSeconds(i), 5010, 8000, 100, 1, 0, 0, 0, 100));
            data.AddPositionRecord(new PositionRecord(Start.AddSeconds(i), 5000 + i, 8000));
        }
        SurveySettings settings = Settings();
        data.Update(settings);
        CalibrationSolver solver = new CalibrationSolver();
        solver.SetData(new ArrayList { data }, settings);

        ModuleException error = Assert.Throws<ModuleException>(() => solver.SolveBoxIn());
        Assert.Contains("Too few fixes", error.Message);
        Assert.False(solver.HasResults);
    }

    static CalibrationSolver Solve(AcousticDataSet data, SurveySettings settings)
    {
        data.Update(settings);
        CalibrationSolver solver = new CalibrationSolver();
        solver.SetData(new ArrayList { data }, settings);
        solver.SolveBoxIn();
        solver.SolveAttitude();
        return solver;
    }

    static void Within(double expected, double actual, double accuracy)
    {
        Assert.True(Math.Abs(actual - expected) <= 3 * accuracy + 1e-6,
            $"{actual} is not within 3 x {accuracy} of {expected}");
    }

    /// <summary>
    /// Estimates a few metres and tens of m/s off the truth, a range gate of 1 m, depth aiding
    /// beyond 5 m and 10 degrees, an angle gate of 5 % of the range.
    /// </summary>
    static SurveySettings Settings()
    {
        return new SurveySettings
        {
            BeaconEastings = BeaconEasting + 4, BeaconNorthings = BeaconNorthing - 3, BeaconDepth = BeaconDepth - 5,
            SoundVelocityDuringCollection = CollectionSoundVelocity, SoundVelocityEstimate = 1490,
            TransceiverStarboardOffset = 1.0, TransceiverForwardOffset = 2.0, TransceiverDepth = TransceiverDepth,
            AntennaStarboardOffset = AntennaStarboard, AntennaForwardOffset = AntennaForward,
            BeaconPositionError = 10, BeaconDepthError = 10, SoundVelocityError = 20, TransceiverOffsetError = 2,
            RangeError = 0.05, RangeGateError = 1, DGPSError = 0.2, TransceiverDepthError = 0.1,
            BoresightAngleLimit = 10, DepthDifferenceLimit = 5, AngleGate = 5,
        };
    }

    /// <summary>
    /// Lines past the beacon at headings 0, 90, 180 and 270 and 50 m either side of it, a fix
    /// every 10 s with a DGPS position at the same time. The vessel rolls, pitches and yaws a
    /// little. Each USBL fix is what the system logs with the collection sound velocity and no
    /// transceiver-to-ship correction; ranges and fixes carry a few centimetres of noise. Frames
    /// as in CalibrationSolver: starboard, forward, down; R = H(heading) P(pitch) L(roll).
    /// change(index, horizontal distance, record) may alter the record values (time, x, y, depth,
    /// quality, pitch, roll, heading, range) and returns a depth change to make at the same range.
    /// </summary>
    static AcousticDataSet Survey(Func<int, double, double[], double> change)
    {
        Random noise = new Random(7);
        AcousticDataSet data = new AcousticDataSet();
        int index = 0;
        foreach (double line in new double[] { 0, 90, 180, 270 })
            foreach (double across in new double[] { -50, 0, 50 })
                for (double along = -80; along <= 80; along += 20, index++)
                {
                    double sin = Math.Sin(line * Math.PI / 180), cos = Math.Cos(line * Math.PI / 180);
                    double[] transceiver = { BeaconEasting + along * sin + across * cos, BeaconNorthing + along * cos - across * sin, TransceiverDepth };
                    double pitch = 2 * Math.Sin(0.7 * index), roll = 3 * Math.Cos(0.3 * index), heading = line + 3 * Math.Sin(index);
                    double[] leverArm = Turn(0, 0, heading, new[] { StarboardOffset - AntennaStarboard, ForwardOffset - AntennaForward, 0 }, false);

                    double[] toBeacon = { BeaconEasting - transceiver[0], BeaconNorthing - transceiver[1], BeaconDepth - transceiver[2] };
                    double range = Math.Sqrt(toBeacon[0] * toBeacon[0] + toBeacon[1] * toBeacon[1] + toBeacon[2] * toBeacon[2]);
                    double[] inTransceiver = Turn(Pitch, Roll, Heading, Turn(pitch, roll, heading, toBeacon, true), true);
                    double[] logged = Turn(pitch, roll, heading, inTransceiver, false);
                    double scale = CollectionSoundVelocity / SoundVelocity;
                    double[] record = { 0, transceiver[0] + logged[0] * scale + Noise(noise, 0.05), transceiver[1] + logged[1] * scale + Noise(noise, 0.05),
                        transceiver[2] + logged[2] * scale, 1, pitch, roll, heading, range * scale + Noise(noise, 0.05) };

                    double horizontal = Math.Sqrt(toBeacon[0] * toBeacon[0] + toBeacon[1] * toBeacon[1]);
                    double depthChange = change == null ? 0 : change(index, horizontal, record);
                    if (depthChange != 0)
                    {
                        double down = record[3] - transceiver[2], east = record[1] - transceiver[0], north = record[2] - transceiver[1];
                        double length = Math.Sqrt(down * down + east * east + north * north), flat = Math.Sqrt(east * east + north * north);
                        double stretch = Math.Sqrt(length * length - (down + depthChange) * (down + depthChange)) / flat;
                        record[1] = transceiver[0] + east * stretch;
                        record[2] = transceiver[1] + north * stretch;
                        record[3] += depthChange;
                    }
                    DateTime time = Start.AddSeconds(10 * index);
                    data.AddAcousticRecord(new AcousticRecord(time, record[1], record[2], record[3], record[4], record[5], record[6], record[7], record[8]));
                    data.AddPositionRecord(new PositionRecord(time, transceiver[0] - leverArm[0], transceiver[1] - leverArm[1]));
                }
        return data;
    }

    static double Noise(Random random, double amplitude)
    {
        return (2 * random.NextDouble() - 1) * amplitude;
    }

    /// <summary>
    /// R v, or R' v when back, for R = H(heading) P(pitch) L(roll) in degrees.
    /// </summary>
    static double[] Turn(double pitch, double roll, double heading, double[] v, bool back)
    {
        double p = pitch * Math.PI / 180, r = roll * Math.PI / 180, h = heading * Math.PI / 180;
        double[,] headingTurn = { { Math.Cos(h), Math.Sin(h), 0 }, { -Math.Sin(h), Math.Cos(h), 0 }, { 0, 0, 1 } };
        double[,] pitchTurn = { { 1, 0, 0 }, { 0, Math.Cos(p), Math.Sin(p) }, { 0, -Math.Sin(p), Math.Cos(p) } };
        double[,] rollTurn = { { Math.Cos(r), 0, -Math.Sin(r) }, { 0, 1, 0 }, { Math.Sin(r), 0, Math.Cos(r) } };
        return back
            ? Apply(rollTurn, Apply(pitchTurn, Apply(headingTurn, v, true), true), true)
            : Apply(headingTurn, Apply(pitchTurn, Apply(rollTurn, v, false), false), false);
    }

    static double[] Apply(double[,] m, double[] v, bool transpose)
    {
        double[] result = new double[3];
        for (int i = 0; i < 3; i++)
            for (int k = 0; k < 3; k++)
                result[i] += (transpose ? m[k, i] : m[i, k]) * v[k];
        return result;
    }
}
