// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds the exception types: NMathException, the base of the library's
// errors, and InvalidArgumentException, thrown for a bad argument.
using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// The base class of the exceptions this library throws.
  /// </summary>
  [Serializable]
  public class NMathException : Exception
  {
    public NMathException() { }
    public NMathException( string message ) : base( message ) { }
    public NMathException( string message, Exception inner ) : base( message, inner ) { }
    protected NMathException( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) { }
  }

  /// <summary>
  /// Thrown when a method is given an argument it cannot accept.
  /// </summary>
  [Serializable]
  public class InvalidArgumentException : NMathException
  {
    public InvalidArgumentException() { }
    public InvalidArgumentException( string message ) : base( message ) { }
    public InvalidArgumentException( string message, Exception inner ) : base( message, inner ) { }
    protected InvalidArgumentException( SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) { }
  }
}
