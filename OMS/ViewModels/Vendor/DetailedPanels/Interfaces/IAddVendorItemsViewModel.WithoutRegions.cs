/*
 * Extends IBaseViewModel with an async method that adds vendor item rows and returns a bool, and
 * with opening an item's quick view by id.
 */
using OMS.Core.Base;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Vendor.DetailedPanels.Interfaces
{
    public interface IAddVendorItemsViewModel : IBaseViewModel
    {
        Task<bool> AddVendorItems(IList<VendorItemsListInfoViewModel> items);
        void OpenItemQuickView(long? id);
    }
}
