/*
 * Keeps the working storage of two models, each as fixed column blocks of one NMath matrix, plus a
 * container that holds them with their results between runs. ModelState puts six header rows above
 * one row per data row in 37 columns, with a 6x6 design block in the header and misclosures and
 * weights in columns 25 and 26. SeriesModel puts one header row above the data rows in 58 columns
 * and keeps a row-major 3x3 rotation in that header. Every accessor slices by hard-coded row and
 * column indices, so any change to a layout must move the matching indices in all accessors
 * together. ModelContainer holds one model of each kind, and ClearResults resets it before a new
 * run.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Text;
using CenterSpace.NMath.Core;

/// <summary>
/// A DoubleVector whose first element is read and written as a single value through Value.
/// </summary>
public class ScalarVector : DoubleVector
{
	#region Properties
	/// <summary>
	/// Reads and writes element 0, so the vector must have at least one element.
	/// </summary>
	public double Value {
		get { return this[0]; }
		set { this[0] = value; }
	}
	#endregion
	#region Methods

	protected virtual void DisposeCore(bool disposing)
	{
	}

	/// <summary>
	/// Sealed so that subclasses add cleanup by overriding DisposeCore, which is empty here,
	/// instead of replacing Dispose.
	/// </summary>
	public sealed override void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
	#endregion

}

public class Vector3 : DoubleVector

{

	#region Constructors

	/// <summary>
	/// Copies only the first three elements, so the source needs at least three and any beyond
	/// index 2 are ignored.
	/// </summary>
	public Vector3( DoubleVector vector ) : base(3)
	{
		this[0] = vector[0];
		this[1] = vector[1];
		this[2] = vector[2];
	}
	public Vector3( double x, double y, double z ) : base(3)
	{
		this[0] = x;
		this[1] = y;
		this[2] = z;
	}
	#endregion
	#region Properties
	/// <summary>
	/// Element 0 of the three.
	/// </summary>
	public double X {
		get { return this[0]; }
		set { this[0] = value; }
	}
	#endregion
	#region Methods

	protected virtual void DisposeCore(bool disposing)
	{
	}

	public sealed override void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
	#endregion

}

/// <summary>
/// The box-in matrix: six header rows hold the a-priori rows, and row 6 onward holds one row per
/// data row.
/// </summary>
internal class ModelState : IDisposable
{
	#region Fields
	private DoubleMatrix data;
	private ArrayList items;
	private int rowCount;
	private ScalarVector auxVector;
	private ScalarVector referenceVector;
	private double scale;
	private double offset;
	private int index;
	#endregion

	#region Constructors
	public ModelState( int rows )
	{
		// Six header rows plus the data rows, 37 columns wide; the numbered column properties,
		// blocks and misclosure and weight columns all index into this one matrix.
		data = new DoubleMatrix( rows + 6, 37 );
		Slice cols;
		Slice head = new Slice( 0, 6 );
		cols = new Slice( 19, 6 );
		// Header row i gets a 1 in column 19 + i, inside the design block at columns 19 to 24.
		data[head, cols] = DoubleMatrix.Identity( 6 );
		// Header row 3 maps to column 19 + 3 = 22, so its diagonal entry becomes -1 instead of 1.
		data[3, 22] = -1d;
		// Only the initial capacity follows the row count; the list starts empty.
		items = new ArrayList( rows );
		rowCount = rows;
		referenceVector = null;
		auxVector = null;
		offset = 0d;
	}
	#endregion

	#region Properties
	public ScalarVector ReferenceVector {
		get { return referenceVector; }
		set { referenceVector = value; }
	}
	public double Scale {
		get { return scale; }
		set { scale = value; }
	}
	public int Index {
		get { return index; }
		set { index = value; }
	}
	public ArrayList Items {
		get { return items; }
	}
	/// <summary>
	/// Starts at row 6, the first data row, and steps down one row at a time for rowCount rows, so
	/// the six header rows are left out. Columns 1 to 13 below follow the same pattern.
	/// </summary>
	public DoubleVector Column0 {
		get { return data.Slice( 6, 0, rowCount, 1, 0 ); }
	}
	public DoubleVector Column1 {
		get { return data.Slice( 6, 1, rowCount, 1, 0 ); }
	}
	public DoubleVector Column2 {
		get { return data.Slice( 6, 2, rowCount, 1, 0 ); }
	}
	public DoubleVector Column3 {
		get { return data.Slice( 6, 3, rowCount, 1, 0 ); }
	}
	public DoubleVector Column4 {
		get { return data.Slice( 6, 4, rowCount, 1, 0 ); }
	}
	public DoubleVector Column5 {
		get { return data.Slice( 6, 5, rowCount, 1, 0 ); }
	}
	public DoubleVector Column6 {
		get { return data.Slice( 6, 6, rowCount, 1, 0 ); }
	}
	public DoubleVector Column7 {
		get { return data.Slice( 6, 7, rowCount, 1, 0 ); }
	}
	public DoubleVector Column8 {
		get { return data.Slice( 6, 8, rowCount, 1, 0 ); }
	}
	public DoubleVector Column9 {
		get { return data.Slice( 6, 9, rowCount, 1, 0 ); }
	}
	public DoubleVector Column10 {
		get { return data.Slice( 6, 10, rowCount, 1, 0 ); }
	}
	public DoubleVector Column11 {
		get { return data.Slice( 6, 11, rowCount, 1, 0 ); }
	}
	public DoubleVector Column12 {
		get { return data.Slice( 6, 12, rowCount, 1, 0 ); }
	}
	public DoubleVector Column13 {
		get { return data.Slice( 6, 13, rowCount, 1, 0 ); }
		// Writes the given values into column 13 of the data rows, element by element.
		set { data.Slice( 6, 13, rowCount, 1, 0 )[Slice.All] = value; }
	}
	public DoubleMatrix DesignMatrix {
		get
		{
			Slice cols = new Slice( 19, 6 );
			// Spans every row, so the header part is the 6x6 block set up in the constructor.
			return data[(Slice)Range.All, cols];
		}
	}
	public DoubleMatrix Block28 {
		get
		{
			// Columns 28 to 33 over all rows, header included.
			Slice cols = new Slice( 28, 6 );
			return data[(Slice)Range.All, cols];
		}
	}
	public DoubleMatrix Block34 {
		get
		{
			Slice rows;
			Slice cols = new Slice( 34, 2 );
			// Unlike the blocks above, covers only the data rows, not the header.
			rows = new Slice( 6, rowCount );
			return data[rows, cols];
		}
	}
	/// <summary>
	/// Number of data rows (one per fix) under the six header rows.
	/// </summary>
	public int RowCount {
		get { return rowCount; }
	}
	/// <summary>
	/// Column 25 over every row, header included. The box-in keeps the misclosure of each row
	/// here: estimate less current value in the a-priori rows, observed less computed slant range
	/// in the fix rows.
	/// </summary>
	public DoubleVector Misclosures {
		get { return data.Slice( 0, 25, rowCount + 6, 1, 0 ); }
	}
	/// <summary>
	/// Column 26 over every row, header included: the weight of each row.
	/// </summary>
	public DoubleVector Weights {
		get { return data.Slice( 0, 26, rowCount + 6, 1, 0 ); }
	}
	#endregion

	#region Methods
	public void ResizeRows( int rows )
	{
		// Keeps the six header rows and 37 columns; rowCount is updated afterwards so that the
		// column slices follow the new size.
		data.Resize( rows + 6, 37 );
		rowCount = rows;
	}

	public void SetPriorMisclosures( double v0, double v1, double v2, double v3, double v4, double v5 )
	{
		// Header rows 0 to 5 of column 25, the same cells that Misclosures exposes at its start.
		data[0, 25] = v0;
		data[1, 25] = v1;
		data[2, 25] = v2;
		data[3, 25] = v3;
		data[4, 25] = v4;
		data[5, 25] = v5;
	}

	public void SetPriorWeights( double v0, double v1, double v2, double v3, double v4, double v5 )
	{
		// Header rows 0 to 5 of column 26, the start of Weights.
		data[0, 26] = v0;
		data[1, 26] = v1;
		data[2, 26] = v2;
		data[3, 26] = v3;
		data[4, 26] = v4;
		data[5, 26] = v5;
	}

	protected virtual void DisposeCore(bool disposing)
	{
	}

	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
	#endregion
}

/// <summary>
/// Attitude model storage: one header row carrying the rotation and heading weight, then one row
/// per data row.
/// </summary>
internal class SeriesModel : IDisposable
{
	#region Fields
	private DoubleMatrix data;
	private int rowCount;
	private Vector3 origin;
	private Vector3 auxVector;
	private int index;
	private double scale;
	#endregion

	#region Constructors
	public SeriesModel( int rows )
	{
		rowCount = rows;
		// One header row above the data rows, 58 columns wide.
		data = new DoubleMatrix( rows + 1, 58 );
		Slice cols;
		Slice head = new Slice( 0, 1 );
		cols = new Slice( 17, 9 );
		data[head, cols] = new DoubleMatrix( 1, 9, 0d );
		// With cell 17 + 3i + j holding rotation[i, j], cells 17, 21 and 25 are the diagonal
		// (0,0), (1,1) and (2,2), so the rotation starts as the identity.
		data[0, 17] = 1d;
		data[0, 21] = 1d;
		data[0, 25] = 1d;
		// Columns 31 to 36 start at zero; this includes column 33, so the heading starts free
		// until Constrained is set.
		data[0, 31] = 0d;
		data[0, 32] = 0d;
		data[0, 33] = 0d;
		data[0, 34] = 0d;
		data[0, 35] = 0d;
		data[0, 36] = 0d;
		origin = null;
		auxVector = null;
	}
	#endregion

	#region Properties
	public Vector3 Origin {
		get { return origin; }
		set { origin = value; }
	}
	public int Index {
		get { return index; }
		set { index = value; }
	}
	public double Scale {
		get { return scale; }
		set { scale = value; }
	}
	public DoubleVector FixWeights {
		// Column 53 of the data rows, starting at row 1 so that the header is skipped.
		get { return data.Slice( 1, 53, rowCount, 1, 0 ); }
		set { data.Slice( 1, 53, rowCount, 1, 0 )[Slice.All] = value; }
	}
	public DoubleMatrix StridedBlock {
		get
		{
			// Starts at column 17 and steps by 3, picking columns 17, 20 and 23; in the header row
			// these hold rotation[0,0], [1,0] and [2,0], the first column of the rotation.
			Slice cols = new Slice( 17, 3, 3 );
			return data[(Slice)Range.All, cols];
		}
		set
		{
			Slice cols = new Slice( 17, 3, 3 );
			data[(Slice)Range.All, cols][Slice.All, Slice.All] = value;
		}
	}
	public bool Constrained {
		set
		{
			// Write-only; HeadingWeight reads the result back.
			if( value )
				data[0, 33] = 1e+09;
			else
				data[0, 33] = 0d;
		}
	}
	/// <summary>
	/// The weight that Constrained wrote into header cell [0, 33]: 1e9 while the heading is held,
	/// 0 while it is free.
	/// </summary>
	public double HeadingWeight {
		get { return data[0, 33]; }
	}
	/// <summary>
	/// The 3x3 rotation kept row by row in header row 0, columns 17 to 25 (the identity the
	/// constructor writes). Get returns a copy; set copies the nine values in.
	/// </summary>
	public DoubleMatrix Rotation {
		get
		{
			DoubleMatrix rotation = new DoubleMatrix( 3, 3 );
			for( int i = 0; i < 3; i++ )
				for( int j = 0; j < 3; j++ )
					rotation[i, j] = data[0, 17 + 3 * i + j];
			return rotation;
		}
		set
		{
			for( int i = 0; i < 3; i++ )
				for( int j = 0; j < 3; j++ )
					data[0, 17 + 3 * i + j] = value[i, j];
		}
	}
	#endregion

	#region Methods
	public void DumpValues()
	{
		// Writes each column index with its value from row 1, the first data row, for all 58
		// columns. The model therefore needs at least one data row.
		for( int i = 0; i <= 57; i++ )
		{
			StringBuilder line = new StringBuilder();
			line.AppendFormat( "{0}\t{1}", i, data[1, i] );
			Debug.WriteLine( line.ToString() );
		}
	}

	protected virtual void DisposeCore(bool disposing)
	{
	}

	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
	#endregion
}

/// <summary>
/// Holds the models and results of one run for callers.
/// </summary>
public class ModelContainer
{
	#region Fields
	private ModelState modelState;
	private SeriesModel seriesModel;
	private ResultContainer results;
	private int count;
	private ResultContainer accuracies;
	#endregion

	#region Constructors
	/// <summary>
	/// seriesModel and accuracies are also null here through field defaults, so both Has methods
	/// return false until a model is assigned.
	/// </summary>
	public ModelContainer()
	{
		modelState = null;
		results = null;
	}
	#endregion

	#region Properties
	public int Count {
		get { return count; }
	}
	public ResultContainer Results {
		get { return results; }
	}
	/// <summary>
	/// The one-sigma accuracies of the values in Results, field for field.
	/// </summary>
	public ResultContainer Accuracies {
		get { return accuracies; }
	}
	/// <summary>
	/// The box-in least-squares rows of the last run.
	/// </summary>
	internal ModelState BoxInModel {
		get { return modelState; }
		set { modelState = value; }
	}
	/// <summary>
	/// The attitude model of the last run.
	/// </summary>
	internal SeriesModel AttitudeModel {
		get { return seriesModel; }
		set { seriesModel = value; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// True once BoxInModel is assigned, and false again after ClearResults.
	/// </summary>
	public bool HasModelState()
	{
		return modelState != null;
	}
	public bool HasDataSeries()
	{
		return seriesModel != null;
	}
	/// <summary>
	/// Starts empty Results and Accuracies (every value NaN) and drops the models of a former run.
	/// </summary>
	public void ClearResults()
	{
		results = new ResultContainer();
		accuracies = new ResultContainer();
		modelState = null;
		seriesModel = null;
	}
	#endregion
}
