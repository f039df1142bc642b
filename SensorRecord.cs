
/// <summary>
/// A timed record carrying a Reading value, ordered by its timestamp through TimedRecord when it is
/// added to a series; its constructor sets only the time.
/// </summary>
public class SensorRecord : TimedRecord
{
	private double reading;

	private double secondValue;

	private double thirdValue;

	private double fourthValue;

	private double fifthValue;

	private double sixthValue;

	private double seventhValue;

	private double eighthValue;

	public SensorRecord(System.DateTime time) : base(time)
	{
	}

	public double Reading
	{
		get => this.reading;
		set => this.reading = value;
	}

	protected override void DisposeCore(bool disposing)
	{
		if (disposing) {
			base.DisposeCore(true);
		} else {
			base.DisposeCore(false);
		}
	}
}
