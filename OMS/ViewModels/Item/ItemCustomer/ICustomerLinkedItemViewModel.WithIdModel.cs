/*
 * Defines a row for an item linked to a customer, generic over a model that implements
 * ICustomerLinkedItem. It joins list-item and id contracts with selection, a parent flag and the
 * chosen price level type, discount and selling price. GetChilds returns rows of the same
 * interface, so rows can nest under parent items.
 */
using OMS.Models.Shared.CustomerItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using System.Collections.Generic;

namespace OMS.ViewModels.Item.ItemCustomer
{
    public interface ICustomerLinkedItemViewModel<TModel> : IBaseListItemModel, IIdModel
        where TModel : ICustomerLinkedItem	
    {
        bool Selected { get; set; }
        bool IsParentItem { get; set; }
        bool IsPriceSettingsReady { get; }
        TModel Model { get; set; }
        PriceLevelType SelectedPriceLevelType { get; set; }
        decimal? SelectedPriceLevelDiscount { get; set; }
        decimal? SelectedPriceLevelSellingPrice { get; set; }

        IList<ICustomerLinkedItemViewModel<TModel>> GetChilds();
        void UpdatePriceSettings(TModel model);
        void SendAddOrRemoveEditedOrNewItem(ICustomerLinkedItemViewModel<TModel> item);
    }
}
