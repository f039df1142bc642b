// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds the index types used to take views of vectors and matrices:
// Position (symbolic first/last index), Range (start and end index, inclusive, with a stride),
// Slice (start index, element count and stride) and the internal IndexSpan both resolve to.
using System;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A symbolic index: the first or the last element of the dimension being indexed.
  /// </summary>
  public enum Position
  {
    /// <summary>The first element (index 0).</summary>
    Start,
    /// <summary>The last element (index length - 1).</summary>
    End
  }

  /// <summary>
  /// A resolved set of indices into one dimension: Count indices First, First + Stride, ...
  /// </summary>
  internal struct IndexSpan
  {
    public readonly int First;
    public readonly int Count;
    public readonly int Stride;

    public IndexSpan( int first, int count, int stride )
    {
      First = first;
      Count = count;
      Stride = stride;
    }

    /// <summary>
    /// Throws unless every index of the span lies in [0, extent).
    /// </summary>
    public IndexSpan Check( int extent )
    {
      if ( Count < 0 )
        throw new InvalidArgumentException( "Negative number of elements: " + Count + "." );
      if ( Count > 0 )
      {
        int last = First + ( Count - 1 ) * Stride;
        if ( First < 0 || First >= extent || last < 0 || last >= extent )
        {
          string msg = String.Format(
            "Index set (first {0}, count {1}, stride {2}) lies outside a dimension of length {3}.",
            First, Count, Stride, extent );
          throw new IndexOutOfRangeException( msg );
        }
      }
      return this;
    }
  }

  /// <summary>
  /// A set of indices given by a start index, an end index (both inclusive) and a stride. Either end
  /// may be a <see cref="Position"/>, resolved against the length of the dimension when the range
  /// is applied. A range is mutable through <see cref="Set(int, int, int)"/> and its overloads.
  /// </summary>
  [Serializable]
  public class Range
  {
    private int start_;
    private int end_;
    private Position? startPos_;
    private Position? endPos_;
    private int stride_;

    public Range( int start, int end ) : this( start, end, 1 ) { }
    public Range( int start, int end, int stride ) { Set( start, end, stride ); }
    public Range( int start, Position end ) : this( start, end, 1 ) { }
    public Range( int start, Position end, int stride ) { Set( start, end, stride ); }
    public Range( Position start, int end ) : this( start, end, 1 ) { }
    public Range( Position start, int end, int stride ) { Set( start, end, stride ); }
    public Range( Position start, Position end ) : this( start, end, 1 ) { }
    public Range( Position start, Position end, int stride ) { Set( start, end, stride ); }

    /// <summary>
    /// Every element of the dimension, first to last.
    /// </summary>
    public static Range All
    {
      get { return new Range( Position.Start, Position.End ); }
    }

    /// <summary>The stride between successive indices (may be negative, never 0).</summary>
    public int Stride
    {
      get { return stride_; }
    }

    public void Set( int start, int end, int stride )
    {
      SetValues( start, null, end, null, stride );
    }

    public void Set( int start, Position end, int stride )
    {
      SetValues( start, null, 0, end, stride );
    }

    public void Set( Position start, int end, int stride )
    {
      SetValues( 0, start, end, null, stride );
    }

    public void Set( Position start, Position end, int stride )
    {
      SetValues( 0, start, 0, end, stride );
    }

    private void SetValues( int start, Position? startPos, int end, Position? endPos, int stride )
    {
      if ( stride == 0 )
        throw new InvalidArgumentException( "A range stride cannot be 0." );
      start_ = start;
      startPos_ = startPos;
      end_ = end;
      endPos_ = endPos;
      stride_ = stride;
    }

    private static int Resolve( int value, Position? pos, int extent )
    {
      if ( pos == null )
        return value;
      return pos.Value == Position.Start ? 0 : extent - 1;
    }

    /// <summary>
    /// The indices this range denotes in a dimension of the given length. A range whose end lies
    /// before its start in the stride's direction is empty.
    /// </summary>
    internal IndexSpan Resolve( int extent )
    {
      int first = Resolve( start_, startPos_, extent );
      int last = Resolve( end_, endPos_, extent );
      int diff = last - first;
      int count = ( diff == 0 || ( diff > 0 ) == ( stride_ > 0 ) ) ? diff / stride_ + 1 : 0;
      return new IndexSpan( first, count, stride_ ).Check( extent );
    }

    /// <summary>
    /// The slice denoting the same indices; Position ends stay symbolic, so <c>(Slice)Range.All</c>
    /// is the whole dimension of whatever it is applied to.
    /// </summary>
    public static explicit operator Slice( Range range )
    {
      Range copy = new Range( 0, 0 );
      copy.SetValues( range.start_, range.startPos_, range.end_, range.endPos_, range.stride_ );
      return new Slice( copy );
    }

    public override string ToString()
    {
      string s = startPos_ != null ? startPos_.ToString() : start_.ToString();
      string e = endPos_ != null ? endPos_.ToString() : end_.ToString();
      return String.Format( "Range({0}, {1}, {2})", s, e, stride_ );
    }
  }

  /// <summary>
  /// A set of indices given by a start index, a number of elements and a stride.
  /// Slices are immutable.
  /// </summary>
  [Serializable]
  public class Slice
  {
    private readonly int start_;
    private readonly int length_;
    private readonly int stride_;
    // Set only for a slice converted from a Range, whose ends may be symbolic.
    private readonly Range range_;

    public Slice( int start, int length ) : this( start, length, 1 ) { }

    public Slice( int start, int length, int stride )
    {
      if ( length < 0 )
        throw new InvalidArgumentException( "A slice cannot have a negative length." );
      start_ = start;
      length_ = length;
      stride_ = stride;
    }

    internal Slice( Range range )
    {
      range_ = range;
      stride_ = range.Stride;
    }

    /// <summary>
    /// Every element of the dimension it is applied to.
    /// </summary>
    public static Slice All
    {
      get { return new Slice( new Range( Position.Start, Position.End ) ); }
    }

    /// <summary>The first index (0 for a slice made from a Range).</summary>
    public int Start
    {
      get { return range_ == null ? start_ : 0; }
    }

    /// <summary>The number of elements; -1 for a slice made from a Range, known only when applied.</summary>
    public int Length
    {
      get { return range_ == null ? length_ : -1; }
    }

    public int Stride
    {
      get { return stride_; }
    }

    internal IndexSpan Resolve( int extent )
    {
      if ( range_ != null )
        return range_.Resolve( extent );
      return new IndexSpan( start_, length_, stride_ ).Check( extent );
    }

    public override string ToString()
    {
      if ( range_ != null )
        return "Slice(" + range_ + ")";
      return String.Format( "Slice({0}, {1}, {2})", start_, length_, stride_ );
    }
  }
}
