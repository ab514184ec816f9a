using System;

namespace PowerShellUniversal
{
	/// <summary>
	/// A notification, with optional links to the job, script, dashboard, licence or identity it
	/// concerns.
	/// </summary>
	public class Notification : IModel
	{
		public long Id { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public DateTime CreatedTime { get; set; }

		public string CreatedBy { get; set; }

		public Job Job { get; set; }

		public Script Script { get; set; }

		public Dashboard Dashboard { get; set; }

		public License License { get; set; }

		public Identity Identity { get; set; }

		public NotificationLevel Level { get; set; }

		public bool Viewed { get; set; }
	}
}
