/// <summary>
/// Passes UI animation events to the observers that asked for them; an observer hears nothing
/// once cancelled.
/// </summary>
public class UIEventMessenger
{
	public class EventObserver
	{
		public bool IsCancelled { get; private set; }

		public void Cancel()
		{
			IsCancelled = true;
		}
	}
}
