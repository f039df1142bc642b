// Stand-in for part of CenterSpace.NMath.Core, written for this project (the vendor library is
// not available). This file holds DoubleMatrix: a matrix of doubles stored column by column in a
// backing array with an offset, a row stride and a column stride, so that a view (a block taken
// with two Slices, a row, a column or a strided run) shares storage with its source.
using System;
using System.Text;

namespace CenterSpace.NMath.Core
{
  /// <summary>
  /// A matrix of double precision values. Element (i, j) lives at
  /// <c>data[offset + i * rowStride + j * colStride]</c> of a backing array that views share;
  /// a new matrix is stored column by column (rowStride 1, colStride Rows).
  /// </summary>
  [Serializable]
  public class DoubleMatrix : ICloneable
  {
    private double[] data_;
    private int offset_;
    private int rows_;
    private int cols_;
    private int rowStride_;
    private int colStride_;

    #region Constructors

    /// <summary>
    /// Constructs a matrix with no rows and no columns.
    /// </summary>
    public DoubleMatrix() : this( 0, 0 ) { }

    /// <summary>
    /// Constructs a rows by cols matrix of zeros.
    /// </summary>
    public DoubleMatrix( int rows, int cols ) : this( rows, cols, 0.0 ) { }

    /// <summary>
    /// Constructs a rows by cols matrix with every element set to value.
    /// </summary>
    public DoubleMatrix( int rows, int cols, double value )
    {
      if ( rows < 0 || cols < 0 )
        throw new InvalidArgumentException( "A matrix cannot have a negative number of rows or columns." );
      data_ = new double[rows * cols];
      offset_ = 0;
      rows_ = rows;
      cols_ = cols;
      rowStride_ = 1;
      colStride_ = rows;
      if ( value != 0.0 )
        for ( int k = 0; k < data_.Length; k++ )
          data_[k] = value;
    }

    /// <summary>
    /// Constructs a view on existing storage; nothing is copied.
    /// </summary>
    private DoubleMatrix( double[] data, int offset, int rows, int cols, int rowStride, int colStride )
    {
      data_ = data;
      offset_ = offset;
      rows_ = rows;
      cols_ = cols;
      rowStride_ = rowStride;
      colStride_ = colStride;
    }

    /// <summary>
    /// Constructs the n by n identity matrix.
    /// </summary>
    public static DoubleMatrix Identity( int n )
    {
      DoubleMatrix m = new DoubleMatrix( n, n );
      for ( int i = 0; i < n; i++ )
        m[i, i] = 1.0;
      return m;
    }

    #endregion

    #region Properties and indexers

    /// <summary>The number of rows.</summary>
    public int Rows
    {
      get { return rows_; }
    }

    /// <summary>
    /// Gets or sets element (row, col).
    /// </summary>
    public double this[int row, int col]
    {
      get { return data_[ Locate( row, col ) ]; }
      set { data_[ Locate( row, col ) ] = value; }
    }

