/*
 * Describes a settings view model for the item upload form, where each property holds one
 * IFormBuilderSettingsItemViewModel for a single field. Initialize returns a Task, GetModel
 * produces an ItemUploadFormBuilderSettingsModel and SetModel accepts one, so settings move
 * between the view model and the shared model type. Every field property has a getter and a
 * setter, so a caller or an implementation may replace a whole item object rather than only change
 * it. Nothing in the interface ties the three methods to a fixed call order, so implementations
 * decide it.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface IItemUploadFormBuilderSettingsViewModel
	{
		/// <summary>
		/// Upc through SafetyStock share one item type with every other field here, so code written
		/// against that item interface can handle any of these fields the same way.
		/// </summary>
		IFormBuilderSettingsItemViewModel Upc { get; set; }
		IFormBuilderSettingsItemViewModel Sku { get; set; }
		IFormBuilderSettingsItemViewModel ImageLink { get; set; }
		IFormBuilderSettingsItemViewModel ParentItem { get; set; }
		IFormBuilderSettingsItemViewModel ItemName { get; set; }
		IFormBuilderSettingsItemViewModel Description { get; set; }
		IFormBuilderSettingsItemViewModel Keywords { get; set; }
		IFormBuilderSettingsItemViewModel ItemClass { get; set; }
		IFormBuilderSettingsItemViewModel Orderable { get; set; }
		IFormBuilderSettingsItemViewModel Department { get; set; }
		IFormBuilderSettingsItemViewModel Brand { get; set; }
		IFormBuilderSettingsItemViewModel Category { get; set; }
		IFormBuilderSettingsItemViewModel VendorName { get; set; }
		IFormBuilderSettingsItemViewModel MarkVendorAsPreferred { get; set; }
		IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get; set; }
		IFormBuilderSettingsItemViewModel SafetyStock { get; set; }
		
		/// <summary>
		/// StockItem through ReplaceOnSync are typed as item view models rather than bool, so their
		/// settings are read and changed through the item interface.
		/// </summary>
		IFormBuilderSettingsItemViewModel StockItem { get; set; }
		IFormBuilderSettingsItemViewModel CreatePoRequest { get; set; }
		IFormBuilderSettingsItemViewModel SyncItemAs { get; set; }
		IFormBuilderSettingsItemViewModel ReplaceOnSync { get; set; }
		
		IFormBuilderSettingsItemViewModel IsDropShip { get; set; }
		IFormBuilderSettingsItemViewModel Package { get; set; }
		IFormBuilderSettingsItemViewModel RawMaterial { get; set; }
		
		/// <summary>
		/// Each cost and price level, such as PriceLevelA, PriceLevelB and PriceLevelC, is its own
		/// item, so each can carry its own settings independently of the others.
		/// </summary>
		IFormBuilderSettingsItemViewModel OrderCost { get; set; }
		IFormBuilderSettingsItemViewModel ItemCost { get; set; }
		IFormBuilderSettingsItemViewModel ListCost { get; set; }
		IFormBuilderSettingsItemViewModel MSRP { get; set; }
		IFormBuilderSettingsItemViewModel PriceLevelA { get; set; }
		IFormBuilderSettingsItemViewModel PriceLevelB { get; set; }
		IFormBuilderSettingsItemViewModel PriceLevelC { get; set; }
		
		IFormBuilderSettingsItemViewModel TaxCode { get; set; }
		
		IFormBuilderSettingsItemViewModel WeightPerUnit { get; set; }
		IFormBuilderSettingsItemViewModel LengthPerUnit { get; set; }
		IFormBuilderSettingsItemViewModel WidthPerUnit { get; set; }
		IFormBuilderSettingsItemViewModel HeightPerUnit { get; set; }
		IFormBuilderSettingsItemViewModel CaseLength { get; set; }
		IFormBuilderSettingsItemViewModel CaseWidth { get; set; }
		IFormBuilderSettingsItemViewModel CaseHeight { get; set; }
		IFormBuilderSettingsItemViewModel CaseWeight { get; set; }
		IFormBuilderSettingsItemViewModel IsDefaultCaseRule { get; set; }
		IFormBuilderSettingsItemViewModel RoundupCaseRule { get; set; }
		
		IFormBuilderSettingsItemViewModel ItemType { get; set; }
		
		IFormBuilderSettingsItemViewModel IncomeAccount { get; set; }
		IFormBuilderSettingsItemViewModel CogsAccount { get; set; }
		IFormBuilderSettingsItemViewModel AssetAccount { get; set; }
		
		IFormBuilderSettingsItemViewModel SerializedItem { get; set; }
		IFormBuilderSettingsItemViewModel LotNumbered { get; set; }
		
		/// <summary>
		/// Returns a Task, so callers that need its work finished must await it.
		/// </summary>
		Task Initialize();
		/// <summary>
		/// Pairs with SetModel to convert to and from ItemUploadFormBuilderSettingsModel; the
		/// interface does not fix whether GetModel returns a new object or a stored one.
		/// </summary>
		ItemUploadFormBuilderSettingsModel GetModel();
		void SetModel(ItemUploadFormBuilderSettingsModel model);
	}
}
