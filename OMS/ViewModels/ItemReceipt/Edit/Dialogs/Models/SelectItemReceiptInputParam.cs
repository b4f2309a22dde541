/*
 * Carries the short item receipt records offered for selection.
 */
using OMS.Models.Shared.ItemReceipt;
using System.Collections.Generic;

namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models
{
	public class SelectItemReceiptInputParam
	{
		public IList<ShortItemReceiptInfoDto> ItemReceipts { get; set; }
	}
}
