// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds RandGenMTwist: the MT19937 Mersenne twister, the uniform
// source the RandGen* generators use by default, returning doubles strictly between 0 and 1.
using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A uniform random number generator based on the MT19937 Mersenne twister. NextDouble returns
  /// 53-bit values strictly inside (0, 1), so a log of a deviate is always finite.
  /// </summary>
  /// <remarks>
  /// Its own <see cref="RandomNumberGenerator.UniformDeviateMethod"/> is its NextDouble, and it has
  /// public void Initialize() and Initialize(int) methods, so
  /// <see cref="RandomNumberGenerator.Reset(int)"/> works on generators that draw from it.
  /// </remarks>
  [Serializable]
  public class RandGenMTwist : RandomNumberGenerator
  {
    private const int N = 624;
    private const int M = 397;
    private const uint MatrixA = 0x9908b0dfU;
    private const uint UpperMask = 0x80000000U;
    private const uint LowerMask = 0x7fffffffU;

    private uint[] mt_ = new uint[N];
    private int mti_;
    private int seed_;

    /// <summary>
    /// Constructs a generator with a seed chosen at random.
    /// </summary>
    public RandGenMTwist() : this( Guid.NewGuid().GetHashCode() ) { }

    /// <summary>
    /// Constructs a generator with the given seed; equal seeds give equal sequences.
    /// </summary>
    public RandGenMTwist( int seed )
    {
      Initialize( seed );
      UniformDeviateMethod = NextDouble;
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public RandGenMTwist( SerializationInfo si, StreamingContext ctx )
    {
      seed_ = si.GetInt32( SeedName );
      mti_ = si.GetInt32( IndexName );
      mt_ = (uint[])si.GetValue( StateName, typeof( uint[] ) );
      UniformDeviateMethod = NextDouble;
    }

    /// <summary>The seed the generator was last initialized with.</summary>
    public int Seed
    {
      get { return seed_; }
    }

    /// <summary>
    /// Restarts the sequence from the seed last used.
    /// </summary>
    public void Initialize()
    {
      Initialize( seed_ );
    }

    /// <summary>
    /// Restarts the generator from the given seed.
    /// </summary>
    public void Initialize( int seed )
    {
      seed_ = seed;
      mt_[0] = unchecked( (uint)seed );
      for ( int i = 1; i < N; i++ )
        mt_[i] = unchecked( 1812433253U * ( mt_[i - 1] ^ ( mt_[i - 1] >> 30 ) ) + (uint)i );
      mti_ = N;
    }

    /// <summary>
    /// Returns the next 32 random bits.
    /// </summary>
    public uint NextUInt32()
    {
      if ( mti_ >= N )
        Twist();
      uint y = mt_[mti_++];
      y ^= y >> 11;
      y ^= ( y << 7 ) & 0x9d2c5680U;
      y ^= ( y << 15 ) & 0xefc60000U;
      y ^= y >> 18;
      return y;
    }

    /// <summary>
    /// Returns the next deviate, uniform on the open interval (0, 1).
    /// </summary>
    public override double NextDouble()
    {
      uint a = NextUInt32() >> 5;   // 27 bits
      uint b = NextUInt32() >> 6;   // 26 bits
      return ( a * 67108864.0 + b + 0.5 ) / 9007199254740992.0;
    }

    /// <summary>
    /// Returns a generator in the same state, which then produces the same deviates.
    /// </summary>
    public override object Clone()
    {
      RandGenMTwist clone = new RandGenMTwist( seed_ );
      Array.Copy( mt_, clone.mt_, N );
      clone.mti_ = mti_;
      return clone;
    }

    /// <summary>
    /// Adds the seed and the full state to the serialization data.
    /// </summary>
    public override void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // The uniform delegate points back at this object, so it is not stored; the deserializing
      // constructor rebuilds it.
      si.AddValue( SeedName, seed_ );
      si.AddValue( IndexName, mti_ );
      si.AddValue( StateName, mt_, typeof( uint[] ) );
    }

    private void Twist()
    {
      uint y;
      int k;
      for ( k = 0; k < N - M; k++ )
      {
        y = ( mt_[k] & UpperMask ) | ( mt_[k + 1] & LowerMask );
        mt_[k] = mt_[k + M] ^ ( y >> 1 ) ^ ( ( y & 1U ) != 0 ? MatrixA : 0U );
      }
      for ( ; k < N - 1; k++ )
      {
        y = ( mt_[k] & UpperMask ) | ( mt_[k + 1] & LowerMask );
        mt_[k] = mt_[k + ( M - N )] ^ ( y >> 1 ) ^ ( ( y & 1U ) != 0 ? MatrixA : 0U );
      }
      y = ( mt_[N - 1] & UpperMask ) | ( mt_[0] & LowerMask );
      mt_[N - 1] = mt_[M - 1] ^ ( y >> 1 ) ^ ( ( y & 1U ) != 0 ? MatrixA : 0U );
      mti_ = 0;
    }

    const string SeedName = "Seed";
    const string IndexName = "Index";
    const string StateName = "State";
  }
}
