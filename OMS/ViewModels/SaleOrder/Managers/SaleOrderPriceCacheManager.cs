using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.SaleOrder.Edit;

namespace OMS.ViewModels.SaleOrder.Managers
{
    /// <summary>
    /// The prices a sale order's lines keep from their last item load (the item's selling details,
    /// with its price levels).
    /// </summary>
    public class SaleOrderPriceCacheManager
    {
        private readonly SaleOrderViewModel _viewModel;

        public SaleOrderPriceCacheManager(SaleOrderViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Drops what the lines hold by loading each line's selling details again, so its price
        /// follows the current price levels.
        /// </summary>
        public async Task Purge()
        {
            foreach (var item in _viewModel.OrderItems.Where(x => !x.IsEmptyItem && x.SelectedItemShortModel != null).ToList())
            {
                await item.LoadSellingItemAdditionalInfo(true);
            }
        }
    }
}
