using System;
using System.Runtime.Serialization;
using System.Text;

#pragma warning disable 1591

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// One variable (single input) polynomial function object.
  /// </summary>
  /// 
  /// <remarks>
  /// A polynomial is a mathematical expression with terms constructed 
  /// from constants and a single variable whose exponents are all whole numbers. 
  /// For example, <c>x^4 - 3 x^3 + (12/17) x^2 - 6</c> is a polynomial 
  /// in the one variable <c>x</c>.
  ///
  /// <para>
  /// Polynomials are ubiquitous in numerical code. Therefore, the
  /// polynomial support is a feature rich and fast implementation. In
  /// fact, it works with all the features of any single variable function. You
  /// can perform arithmetic, integration, differentiation, root finding, and
  /// optimization on polynomials.
  /// </para>
  ///
  /// <para>
  /// The class has methods for common polynomial operations. Arithmetic
  /// operations have also been overloaded for polynomials, so that you can add,
  /// subtract, multiply or divide a polynomial by another polynomial, or by a
  /// constant.  Other methods include integrating and differentiating the
  /// polynomial to produce another polynomial, extracting the coefficient
  /// vector, evaluating the polynomial, or converting it to a string.
  /// </para>
  /// 
  /// <para>
  /// The constructors include constructing from the coefficients, or from a set
  /// of x and y coordinates that determine the polynomial function. If x and y
  /// coordinates are given, the polynomial is computed that your function
  /// interpolates your (x,y) coordinate pairs. Use the Polynomial(xCoordinate,
  /// function) constructor to create polynomials from exisitng mathematical
  /// functions. For example, <see cref="Trig.Cos(double)"/> is a
  /// one variable math function, so you can create a fifth degree polynomial
  /// approximation to the cosine function between zero and pi.
  /// </para>
  /// 
  /// <para>Example: Add two polynomials.</para>
  /// 
  /// <code>
  /// using System;
  /// using CenterSpace.NMath.Core;
  /// 
  /// namespace CenterSpace.NMath.Examples.CSharp
  /// {
  ///   class PolynomialExample 
  ///   {
  ///     static void Main() 
  ///     {
  ///       // Create two polynomials, x^4 + 2
  ///       // and 3 x^3 - 4 x^2 - x + 3
  ///       Polynomial a = new Polynomial( new DoubleVector( 2., 0, 0, 0, 1 ) );
  ///       Polynomial b = new Polynomial( new DoubleVector( 3, -1, -4, 3, 0 ) );
  /// 
  ///       // Add them 
  ///       Polynomial cSum = a + b;
  /// 
  ///       // Display the results.
  ///       Console.WriteLine( "a + b = {0}", cSum );
  ///     }
  ///   }
  /// }
  /// </code>
  /// </remarks>
  [Serializable]
  public class Polynomial : OneVariableFunction 
	{
    private const string CoefficientsName = "Coefficients";

    private DoubleVector coefficients_;
  
		/// <summary>
    /// Constructs a zero degree <c>Polynomial</c>.
		/// </summary>
		public Polynomial() 
		{ 
			// A single zero coefficient, so the default object is the constant polynomial 0.
			coefficients_ = new DoubleVector( 1 );
      Init();
		}

		/// <summary>
    /// Constructs a polynomial with the given coefficients.
		/// </summary>
    /// <param name="coefficients">A <c>DoubleVector</c> with polynomial coefficients.</param>
		public Polynomial( DoubleVector coefficients ) 
		{
			// An empty vector would leave no leading coefficient, and EvaluatePoly reads the last
			// element, so it is rejected here.
			if ( coefficients.Length == 0 )
			{
				String msg = "Polynomial cannot be constructed from an empty coefficient vector.";
				throw new InvalidArgumentException( msg );
			}

			// Cloned so later changes to the caller's vector cannot alter this polynomial.
			coefficients_ = (DoubleVector)coefficients.Clone();
      Init();
		}

		/// <summary>
    /// Constructs a polynomial that fits the given (x,y) points.
		/// </summary>
    /// <param name="xCoord"><c>DoubleVector</c> of x coordiantes.</param>
    /// <param name="yCoord">DoubleVector of y coordiantes.</param>
		public Polynomial( DoubleVector xCoord, DoubleVector yCoord ) 
		{
	    if ( xCoord.Length == 0 || yCoord.Length == 0 ) 
      {
        const string msg = "Polynomial cannot be constructed. No points to interpolate.";
        throw new InvalidArgumentException( msg );
      }

      if (xCoord.Length != yCoord.Length) 
      {
        string msg = 
          String.Format("Polynomial contructor: Number of x-coordinates, {0}, is not equal to the number of y-coordinates, {1}.",
            xCoord.Length, yCoord.Length ); 
        throw new InvalidArgumentException( msg );
      }

      // The y values are copied because InterpCoeff overwrites the vector in place, turning values
      // into coefficients.
      coefficients_ = (DoubleVector)yCoord.Clone();
      
      Init();
      // Init must come first only for the function delegate; the coefficients are final after
      // InterpCoeff returns. With n points the degree is at most n-1.
      InterpCoeff( xCoord, coefficients_ );
	  }

    /// <summary>
    /// Constructs a polynomial that interpolates the given function object 
    /// at the specified points.
    /// </summary>
    /// <remarks>
    /// The polynomial will exactly fit the function evaluated at the given
    /// points, but may deviate elsewhere. The polynomial degree is <c>xCoord.Length-1</c>.
    /// </remarks>
    /// <param name="xCoord">An array of x-coordinates.</param>
    /// <param name="function">A one variable function object.</param>
    public Polynomial( DoubleVector xCoord, OneVariableFunction function )
    {
	    if ( xCoord.Length == 0 ) 
      {
        const string msg = "Polynomial cannot be constructed. No points to interpolate.";
        throw new InvalidArgumentException( msg );
      }

      // Evaluate returns a new vector holding f(x) at each point; InterpCoeff then converts it in
      // place into coefficients.
      coefficients_ = function.Evaluate( xCoord );
      
      Init();
      InterpCoeff( xCoord, coefficients_ );
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public Polynomial( SerializationInfo si, StreamingContext ctx ) 
    {
      integrator_ = (IIntegrator)si.GetValue( IntegratorName, typeof(IIntegrator) );
      differentiator_ = (IDifferentiator)si.GetValue( DifferentiatorName, typeof(IDifferentiator) );
      coefficients_ = (DoubleVector)si.GetValue( CoefficientsName, typeof(DoubleVector) );
      
      // The delegate is not serialized, so it is rebuilt here to bind to this instance's
      // EvaluatePoly.
      function_ = new NMathFunctions.DoubleUnaryFunction( this.EvaluatePoly );
    }

		/// <summary>
		/// Gets or sets the polynomial coefficients.
		/// </summary>
    /// <remarks>
    /// The polynomial coefficients are ordered from lowest degree to highest,
    /// so that <c>coeff[0] + coeff[1] x   + coeff[2] x^2 + ... + coeff[n] x^n</c> is 
    /// the representation of the polynomial.</remarks>
    /// <value>A DoubleVector.</value>
		public DoubleVector Coeff 
		{
			get 
			{
				// Returns the stored vector itself, so writes through it change this polynomial;
				// the setter, by contrast, clones.
				return coefficients_;
			}
      set
      {
        coefficients_ = (DoubleVector)value.Clone();
      }
		}

    /// <summary>
    /// Gets the degree of the polynomial.
    /// </summary>
    /// <value>An int.</value>
    public int Degree 
    {
      get 
      {
        int deg = coefficients_.Length - 1;
        int i = 1;

        // Counts trailing zero coefficients down from the top but never below index 0, so the zero
        // polynomial reports degree 0. Example: {1, 2, 0, 0} gives degree 1.
        while ( i < coefficients_.Length && coefficients_[coefficients_.Length-i++] == 0 )
          deg--;
        
        return deg;
      }
    }

    /// <summary>
    /// Returns the anti-derivative of a polynomial.
    /// </summary>
    /// <remarks>
    /// The anti-derivative is the polynomial obtained by adding zero to the original
    /// polynomial's constant term, and dividing each of the remaining
    /// coefficients by the degree of that term.</remarks>
    public Polynomial AntiDerivative() 
    {
      // One slot longer than the input because integration raises each exponent by one; the
      // constant of integration is taken as 0.
      DoubleVector antiCoeff = new DoubleVector( coefficients_.Length + 1 );
      antiCoeff[0] = 0.0;

      for ( int i = 1; i < antiCoeff.Length; i++ )
        antiCoeff[i] = 1.0/i * coefficients_[i-1];

      return new Polynomial( antiCoeff );
    }

    /// <summary>
    /// Creates a copy of this object.
    /// </summary>
    override public object Clone() 
    {
      return new Polynomial( coefficients_ );
    }

    /// <summary>
    /// Differentiates a polynomial and returns the polynomial representing
    /// the result.
    /// </summary>
    /// <remarks>
    /// The derivative of a polynomial is the polynomial obtained by subtracting
    /// one from the exponent of each monomial, then multiplying each monomial by its
    /// exponent.
    /// </remarks>
    public Polynomial Derivative() 
    {
      DoubleVector derivCoeff; 
      // A constant has derivative 0, kept as a one-element vector because the constructor rejects
      // an empty one.
      if ( coefficients_.Length == 1 ) 
      {
        derivCoeff = new DoubleVector( 1 );
      }
      else 
      {
        derivCoeff = new DoubleVector( coefficients_.Length-1 );

        for ( int i = 1; i < coefficients_.Length; i++ )
         derivCoeff[i-1] = coefficients_[i] * i;
      }

      return new Polynomial( derivCoeff );
    }

    /// <summary>
    /// Determines whether two polynomials have the same coefficients.
    /// </summary>
    public override bool Equals( object o ) 
    {
      if ( o == null || o.GetType() != GetType() ) 
        return false;

      Polynomial p = (Polynomial) o;

      // Coeff returns a DoubleVector, so this uses whatever == DoubleVector defines, not the
      // Polynomial operator.
      return p.Coeff == coefficients_;
    }
    
    /// <summary>
    /// Gets the hash code for this object.
    /// </summary>
    public override int GetHashCode() 
    {
      return coefficients_.GetHashCode();
    }

    /// <summary>
    /// Adds serialization data to the provided <c>SerializationInfo</c>
    /// object.
    /// </summary>
    /// <param name="si">A <c>SerializationInfo</c> object to contain
    /// the serialization data.</param>
    /// <param name="ctx"><para>A streaming context object. The context is
    /// unimportant during serialization.</para></param>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( DifferentiatorName, differentiator_, typeof( IDifferentiator ) );
      si.AddValue( IntegratorName, integrator_, typeof( IIntegrator ) );
      si.AddValue( CoefficientsName, coefficients_, typeof( DoubleVector ) );
    }

		/// <summary>
		/// Reduces a polynomial by eliminating zero coefficients with higher
		/// indices than the leading coefficient.
		/// </summary>
		/// <returns>This reduced polynomial.</returns>
    public Polynomial Reduce() 
    {
			// Drops trailing zero coefficients in place, so it changes this object and does not
			// make a copy; {1, 2, 0} becomes {1, 2}.
			coefficients_ = coefficients_[ new Slice( 0, Degree+1 ) ];
      return this;
    }

    /// <summary>
    /// Converts the Polynomial to a string.
    /// </summary>
    /// <returns>A string representation of the polynomial.</returns>
    public override string ToString() 
    {
      return ToString( null );
    }

    /// <summary>
    /// Converts the Polynomial to a string given a format string.
    /// </summary>
    /// <param name="format">The format for the polynomial coefficients.</param>
    /// <returns>A string representation of the polynomial formatted with
    /// the provided format specifier.</returns>
    public string ToString( string format ) 
    {
      StringBuilder buf = new StringBuilder();

      for ( int i = coefficients_.Length-1; i >= 0; i-- ) 
      {
        if ( coefficients_[i] != 0.0 ) 
        {
          // A separator goes before every nonzero term except the leading one, which is the first
          // one printed.
          if ( i != Degree ) buf.Append( " + " );

          // Without a format, a coefficient of -1 or 1 on an x term prints as just the sign or
          // nothing, so -1x^2 is written -x^2.
          if ( i > 0 && coefficients_[i] == -1.0 && format == null ) 
            buf.Append( "-" );
          else if ( ! (i > 0 && coefficients_[i] == 1.0 && format == null) )
            buf.Append( coefficients_[i].ToString( format ) );

          if ( i > 1 )
            buf.Append( "x^" + i );
          else if( i == 1 ) 
            buf.Append( "x" );
        }
      }

      // Turns a plus followed by a negative coefficient into a minus, so "x + -3" becomes "x - 3".
      buf.Replace( "+ -", "- " );

      // All coefficients zero writes nothing in the loop, so "0" is written instead.
      if ( buf.Length == 0 )
        buf.Append( "0" );

      return buf.ToString();
    }

    protected double EvaluatePoly( double x ) 
    {
      // Horner's scheme, working down from the highest coefficient. Example: {1, 2, 3} at x = 2
      // gives (3*2 + 2)*2 + 1 = 17.
      double y = coefficients_[ coefficients_.Length-1 ];
      for ( int i = ( coefficients_.Length - 2 ); i >= 0; i-- ) 
         y = y*x + coefficients_[i];

      return y;
    }

    private void Init()
    {
      function_ = new NMathFunctions.DoubleUnaryFunction( this.EvaluatePoly );
      // The exact integrator and differentiator replace any general numeric ones, because both
      // work from the coefficients.
      integrator_ = new PolynomialIntegrator();
      differentiator_ = new PolynomialDifferentiator();
    }
    
    public static Polynomial Negate( Polynomial p ) 
    {
      return -p;
    }

    public static Polynomial Add( Polynomial p, Polynomial q ) 
    {
      return p + q;
    }

    public static Polynomial Add( double s, Polynomial p ) 
    {
      return s + p;
    }

    public static Polynomial Add( Polynomial p, double s ) 
    {
      return p + s;
    }
		
    public static Polynomial Subtract( Polynomial p, Polynomial q ) 
    {
      return p - q;
    }

    public static Polynomial Subtract( double s, Polynomial p ) 
    {
      return s - p;
    }

    public static Polynomial Subtract( Polynomial p, double s ) 
    {
      return p - s;
    }

    public static Polynomial Multiply( Polynomial p, Polynomial q ) 
    {
      return p * q;
    }

    public static Polynomial Multiply( double s, Polynomial p ) 
    {
      return s * p;
    }

    public static Polynomial Multiply( Polynomial p, double s ) 
    {
      return p * s;
    }

    public static Polynomial Divide( Polynomial p, double s ) 
    {
      return p / s;
    }

    public static Polynomial operator -( Polynomial p ) 
    { 
      return new Polynomial( -p.Coeff );
    }

    public static bool operator ==( Polynomial p, Polynomial q ) 
    {
      // Compares with ReferenceEquals because writing p == null here would call this operator
      // again.
      if ( Object.ReferenceEquals( p, null ) ) // avoid infinite recursion
        return Object.ReferenceEquals( q, null );

      return p.Equals( q );
    }

    public static bool operator !=( Polynomial p, Polynomial q ) 
    { 
      return !(p == q);
    }

    public static Polynomial operator +( Polynomial p, Polynomial q ) 
    {
      Polynomial ret;

      if ( p.Coeff.Length >= q.Coeff.Length ) 
      {
        DoubleVector B = new DoubleVector( p.Coeff.Length );
        // The shorter coefficient vector is zero-padded to the longer length so the two can be
        // added element by element.
        B[new Range(0, q.Coeff.Length-1)] = q.Coeff;
        ret = new Polynomial( B + p.Coeff );
      }
      else
      {
        DoubleVector A = new DoubleVector( q.Coeff.Length );
        A[new Range( 0, p.Coeff.Length-1 )] = p.Coeff;
        ret = new Polynomial( A + q.Coeff );
      }

      // Reduce removes leading terms that cancel, for example x^2 + 1 plus -x^2 gives degree 0,
      // not degree 2 with a zero top coefficient.
      return ret.Reduce();
    }

    public static Polynomial operator +( Polynomial p, double s ) 
    { 
      DoubleVector coeff = (DoubleVector)p.Coeff.Clone();
      coeff[0] += s;
      return new Polynomial( coeff );
    }

    public static Polynomial operator +( double s, Polynomial p ) 
    { 
      DoubleVector coeff = (DoubleVector)p.Coeff.Clone();
      coeff[0] += s;
      return new Polynomial( coeff );
    }

    public static Polynomial operator -( Polynomial p, Polynomial q ) 
    {
      Polynomial ret;

      if ( p.Coeff.Length >= q.Coeff.Length ) 
      {
        DoubleVector B = new DoubleVector( p.Coeff.Length );
        B[new Range( 0, q.Coeff.Length-1 )] = q.Coeff;
        ret = new Polynomial( p.Coeff - B );
      }
      else
      {
        DoubleVector A = new DoubleVector( q.Coeff.Length );
        A[new Range( 0, p.Coeff.Length-1 )] = p.Coeff;
        ret = new Polynomial( A - q.Coeff );
      }

      return ret.Reduce();
    }	

    public static Polynomial operator -( Polynomial p, double s ) 
    { 
      DoubleVector coeff = (DoubleVector)p.Coeff.Clone();
      coeff[0] -= s;
      return new Polynomial( coeff );
    }

    public static Polynomial operator -( double s, Polynomial p ) 
    { 
      // Every term is negated and s is added to the constant term.
      DoubleVector coeff = -p.Coeff;
      coeff[0] = s + coeff[0];
      return new Polynomial( coeff );
    }
		
    public static Polynomial operator *( Polynomial p, Polynomial q ) 
    {
      // The product of degrees m and n has degree m+n, needing m+n+1 coefficients, which is
      // len(p)+len(q)-1.
      DoubleVector A = new DoubleVector( p.Coeff.Length + q.Coeff.Length - 1 );
      A[new Range( 0, p.Coeff.Length-1 )] = p.Coeff;

      DoubleVector B = new DoubleVector( p.Coeff.Length + q.Coeff.Length - 1 );
      B[new Range( 0, q.Coeff.Length-1 )] = q.Coeff;

      DoubleVector p_p = new DoubleVector( p.Coeff.Length + q.Coeff.Length - 1 );

      Range reg_fwd = new Range(Position.Start, Position.Start);
      Range reg_rev = new Range(Position.Start, Position.Start);

      for ( int i = 0; i < p_p.Length; i++ ) 
      {
        // Convolution: coefficient i is the dot product of A[0..i] with B[i..0] reversed. Example:
        // (1+x)(1+x) gives {1, 2, 1}.
        p_p[i] = NMathFunctions.Dot( A[reg_fwd], B[reg_rev] );
        reg_fwd.Set( Position.Start, (i+1), 1 );
        reg_rev.Set( (i+1), Position.Start, -1 );
      }
      
      Polynomial ret = new Polynomial( p_p );
      return ret.Reduce();
    }

    public static Polynomial operator *( Polynomial p, double s ) 
    { 
      return new Polynomial( p.Coeff * s ); 
    }

    public static Polynomial operator *( double s, Polynomial p ) 
    { 
      return new Polynomial( p.Coeff * s ); 
    }

    public static Polynomial operator /( Polynomial p, double s ) 
    { 
      return new Polynomial( p.Coeff / s ); 
    }

    private static void InterpCoeff( DoubleVector xCoord, DoubleVector yCoord ) 
    {
      int i, j, n = yCoord.Length - 1;

      // First pass builds Newton divided differences in place; the points must have distinct x
      // values or the denominator is zero.
      for ( i = 1; i <= n; i++ ) 
        for ( j = n; j >= i; j-- )
          yCoord[j] = ( yCoord[j] - yCoord[j-1] ) / ( xCoord[j]- xCoord[j-i] );

      // Second pass expands the Newton form into power-basis coefficients, still in place in
      // yCoord.
      for ( j = 1; j <= n; j++ ) 
        for ( i = n; i >= j; i-- )
          yCoord[i-1] -= xCoord[i-j] * yCoord[i];
    }
  }
}
