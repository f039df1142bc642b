// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds OneVariableFunction (a function of one double, with the
// integrator and differentiator used to integrate and differentiate it) and the IIntegrator and
// IDifferentiator interfaces such helpers implement.
using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Computes the definite integral of a function over [a, b].
  /// </summary>
  public interface IIntegrator
  {
    double Integrate( OneVariableFunction function, double a, double b );
  }

  /// <summary>
  /// Computes the derivative of a function at a point.
  /// </summary>
  public interface IDifferentiator
  {
    double Differentiate( OneVariableFunction function, double x );
  }

  /// <summary>
  /// A function of one variable, held as a delegate, together with the integrator and
  /// differentiator that <see cref="Integrate"/> and <see cref="Differentiate"/> use. Subclasses
  /// such as Polynomial set the protected fields themselves.
  /// </summary>
  [Serializable]
  public class OneVariableFunction : ICloneable, ISerializable
  {
    protected const string FunctionName = "Function";
    protected const string IntegratorName = "Integrator";
    protected const string DifferentiatorName = "Differentiator";

    protected NMathFunctions.DoubleUnaryFunction function_;
    protected IIntegrator integrator_;
    protected IDifferentiator differentiator_;

    /// <summary>
    /// Constructs a function with no delegate, integrator or differentiator; a subclass sets them.
    /// </summary>
    public OneVariableFunction() { }

    /// <summary>
    /// Constructs a function that evaluates the given delegate. It has no integrator or
    /// differentiator until they are set.
    /// </summary>
    public OneVariableFunction( NMathFunctions.DoubleUnaryFunction function )
    {
      function_ = function;
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    protected OneVariableFunction( SerializationInfo si, StreamingContext ctx )
    {
      function_ = (NMathFunctions.DoubleUnaryFunction)si.GetValue( FunctionName, typeof( NMathFunctions.DoubleUnaryFunction ) );
      integrator_ = (IIntegrator)si.GetValue( IntegratorName, typeof( IIntegrator ) );
      differentiator_ = (IDifferentiator)si.GetValue( DifferentiatorName, typeof( IDifferentiator ) );
    }

    /// <summary>The delegate that computes the function.</summary>
    public NMathFunctions.DoubleUnaryFunction Function
    {
      get { return function_; }
      set { function_ = value; }
    }

    /// <summary>The integrator <see cref="Integrate"/> uses.</summary>
    public IIntegrator Integrator
    {
      get { return integrator_; }
      set { integrator_ = value; }
    }

    /// <summary>The differentiator <see cref="Differentiate"/> uses.</summary>
    public IDifferentiator Differentiator
    {
      get { return differentiator_; }
      set { differentiator_ = value; }
    }

    /// <summary>
    /// Returns f(x).
    /// </summary>
    public double Evaluate( double x )
    {
      if ( function_ == null )
        throw new NMathException( "The function has no delegate to evaluate." );
      return function_( x );
    }

    /// <summary>
    /// Returns a new vector holding f at each element of x.
    /// </summary>
    public DoubleVector Evaluate( DoubleVector x )
    {
      DoubleVector y = new DoubleVector( x.Length );
      for ( int i = 0; i < x.Length; i++ )
        y[i] = Evaluate( x[i] );
      return y;
    }

    /// <summary>
    /// Returns the integral of f over [a, b] computed by the <see cref="Integrator"/>.
    /// </summary>
    public double Integrate( double a, double b )
    {
      if ( integrator_ == null )
        throw new NMathException( "The function has no integrator." );
      return integrator_.Integrate( this, a, b );
    }

    /// <summary>
    /// Returns f'(x) computed by the <see cref="Differentiator"/>.
    /// </summary>
    public double Differentiate( double x )
    {
      if ( differentiator_ == null )
        throw new NMathException( "The function has no differentiator." );
      return differentiator_.Differentiate( this, x );
    }

    /// <summary>
    /// Returns a copy sharing the delegate, integrator and differentiator.
    /// </summary>
    public virtual object Clone()
    {
      OneVariableFunction f = new OneVariableFunction( function_ );
      f.integrator_ = integrator_;
      f.differentiator_ = differentiator_;
      return f;
    }

    /// <summary>
    /// Adds the delegate, integrator and differentiator to the serialization data.
    /// </summary>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( FunctionName, function_, typeof( NMathFunctions.DoubleUnaryFunction ) );
      si.AddValue( IntegratorName, integrator_, typeof( IIntegrator ) );
      si.AddValue( DifferentiatorName, differentiator_, typeof( IDifferentiator ) );
    }
  }
}
