using System.Collections;

/// <summary>
/// Holds imported entries as untyped objects along with the message of a failed import.
/// </summary>
public abstract class DataSourceBase
{
	protected ArrayList entries;
	protected string errorMessage;
	public abstract bool CanImport(string line);
	public abstract bool ImportFile(string fileName, TransceiverList transceivers, BeaconList beacons);
	public string ErrorMessage
	{
		get {
			return errorMessage;
		}
	set {
			errorMessage = value;
		}
	}
	public DataSourceBase()
	{
		errorMessage = "";
		entries = new ArrayList();
	}
	/// <summary>
	/// Throws ArgumentOutOfRangeException when index is outside 0 to GetEntryCount() - 1.
	/// </summary>
	public object GetEntry(int index)
	{
		return entries[index];
	}
	public int GetEntryCount()
	{
		return entries.Count;
	}
}
