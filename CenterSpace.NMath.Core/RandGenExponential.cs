using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Pseudorandom number generator that generates 
  /// deviates from the exponential distribution.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Pseudorandom number generator that generates 
  /// deviates from the exponential distribution.
  /// Constructors allow you to specify lambda for
  /// the function. Lambda must be greater than 0.
  /// By default this generator uses the Mersenne twister 
  /// generator to create deviates. For increased speed, 
  /// change the delegate for the uniform distribution 
  /// to use a less robust (but faster) generator.
  /// </para>
  /// <para>
  /// To change the generator used, create
  /// a delegate:
  /// <code>
  /// rng.UniformDeviateMethod = new RandomNumberGenerator.UniformRandomNumber( myMethod );
  /// </code>
  /// where <c>myMethod</c> has the signature <c>double method();</c>.
  /// </para>
  ///</remarks>
  [Serializable] 
  public class RandGenExponential : RandomNumberGenerator 
  {
    #region Constructors

    private static double DEFAULT_LAMBDA = 1.0;


    /// <summary>
    /// Initializes a new NMath exponential deviate generator.
    /// </summary>
    /// <remarks>
    /// This generator's default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>  
    /// is the randomly seeded Mersenne twister, and lambda is 1.0.
    /// </remarks>
    public RandGenExponential() 
    : this( DEFAULT_LAMBDA )
    {
    }

    /// <summary>
    /// Initializes a new NMath exponential deviate generator.
    /// </summary>
    /// <remarks>
    /// The default uniform deviate method 
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/> is the 
    /// Mersenne twister seeded with the given seed.
    /// The default lambda is 1.0.
    /// </remarks>
    /// <param name="seed">The seed for the default uniform deviate method.</param>
    public RandGenExponential( int seed ) 
    : this( DEFAULT_LAMBDA, seed )
    {
    }

    /// <summary>
    /// Constructs an NMath exponential deviate generator.
    /// </summary>
    /// <remarks>
    /// This generator's default uniform deviate method 
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/> is the randomly 
    /// seeded Mersenne twister.
    /// </remarks>
    /// <param name="lambda">
    /// Lambda must be greater than 0.
    /// </param>
    public RandGenExponential( double lambda ) 
    : this( lambda, new UniformRandomNumber( new RandGenMTwist().NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs an NMath exponential deviate generator.
    /// </summary>
    /// <remarks>
    /// The default uniform deviate method 
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>
    /// is the Mersenne twister seeded with the given seed.
    /// </remarks>
    /// <param name="lambda">
    /// Lambda must be greater than 0.
    /// </param>
    /// <param name="seed">
    /// The seed for the default uniform deviate method.
    /// </param>
    public RandGenExponential( double lambda, int seed ) 
    : this( lambda, new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs an NMath exponential deviate generator with a
    /// given uniform deviate method.
    /// </summary>
    /// <remarks>
    /// The default lambda is 1.0.
    /// </remarks>
    /// <param name="rand">
    /// A method that generates deviates from a uniform distribution. This 
    /// method has prototype <c>double uniform();</c>
    /// </param>
    public RandGenExponential( UniformRandomNumber rand ) 
    : this( DEFAULT_LAMBDA, rand )
    {
    }

    /// <summary>
    /// Constructs an NMath exponential deviate generator.
    /// </summary>
    /// <remarks>
    /// This constructor allows you to pass it a method <paramref name="rand"/> that
    /// generates uniform deviates on the interval [0,1] in order to implement
    /// special purpose generators. For example you can generate exponential
    /// deviates using statistically weak uniform deviate generators that are far
    /// faster.
    /// </remarks>
    /// <param name="lambda">
    /// Lambda must be greater than 0.
    /// </param>
    /// <param name="rand">
    /// A method that generates deviates from a uniform distribution. This 
    /// method has prototype <c>double uniform();</c>
    /// </param>
    public RandGenExponential( double lambda, 
      UniformRandomNumber rand ) 
    : base( rand )
    {
      lambda_ = lambda;
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public RandGenExponential( SerializationInfo si, StreamingContext ctx ) 
    : base( si, ctx )
    {
      lambda_ = si.GetDouble( LambdaName );
    }

    #endregion Constructors

    #region Public Methods and Properties

    private double lambda_ = 1.0;

    /// <summary>
    /// The parameter lambda.
    /// </summary>
    /// <value>
    /// The parameter lambda. Defaults to 1.
    /// </value>
    public double Lambda 
    { 
      get
      {
        return lambda_;
      }
      set 
      {
        lambda_ = value; 
      }
    }

    /// <summary>
    /// Creates a copy of this generator.
    /// </summary>
    /// <returns>A copy of this generator.</returns>
    /// <remarks>
    /// The copy will be set to the state of the original, and will produce
    /// the same deviates.
    /// </remarks>
    public override Object Clone() 
    {
      // The parameterless constructor builds a new Mersenne twister here; it is replaced below, so
      // creating the copy costs one extra generator.
      RandGenExponential clone = new RandGenExponential();
      clone.lambda_ = lambda_;

      // An instance source that can be cloned is copied, so the clone has its own state and
      // repeats the original's sequence instead of sharing it.
      if ( rand_.Target != null && rand_.Target is ICloneable ) 
      {
        // delegate has an instance method, so we need to clone it
          
        clone.UniformDeviateMethod = 
          (UniformRandomNumber)UniformRandomNumber.CreateDelegate(typeof(UniformRandomNumber), 
            ((ICloneable)rand_.Target).Clone(),
            rand_.Method.Name); 
      }
      else // delegate has a static method
        clone.UniformDeviateMethod = (UniformRandomNumber)rand_.Clone();

      return clone;
    }

    /// <summary>
    /// Fills an array with deviates from the exponential distribution.
    /// </summary>
    /// <param name="v">The array to fill.</param>
    public override void Fill( double[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        v[i] = Next();
      }
    }

    /// <summary>
    /// Moves the generator forward by one step and returns the next
    /// deviate.
    /// </summary>
    /// <returns>The next random deviate.</returns>
    public double Next() 
    {
      // The maps to u and back to v give the same value as the uniform draw, so v is the draw
      // itself.
      double u = 2 * rand_() - 1;
      double v = (u + 1 ) / 2;
      // Inverse CDF -ln(v)/lambda; a draw of exactly 0 gives +infinity, and lambda at 0 or below
      // is not rejected.
      return -Math.Log( v )/lambda_;
    }

    /// <summary>
    /// Moves the generator forward by one step and returns the next
    /// deviate.
    /// </summary>
    /// <returns>The next random deviate.</returns>
    public override double NextDouble()
    {
      return Next();
    }

    /// <summary>
    /// Retrieves the next random complex deviate.
    /// </summary>
    /// <returns>The next random complex deviate.</returns>
    public override DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex( Next(), Next() );
    }
    #endregion Public Methods and Properties

    #region IRandomGenerator Members
    /// <summary>
    /// Adds serialization data to the provided <c>SerializationInfo</c>
    /// object.
    /// </summary>
    /// <param name="si">A <c>SerializationInfo</c> object to contain
    /// the serialization data.</param>
    /// <param name="ctx">A streaming context object. The context is
    /// unimportant during serialization.</param>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );

      si.AddValue( LambdaName, lambda_ );
    }

    #endregion IRandomGenerator Members
    #region Constants
    const string LambdaName = "Lambda";
    #endregion
  }

}
