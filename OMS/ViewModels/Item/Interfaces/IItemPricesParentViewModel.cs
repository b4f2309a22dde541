/*
 * Members an item price level works against in its parent: the average, item and list costs, each
 * with an InUom counterpart, the markup flag and selected price unit, and callbacks for
 * price-level selection and updates, validation and command refresh.
 */
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;

namespace OMS.ViewModels.Item.Interfaces;

public interface IItemPricesParentViewModel
{
    #region Properties

    #region SyncProperties

    /// <summary>
    /// AvgCost is the only cost here that is not nullable.
    /// </summary>
    decimal AvgCost { get; set; }

    decimal? AvgCostInUom { get; set; }

    decimal? ItemCost { get; set; }

    decimal? ItemCostInUom { get; set; }

    decimal? ListCost { get; set; }

    decimal? ListCostInUom { get; set; }

    bool IsMarkupMode { get; set; }

    #endregion

    #region  AsyncSyncProperty

    bool UseListCostPercent { get; }

    UnitOfMeasureDto SelectedPriceUom { get; set; }

    #endregion AsyncSyncProperty

    #endregion

    #region Methods

    #region SyncMethods
    void UpdateEmptyPriceLevels(ItemPriceLevelViewModel priceLevel);

    void SelectPriceLevel(ItemPriceLevelViewModel priceLevel);

    void CheckValidationStatus();

    void RaiseCanExecuteChangedParentViewModel();

    #endregion

    #endregion
}
