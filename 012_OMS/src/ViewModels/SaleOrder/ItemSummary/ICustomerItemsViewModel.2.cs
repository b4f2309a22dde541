using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.Item.ItemCustomer;

namespace OMS.ViewModels.SaleOrder.ItemSummary
{
    public interface ICustomerItemsViewModel
    {
        Task SaveItemsAsync(IList<CustomerItemSummaryListItemViewModel> items);
    }
}
