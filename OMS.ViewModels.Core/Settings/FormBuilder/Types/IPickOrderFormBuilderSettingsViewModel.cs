/*
 * Describes the settings view model for pick orders, the largest of these settings contracts.
 * Besides item and order fields, it holds PDF display switches, print preferences, status and
 * button names, list columns and a set of QuickView-prefixed items, all typed as
 * IFormBuilderSettingsItemViewModel. A settable ParentViewModel links it to an
 * IFormBuilderSettingsViewModel, so an implementation can reach the containing settings view
 * model. Initialize returns a Task, and GetModel and SetModel convert to and from
 * PickOrderFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface IPickOrderFormBuilderSettingsViewModel
	{
		/// <summary>
		/// Typed as the wider settings view model and reassignable; because an interface property
		/// carries no default, any implementation that reads it relies on the caller having
		/// assigned it first.
		/// </summary>
		IFormBuilderSettingsViewModel ParentViewModel { get; set; }
		IFormBuilderSettingsItemViewModel Store { get; set; }
		IFormBuilderSettingsItemViewModel LineNumber { get; set; }
		IFormBuilderSettingsItemViewModel Area { get; set; }
		IFormBuilderSettingsItemViewModel ItemUpc { get; set; }
		IFormBuilderSettingsItemViewModel ItemImage { get; set; }
		IFormBuilderSettingsItemViewModel ItemName { get; set; }
		IFormBuilderSettingsItemViewModel Description { get; set; }
		IFormBuilderSettingsItemViewModel ItemBarcode { get; set; }
		IFormBuilderSettingsItemViewModel Brand { get; set; }
		IFormBuilderSettingsItemViewModel LotNumber { get; set; }
		IFormBuilderSettingsItemViewModel RouteNumber { get; set; }
		IFormBuilderSettingsItemViewModel PurchaseOrderNumber { get; set; }
		IFormBuilderSettingsItemViewModel VendorName { get; set; }
		IFormBuilderSettingsItemViewModel ShoStatus { get; set; }
		IFormBuilderSettingsItemViewModel ShoBarcode { get; set; }
		IFormBuilderSettingsItemViewModel ExpirationDate { get; set; }
		
		IFormBuilderSettingsItemViewModel Carrier { get; set; }
		IFormBuilderSettingsItemViewModel Pallets { get; set; }
		
		IFormBuilderSettingsItemViewModel Location { get; set; }
		IFormBuilderSettingsItemViewModel OrderCheckList { get; set; }
		IFormBuilderSettingsItemViewModel PrintGroupedCases { get; set; }
		IFormBuilderSettingsItemViewModel PrintSoPoAddressLabel { get; set; }
		/// <summary>
		/// The ShowXOnPdf entries are typed as item view models rather than bool, so their settings
		/// are read and changed through the item interface.
		/// </summary>
		IFormBuilderSettingsItemViewModel ShowTotalQtyToPickOnPdf { get; set; }
		IFormBuilderSettingsItemViewModel ShowTotalWeightOnPdf { get; set; }
		IFormBuilderSettingsItemViewModel ShowNumOfCasesOnPdf { get; set; }
		IFormBuilderSettingsItemViewModel ShowNumOfPalletsOnPdf { get; set; }
		IFormBuilderSettingsItemViewModel ShowAwaitingPODetailsOnSplitPickOrderPdf { get; set; }
		/// <summary>
		/// The nine Preferences entries each name one print output, from PrintPickList to
		/// PrintPalletAddressLabel, and each is a separate item, so they are configured
		/// independently.
		/// </summary>
		IFormBuilderSettingsItemViewModel PreferencesPrintPickList { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintCases { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintGroupedCases { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintPackingSlip { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintInvoice { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintBillOfLading { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintExternalPackingSlip { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintGenericPalletLabel { get; set; }
		IFormBuilderSettingsItemViewModel PreferencesPrintPalletAddressLabel { get; set; }
		/// <summary>
		/// DisplayPalletsWhenZero and DisplayCasesWhenZero are separate from DisplayCases, so the
		/// zero case and the general case can be set apart.
		/// </summary>
		IFormBuilderSettingsItemViewModel DisplayPalletsWhenZero { get; set; }
		IFormBuilderSettingsItemViewModel DisplayCasesWhenZero { get; set; }
		IFormBuilderSettingsItemViewModel DisplayCases { get; set; }
		/// <summary>
		/// Entries ending in BtnName, StatusName or Column configure button captions, status names
		/// and list columns, and they are stored in the same item type as the data fields.
		/// </summary>
		IFormBuilderSettingsItemViewModel SaveDraftAndSendToQCBtnName { get; set; }
		IFormBuilderSettingsItemViewModel SaveDraftAndSendBackBtnName { get; set; }
		IFormBuilderSettingsItemViewModel ReadyToPickStatusName { get; set; }
		IFormBuilderSettingsItemViewModel InProcessStatusName { get; set; }
		IFormBuilderSettingsItemViewModel PickedStatusName { get; set; }
		IFormBuilderSettingsItemViewModel AwaitingVerificationStatusName { get; set; }
		IFormBuilderSettingsItemViewModel InCheckingStatusName { get; set; }
		IFormBuilderSettingsItemViewModel VerifiedStatusName { get; set; }
		IFormBuilderSettingsItemViewModel StartCheckingBtnName { get; set; }
		IFormBuilderSettingsItemViewModel ClosedStatusName { get; set; }
		IFormBuilderSettingsItemViewModel StartPickingBtnName { get; set; }
		IFormBuilderSettingsItemViewModel RemainingToPickProgressColumn { get; set; }
		IFormBuilderSettingsItemViewModel PickerCheckerStatusColumn { get; set; }
		IFormBuilderSettingsItemViewModel AwaitingPOColumn { get; set; }
		IFormBuilderSettingsItemViewModel AwaitingVerificationCheckerStatusName { get; set; }
		/// <summary>
		/// The QuickView-prefixed items repeat several names from above, such as LineNumber, Area
		/// and ItemName, but they are distinct properties, so the quick view and the main form can
		/// be configured differently.
		/// </summary>
		IFormBuilderSettingsItemViewModel QuickViewLineNumber { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewArea { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewCustomer { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewShipOrder { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewRouteNumber { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewItemName { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewManufacturerPartNumber { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewDescription { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewOrderQty { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewSuggestedQty { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewPickQty { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewUnitsPerCase { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewNumOfCases { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewPallets { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewPicker { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewLotNumber { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewChecked { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewStatus { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewInStockQty { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewAvailable { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewAllocated { get; set; }
		IFormBuilderSettingsItemViewModel QuickViewShoStatus { get; set; }
		
		
		/// <summary>
		/// Returns a Task, so callers that need its work finished must await it.
		/// </summary>
		Task Initialize();
		PickOrderFormBuilderSettingsModel GetModel();
		void SetModel(PickOrderFormBuilderSettingsModel model);
	}
}
