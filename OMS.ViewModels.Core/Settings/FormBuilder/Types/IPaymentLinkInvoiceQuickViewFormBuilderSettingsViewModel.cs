/*
 * Describes the settings view model for the payment link invoice quick view. It is split into
 * header items, such as customer, addresses, dates and store, and a group of Item-prefixed entries
 * running from ItemImage to ItemAmount. Every entry is an IFormBuilderSettingsItemViewModel.
 * Initialize returns a Task, and GetModel and SetModel convert to and from
 * PaymentLinkInvoiceQuickViewFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface IPaymentLinkInvoiceQuickViewFormBuilderSettingsViewModel
	{
		IFormBuilderSettingsItemViewModel Customer { get; set; }
		IFormBuilderSettingsItemViewModel SaleRepresentative { get; set; }
		IFormBuilderSettingsItemViewModel PaymentTerm { get; set; }
		IFormBuilderSettingsItemViewModel InvoiceNumber { get; set; }
		IFormBuilderSettingsItemViewModel BillingAddress { get; set; }
		IFormBuilderSettingsItemViewModel ShippingAddress { get; set; }
		IFormBuilderSettingsItemViewModel InvoiceDate { get; set; }
		IFormBuilderSettingsItemViewModel DueDate { get; set; }
		IFormBuilderSettingsItemViewModel CustomerPo { get; set; }
		IFormBuilderSettingsItemViewModel User { get; set; }
		IFormBuilderSettingsItemViewModel Store { get; set; }
		
		/// <summary>
		/// The Item-prefixed properties form a second group after the header entries, and each is
		/// its own item object, so changing one leaves every header entry as it was.
		/// </summary>
		IFormBuilderSettingsItemViewModel ItemImage { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemName { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemDescription { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemQty { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemUom { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemPrice { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemDiscount { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemAmount { get; set; }
		
		Task Initialize();
		PaymentLinkInvoiceQuickViewFormBuilderSettingsModel GetModel();
		void SetModel(PaymentLinkInvoiceQuickViewFormBuilderSettingsModel model);
	}
}
