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
		int index = Count;
		if (index == 0) {
			Insert(0, record);
		} else {
			IComparable current; 
			do {
				index--;
				current = (IComparable) this[index];
			} while (current.CompareTo(record) > 0 && index > 0);
			// All elements were greater, so record goes first; with equal keys it goes after the
			// existing ones.
			if (current.CompareTo(record) > 0) {
				Insert(0, record);
			} else {
				Insert(index + 1, record);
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
