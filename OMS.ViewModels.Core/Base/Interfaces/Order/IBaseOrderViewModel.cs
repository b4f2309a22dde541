using System.ComponentModel;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.Core.Base.Interfaces.Order
{
    public interface IBaseOrderViewModel
    {
        bool SuppressPropertyChange { get; }
        bool IsChanged { get; set; }

        void SetSearchItem(SellingItemModel model);

        /// <summary>
        /// Returns null when no empty line exists.
        /// </summary>
        object FindFirstEmptyOrderItem();

        /// <summary>
        /// The order's item search; its Search is the text of the item last shown in it.
        /// </summary>
        SearchFilterModel Search { get; }

        /// <summary>
        /// The rows in the order the grid shows them.
        /// </summary>
        ICollectionView ItemsView { get; }

        /// <summary>
        /// Puts a new blank row right after the given row (after the last filled row when null)
        /// and returns it.
        /// </summary>
        Task<object> InsertItemAfter(object item);

        /// <summary>
        /// Shows the given item in the order's item search.
        /// </summary>
        Task SetItemLookUpValue(long id, string name, ItemSearchType searchType);
    }
}
