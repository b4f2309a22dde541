/*
 * Receive-date dialog input: the stored date and caller-supplied today.
 */
using System;

namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models
{
	public class ItemReceiptReceiveDateConfirmationInput
	{
		public DateTime ExistingReceiveDate { get; set; }

		public DateTime Today { get; set; }
	}
}