    /// <summary>
    /// Gets a view of the block the two slices select (writes through to this matrix), or copies
    /// a matrix of the same shape into that block.
    /// </summary>
    public DoubleMatrix this[Slice rows, Slice cols]
    {
      get { return View( rows.Resolve( rows_ ), cols.Resolve( cols_ ) ); }
      set { View( rows.Resolve( rows_ ), cols.Resolve( cols_ ) ).CopyFrom( value ); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// A vector view of n elements starting at (rowStart, colStart); element k is
    /// (rowStart + k * rowStride, colStart + k * colStride). Either stride may be 0 or negative.
    /// </summary>
    public DoubleVector Slice( int rowStart, int colStart, int n, int rowStride, int colStride )
    {
      if ( n < 0 )
        throw new InvalidArgumentException( "A slice cannot have a negative length." );
      if ( n > 0 )
      {
        Locate( rowStart, colStart );
        Locate( rowStart + ( n - 1 ) * rowStride, colStart + ( n - 1 ) * colStride );
      }
      return new DoubleVector( data_, offset_ + rowStart * rowStride_ + colStart * colStride_, n,
        rowStride * rowStride_ + colStride * colStride_ );
    }

    /// <summary>
    /// A vector view of row i.
    /// </summary>
    public DoubleVector Row( int i )
    {
      if ( i < 0 || i >= rows_ )
        throw new IndexOutOfRangeException( String.Format( "Row {0} is outside a matrix of {1} rows.", i, rows_ ) );
      return new DoubleVector( data_, offset_ + i * rowStride_, cols_, colStride_ );
    }

    /// <summary>
    /// Changes the size to rows by cols, keeping the values where old and new sizes overlap and
    /// setting new cells to 0. The matrix then has storage of its own: views taken earlier keep
    /// the old storage and no longer write through to it.
    /// </summary>
    public void Resize( int rows, int cols )
    {
      if ( rows < 0 || cols < 0 )
        throw new InvalidArgumentException( "A matrix cannot have a negative number of rows or columns." );
      double[] data = new double[rows * cols];
      int keepRows = Math.Min( rows, rows_ );
      int keepCols = Math.Min( cols, cols_ );
      for ( int j = 0; j < keepCols; j++ )
        for ( int i = 0; i < keepRows; i++ )
          data[i + j * rows] = data_[ offset_ + i * rowStride_ + j * colStride_ ];
      data_ = data;
      offset_ = 0;
      rows_ = rows;
      cols_ = cols;
      rowStride_ = 1;
      colStride_ = rows;
    }

    /// <summary>
    /// Returns a deep copy with its own storage.
    /// </summary>
    public DoubleMatrix Clone()
    {
      DoubleMatrix m = new DoubleMatrix( rows_, cols_ );
      m.CopyFrom( this );
      return m;
    }

    object ICloneable.Clone()
    {
      return Clone();
    }

    public override string ToString()
    {
      StringBuilder buf = new StringBuilder();
      buf.Append( rows_ ).Append( 'x' ).Append( cols_ ).Append( " [" );
      for ( int i = 0; i < rows_; i++ )
      {
        if ( i > 0 ) buf.Append( ' ' );
        buf.Append( '[' );
        for ( int j = 0; j < cols_; j++ )
        {
          if ( j > 0 ) buf.Append( ' ' );
          buf.Append( this[i, j] );
        }
        buf.Append( ']' );
      }
      return buf.Append( ']' ).ToString();
    }

    #endregion

    #region Private details

    private int Locate( int row, int col )
    {
      if ( row < 0 || row >= rows_ || col < 0 || col >= cols_ )
        throw new IndexOutOfRangeException(
          String.Format( "Element ({0}, {1}) is outside a {2} by {3} matrix.", row, col, rows_, cols_ ) );
      return offset_ + row * rowStride_ + col * colStride_;
    }

    private DoubleMatrix View( IndexSpan rows, IndexSpan cols )
    {
      return new DoubleMatrix( data_,
        offset_ + rows.First * rowStride_ + cols.First * colStride_,
        rows.Count, cols.Count,
        rowStride_ * rows.Stride, colStride_ * cols.Stride );
    }

    /// <summary>
    /// Copies m element by element into this matrix (or view); the shapes must match.
    /// </summary>
    private void CopyFrom( DoubleMatrix m )
    {
      if ( m == null )
        throw new InvalidArgumentException( "Cannot assign a null matrix." );
      if ( m.rows_ != rows_ || m.cols_ != cols_ )
        throw new InvalidArgumentException( String.Format(
          "Cannot assign a {0} by {1} matrix to a {2} by {3} block.", m.rows_, m.cols_, rows_, cols_ ) );
      // A source sharing this storage is copied out first, so an overlapping block reads as it was.
      if ( Object.ReferenceEquals( m.data_, data_ ) )
        m = m.Clone();
      for ( int j = 0; j < cols_; j++ )
        for ( int i = 0; i < rows_; i++ )
          data_[ offset_ + i * rowStride_ + j * colStride_ ] = m.data_[ m.offset_ + i * m.rowStride_ + j * m.colStride_ ];
    }

    #endregion
  }
}
