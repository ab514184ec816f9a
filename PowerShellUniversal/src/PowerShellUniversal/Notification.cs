/*
 * Holds one notification as a data contract whose members serialize in their Order sequence. It
 * overrides no equality, so two instances compare by reference.
 */
using System;
using System.Runtime.Serialization;

namespace PowerShellUniversal
{
	/// <summary>
	/// A notification, with optional links to the job, script, dashboard, licence or identity it
	/// concerns.
	/// </summary>
	[DataContract]
	public class Notification : IModel
	{
		[DataMember(Order = 1)]
		public long Id { get; set; }

		[DataMember(Order = 2)]
		public string Title { get; set; }

		[DataMember(Order = 3)]
		public string Description { get; set; }

		/// <summary>
		/// Not nullable, so an unset time stays DateTime.MinValue rather than null.
		/// </summary>
		[DataMember(Order = 4)]
		public DateTime CreatedTime { get; set; }

		[DataMember(Order = 5)]
		public string CreatedBy { get; set; }

		/// <summary>
		/// Job through Identity default to null, so any of them may be absent.
		/// </summary>
		[DataMember(Order = 6)]
		public Job Job { get; set; }

		[DataMember(Order = 7)]
		public Script Script { get; set; }

		[DataMember(Order = 8)]
		public Dashboard Dashboard { get; set; }

		[DataMember(Order = 9)]
		public License License { get; set; }

		[DataMember(Order = 10)]
		public Identity Identity { get; set; }

		[DataMember(Order = 11)]
		public NotificationLevel Level { get; set; }

		[DataMember(Order = 12)]
		public bool Viewed { get; set; }
	}
}
