// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds the complex number value types DoubleComplex and FloatComplex
// (a real and an imaginary part, in double or single precision).
using System;
using System.Globalization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A complex number with double precision parts.
  /// </summary>
  [Serializable]
  public struct DoubleComplex
  {
    /// <summary>The real part.</summary>
    public double Real;
    /// <summary>The imaginary part.</summary>
    public double Imag;

    public DoubleComplex( double real, double imag )
    {
      Real = real;
      Imag = imag;
    }

    public override string ToString()
    {
      return String.Format( CultureInfo.InvariantCulture, "({0},{1})", Real, Imag );
    }
  }

  /// <summary>
  /// A complex number with single precision parts.
  /// </summary>
  [Serializable]
  public struct FloatComplex
  {
    /// <summary>The real part.</summary>
    public float Real;
    /// <summary>The imaginary part.</summary>
    public float Imag;

    public FloatComplex( float real, float imag )
    {
      Real = real;
      Imag = imag;
    }

    public override string ToString()
    {
      return String.Format( CultureInfo.InvariantCulture, "({0},{1})", Real, Imag );
    }
  }
}
