/*
 * Describes a log export job, with its requester, start and optional finish times and type, beside
 * a record of filter values: an optional time range plus level, resource, scope, feature, node and
 * message.
 */
using System;
using Newtonsoft.Json;

namespace PowerShellUniversal
{
	public class LogExport : IModel
	{
		public long Id { get; set; }

		public Identity Identity { get; set; }

		public DateTime Timestamp { get; set; }

		public DateTime? Completed { get; set; }

		/// <summary>
		/// Json.NET skips Content both when writing and reading JSON.
		/// </summary>
		[JsonIgnore]
		public string Content { get; set; }

		public string Parameters { get; set; }

		public LogExportType Type { get; set; }
	}

	public class LogExportParameters
	{
		public DateTime? Start { get; set; }

		public DateTime? End { get; set; }

		public string Level { get; set; }

		public string Resource { get; set; }

		public string Scope { get; set; }

		public string Feature { get; set; }

		public string NodeName { get; set; }

		public string Message { get; set; }

		public LogExportType Type { get; set; }
	}
}
