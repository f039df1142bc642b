using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{

  /// <summary>
  /// The base class for NMath random number generators.
  /// </summary>
  /// <remarks>
  /// Generators return floating point values in the interval [0,1].
  /// </remarks>
  [Serializable]
  public abstract class RandomNumberGenerator : ICloneable, ISerializable 
  {
    #region Constructors

    /// <summary>
    /// The signature for a delegate function that returns a uniformly distributed
    /// double value between 0 and 1.
    /// </summary>
    public delegate double UniformRandomNumber();

    /// <summary>
    /// The base class for NMath random number generators.
    /// </summary>
    /// <remarks>
    /// Generators return floating point values in the interval [0,1].
    /// </remarks>
    protected RandomNumberGenerator() { }

    /// <summary>
    /// The base class for NMath random number generators.
    /// </summary>
    /// <remarks>
    /// Generators return floating point values in the interval [0,1].
    /// This constructor takes a method that generates deviates from a 
    /// uniform distribution. Such a method must have prototype: 
    /// <c>double uniform();</c>. This method is executed repeatedly to
    /// generate deviates for your distribution.
    /// </remarks>
    protected RandomNumberGenerator( UniformRandomNumber r ) 
    {
      UniformDeviateMethod = r;
    }


    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public RandomNumberGenerator( SerializationInfo si, StreamingContext ctx ) 
    {
      // The uniform source is the only state stored here; subclasses read their own parameters
      // after this.
      UniformDeviateMethod = (UniformRandomNumber)si.GetValue( RandName, typeof( UniformRandomNumber ) );
    }

    #endregion const

    #region Uniform deviates method

    protected UniformRandomNumber rand_;

    /// <summary>
    /// The method for generating uniform deviates that the distribution function
    /// uses.
    /// </summary>
    /// <remarks>
    /// This method has prototype: <c>double uniformDeviateMethod(  );</c>
    /// </remarks>
    /// <value>
    /// The method for generating uniform deviates that the distribution function
    /// uses.
    /// </value>
    public UniformRandomNumber UniformDeviateMethod {
      get {
        return rand_;
      }
      set {
        rand_ = value; 
      }
    }
    #endregion

    #region ICloneable Members
    /// <summary>
    /// Creates a copy of this generator.
    /// </summary>
    public abstract Object Clone();

    #endregion

    #region Fill Methods

    /// <summary>
    /// Fills an array with deviates from the given distribution.
    /// </summary>
    /// <param name="v">The array to fill.</param>
    public void Fill( float[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        v[i] = NextFloat();
      }
    }

    /// <summary>
    /// Fills an array with deviates from the given distribution.
    /// </summary>
    /// <param name="v">The array to fill.</param>
    public virtual void Fill( double[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        v[i] = NextDouble();
      }
    }

    /// <summary>
    /// Fills a complex array with deviates from the given distribution.
    /// </summary>
    /// <param name="v">The complex array to fill.</param>
    public void Fill( FloatComplex[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        v[i] = NextFloatComplex();
      }
    }

    /// <summary>
    /// Fills a complex array with deviates from the given distribution.
    /// </summary>
    /// <param name="v">The complex array to fill.</param>
    public virtual void Fill(DoubleComplex[] v )
    {
      for ( int i = 0; i < v.Length; i++ )
      {
        v[i] = NextDoubleComplex();
      }
    }
    #endregion

    #region NextXXX Methods

    /// <summary>
    /// Retrieves the next random deviate.
    /// </summary>
    public virtual float NextFloat()
    {
      return (float)NextDouble();
    }

    /// <summary>
    /// Retrieves the next random complex deviate.
    /// </summary>
    public FloatComplex NextFloatComplex()
    {
      return new FloatComplex(NextFloat(), NextFloat());
    }

    /// <summary>
    /// Retrieves the next random complex deviate.
    /// </summary>
    public virtual DoubleComplex NextDoubleComplex()
    {
      return new DoubleComplex( NextDouble(), NextDouble() );
    }

    /// <summary>
    /// Retrieves the next random deviate.
    /// </summary>
    public abstract double NextDouble();

    #endregion

    #region Reset
    /// <summary>
    /// Resets the generator (with a given seed), if applicable to the UniformDeviateMethod.
    /// </summary>
    public bool Reset( int seed )
    {
      // A static method has a null Target, so such a source is never reset and false is returned.
      object uniformRand = rand_.Target;

      if ( uniformRand == null ) 
        return false;

      Type uniformType = uniformRand.GetType();

      Type[] types = new Type[] { typeof( Int32 ) };
      // Looks for a public Initialize(int) method on the object behind the delegate; a missing
      // method or one that does not return void makes this return false without invoking anything.
      MethodInfo resetMethod = uniformType.GetMethod( ResetMethodName, types );

      if ( resetMethod == null ) 
        return false;

      Type returnType = resetMethod.ReturnType;

      if ( ! returnType.Equals( typeof( void ) ) ) 
        return false;

      object[] method_args = new object[] { seed }; 
      resetMethod.Invoke( uniformRand, method_args );
      return true;
    }

    /// <summary>
    /// Resets the generator, if applicable to the UniformDeviateMethod.
    /// </summary>
    public bool Reset()
    {
      object uniformRand = rand_.Target;

      if ( uniformRand == null ) 
        return false;

      Type uniformType = uniformRand.GetType();

      // The parameterless overload looks for Initialize() with no arguments under the same rules.
      Type[] types = new Type[] {  };
      MethodInfo resetMethod = uniformType.GetMethod( ResetMethodName, types );

      if ( resetMethod == null ) 
        return false;

      Type returnType = resetMethod.ReturnType;

      if ( ! returnType.Equals( typeof( void ) ) ) 
        return false;

      resetMethod.Invoke( uniformRand, null ); 
      return true;
    }
    #endregion
  
    // gamma log function needed by distribution functions

    static private double[] cof = 
    {
      76.18009172947146, 
      -86.50532032941678,
      24.01409824083091, 
      -1.231739572450155,
      0.1208650973866179e-2,
      -0.5395239384953e-5
    };

    /// <summary>
    /// Returns ln Gamma(xx) from a fixed six-term series; xx must be positive because the last step
    /// takes Math.Log of ser/xx.
    /// </summary>
    static protected double gammln( double xx ) 
    {
      double ser, tmp, x;
      x = xx;
      tmp = x;
      tmp += 5.5;
      tmp -= (x + 0.5)*Math.Log( tmp );
      ser = 1.000000000190015;
      for ( int j = 0; j <= 5; j++ ) 
        ser += cof[j]/(x += 1);
      return -tmp + Math.Log(2.5066282746310005*ser/xx);
    }

    /// <summary>
    /// Adds serializtion data to the provided <c>SerializationInfo</c>
    /// object.
    /// </summary>
    /// <param name="si">A <c>SerializationInfo</c> object to contain
    /// the serialization data.</param>
    /// <param name="ctx"><para>A streaming context object. The context is
    /// unimportant during serialization.</para></param>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( RandName, rand_, typeof( UniformRandomNumber ) );
    }

    #region Constants
    const string ResetMethodName = "Initialize";
    const string RandName = "Random";
    #endregion
  }
}
