/*
 * Operations the payment dialog can run, which Process switches on.
 */
namespace OMS.Managers.DevicePayment.Models
{
	public enum DevicePaymentOperation
	{
		Pay,
		Reserve,
		Refund
	}
}
