/// <summary>
/// Base for actions scheduled at a Date, where Execute runs the action and CompareTo orders tasks
/// by date. When compared with an object that is not a DateTask, it returns -1.
/// </summary>
public abstract class DateTask : System.IComparable {

	public abstract void Execute();

	public Date date { get; protected set; }

	public DateTask(Date date) {
		this.date = date;
	}

	public int CompareTo(object obj) {
		if (!(obj is DateTask)) return -1;
		DateTask other = (DateTask)obj;
		return date.CompareTo(other.date);
	}
}
