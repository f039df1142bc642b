using System;
using System.Runtime.Serialization;

#pragma warning disable 1591

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// Computes the derivative of a polynomial.
  /// </summary>
  [Serializable]
  public class PolynomialDifferentiator : IDifferentiator, ICloneable, ISerializable {
  
    /// <summary>
    /// Initializes a new instance of the PolynomialDifferentiator class.
    /// </summary>
    public PolynomialDifferentiator() { }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public PolynomialDifferentiator( SerializationInfo si, StreamingContext ctx )
    : this() { }

    /// <summary>
    /// Creates a copy of this differentiator.
    /// </summary>
    /// <returns>A copy of this differentiator.</returns>
    public Object Clone() 
    {
      return new PolynomialDifferentiator();
    }

    /// <summary>
    /// Computes the derivative of a polynomial at a given value.
    /// </summary>
    /// <remarks>
    /// Use <see cref="Polynomial.Derivative"/> to find the derivative of
    /// the polynomial.
    /// </remarks>
    public double Differentiate( OneVariableFunction f, double x ) 
    {
      // Only Polynomial is accepted, because it takes the exact derivative from the coefficients.
      if ( f is Polynomial == false ) 
      {
        String msg = "Cannot use PolynomialDifferentiator on non-polynomial function object.";
        throw new InvalidArgumentException ( msg );
      }

      // The derivative polynomial is rebuilt on every call, so calling this many times on the same
      // function repeats that work.
      Polynomial d = ((Polynomial)f).Derivative();
      return d.Evaluate( x );
    }

    /// <summary>
    /// Adds serialization data to the provided SerializationInfo object.
    /// </summary>
    /// <param name="si">A SerializationInfo object to contain the
    /// serialization data.</param> 
    /// <param name="ctx">A streaming context object. The context is unimportant
    /// during serialization.</param>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx ) 
    {
    }
  }
}
