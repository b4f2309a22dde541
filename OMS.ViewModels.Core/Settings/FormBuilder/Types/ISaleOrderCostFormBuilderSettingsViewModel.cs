/*
 * Describes the settings view model for the sale order cost view. It has
 * IFormBuilderSettingsItemViewModel items for item columns such as UPC, Brand and Item, for cost,
 * price and net columns from EstCost to TotalNetDollar, and for Channel. Initialize returns a
 * Task, and GetModel and SetModel convert to and from SaleOrderCostFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface ISaleOrderCostFormBuilderSettingsViewModel
	{
		IFormBuilderSettingsItemViewModel UPC { get; set; }
		IFormBuilderSettingsItemViewModel Brand { get; set; }
		IFormBuilderSettingsItemViewModel Item { get; set; }
		IFormBuilderSettingsItemViewModel Description { get; set; }
		IFormBuilderSettingsItemViewModel Available { get; set; }
		IFormBuilderSettingsItemViewModel Qty { get; set; }
		IFormBuilderSettingsItemViewModel Uom { get; set; }
		IFormBuilderSettingsItemViewModel Settings { get; set; }
		
		/// <summary>
		/// Per-unit and total entries, such as CostPerUnit and TotalCost or NetDollar and
		/// TotalNetDollar, are separate items, so each can be configured independently.
		/// </summary>
		IFormBuilderSettingsItemViewModel Status { get; set; }
		IFormBuilderSettingsItemViewModel EstCost { get; set; }
		IFormBuilderSettingsItemViewModel CostDiff { get; set; }
		IFormBuilderSettingsItemViewModel ActualCost { get; set; }
		IFormBuilderSettingsItemViewModel ItemCost { get; set; }
		IFormBuilderSettingsItemViewModel OtherExpense { get; set; }
		IFormBuilderSettingsItemViewModel Commission { get; set; }
		IFormBuilderSettingsItemViewModel CostPerUnit { get; set; }
		IFormBuilderSettingsItemViewModel TotalCost { get; set; }
		IFormBuilderSettingsItemViewModel SalePrice { get; set; }
		IFormBuilderSettingsItemViewModel DiscountPercent { get; set; }
		IFormBuilderSettingsItemViewModel TotalSalePrice { get; set; }
		IFormBuilderSettingsItemViewModel NetPercent { get; set; }
		IFormBuilderSettingsItemViewModel NetDollar { get; set; }
		IFormBuilderSettingsItemViewModel TotalNetDollar { get; set; }
		IFormBuilderSettingsItemViewModel Channel { get; set; }
		
		Task Initialize();
		SaleOrderCostFormBuilderSettingsModel GetModel();
		void SetModel(SaleOrderCostFormBuilderSettingsModel model);
	}
}
