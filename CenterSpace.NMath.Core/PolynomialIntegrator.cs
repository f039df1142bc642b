using System;
using System.Runtime.Serialization;

#pragma warning disable 1591

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// Computes the definite integral of a polynomial.
  /// </summary>
  [Serializable]
  public class PolynomialIntegrator : IIntegrator, ICloneable, ISerializable {
  
    /// <summary>
    /// Initializes a new instance of the PolynomialIntegrator class.
    /// </summary>
    public PolynomialIntegrator() { }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public PolynomialIntegrator( SerializationInfo si, StreamingContext ctx )
    : this() { }

    /// <summary>
    /// Computes the definite integral of a polynomial in the closed interval [a,b],
    /// using the anti-derivative.
    /// </summary>
    /// <param name="function">The <see cref="Polynomial"/> to integrate.</param>
    /// <param name="a">The lower end point.</param>
    /// <param name="b">The upper end point.</param> 
    /// <returns>The anti-derivative at b minus the anti-derivative at a.</returns>
    public double Integrate( OneVariableFunction function, double a, 
      double b ) 
    {
      // Only Polynomial is accepted, because it takes the exact antiderivative from the
      // coefficients.
      if ( function is Polynomial == false ) 
      {
        String msg = "Cannot use PolynomialIntegrator on non-polynomial function object.";
        throw new InvalidArgumentException ( msg );
      }

      Polynomial anti = ((Polynomial)function).AntiDerivative();
      // a greater than b is allowed and gives the negative of the integral over [b, a].
      return anti.Evaluate(b) - anti.Evaluate(a);
    }

    /// <summary>
    /// Creates a copy of this integrator.
    /// </summary>
    /// <returns>A copy of this integrator.</returns>
    public Object Clone() 
    {
      return new PolynomialIntegrator();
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
