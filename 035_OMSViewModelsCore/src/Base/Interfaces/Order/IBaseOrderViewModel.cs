using OMS.Models.Shared.Item.SellingItem;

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
    }
}
