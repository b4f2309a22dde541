/*
 * Defines what item price levels need from their parent view model. It has average, item and list
 * costs, each also in the selected price unit, a markup mode and a list cost percent switch. Price
 * levels can also be selected, empty levels updated and validation rechecked through it.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.Item.Interfaces
{
    public interface IItemPricesParentViewModel
    {
        decimal AvgCost { get; set; }
        decimal? AvgCostInUom { get; set; }
        decimal? ItemCost { get; set; }
        decimal? ItemCostInUom { get; set; }
        decimal? ListCost { get; set; }
        decimal? ListCostInUom { get; set; }

        bool IsMarkupMode { get; set; }
        bool UseListCostPercent { get; }
        UnitOfMeasureDto SelectedPriceUom { get; set; }

        void UpdateEmptyPriceLevels(ItemPriceLevelViewModel priceLevel);
        void SelectPriceLevel(ItemPriceLevelViewModel priceLevel);
        void CheckValidationStatus();
        void RaiseCanExecuteChangedParentViewModel();
    }
}
