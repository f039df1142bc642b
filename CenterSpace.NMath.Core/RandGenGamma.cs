using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// Pseudorandom number generator that generates deviates from the
  /// gamma distribution. 
  /// </summary>
  /// <remarks>
  /// <para>
  /// Pseudorandom number generator that generates deviates from the
  /// gamma distribution. Constructors allow you to specify a scaling factor
  /// (<see cref="Scale"/>)for the distribution and the order (<see
  /// cref="Order"/>) of the distribution. Scale defaults to one, as does order.
  /// </para>
  /// <para>
  /// This generator uses the Mersenne twister generator by default for creating
  /// deviates. For increased speed, you can change the delegate for the uniform
  /// distribution to use a less robust (but faster) generator.
  /// </para>
  /// <para>
  /// To change the generator used, create
  /// a delegate:
  /// <code>
  /// rng.UniformDeviateMethod = new RandomNumberGenerator.UniformRandomNumber( myMethod );
  /// </code>
  /// where <c>myMethod</c> has the signature <c>double method();</c>.
  /// </para>
  /// </remarks>
  [Serializable] 
  public class RandGenGamma : RandomNumberGenerator 
  {
    private static double DEFAULT_ORDER = 1.0;
    private static double DEFAULT_SCALE = 1.0;

    #region Constructors

    /// <summary>
    /// Constructs an NMath Gamma deviate generator.
    /// </summary>
    /// <remarks>
    /// The default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>
    /// is the randomly seeded Mersenne twister.
    /// </remarks>
    public RandGenGamma() : this( DEFAULT_ORDER, DEFAULT_SCALE ) 
    { 
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator.
    /// </summary>
    /// <param name="seed">The seed for the default uniform deviate method.</param>
    public RandGenGamma( int seed ) 
      : this( DEFAULT_ORDER, DEFAULT_SCALE, seed )
    { 
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator with a given 
    /// order.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>
    /// uniform deviate method is the randomly seeded Mersenne twister.
    /// </para>
    /// </remarks>
    /// <param name="order">The order of the distribution.</param>
    public RandGenGamma( double order ) 
      : this( order, DEFAULT_SCALE ) 
    { 
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>
    /// uniform deviate method is the Mersenne twister seeded by the given
    /// seed. The scale factor defaults to one.
    /// </para>
    /// </remarks>
    /// <param name="order">The order of the distribution.</param>
    /// <param name="seed">The seed for the default uniform deviate method.</param>
    public RandGenGamma( double order, int seed )
      : this( order, DEFAULT_SCALE, seed ) 
    { 
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator with a given 
    /// scale factor. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>
    /// that is the randomly seeded Mersenne twister.
    /// </para>
    /// </remarks>
    /// <param name="order">should be greater than 0.</param>
    /// <param name="scale">should be greater than 0.</param>
    public RandGenGamma( double order, double scale )
      : this( order, scale, new UniformRandomNumber( new RandGenMTwist().NextDouble ) )
    { 
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator with a given
    /// scale factor and seed.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>
    /// is the Mersenne twister seeded by the given seed.
    /// </para>
    /// </remarks>
    /// <param name="order">should be greater than 0.</param>
    /// <param name="scale">should be greater than 0.</param>
    /// <param name="seed">The seed for the default uniform deviate method.</param>
    public RandGenGamma( double order, double scale, int seed )
      : this( order, scale, new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) )
    { 
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator with a given
    /// uniform random number generator.
    /// </summary>
    /// <remarks>
    /// The order is 1 and scale is 1.
    /// </remarks>
    /// <param name="rand">
    /// A method that generates deviates from a uniform distribution. This 
    /// method has prototype <c>double uniform();</c>
    /// </param>
    public RandGenGamma( UniformRandomNumber rand )
    : this( DEFAULT_ORDER, DEFAULT_SCALE, rand ) 
    {
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator.
    /// </summary>
    /// <remarks>
    /// Allows you to pass it a method <paramref name="rand"/> that will generate
    /// uniform deviates on the interval [0,1] to implement special purpose
    /// generators. For example, you can generate gamma deviates using
    /// statistically weak uniform deviate generators that are far faster.
    /// </remarks>
    /// <param name="order">The order of the distribution.</param>
    /// <param name="rand">
    /// A method that generates deviates from a uniform distribution. This 
    /// method has prototype <c>double uniform();</c>
    /// </param>
    public RandGenGamma( double order, UniformRandomNumber rand ) 
      : this( order, DEFAULT_SCALE, rand ) 
    {
    }

    /// <summary>
    /// Constructs an NMath Gamma deviate generator.
    /// </summary>
    /// <remarks>
    /// Allows you to pass it a method <paramref name="rand"/> that will generate
    /// uniform deviates on the interval [0,1] to implement special purpose
    /// generators. For example, you can generate gamma deviates using
    /// statistically weak uniform deviate generators that are far faster.
    /// </remarks>
    /// <param name="order">Should be greater than 0.</param>
    /// <param name="scale">Should be greater than 0.</param>
    /// <param name="rand">
    /// A method that generates deviates from a uniform distribution. This 
    /// method has prototype <c>double uniform();</c>
    /// </param>
    public RandGenGamma( double order, double scale, 
      UniformRandomNumber rand ) 
    : base( rand )
    {
      order_ = order;
      scale_ = scale;
      // The constants depend only on order, so they must be rebuilt whenever order changes.
      SetConstants();
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public RandGenGamma( SerializationInfo si, StreamingContext ctx ) 
    : base( si, ctx )
    {
      order_ = si.GetDouble( OrderName );
      scale_ = si.GetDouble( ScaleName );
      // The constants are not serialized; they are rebuilt from order.
      SetConstants();
    }

    /// <summary>
    /// A constructor that does nothing, used by Clone so that no default generator is created.
    /// </summary>
    private RandGenGamma( bool ignore ) { }

    #endregion Constructors

    #region Public Methods and Properties
    private double order_;

    /// <summary>
    /// Gets or sets the order of the distribution.
    /// </summary>
    public double Order 
    { 
      get 
      {
        return order_;
      }
      set 
      {
        order_ = value;
        SetConstants();
      }
    }

    private double scale_;

    /// <summary>
    /// Gets or sets the scale applied to the distribution.
    /// </summary>
    public double Scale
    {
      get 
      {
        return scale_;
      }
      set 
      {
        scale_ = value;
        SetConstants();
      }
    }


    /// <summary>
    /// Creates a copy of this generator.
    /// </summary>
    /// <returns>A copy of this generator</returns>
    /// <remarks>
    /// The copy will be set to the state of the original, and will produce
    /// the same deviates.
    /// </remarks>
    public override Object Clone() 
    {
      RandGenGamma clone = new RandGenGamma( false );
      clone.order_ = order_;
      clone.scale_ = scale_;
      // A uniform source whose object can be cloned is copied with its state, so the clone
      // repeats the original's deviates instead of sharing one source with it.
      if ( rand_.Target is ICloneable )
        clone.UniformDeviateMethod = (UniformRandomNumber)UniformRandomNumber.CreateDelegate( typeof(UniformRandomNumber),
          ((ICloneable)rand_.Target).Clone(), rand_.Method.Name );
      else
        clone.UniformDeviateMethod = (UniformRandomNumber)rand_.Clone();

      clone.SetConstants();
      return clone;
    }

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

      si.AddValue( OrderName, order_ );
      si.AddValue( ScaleName, scale_ );
    }

    /// <summary>
    /// Fills an array with deviates from the gamma distribution.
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
      double term; // temp holding double

      if ( order_ < 1 ) 
      {
        while ( true ) 
        {
          // Order below 1: a rejection sampler, with C = 1 + order/e splitting the draw between a
          // power branch and a log branch.
          double temp_uniform = C_ * rand_();
          if ( temp_uniform > 1 ) 
          {
            term = -Math.Log( (C_ - temp_uniform)/order_ );
            if ( rand_() <= Math.Pow( term, (order_ - 1) ) )
              break;
          }
          else 
          {
            term = Math.Pow( temp_uniform, (1/order_) );
            if ( rand_() <= Math.Exp( -term ) )
              break;
          }
        }
        // end of order < 1.0 cases for initial deviate
        return scale_*term;
      }
      else 
        if ( order_ == 1 )
          return -scale_*Math.Log( rand_() );
        else 
        { // order > 1 so use ratio of uniform methods
          while ( true ) 
          {
            double uniform1 = rand_();
            double uniform2 = rand_();

            // Order above 1: a rejection method using the log-odds of the first uniform draw, with
            // a quick squeeze test before the log test.
            double vtemp = A_*Math.Log( uniform1/( 1 - uniform1 ) );
            double xtemp = order_*Math.Exp( vtemp );
            double ztemp = uniform1*uniform1*uniform2;
            double wtemp = B_ + Q_*vtemp - xtemp;
            if ( (wtemp + D_ - T_*ztemp) >= 0 || ( wtemp >= Math.Log(ztemp) ) )
              return scale_*xtemp;
          }
        }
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
    /// Moves the generator forward by one step and returns the next
    /// deviate.
    /// </summary>
    /// <returns>The next random complex deviate.</returns>
    public override DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex( Next(), Next() );
    }
    #endregion Public Methods and Properties

    #region Private Methods

    private void SetConstants() 
    {
      const double EXP = 2.718281828459045; // e

      // For order at or below 0.5 the square root argument is at or below 0, so A_ is infinite or
      // NaN; these branch constants are used only when order is above 1.
      A_ = 1 / Math.Sqrt( 2*order_ - 1 );
      B_ = order_ - Math.Log( 4 );
      Q_ = order_ + 1 / A_;
      T_ = 4.5;
      D_ = 1 + Math.Log( T_ );
      // C_ is used only by the order below 1 branch.
      C_ = 1 + order_ / EXP;
    }

    private double A_;
    private double B_;
    private double Q_;
    private double T_;
    private double D_;
    private double C_;

    #endregion Private Methods

    #region Constants
    const string OrderName = "Order";
    const string ScaleName = "Scale";
    #endregion
  }
}
