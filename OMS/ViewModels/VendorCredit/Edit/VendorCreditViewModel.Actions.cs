/*
 * Runs the vendor credit editor's window actions: closing with an unsaved-changes check, saving
 * before opening the item receipt dialog or linked transactions, emailing the report, first load,
 * label refresh and marking items as needing attention. Several actions save the credit first,
 * because the steps after them read Model.Id. Loading initializes the detail panels, then hands
 * this view model and its Id to the init manager, then builds labels, the blank entry row, totals
 * and column visibility.
 */
#nullable disable
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.Shared.Common.Enums.Credits;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.Vendor;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;

namespace OMS.ViewModels.VendorCredit.Edit;

public partial class VendorCreditViewModel : BaseOrderWithCustomDataViewModel<VendorCreditModel, VendorCreditItemModel, VendorCreditItemViewModel>, ISyncEntityViewModel, IIdModel, IHandleEscOrder, IAskAndQuickSaveViewModel<VendorCreditModel>
{

    public Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape = true) => EscapeHandleView(window, handleEscape);

    public async Task<bool> EscapeHandleView(IBaseChildControl window, bool handleEscape)
    {
        // The save-or-cancel check runs only for a credit that is not deleted and has a non-empty
        // item or a chosen vendor, so a blank new credit closes at once.
        if (base.Model.Status != VendorCreditStatus.Deleted && (!OrderItems.All((VendorCreditItemViewModel x) => x.IsEmptyItem) || SelectedVendor != null))
        {
            // A true result from EscapeHandle means the escape was consumed, so the window stays
            // open and false is returned.
            if (handleEscape && EscapeHandle())
                return false;
            // If the quick-save check returns false, the window stays open.
            if (!await CheckChangedAndQuickSave())
                return false;
        }
        NavigationManager.CloseWindow(window, new CloseParameter
        {
            IsCancel = true
        });
        return true;
    }

    public async void OnCommandBuild_View(BaseChildControl window)
    {
        // Saving first gives the credit an Id, which the parameter below reads with Id.Value.
        await SaveInternal(window);
        // Both view parameters are set before the receipt dialog is shown: the Id entry is
        // cleared, and this credit's Id goes in the parameter model's VendorCreditIds list.
        base.ViewParams["Id"] = null;
        base.ViewParams["InputParameter"] = new ItemReceiptParamModel
        {
            VendorCreditIds = new List<long> { base.Model.Id.Value }
        };
        _navigationExplorer.ShowItemReceiptDialog();
    }

    public async void OpenDocumentsFloatLayout(BaseChildControl baseChildControl)
    {
        await SaveInternal(baseChildControl);
        EditLinkedTransactions();
        await Task.CompletedTask;
    }

    public async Task<bool> EmailInternal(bool printCurrency = false)
    {
        // Linked sources are collected before any save, and entries with no LinkedSourceId are
        // dropped.
        IList<KeyValuePair<long, StorageSourceType>> linkedSources = (from x in AttachFilesList.LinkedSources
                                                                      where x.LinkedSourceId.HasValue
                                                                      select x).Select((LinkedAttachmentSourceModel x) => new KeyValuePair<long, StorageSourceType>(x.LinkedSourceId.Value, x.SourceType)).ToList();
        // A credit that was never stored is saved as a draft and reloaded, so the report parameter
        // is built from a model that has an Id.
        if (!base.Model.Id.HasValue)
        {
            await SaveDraftInternal();
            await RefreshInternal();
        }
        BaseOrderReportParam<VendorCreditModel, VendorCreditItemModel> baseOrderReportParam = GetReportParamModel(printCurrency);
        baseOrderReportParam.LinkedSources = linkedSources;
        return await _vendorCreditPrintService.EmailReport(baseOrderReportParam);
    }

    public async Task<bool> VendorCreditInit()
    {
        await ItemQuickViewDetailedPanel.Initialize();
        await InitializeDetailPanels();
        await SourceOrderLandedCostLinkedDetailedPanelViewModel.Initialize();

        // The init manager runs after the panels are initialized and receives this view model with
        // the view's Id.
        await _vendorCreditInitManager.Init(this, ((EditViewModel)this).Id);
        TagAttention.PopulateInlineAssignmentSelections();
        await RefreshLabels();
        // The blank entry row and the totals, as RefreshInternal makes them.
        CheckAddNewEmptyOrderItem();
        UpdateTotal();
        ColumnSelector.Refresh();
        ColumnsVisibility();
        // Forget starts the task-count load without waiting, so init returns true before the
        // counts arrive.
        UserTasks.LoadUserTaskCounts().Forget();

        return true;
    }

    private async Task RefreshLabels()
    {
        // Take = int.MaxValue fetches every matching label in one page, as the sale order does.
        var labels = await _labelService.Search(new OMS.Models.Shared.Label.LabelFilter
        {
            LabelIds = Model.Labels?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToArray(),
            Skip = 0,
            Take = int.MaxValue
        });

        // The fetched labels replace the collection's whole content.
        Labels.ReplaceRange(labels);
    }

    protected async Task<bool> AttentionNeeded(OMS.Shared.Common.Enums.BusinessObjectType itemType, long? entityId, AttentionNeededReasonDto existingReason)
    {
        // With no entity id, nothing is marked and false is returned.
        if (!entityId.HasValue)
            return false;
        // A null result from the controller still returns true, but skips the notification and the
        // reload.
        if ((await _tagAttentionController.MarkItemAttentionNeeded(itemType, OMS.Shared.Common.Enums.BusinessObjectType.VendorCredit, entityId.Value, existingReason)) == null)
            return true;
        // On a result, listeners get the attention change and the view data is reloaded.
        _tagAttentionController.NotifyModelChanged(EventMessageTypes.ShowActiveAttentionChanged, base.Model);
        await RefreshData();
        return true;
    }
}
