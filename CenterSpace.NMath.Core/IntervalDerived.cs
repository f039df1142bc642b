using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

  /// <summary>
  /// A mathematical interval that excludes the minimum end point and includes the maximum end point.
  /// </summary>

  [Serializable]
  public class OpenClosedInterval : Interval {

    /// <summary>
    /// Initializes a new interval over (0,1].
    /// </summary>
    public OpenClosedInterval() : this( 0.0, 1.0 ) { }

    /// <summary>
    /// Initializes an interval.
    /// </summary>
    /// <param name="min">The minimum end value.</param>
    /// <param name="max">The maximum end value.</param>
    public OpenClosedInterval( double min, double max ) : base( min, max, Interval.Type.OpenClosed ) { }

    /// <summary>
    /// Deserializing ctor.
    /// </summary>
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">Streaming context.</param>
    public OpenClosedInterval( SerializationInfo si, StreamingContext ctx )
    : base( si, ctx ) 
    {
    }

    /// <summary>
    /// The interval type.
    /// </summary>
    /// <value>
    /// To change the interval type you must use base class Interval.
    /// </value>
    public override CenterSpace.NMath.Core.Interval.Type IntervalType {
      get {
        return this.intervalType_; 
      }
      set { 
        // The setter accepts only the type already held, so assigning the current value is a no-op
        // and any other value throws; this keeps the half-open (min, max] meaning fixed for the
        // life of the object.
        if ( value != IntervalType ) throw new NMathException( "Cannot change the interval type of an OpenClosedInterval. Use base class Interval instead." );
      }      
    }

    /// <summary>
    /// Creates a copy of this interval.
    /// </summary>
    /// <returns>A copy of this interval.</returns>
    public override Object Clone() {
      // Builds a fresh interval from the end points alone, so the copy always carries the
      // OpenClosed type whatever the base fields hold.
      return new OpenClosedInterval( min_, max_ );
    }
  }


  /// <summary>
  /// A mathematical interval that does not include either end point.
  /// </summary>

  [Serializable]
  public class OpenInterval : Interval {

    /// <summary>
    /// Initializes a new interval over (0,1).
    /// </summary>
    public OpenInterval() : this( 0, 1 ) { }

    /// <summary>
    /// Initializes an interval.
    /// </summary>
    /// <param name="min">The minimum end value.</param>
    /// <param name="max">The maximum end value.</param>
    public OpenInterval( double min, double max ) : base( min, max, Interval.Type.Open ) { }

    /// <summary>
    /// Deserializing ctor.
    /// </summary>
    /// <param name="si">Serialization information</param>
    /// <param name="ctx">Streaming context.</param>
    public OpenInterval( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) { }

    /// <summary>
    /// The interval type.
    /// </summary>
    /// <value>
    /// To change the interval type you must use base class Interval.
    /// </value>
    public override CenterSpace.NMath.Core.Interval.Type IntervalType {
      get {
        return intervalType_; 
      }
      set { 
        // Like the OpenClosed version, only a no-op assignment of the existing type is allowed;
        // any other type throws.
        if ( value != IntervalType ) throw new NMathException( "Cannot change the interval type of an OpenInterval. Use base class Interval instead." );
      }      
    }

    /// <summary>
    /// Creates a copy of this interval.
    /// </summary>
    /// <returns>A copy of this interval.</returns>
    public override Object Clone() {
      // The copy is rebuilt from min and max, so it always has the Open type.
      return new OpenInterval( min_, max_ );
    }
  }
}
