/*
 * Declares three priority levels with explicit integer values.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;
using Nevron.Chart;

public enum Priority
{
	/// <summary>
	/// None is zero, so an unset Priority defaults to None.
	/// </summary>
	None = 0, Normal = 5, High = 6
}
