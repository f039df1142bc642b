// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds NMathFunctions with the pieces the project calls: the
// DoubleUnaryFunction delegate, GammaLn (natural log of the gamma function) and Dot (the dot
// product of two vectors).
using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Mathematical functions on scalars and vectors.
  /// </summary>
  public static class NMathFunctions
  {
    /// <summary>
    /// A function of one double that returns a double.
    /// </summary>
    public delegate double DoubleUnaryFunction( double x );

    // Lanczos approximation with g = 7 and nine terms (about 15 significant digits).
    private const double LanczosG = 7.0;
    private static readonly double[] LanczosCoeff =
    {
      0.99999999999980993,
      676.5203681218851,
      -1259.1392167224028,
      771.32342877765313,
      -176.61502916214059,
      12.507343278686905,
      -0.13857109526572012,
      9.9843695780195716e-6,
      1.5056327351493116e-7
    };

    /// <summary>
    /// Returns ln |Gamma(x)|. Non-positive integers (poles) give positive infinity and NaN gives NaN.
    /// </summary>
    public static double GammaLn( double x )
    {
      if ( Double.IsNaN( x ) )
        return Double.NaN;
      if ( Double.IsInfinity( x ) )
        return Double.PositiveInfinity;
      if ( x <= 0 && x == Math.Floor( x ) )
        return Double.PositiveInfinity;
      if ( x < 0.5 )
      {
        // Reflection: Gamma(x) Gamma(1 - x) = pi / sin(pi x).
        return Math.Log( Math.PI / Math.Abs( Math.Sin( Math.PI * x ) ) ) - GammaLn( 1.0 - x );
      }
      double z = x - 1.0;
      double sum = LanczosCoeff[0];
      for ( int i = 1; i < LanczosCoeff.Length; i++ )
        sum += LanczosCoeff[i] / ( z + i );
      double t = z + LanczosG + 0.5;
      return 0.5 * Math.Log( 2.0 * Math.PI ) + ( z + 0.5 ) * Math.Log( t ) - t + Math.Log( sum );
    }

    /// <summary>
    /// Returns the dot product of two vectors of the same length.
    /// </summary>
    public static double Dot( DoubleVector a, DoubleVector b )
    {
      if ( a.Length != b.Length )
        throw new InvalidArgumentException(
          String.Format( "Dot product of vectors of different lengths, {0} and {1}.", a.Length, b.Length ) );
      double sum = 0.0;
      for ( int i = 0; i < a.Length; i++ )
        sum += a[i] * b[i];
      return sum;
    }
  }
}
