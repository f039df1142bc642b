// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds Interval: a real interval [min, max] whose ends are each open
// or closed, as given by the nested enum Interval.Type.
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// An interval of the real line from Min to Max; whether each end point belongs to it is set by
  /// <see cref="IntervalType"/>.
  /// </summary>
  [Serializable]
  public class Interval : ICloneable, ISerializable
  {
    /// <summary>
    /// Which end points belong to the interval.
    /// </summary>
    public enum Type
    {
      /// <summary>[min, max]: both end points included.</summary>
      Closed,
      /// <summary>(min, max): neither end point included.</summary>
      Open,
      /// <summary>(min, max]: only max included.</summary>
      OpenClosed,
      /// <summary>[min, max): only min included.</summary>
      ClosedOpen
    }

    protected double min_;
    protected double max_;
    protected Type intervalType_;

    /// <summary>
    /// Constructs the closed interval [0, 1].
    /// </summary>
    public Interval() : this( 0.0, 1.0, Type.Closed ) { }

    /// <summary>
    /// Constructs an interval; min must not exceed max.
    /// </summary>
    public Interval( double min, double max, Type type )
    {
      if ( min > max )
        throw new InvalidArgumentException(
          String.Format( "Interval minimum {0} is greater than its maximum {1}.", min, max ) );
      min_ = min;
      max_ = max;
      intervalType_ = type;
    }

    /// <summary>
    /// Deserializing constructor.
    /// </summary>
    public Interval( SerializationInfo si, StreamingContext ctx )
    {
      min_ = si.GetDouble( MinName );
      max_ = si.GetDouble( MaxName );
      intervalType_ = (Type)si.GetInt32( TypeName );
    }

    /// <summary>The lower end point.</summary>
    public double Min
    {
      get { return min_; }
    }

    /// <summary>The upper end point.</summary>
    public double Max
    {
      get { return max_; }
    }

    /// <summary>Which end points belong to the interval.</summary>
    public virtual Type IntervalType
    {
      get { return intervalType_; }
      set { intervalType_ = value; }
    }

    /// <summary>
    /// True when x lies in the interval, counting each end point only if that end is closed.
    /// </summary>
    public bool Contains( double x )
    {
      Type t = IntervalType;
      bool minIn = t == Type.Closed || t == Type.ClosedOpen;
      bool maxIn = t == Type.Closed || t == Type.OpenClosed;
      bool aboveMin = minIn ? x >= min_ : x > min_;
      bool belowMax = maxIn ? x <= max_ : x < max_;
      return aboveMin && belowMax;
    }

    /// <summary>
    /// Returns a copy of this interval.
    /// </summary>
    public virtual object Clone()
    {
      return new Interval( min_, max_, intervalType_ );
    }

    /// <summary>
    /// Adds the end points and type to the serialization data.
    /// </summary>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( MinName, min_ );
      si.AddValue( MaxName, max_ );
      si.AddValue( TypeName, (int)intervalType_ );
    }

    public override string ToString()
    {
      Type t = IntervalType;
      string open = ( t == Type.Closed || t == Type.ClosedOpen ) ? "[" : "(";
      string close = ( t == Type.Closed || t == Type.OpenClosed ) ? "]" : ")";
      return String.Format( CultureInfo.InvariantCulture, "{0}{1}, {2}{3}", open, min_, max_, close );
    }

    const string MinName = "Min";
    const string MaxName = "Max";
    const string TypeName = "Type";
  }
}
