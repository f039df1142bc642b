using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Xunit;

public class ResultsFormTests
{
    /// <summary>
    /// A V5 set circling a beacon at (1000, 2000), 100 deep, with the transceiver 2 starboard and
    /// 3 forward of the antenna, 5 deep; ranges and USBL fixes carry a little scatter.
    /// </summary>
    static AcousticDataSet CirclingSet(DateTime start)
    {
        var dataSet = new AcousticDataSet();
        for (int i = 0; i < 36; i++)
        {
            // Round the beacon with the heading turning faster, so the beacon is seen from the
            // vessel in many directions (attitude) and the lever arm turns (offsets).
            double angle = 10.0 * i * Math.PI / 180, heading = 37.0 * i % 360, h = heading * Math.PI / 180;
            double antennaEast = 1000 - 50 * Math.Cos(angle), antennaNorth = 2000 + 50 * Math.Sin(angle);
            double east = antennaEast + 2 * Math.Cos(h) + 3 * Math.Sin(h);
            double north = antennaNorth - 2 * Math.Sin(h) + 3 * Math.Cos(h);
            double range = Math.Sqrt(Math.Pow(1000 - east, 2) + Math.Pow(2000 - north, 2) + 95 * 95) + 0.05 * Math.Sin(7 * i);
            DateTime time = start.AddSeconds(2 * i);
            dataSet.AddAcousticRecord(new AcousticRecord(time, 1000 + Math.Sin(3 * i), 2000 + Math.Cos(5 * i), 100, 1,
                0, 0, heading, range));
            dataSet.AddPositionRecord(new PositionRecord(time, antennaEast, antennaNorth));
        }
        dataSet.AddPositionRecord(new PositionRecord(start.AddSeconds(72), 1000, 2050));
        dataSet.SeriesName = "circle";
        dataSet.SeriesColor = Color.Red;
        return dataSet;
    }

    [Fact]
    public void AfterARunEachChartIsWrittenAsAnImageOfTheSizeAsked()
    {
        var settings = new SurveySettings
        {
            BeaconEastings = 1010, BeaconNorthings = 1990, BeaconDepth = 90, SoundVelocityDuringCollection = 1500,
            SoundVelocityEstimate = 1500, TransceiverDepth = 5, RangeError = 0.1, BeaconPositionError = 50,
            BeaconDepthError = 50, SoundVelocityError = 10, TransceiverOffsetError = 5, AngleGate = 10,
            DepthDifferenceLimit = 10, BoresightAngleLimit = 90,
        };
        AcousticDataSet dataSet = CirclingSet(new DateTime(2024, 5, 1, 10, 0, 0));
        dataSet.Update(settings);

        using (var results = new ResultsForm(null, null))
        {
            results.AddDataSet(dataSet);
            Assert.False(results.DrawRangeResidualChart(new MemoryStream(), 800, 600, 130f));
            Assert.False(results.DrawAfterChart(new MemoryStream(), 800, 600, 130f));

            var dataSets = new ArrayList { dataSet };
            var solver = new CalibrationSolver();
            solver.SetData(dataSets, settings);
            solver.SolveBoxIn();
            solver.SolveAttitude();
            Assert.True(solver.HasAttitudeResults);
            results.ShowBoxInData(dataSets, solver);
            results.ShowAttitudeData(dataSets, solver);
            results.ShowBoxInResults(solver);
            results.ShowAttitudeResults(solver);
            results.ShowGeneralResults(solver);

            var charts = new Func<Stream, int, int, float, bool>[]
            {
                results.DrawPlanChart, results.DrawRangeResidualChart, results.DrawBeforeChart,
                results.DrawAfterChart, results.DrawAttitudeResidualChart,
            };
            foreach (var draw in charts)
            {
                var stream = new MemoryStream();
                Assert.True(draw(stream, 640, 480, 130f), draw.Method.Name);
                stream.Position = 0;
                using (var image = Image.FromStream(stream))
                {
                    Assert.Equal(new Size(640, 480), image.Size);
                }
            }
        }
    }
}
