using System;

namespace CalraVio
{
	/// <summary>
	/// One event of a calendar; Start and End are local times.
	/// </summary>
	public class CalEvent
	{
		public string UID;
		public DateTime Start;
		public DateTime End;
		public string Summary = "";

		public CalEvent(DateTime start, DateTime end, string summary)
		{
			UID = Guid.NewGuid().ToString() + "@MonoCalendar";
			Start = start;
			End = end;
			Summary = summary;
		}
	}
}
