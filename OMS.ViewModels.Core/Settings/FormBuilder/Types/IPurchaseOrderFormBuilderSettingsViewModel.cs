/*
 * Describes the settings view model for purchase orders. It holds header items such as CancelDate,
 * Brands and DepositDue, a large group of Item-prefixed line fields, the CBM entries and
 * PrintBoxLabel, all typed as IFormBuilderSettingsItemViewModel. Like the pick order contract, it
 * carries a settable ParentViewModel of type IFormBuilderSettingsViewModel. Initialize returns a
 * Task, and GetModel and SetModel convert to and from PurchaseOrderFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface IPurchaseOrderFormBuilderSettingsViewModel
	{
		IFormBuilderSettingsViewModel ParentViewModel { get; set; }
		
		IFormBuilderSettingsItemViewModel CancelDate { get; set; }
		IFormBuilderSettingsItemViewModel Brands { get; set; }
		IFormBuilderSettingsItemViewModel DepositDue { get; set; }
		IFormBuilderSettingsItemViewModel LineNumber { get; set; }
		IFormBuilderSettingsItemViewModel Area { get; set; }
		IFormBuilderSettingsItemViewModel ItemImage { get; set; }
		IFormBuilderSettingsItemViewModel ItemName { get; set; }
		IFormBuilderSettingsItemViewModel ItemTransactionInfo { get; set; }
		IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get; set; }
		IFormBuilderSettingsItemViewModel ItemDescription { get; set; }
		IFormBuilderSettingsItemViewModel ItemBrand { get; set; }
		IFormBuilderSettingsItemViewModel ItemCategory { get; set; }
		/// <summary>
		/// ItemOriginalQty, ItemActualQty, ItemOrderQty, ItemReceivedQty, ItemReturnQty and
		/// ItemShippedQty are six distinct items, so each quantity column is configured on its own.
		/// </summary>
		IFormBuilderSettingsItemViewModel ItemOriginalQty { get; set; }
		IFormBuilderSettingsItemViewModel ItemActualQty { get; set; }
		IFormBuilderSettingsItemViewModel ItemOrderQty { get; set; }
		IFormBuilderSettingsItemViewModel ItemUnitOfMeasure { get; set; }
		IFormBuilderSettingsItemViewModel ItemInStock { get; set; }
		IFormBuilderSettingsItemViewModel ItemIncomingPo { get; set; }
		IFormBuilderSettingsItemViewModel ItemPrice { get; set; }
		IFormBuilderSettingsItemViewModel ItemLandedCost { get; set; }
		IFormBuilderSettingsItemViewModel ItemAmount { get; set; }
		IFormBuilderSettingsItemViewModel ItemReceivedQty { get; set; }
		IFormBuilderSettingsItemViewModel ItemReturnQty { get; set; }
		IFormBuilderSettingsItemViewModel ItemShippedQty { get; set; }
		IFormBuilderSettingsItemViewModel ItemEstimateTimeOfArrival { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemStatus { get; set; }
		IFormBuilderSettingsItemViewModel ItemChannel { get; set; }
		IFormBuilderSettingsItemViewModel ItemTasks { get; set; }
		
		/// <summary>
		/// TotalCBM and ItemCBM are separate items, so the total and the per-item value can be set
		/// independently.
		/// </summary>
		IFormBuilderSettingsItemViewModel TotalCBM { get; set; }
		IFormBuilderSettingsItemViewModel ItemCBM { get; set; }
		
		IFormBuilderSettingsItemViewModel PrintBoxLabel { get; set; }
		
		Task Initialize();
		PurchaseOrderFormBuilderSettingsModel GetModel();
		void SetModel(PurchaseOrderFormBuilderSettingsModel model);
	}
}
