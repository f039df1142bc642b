using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// Represents an array.
/// </summary>
[DefaultMember("Item")]
public class SortedRecordList : ArrayList, IDisposable
{
	// Methods:
	public SortedRecordList()
	{
	}

	/// <summary>
	/// Scans back from the end, so input that is already in time order costs one comparison per
	/// insert.
	/// </summary>
	public void InsertSorted(IComparable inner)
	{
		int num = Count;
		if (num == 0) {
			Insert(0, inner);
		} else {
			IComparable current; 
			do {
				num--;
				current = (IComparable) this[num];
			} while (current.CompareTo(inner) > 0 && num > 0);
			// All elements were greater, so inner goes first; with equal keys it goes after the
			// existing ones.
			if (current.CompareTo(inner) > 0) {
				Insert(0, inner);
			} else {
				Insert(num + 1, inner);
			}
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool gcHeap)
	{
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
