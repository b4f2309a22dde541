/*
 * Texts for the extra-receipt reason dialog: title, message, confirm label.
 */
namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models
{
	public class ItemReceiptExtraReceiptConfirmationInput
	{
		public string Title { get; set; } = null!;

		public string Message { get; set; } = null!;

		public string ConfirmLabel { get; set; } = null!;
	}
}
