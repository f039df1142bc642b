/*
 * Checks the numeric library types the program uses: a polynomial fitted through points with its
 * derivative, integral and operators; seeded binomial, exponential and gamma generators; the
 * interval classes; and the rotation helpers in GeneralUtilities. Each fact builds its own objects
 * and shares no state.
 */
using System;
using System.Linq;
using CenterSpace.NMath.Core;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void PolynomialFromPointsEvaluatesDifferentiatesAndIntegrates()
    {
        // Three points of 1 - 2x + 3x^2.
        var p = new Polynomial(new DoubleVector(0.0, 1.0, 2.0), new DoubleVector(1.0, 2.0, 9.0));
        // Three points fix a degree-two polynomial. The coefficients come lowest power first and
        // are rounded to nine places, so they read 1, -2, 3.
        Assert.Equal(new[] { 1.0, -2.0, 3.0 }, p.Coeff.ToArray().Select(c => Math.Round(c, 9)));
        Assert.Equal(9.0, p.Evaluate(2.0), 9);

        // The derivative -2 + 6x is 7 at 1.5. The integral of 1 - 2x + 3x^2 is x - x^2 + x^3,
        // which gives 2 - 4 + 8 = 6 on 0 to 2, and -6 with the limits swapped.
        Assert.Equal(-2.0 + 6.0 * 1.5, new PolynomialDifferentiator().Differentiate(p, 1.5), 9);
        Assert.Equal(6.0, new PolynomialIntegrator().Integrate(p, 0.0, 2.0), 9);
        Assert.Equal(-6.0, new PolynomialIntegrator().Integrate(p, 2.0, 0.0), 9);
        // Integrate refuses a general OneVariableFunction, and a polynomial with two x values but
        // one y value is refused.
        Assert.Throws<InvalidArgumentException>(() => new PolynomialIntegrator().Integrate(new OneVariableFunction(Math.Sin), 0, 1));
        Assert.Throws<InvalidArgumentException>(() => new Polynomial(new DoubleVector(0.0, 1.0), new DoubleVector(1.0)));

        // q has degree one, so p * q has degree three.
        var q = new Polynomial(new DoubleVector(0.0, 1.0));
        double x = 1.7;
        // Each operator is checked at x = 1.7 against the same arithmetic on the two evaluated
        // values.
        Assert.Equal(p.Evaluate(x) + q.Evaluate(x), (p + q).Evaluate(x), 9);
        Assert.Equal(p.Evaluate(x) - q.Evaluate(x), (p - q).Evaluate(x), 9);
        Assert.Equal(2.0 - p.Evaluate(x), (2.0 - p).Evaluate(x), 9);
        Assert.Equal(p.Evaluate(x) * q.Evaluate(x), (p * q).Evaluate(x), 9);
        Assert.Equal(p.Evaluate(x) / 2.0, (p / 2.0).Evaluate(x), 9);
        Assert.Equal(3, (p * q).Degree);
        Assert.True(p == (Polynomial)p.Clone());
    }

    /// <summary>
    /// Averages count draws; at the default 20000 draws the bands below allow for sampling spread.
    /// </summary>
    static double Mean(Func<double> next, int count = 20000)
    {
        double sum = 0;
        for (int i = 0; i < count; i++)
        {
            sum += next();
        }
        return sum / count;
    }

    [Fact]
    public void RandomGeneratorsGiveTheirMeansAndRepeatAfterReset()
    {
        var binomial = new RandGenBinomial(10, 0.3, 7);
        var exponential = new RandGenExponential(2.0, 7);
        var gamma = new RandGenGamma(2.5, 3.0, 7);
        var smallGamma = new RandGenGamma(0.5, 2.0, 7);
        // The bands centre on 10 × 0.3 = 3, on 0.5 for the exponential built from 2.0, on 2.5 × 3
        // = 7.5, and on 0.5 × 2 = 1 for the gamma whose shape is below one.
        Assert.InRange(Mean(binomial.NextDouble), 2.9, 3.1);
        Assert.InRange(Mean(exponential.NextDouble), 0.48, 0.52);
        Assert.InRange(Mean(gamma.NextDouble), 7.3, 7.7);
        Assert.InRange(Mean(smallGamma.NextDouble), 0.95, 1.05);

        // smallGamma is left out. For each other generator, Reset(11) returns true and replays the
        // same three draws, and a clone goes on with the same draws as its source.
        foreach (RandomNumberGenerator generator in new RandomNumberGenerator[] { binomial, exponential, gamma })
        {
            Assert.True(generator.Reset(11));
            double[] first = { generator.NextDouble(), generator.NextDouble(), generator.NextDouble() };
            generator.Reset(11);
            Assert.Equal(first, new[] { generator.NextDouble(), generator.NextDouble(), generator.NextDouble() });
            var copy = (RandomNumberGenerator)generator.Clone();
            Assert.Equal(new[] { generator.NextDouble(), generator.NextDouble() }, new[] { copy.NextDouble(), copy.NextDouble() });
        }
    }

    [Fact]
    public void IntervalClassesKeepTheirTypes()
    {
        Interval openClosed = new OpenClosedInterval(0, 1);
        Interval open = new OpenInterval(0, 1);
        Assert.Equal(Interval.Type.OpenClosed, openClosed.IntervalType);
        Assert.Equal(Interval.Type.Open, ((Interval)open.Clone()).IntervalType);
        // Setting an interval to the type it already has is allowed, but making an open-closed
        // interval closed throws NMathException.
        open.IntervalType = Interval.Type.Open;
        Assert.Throws<NMathException>(() => openClosed.IntervalType = Interval.Type.Closed);
    }

    [Fact]
    public void RotationTurnsAVectorAndExtractEulerAnglesGivesTheAnglesThatUndoIt()
    {
        double x = 0, y = 0, z = 0;
        // With angles 0, 0, 90 and the flag false, the vector (1, 0, 0) comes out as (0, -1, 0) to
        // twelve places.
        GeneralUtilities.RotateAngles(0, 0, 90, 1, 0, 0, false, ref x, ref y, ref z);
        Assert.Equal(new[] { 0.0, -1.0, 0.0 }, new[] { x, y, z }.Select(v => Math.Round(v, 12)));

        foreach (bool right in new[] { false, true })
        {
            var matrix = new DoubleMatrix(3, 3);
            // For both flag values, the matrix built from 4, -3 and 30 yields -4, 3 and -30, which
            // are the angles that undo it; the same matrix object is then rebuilt for the no-tilt
            // case.
            GeneralUtilities.RotateMatrix(4.0, -3.0, 30.0, right, matrix);
            double inc = 0, azi = 0, grade = 0;
            GeneralUtilities.ExtractEulerAngles(matrix, right, ref inc, ref azi, ref grade);
            Assert.Equal(new[] { -4.0, 3.0, -30.0 }, new[] { inc, azi, grade }.Select(v => Math.Round(v, 9)));

            // With no tilt only the declination turn is left.
            GeneralUtilities.RotateMatrix(0.0, 0.0, 30.0, right, matrix);
            GeneralUtilities.ExtractEulerAngles(matrix, right, ref inc, ref azi, ref grade);
            Assert.Equal(-30.0, grade, 9);
        }
    }
}
