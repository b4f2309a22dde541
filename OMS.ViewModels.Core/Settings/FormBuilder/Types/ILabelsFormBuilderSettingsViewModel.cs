/*
 * Describes the settings view model for case labels, where each property is an
 * IFormBuilderCaseLabelSettingsItemViewModel for one piece of label content, ranging from
 * addresses and order numbers to totals. Initialize returns a Task, and GetModel and SetModel
 * convert to and from LabelsFormBuilderSettingsModel. Unlike most settings interfaces in this set,
 * its items use the case-label item type rather than IFormBuilderSettingsItemViewModel, so they
 * expose whatever that case-label item interface defines.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface ILabelsFormBuilderSettingsViewModel
	{
		/// <summary>
		/// All twenty-two CaseLabel properties are settable, so an implementation or a caller can
		/// swap in a different item object for any label element.
		/// </summary>
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelAddressFrom { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelAddressTo { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelSaleOrderNumber { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCustomerPoNumber { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelItemBarcode { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelShippingInstructions { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCustomer { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelShipOrderNumber { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCase { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelUom { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelItemName { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelTag { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelManufacturerPartNumber { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelParentItemName { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelBrand { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelDepartment { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCategory { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelLocation { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelDescription { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelTotalQty { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelTotalCartons { get; set; }
		IFormBuilderCaseLabelSettingsItemViewModel CaseLabelUnitPerCase { get; set; }
		
		Task Initialize();
		LabelsFormBuilderSettingsModel GetModel();
		void SetModel(LabelsFormBuilderSettingsModel model);
	}
}
