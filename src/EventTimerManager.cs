using System.Collections.Generic;

/// <summary>
/// Holds the stage's pending timers. Control calls Update once a frame during the game loop; a
/// timer added while timers fire runs from the next frame. Clear (on leaving or retrying a stage)
/// drops every timer and lets each undo what it started.
/// </summary>
public class EventTimerManager
{
	private List<EventTimer> timers = new List<EventTimer>();

	public void Add(EventTimer timer)
	{
		timers.Add(timer);
	}

	public void Update()
	{
		List<EventTimer> current = new List<EventTimer>(timers);
		foreach (EventTimer timer in current)
		{
			if (timers.Contains(timer) && timer.Tick())
			{
				timers.Remove(timer);
			}
		}
	}

	public void Clear()
	{
		List<EventTimer> current = new List<EventTimer>(timers);
		timers.Clear();
		foreach (EventTimer timer in current)
		{
			timer.Stop();
		}
	}
}
