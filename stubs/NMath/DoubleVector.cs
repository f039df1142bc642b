// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds DoubleVector: a vector of doubles stored as a backing array
// with an offset and a stride, so that a view (a Slice or Range of a vector, or a row, column or
// strided run of a DoubleMatrix) shares storage with its source and writes go both ways.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A vector of double precision values. Element i lives at
  /// <c>data[offset + i * stride]</c> of a backing array that views share.
  /// </summary>
  [Serializable]
  public class DoubleVector : ICloneable, IEnumerable<double>, IDisposable
  {
    private double[] data_;
    private int offset_;
    private int length_;
    private int stride_;

    #region Constructors

    /// <summary>
    /// Constructs a vector with no elements.
    /// </summary>
    public DoubleVector() : this( new double[0], 0, 0, 1 ) { }

    /// <summary>
    /// Constructs a vector of n zeros.
    /// </summary>
    public DoubleVector( int n ) : this( n, 0.0 ) { }

    /// <summary>
    /// Constructs a vector of n elements, each set to value.
    /// </summary>
    public DoubleVector( int n, double value )
    {
      if ( n < 0 )
        throw new InvalidArgumentException( "A vector cannot have a negative length." );
      data_ = new double[n];
      offset_ = 0;
      length_ = n;
      stride_ = 1;
      if ( value != 0.0 )
        for ( int i = 0; i < n; i++ )
          data_[i] = value;
    }

    /// <summary>
    /// Constructs a vector holding a copy of the given values.
    /// </summary>
    public DoubleVector( params double[] values )
    {
      if ( values == null )
        throw new InvalidArgumentException( "Cannot construct a vector from a null array." );
      data_ = (double[])values.Clone();
      offset_ = 0;
      length_ = data_.Length;
      stride_ = 1;
    }

    /// <summary>
    /// Constructs a view on existing storage; nothing is copied.
    /// </summary>
    internal DoubleVector( double[] data, int offset, int length, int stride )
    {
      data_ = data;
      offset_ = offset;
      length_ = length;
      stride_ = stride;
    }

    #endregion

    #region Properties and indexers

    /// <summary>The number of elements.</summary>
    public int Length
    {
      get { return length_; }
    }

    /// <summary>
    /// Gets or sets element i.
    /// </summary>
    public double this[int i]
    {
      get { return data_[ Locate( i ) ]; }
      set { data_[ Locate( i ) ] = value; }
    }

    /// <summary>
    /// Gets a view of the elements the slice selects (writes through to this vector), or copies
    /// a vector of the same length into them.
    /// </summary>
    public DoubleVector this[Slice slice]
    {
      get { return View( slice.Resolve( length_ ) ); }
      set { View( slice.Resolve( length_ ) ).CopyFrom( value ); }
    }

    /// <summary>
    /// Gets a view of the elements the range selects (writes through to this vector), or copies
    /// a vector of the same length into them.
    /// </summary>
    public DoubleVector this[Range range]
    {
      get { return View( range.Resolve( length_ ) ); }
      set { View( range.Resolve( length_ ) ).CopyFrom( value ); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a deep copy with its own contiguous storage.
    /// </summary>
    public DoubleVector Clone()
    {
      return new DoubleVector( ToArray() );
    }

    object ICloneable.Clone()
    {
      return Clone();
    }

    /// <summary>
    /// Returns the elements as a new array.
    /// </summary>
    public double[] ToArray()
    {
      double[] a = new double[length_];
      for ( int i = 0, k = offset_; i < length_; i++, k += stride_ )
        a[i] = data_[k];
      return a;
    }

    public IEnumerator<double> GetEnumerator()
    {
      for ( int i = 0; i < length_; i++ )
        yield return data_[ offset_ + i * stride_ ];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Releases nothing (storage is managed); subclasses may override.
    /// </summary>
    public virtual void Dispose()
    {
      GC.SuppressFinalize( this );
    }

    public override string ToString()
    {
      StringBuilder buf = new StringBuilder( "[" );
      for ( int i = 0; i < length_; i++ )
      {
        if ( i > 0 ) buf.Append( ' ' );
        buf.Append( this[i] );
      }
      return buf.Append( ']' ).ToString();
    }

    /// <summary>
    /// True when o is a DoubleVector of the same length holding equal values.
    /// </summary>
    public override bool Equals( object o )
    {
      DoubleVector v = o as DoubleVector;
      if ( Object.ReferenceEquals( v, null ) || v.length_ != length_ )
        return false;
      for ( int i = 0; i < length_; i++ )
        if ( !this[i].Equals( v[i] ) )
          return false;
      return true;
    }

    /// <summary>
    /// A hash of the current values, consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
      int h = length_;
      for ( int i = 0; i < length_; i++ )
        h = unchecked( h * 31 + this[i].GetHashCode() );
      return h;
    }

    #endregion

    #region Operators

    /// <summary>Element-wise equality of values (both null also counts as equal).</summary>
    public static bool operator ==( DoubleVector a, DoubleVector b )
    {
      if ( Object.ReferenceEquals( a, null ) )
        return Object.ReferenceEquals( b, null );
      return a.Equals( b );
    }

    public static bool operator !=( DoubleVector a, DoubleVector b )
    {
      return !( a == b );
    }

    public static DoubleVector operator -( DoubleVector v )
    {
      DoubleVector r = new DoubleVector( v.length_ );
      for ( int i = 0; i < v.length_; i++ )
        r.data_[i] = -v[i];
      return r;
    }

    public static DoubleVector operator +( DoubleVector a, DoubleVector b )
    {
      CheckSameLength( a, b );
      DoubleVector r = new DoubleVector( a.length_ );
      for ( int i = 0; i < a.length_; i++ )
        r.data_[i] = a[i] + b[i];
      return r;
    }

    public static DoubleVector operator -( DoubleVector a, DoubleVector b )
    {
      CheckSameLength( a, b );
      DoubleVector r = new DoubleVector( a.length_ );
      for ( int i = 0; i < a.length_; i++ )
        r.data_[i] = a[i] - b[i];
      return r;
    }

    public static DoubleVector operator *( DoubleVector v, double s )
    {
      DoubleVector r = new DoubleVector( v.length_ );
      for ( int i = 0; i < v.length_; i++ )
        r.data_[i] = v[i] * s;
      return r;
    }

    public static DoubleVector operator *( double s, DoubleVector v )
    {
      return v * s;
    }

    public static DoubleVector operator /( DoubleVector v, double s )
    {
      DoubleVector r = new DoubleVector( v.length_ );
      for ( int i = 0; i < v.length_; i++ )
        r.data_[i] = v[i] / s;
      return r;
    }

    #endregion

    #region Private details

    private int Locate( int i )
    {
      if ( i < 0 || i >= length_ )
        throw new IndexOutOfRangeException(
          String.Format( "Index {0} is outside a vector of length {1}.", i, length_ ) );
      return offset_ + i * stride_;
    }

    private DoubleVector View( IndexSpan span )
    {
      return new DoubleVector( data_, offset_ + span.First * stride_, span.Count, stride_ * span.Stride );
    }

    /// <summary>
    /// Copies v element by element into this vector (or view); the lengths must match.
    /// </summary>
    private void CopyFrom( DoubleVector v )
    {
      if ( Object.ReferenceEquals( v, null ) )
        throw new InvalidArgumentException( "Cannot assign a null vector." );
      if ( v.length_ != length_ )
        throw new InvalidArgumentException(
          String.Format( "Cannot assign a vector of length {0} to {1} elements.", v.length_, length_ ) );
      // Read everything first, so a source that overlaps this view is copied as it was.
      double[] values = v.ToArray();
      for ( int i = 0, k = offset_; i < length_; i++, k += stride_ )
        data_[k] = values[i];
    }

    private static void CheckSameLength( DoubleVector a, DoubleVector b )
    {
      if ( a.length_ != b.length_ )
        throw new InvalidArgumentException(
          String.Format( "Vector lengths differ: {0} and {1}.", a.length_, b.length_ ) );
    }

    #endregion
  }
}
