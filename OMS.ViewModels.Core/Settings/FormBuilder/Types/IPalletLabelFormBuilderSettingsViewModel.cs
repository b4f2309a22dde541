/*
 * Describes the settings view model for pallet labels, where each of the eight properties is an
 * IFormBuilderPalletLabelSettingsItemViewModel for one label element, such as the addresses,
 * Brand, CustomerPoNumber or the carton totals. Initialize returns a Task, and GetModel and
 * SetModel convert to and from PalletLabelFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface IPalletLabelFormBuilderSettingsViewModel
	{
		IFormBuilderPalletLabelSettingsItemViewModel PalletName { get; set; }
		
		IFormBuilderPalletLabelSettingsItemViewModel AddressTo { get; set; }
		
		IFormBuilderPalletLabelSettingsItemViewModel AddressFrom { get; set; }
		IFormBuilderPalletLabelSettingsItemViewModel Brand { get; set; }
		
		IFormBuilderPalletLabelSettingsItemViewModel CustomerPoNumber { get; set; }
		
		IFormBuilderPalletLabelSettingsItemViewModel ShippingInstructions { get; set; }
		
		IFormBuilderPalletLabelSettingsItemViewModel CartonsOnPallet { get; set; }
		
		IFormBuilderPalletLabelSettingsItemViewModel TotalForShipment { get; set; }
		
		Task Initialize();
		PalletLabelFormBuilderSettingsModel GetModel();
		void SetModel(PalletLabelFormBuilderSettingsModel model);
	}
}
