/*
 * Describes the settings view model for the pallet and lot management form, with
 * IFormBuilderSettingsItemViewModel items for the title, for three column headers and for the Qty,
 * Pallet, Location, LotNumber and ExpirationDate fields. Initialize returns a Task, and GetModel
 * and SetModel convert to and from ManagePalletLotFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface IManagePalletLotFormBuilderSettingsViewModel
	{
		IFormBuilderSettingsItemViewModel ManageLotPalletTitle { get; set; }
		
		/// <summary>
		/// ItemNameHeader, QtyHeader and LotPalletHeader are separate items from the Qty and
		/// LotNumber fields below, so a header and its field can be configured independently.
		/// </summary>
		IFormBuilderSettingsItemViewModel ItemNameHeader { get; set; }
		
		IFormBuilderSettingsItemViewModel QtyHeader { get; set; }
		
		IFormBuilderSettingsItemViewModel LotPalletHeader { get; set; }
		
		IFormBuilderSettingsItemViewModel Qty { get; set; }
		
		IFormBuilderSettingsItemViewModel Pallet { get; set; }
		
		IFormBuilderSettingsItemViewModel Location { get; set; }
		
		IFormBuilderSettingsItemViewModel LotNumber { get; set; }
		
		IFormBuilderSettingsItemViewModel ExpirationDate { get; set; }
		
		Task Initialize();
		ManagePalletLotFormBuilderSettingsModel GetModel();
		void SetModel(ManagePalletLotFormBuilderSettingsModel model);
	}
}
