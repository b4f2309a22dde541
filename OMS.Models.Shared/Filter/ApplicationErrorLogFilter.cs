using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Server-side filter for the Application Error Log list page. All fields optional.
/// `Statuses` is multi, `DateFrom` / `DateTo` define a date range.
/// </summary>
public class ApplicationErrorLogFilter : BaseFilter
{
	public string Subject { get; set; }

	public string Message { get; set; }

	/// <summary>
	/// Null means every application type.
	/// </summary>
	public ApplicationType? ApplicationType { get; set; }

	/// <summary>
	/// Null or empty means no status restriction.
	/// </summary>
	public IList<ApplicationErrorLogStatus> Statuses { get; set; }

	public DateTime? DateFrom { get; set; }

	public DateTime? DateTo { get; set; }
}
