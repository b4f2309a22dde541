/*
 * Runs the purchase-order checklist step before the order is saved, either for normal processing
 * or for creating a receipt document. Each path first collects the distinct categories of the
 * non-empty order items. It then asks the checklist manager whether a checklist applies to the
 * selected brands and categories. If none applies and the order has no stored checklist, the order
 * is saved directly. Otherwise the checklist dialog may be shown, wrapped in
 * Wait(true)/Wait(false). A filled-in result is logged without being awaited.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.WindowsUI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.Save;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
    IAddVendorItemsViewModel
{
    /// <summary>
    /// Returns false only when the checklist dialog yields nothing. Otherwise it saves, and when no
    /// checklist applies it passes through the save result.
    /// </summary>
    private async Task<bool> CheckOrderChecklist(NavigationFrame? frame, BaseChildControl window, bool validation = true, Action? saveAction = null)
    {
        // Rows marked IsEmptyItem are skipped, and Distinct removes categories shared by several
        // rows.
        var selectedCategories = OrderItems.Where(x => !x.IsEmptyItem && x.SelectedCategories?.Count > 0)
            .SelectMany(x => x.SelectedCategories!).Distinct().ToList();

        var checklistExists = await _orderChecklistManager.IsChecklistExist(BusinessObjectType.PurchaseOrder, SelectedBrands,
            selectedCategories);

        if (!checklistExists)
        {
            var checkList = Model.OrderChecklist;
            // Even when no checklist matches, an order that already has a stored checklist with an
            // Id still goes through the checklist step below.
            if (checkList == null || checkList.Id == null) return await SaveAndProcessInternal(window);
        }

        // Starting with IsEmpty set means that skipping the dialog also skips the log write.
        var logModel = new SaveOrderChecklistLogModel { IsEmpty = true };

        if (!Model.ChecklistOnlyForReceipt || Model.OrderChecklist == null)
        {
            Wait(true);
            logModel = await _orderChecklistManager.OpenForType(new NameDto(Model.Id, Model.Number,
                    BusinessObjectType.PurchaseOrder),
                SelectedBrands,
                selectedCategories, Model.OrderChecklist);

            Wait(false);
            // A null or empty log stops the whole operation before anything is saved.
            if (logModel == null || logModel.IsEmpty) return false;
        }

        if (Model.Id != null && !logModel.IsEmpty)
        {
            logModel.OrderId = Model.Id.Value;
            // The log is written before the save starts and is not awaited.
            _orderChecklistManager.SaveLog(logModel).Forget();
        }

        // The save result is not checked here, so this path returns true.
        await SaveAndProcessInternal(window);

        return true;
    }

    public async Task<bool> CheckChecklistAndCreateReceiptDocument(BaseChildControl window)
    {
        var selectedCategories = OrderItems.Where(x => !x.IsEmptyItem && x.SelectedCategories?.Count > 0)
            .SelectMany(x => x.SelectedCategories!).Distinct().ToList();

        var checklistExists = await _orderChecklistManager.IsChecklistExist(BusinessObjectType.PurchaseOrder, SelectedBrands,
            selectedCategories);

        if (!checklistExists)
        {
            var checkList = Model.OrderChecklist;
            if (checkList == null || checkList.Id == null)
            {
                await SaveAndReceiptInternal(window, false);
                return true;
            }
        }

        var logModel = new SaveOrderChecklistLogModel();
        logModel.IsEmpty = true;

        // For example, a NotClosed order with ChecklistOnlyForReceipt false opens the dialog. Any
        // status other than NotClosed or Returned skips it.
        if (!(Model.ChecklistOnlyForReceipt && Model.OrderChecklist != null
            || Model.Status != PurchaseOrderStatus.NotClosed && Model.Status != PurchaseOrderStatus.Returned))
        {
            Wait(true);
            logModel = await _orderChecklistManager.OpenForType(new NameDto(Model.Id, Model.Number,
                    BusinessObjectType.PurchaseOrder),
                SelectedBrands,
                selectedCategories, Model.OrderChecklist);

            Wait(false);
            if (logModel == null || logModel.IsEmpty) return false;
        }

        await SaveAndReceiptInternal(window, false);

        // Here the log is handled after the receipt save, so Model.Id is read once that save has
        // finished.
        if (Model.Id != null && !logModel.IsEmpty)
        {
            logModel.OrderId = Model.Id.Value;
            _orderChecklistManager.SaveLog(logModel).Forget();
        }

        return true;
    }
}
