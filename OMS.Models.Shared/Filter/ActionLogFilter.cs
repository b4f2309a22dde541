/*
 * Filter for the action log entries of one business object, given by its id and type, with
 * optional subtype and log type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Logs;

namespace OMS.Models.Shared.Filter;

public class ActionLogFilter : BaseFilter
{
	public long BusinessObjectId { get; set; }

	public BusinessObjectType BusinessObjectType { get; set; }

	public ActionLogSubType? SubType { get; set; }

	public ActionLogType? ActionLogType { get; set; }
}
