/*
 * Adds chosen vendor item rows, reporting success as a bool, and opens an item quick view by
 * nullable id.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Item;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

public interface IAddVendorItemsViewModel : IBaseViewModel
{
    #region AsyncMethods

    Task<bool> AddVendorItems(IList<VendorItemsListInfoViewModel> items);

    void OpenItemQuickView(long? id);

    #endregion AsyncMethods
}
