/*
 * Three-state cost check flag with implicit values 0 to 2; NotEvaluated is shown as Not Checked.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.JournalEntry
{
	public enum QbJournalCostFlag
	{
		[StatusColor("#757575")]
		[Description("Not Checked")]
		NotEvaluated,
		[StatusColor("#4CAF50")]
		[Description("OK")]
		Ok,
		[StatusColor("#F57C00")]
		[Description("Mismatch")]
		Mismatch
	}

}
