/*
 * Customer item summary host that asynchronously saves the user-defined item rows passed to it.
 */
using OMS.Models.Shared.Customer;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.ItemSummary;

public interface ICustomerItemsViewModel
{
    #region AsyncMethods

    /// <summary>
    /// Save user defined items
    /// </summary>
    Task SaveItemsAsync(IList<CustomerItemSummaryListItemViewModel> items);

    #endregion
}
