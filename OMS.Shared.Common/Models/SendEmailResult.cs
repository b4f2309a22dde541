/*
 * Reports whether an email was scheduled or sent, and a failure reason.
 */
namespace OMS.Shared.Common.Models
{
	public class SendEmailResult
	{
		public bool IsScheduled { get; set; }

		public bool IsSent { get; set; }

		public string FailedReason { get; set; }
	}
}
