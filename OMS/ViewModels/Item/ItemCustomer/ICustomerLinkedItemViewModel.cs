/*
 * Row view model over a customer-linked model of type TModel, carrying selection, grouping and the
 * chosen price level with its discount and selling price.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.CustomerItem;

namespace OMS.ViewModels.Item.ItemCustomer;

/// <inheritdoc />
public interface ICustomerLinkedItemViewModel<TModel> : IBaseListItemModel where TModel : ICustomerLinkedItem
{
    #region Properties

    bool Selected { get; set; }

    /// <summary>
    /// Indicates grouped item, that have sub-items.
    /// </summary>
    bool IsParentItem { get; set; }

    bool IsPriceSettingsReady { get; }

    TModel Model { get; set; }

    PriceLevelType SelectedPriceLevelType { get; set; }

    decimal? SelectedPriceLevelDiscount { get; set; }

    decimal? SelectedPriceLevelSellingPrice { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Sub-item rows are typed with the same TModel, so parent and child rows share this contract.
    /// </summary>
    IList<ICustomerLinkedItemViewModel<TModel>> GetChilds();

    void UpdatePriceSettings(TModel model);

    void SendAddOrRemoveEditedOrNewItem(ICustomerLinkedItemViewModel<TModel> item);

    #endregion
}
