/*
 * Checks that ResultsForm's chart exports work end to end. A V5 circle log is written to a
 * temporary folder, imported, updated with settings, and solved for box-in and attitude. Before
 * solving, the range residual and after charts must answer false. Once the solver's data and
 * results are shown on the form, each of the five charts must answer true and write an image that
 * decodes at exactly 640 by 480.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Xunit;

public class ResultsFormTests
{
    [Fact]
    public void AfterARunEachChartIsWrittenAsAnImageOfTheSizeAsked()
    {
        // The estimates start 10 m off the circle log's beacon at (1000, 2000, 100) in east, north
        // and depth, with the 5 m transceiver depth the log was made with.
        var settings = new SurveySettings
        {
            BeaconEastings = 1010, BeaconNorthings = 1990, BeaconDepth = 90, SoundVelocityDuringCollection = 1500,
            SoundVelocityEstimate = 1500, TransceiverDepth = 5, RangeError = 0.1, BeaconPositionError = 50,
            BeaconDepthError = 50, SoundVelocityError = 10, TransceiverOffsetError = 5, AngleGate = 10,
            DepthDifferenceLimit = 10, BoresightAngleLimit = 90,
        };
        var reader = new LogFileReader();
        reader.ImportFile(ProgramAccess.Write(ProgramAccess.TempFolder(), "circle.csv", ProgramAccess.V5CircleLog(new DateTime(2024, 5, 1, 10, 0, 0))),
            new TransceiverList(), new BeaconList());
        var dataSet = (AcousticDataSet)reader.GetEntry(0);
        dataSet.Update(settings);

        using (var results = new ResultsForm(null, null))
        {
            results.AddDataSet(dataSet);
            // With nothing solved yet, these two charts are expected to answer false.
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
                // The delegate's method name labels a failing assertion with the chart that
                // failed.
                Assert.True(draw(stream, 640, 480, 130f), draw.Method.Name);
                // Rewinds the stream so Image.FromStream reads the image from its first byte
                // rather than from the end the drawing left it at.
                stream.Position = 0;
                using (var image = Image.FromStream(stream))
                {
                    Assert.Equal(new Size(640, 480), image.Size);
                }
            }
        }
    }
}
