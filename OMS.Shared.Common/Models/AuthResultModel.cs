/*
 * Pairs a user of any type with a two-factor flag and default method.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models
{
	public class AuthResultModel<T>
	{
		public T User { get; set; }
		public bool NeedTwoFactorAuth { get; set; }
		public TwoFactorSecurityMethod DefaultSecurityMethod { get; set; }
	}
}
