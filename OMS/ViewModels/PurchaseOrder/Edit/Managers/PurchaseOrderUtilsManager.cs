/*
 * Returns the purchase order view model's real lines, that is OrderItems without empty placeholder
 * rows or group footer rows, either as item view models or as their models. Initialize must set
 * the view model before either query runs.
 */
namespace OMS.ViewModels.PurchaseOrder.Edit.Managers
{
    using System.Collections.Generic;
    using System.Linq;
    using OMS.Domain.Models.PurchaseOrders;
    using OMS.ViewModels.Core.Managers;

    public class PurchaseOrderUtilsManager : BaseViewModelManager<PurchaseOrderViewModel>
    {
        public PurchaseOrderUtilsManager()
        {
        }

        public void Initialize(PurchaseOrderViewModel vm)
        {
            SetViewModel(vm);
        }

        public IList<PurchaseOrderItemViewModel> GetNotEmptyItems()
        {
            return GetViewModel().OrderItems.Where(x => !x.IsEmptyItem && !(x is PurchaseOrderGroupFooterItemViewModel)).ToList();
        }

        public IList<PurchaseOrderItemShortModel> GetNotEmptyItemModels()
        {
            return GetNotEmptyItems().Select(x => x.Model).ToList();
        }
    }
}
