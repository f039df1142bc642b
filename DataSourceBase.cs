using System.Collections;

/// <summary>
/// Holds imported entries as untyped objects along with a display label.
/// </summary>
public abstract class DataSourceBase
{
	protected ArrayList entries;
	protected string label;
	public abstract bool CanImport(string line);
	public abstract bool ImportFile(string fileName, TransceiverList transceivers, BeaconList beacons);
	public string Label
	{
		get {
			return label;
		}
	set {
			label = value;
		}
	}
	public DataSourceBase()
	{
		label = "";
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
