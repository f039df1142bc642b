using System;
using System.Collections;

/// <summary>
/// A list of records kept in time order.
/// </summary>
public class SortedRecordList : ArrayList, IDisposable
{
	public SortedRecordList()
	{
	}

	/// <summary>
	/// Scans back from the end, so input that is already in time order costs one comparison per
	/// insert.
	/// </summary>
	public void InsertSorted(IComparable record)
	{
		int num = Count;
		if (num == 0) {
			Insert(0, record);
		} else {
			IComparable current; 
			do {
				num--;
				current = (IComparable) this[num];
			} while (current.CompareTo(record) > 0 && num > 0);
			// All elements were greater, so record goes first; with equal keys it goes after the
			// existing ones.
			if (current.CompareTo(record) > 0) {
				Insert(0, record);
			} else {
				Insert(num + 1, record);
			}
		}
	}

	protected virtual void DisposeCore(bool disposing)
	{
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
