using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
 
  /// <summary>
  /// Pseudorandom number generator that generates deviates from a
  /// binomial distribution.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Pseudorandom number generator that generates deviates from a
  /// binomial distribution. Constructors allow you to specify the number of
  /// trials and the probability of an event.</para>
  /// <para>
  /// This generator uses the Mersenne twister generator by default for creating
  /// deviates. For increased speed, you can change the delegate for the uniform
  /// distribution to use a less robust (but faster) generator.
  /// </para>
  /// <para>
  /// To change the uniform generator used create a delegate.
  /// <code>
  /// rng.UniformDeviateMethod = new RandomNumberGenerator.UniformRandomNumber( myMethod );
  /// </code>
  /// where <c>myMethod</c> has the signature <c>double method();</c>.
  /// </para>  
  /// </remarks>
	[Serializable] 
  public class RandGenBinomial : RandomNumberGenerator 
  {
		private int trials_;
		private double probability_;

    #region Constructors

    /// <summary>
    /// Constructs an NMath binomial deviate generator.
    /// </summary>
    /// <remarks>
    /// This generator's default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>  is the randomly
    /// seeded Mersenne twister. 
    /// </remarks>
	  /// <param name="trials">The number of trials.</param>
	  /// <param name="probability">The probability of an event.</param>
    public RandGenBinomial( int trials, double probability ) 
    : this( trials, probability, new UniformRandomNumber( new RandGenMTwist().NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs an NMath binomial deviate generator.
    /// </summary>
    /// <remarks>
    /// This generator's default uniform deviate method
    /// <see cref="RandomNumberGenerator.UniformDeviateMethod"/>  is the
    /// Mersenne twister seeded with the given seed. 
    /// </remarks>
	  /// <param name="trials">The number of trials.</param>
	  /// <param name="probability">The probability of an event.</param>
    /// <param name="seed">The seed for the default uniform deviate method.</param>
    public RandGenBinomial( int trials, double probability, int seed )
    : this( trials, probability, new UniformRandomNumber( new RandGenMTwist( seed ).NextDouble ) )
    {
    }

    /// <summary>
    /// Constructs an NMath binomial deviate generator.
    /// </summary>
    /// <remarks>
    /// You can pass it a method <paramref name="uniform"/> to generate uniform
    /// deviates on the interval [0,1] to implement special purpose generators.
    /// For example, you can generate lower order deviates using statistically
    /// weak uniform deviate generators that are far faster. For a generator that is
    /// parameterized by a seed, use the CenterSpace.NMath.Core.Rng class.
    /// 
    /// <para>
    /// The PDF for the binomial distribution is: 
    /// f(r) = n_Cr * p^r (1-p)^n-r, where n_Cr = n! / ((n - r)! r!)
    /// </para>
    /// </remarks>
    /// <param name="trials">The number of trials.</param>
    /// <param name="probability">The probability of an event.</param>
    /// <param name="uniform">
    /// A method that generates deviates from a uniform distribution. This 
    /// method has prototype <c>double uniform();</c>
    /// </param>
    public RandGenBinomial( int trials, double probability, 
      UniformRandomNumber uniform ) 
    : base( uniform )
    {
      trials_ = trials;
      probability_ = probability;
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public RandGenBinomial( SerializationInfo si, StreamingContext ctx ) 
    : base( si, ctx )
    {
      trials_ = si.GetInt32( TrialsName );
      probability_ = si.GetDouble( ProbabilityName );
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// The number of trials.
    /// </summary>
    public int Trials
    {
      get { return trials_; }
    }

    /// <summary>
    /// The probability of an event.
    /// </summary>
    public double Probability
    {
      get { return probability_; }
    }

    #endregion Properties

    #region Instance Methods

    /// <summary>
    /// Creates a copy of this generator.
    /// </summary>
    /// <returns>A copy of this generator.</returns>
    /// <remarks>
    /// The copy will always be set to the state of the original, and will produce
    /// the same deviates.
    /// </remarks>
    public override Object Clone() 
    {
      RandGenBinomial clone = new RandGenBinomial();
      clone.trials_ = trials_;
      clone.probability_ = probability_;
      // A uniform source whose object can be cloned is copied with its state, so the clone
      // repeats the original's deviates instead of sharing one source with it.
      if ( rand_.Target is ICloneable )
        clone.UniformDeviateMethod = (UniformRandomNumber)UniformRandomNumber.CreateDelegate( typeof(UniformRandomNumber),
          ((ICloneable)rand_.Target).Clone(), rand_.Method.Name );
      else
        clone.UniformDeviateMethod = (UniformRandomNumber)rand_.Clone();
      // The cached values are copied so the clone does not need to rebuild them on its first draw.
      clone.pold_ = pold_;
      clone.pc_ = pc_;
      clone.plog_ = plog_;
      clone.pclog_ = pclog_;
      clone.en_ = en_;
      clone.oldg_ = oldg_;
      clone.nold_ = nold_;
      return clone;
    }

    /// <summary>
    /// Fills an array with deviates from the binomial distribution.
    /// </summary>
    /// <param name="v">The array to fill.</param>
    public void Fill( int[] v )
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
    public int Next() 
    {
      // This first draw is never used, but it still moves the uniform source forward once on every
      // call.
      double LILUNI = rand_();

      int bnl, j;
      double en,em,m,sq,t,y;
      // Works with p at most 0.5 and mirrors the result at the end; for example p = 0.8 with n =
      // 10 draws with 0.2, then returns 10 - k.
      double p_temp = (probability_ <= 0.5) ? probability_ : 1.0-probability_;
      en = trials_ * p_temp;

      if ( trials_ < 25) 
      { 
        // Below 25 trials, a direct count of Bernoulli successes is used.
        bnl = 0; //Use the direct method while n is still small.
        for ( j = 1; j <= trials_; j++ ) 
          if ( rand_() < p_temp ) 
            bnl++;
      } 
      else 
      { 
        if ( en < 1.0 ) 
        { //If fewer than one event is expected out of 25
          // If fewer than one event is expected, the count is the number of uniform products taken
          // before the product falls below exp(-np), capped at n.
          double g = Math.Exp( -en ); //or more perform the multiplications
          t = 1.0;                    //quicker by hand using Poisson deviates.
          for ( j = 0; j <= trials_; j++ ) 
          {
            t *= rand_();
            if ( t < g ) break;
          }
          bnl = ( j <= trials_ ) ? j : trials_;
        } 
        else 
        { //Rejection method with a Lorentzian comparison
          // function.
          if ( trials_ != nold_ ) 
          {
            en_ = trials_;
            oldg_ = NMathFunctions.GammaLn( en_+1 );
            nold_ = trials_;
          }
          // The log terms are cached per p; pold_ starts at -1 so the first call always fills
          // them.
          if ( p_temp != pold_ ) 
          {
            pc_ = 1.0-p_temp;
            plog_ = Math.Log( p_temp );
            pclog_ = Math.Log( pc_ );
            pold_ = p_temp;
          }
          // Lorentzian width sqrt(2 n p q), with n p as its centre.
          sq = Math.Sqrt( 2.0 * en * pc_ );
          do 
          {
            do 
            {
              y = Math.PI * rand_();
              {
                m = Math.Tan(y);
                em = sq*m+en;
                //Reject values outside the range [0, n+1).
                if ( em >= 0.0 && em < en_+1.0 ) break; 
              }
            } while(true);

            em = Math.Floor( em );
            // Accept ratio: the binomial probability of em divided by the scaled Lorentzian
            // density at that point.
            t = 1.2 * sq * (1.0+m*m) * Math.Exp( oldg_ - NMathFunctions.GammaLn(em+1.0) 
              - NMathFunctions.GammaLn(en_-em+1.0) + em*plog_ + (en_-em)*pclog_ );
          } while ( rand_() > t ); // Reject. This happens about 1.5 times out of 2, on average.
          bnl = (int) em;
        }
      }

      // Remember to undo the symmetry transformation.
      if ( p_temp != probability_ )  
        bnl = trials_-bnl;
      
      return bnl;
    }

    /// <summary>
    /// Moves the generator forward by one step and returns the next 
    /// deviate. 
    /// </summary>
    /// <returns>The next random deviate.</returns>
    public override double NextDouble()
    {
      // Returns the integer count widened to double.
      return Next();
    }
    #endregion Instance Methods

    /// <summary>
    /// Adds serialization data to the provided <c>SerializationInfo</c> object.
    /// </summary>
    /// <param name="si">A <c>SerializationInfo</c> object to contain the
    /// serialization data.</param>
    /// <param name="ctx"><para>A streaming context object. The context is
    /// unimportant during serialization.</para></param>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      base.GetObjectData( si, ctx );

      si.AddValue( TrialsName, trials_ );
      si.AddValue( ProbabilityName, probability_ );
    }

    #region Private Details

    private double pold_ = -1.0;
    private double pc_;
    private double plog_;
    private double pclog_;
    private double en_;
    private double oldg_;
    private int nold_ = -1;

    #endregion

    /// <summary>
    /// Used only by Clone, which assigns every field, including the uniform source, itself.
    /// </summary>
    private RandGenBinomial() 
    {
      pold_ = -1.0; 
      nold_ = -1;
    }

    /// <summary>
    /// Constants used for serialization.
    /// </summary>
    const string TrialsName = "Trials";
    const string ProbabilityName = "Probability";
  }
}
