/*
 * Chooses a template for each pallet overview block from its BlockType rather than its class. Each
 * of the eleven named block types has its own template property, set from XAML. Any item that is
 * not a PalletOverviewBlockViewModel, any BlockType without a case and any type whose template is
 * unset all get DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.ViewModels.Dictionary.Pallet.Overview;

namespace OMS.Selectors.TemplateSelectors.Pallet;

public class PalletOverviewBlockTemplateSelector : BaseTemplateSelector
{
	/// <summary>
	/// One template per PalletOverviewBlockType case below; a property left unset makes that block
	/// type use DefaultTemplate.
	/// </summary>
	public DataTemplate InventoryTemplate { get; set; }
	public DataTemplate ReceivedTemplate { get; set; }
	public DataTemplate CustomerTemplate { get; set; }
	public DataTemplate PromisedToCustomerTemplate { get; set; }
	public DataTemplate ProductionTemplate { get; set; }
	public DataTemplate PurchaseTemplate { get; set; }
	public DataTemplate ShipAddressTemplate { get; set; }
	public DataTemplate ScheduleTemplate { get; set; }
	public DataTemplate AvailableTemplate { get; set; }
	public DataTemplate PromisedToTemplate { get; set; }
	public DataTemplate PalletItemsTemplate { get; set; }

	public override DataTemplate SelectTemplate(object item, DependencyObject container)
	{
		// Null and any other item type fail this pattern, so they get DefaultTemplate before
		// BlockType is read.
		if (item is not PalletOverviewBlockViewModel blockItem) return DefaultTemplate;

		// Example: a block whose BlockType is Schedule gets ScheduleTemplate, or DefaultTemplate
		// if ScheduleTemplate is null; an enum value with no case here also gets DefaultTemplate.
		return blockItem.BlockType switch
		{
			PalletOverviewBlockType.Inventory => InventoryTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.Received => ReceivedTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.Customer => CustomerTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.PromisedToCustomer => PromisedToCustomerTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.Production => ProductionTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.Purchase => PurchaseTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.ShipAddress => ShipAddressTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.Schedule => ScheduleTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.Available => AvailableTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.PromisedTo => PromisedToTemplate ?? DefaultTemplate,
			PalletOverviewBlockType.PalletItems => PalletItemsTemplate ?? DefaultTemplate,
			_ => DefaultTemplate
		};
	}
}
