/*
 * Holds the account id, secret and sender phone number for a messaging configuration.
 */
namespace OMS.Models.Shared.SendMessage
{
	public class TwilioConfigurationModel
	{
		public string AccountSid { get; set; }
		public string AccountSecret { get; set; }
		public string PhoneFrom { get; set; }
	}
}
