/*
 * Saves, reloads and opens related documents for the customer credit editor. Saving picks a draft
 * save or a full save by status, broadcasts the model, then reloads it from the server. Reloads
 * and status changes re-run the init manager with IsInitialized cleared and the wait indicator
 * shown, and restore both in finally blocks. Opening from the history panel checks the row and
 * editability, may confirm discarding return quantities, then loads that invoice into the
 * add-from-invoice panel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Bars;
using OMS.Domain.Models.CustomerCredit;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Item.DetailedPanels.List;
using MessageType = OMS.Shared.Common.Enums.MessageType;

namespace OMS.ViewModels.CustomerCredit.Edit;

public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<Domain.Models.CustomerCredit.CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>, IDiscountableOrderModel
{
    /// <summary>
    /// Returns false without navigating when no row is given or the row has no source invoice.
    /// </summary>
    public async Task<bool> OpenSelectedInvoice(CustomerCreditItemViewModel? row = null)
    {
        if (row?.Model?.SourceInvoiceId == null)
        {
            return false;
        }

        await _transactionNavigationHelper
            .OpenTransaction(
                BusinessObjectType.Invoice,
                row.Model.SourceInvoiceId)
            .ConfigureAwait(true);

        return true;
    }


    public async Task<bool> SaveAndFinishInternal(IList<CustomerCreditItemModel>? discountedItems, BaseChildControl? window, bool fromUpdateOrderModel = false, bool printCurrency = false, bool quickPrint = false)
    {
        // Changes made during the save are not tracked while IsInitialized is false; the finally
        // restores it and hides the wait indicator even if saving throws.
        IsInitialized = false;
        Wait(true);
        try
        {
            var isSaved = false;
            // Only Draft and Open are handled; any other status leaves isSaved false, so nothing
            // is saved and false is returned.
            if (Status == CustomerCreditStatus.Draft)
            {
                isSaved = await SaveDraftInternal(false, false).ConfigureAwait(true);
            }
            else if (Status == CustomerCreditStatus.Open)
            {
                // A full save counts as successful when it returns a non-null result.
                isSaved = await SaveInternal().ConfigureAwait(true) != null;
            }

            if (!isSaved)
            {
                return false;
            }

            Messenger.Send(EventMessageTypes.UpdateOrderModel, Model);

            await RefreshInternal().ConfigureAwait(true);
            return true;
        }
        finally
        {
            IsInitialized = true;
            Wait(false);
        }
    }

    /// <summary>
    /// Reloads the credit from the server through the init manager; changes made while loading do
    /// not count as edits.
    /// </summary>
    private async Task RefreshInternal()
    {
        Wait(true);
        IsInitialized = false;
        try
        {
            // Uses the view model's Id when Model is null.
            await _customerCreditInitManager.Init(this, Model?.Id ?? Id);
            ColumnSelector.Refresh();
            UpdateRowNumbers();
            UpdateTotal();
        }
        finally
        {
            IsInitialized = true;
            Wait(false);
        }

        // Skipped if Init throws, so the changed flag is cleared only after a successful reload.
        IsChanged = false;
    }

    /// <summary>
    /// Returns true once reloaded; an exception from Init propagates after state is restored.
    /// </summary>
    protected async Task<bool> HandleStatusChangeButtonAsync(BarButtonItem? button)
    {
        try
        {
            Wait(true);
            IsInitialized = false;
            await _customerCreditInitManager.Init(this, Model.Id).ConfigureAwait(true);
            ColumnSelector.Refresh();

            return true;
        }
        finally
        {
            IsInitialized = true;
            Wait(false);
        }
    }

    #region Extra

    #region From Detailed Panel

    public async Task<bool> OpenFromHistoryPanelInternal(InvoiceItemListHistoryModel? row = null)
    {
        // Rejects rows not marked returnable or lacking an invoice id.
        if (row?.CanReturn != true || row.InvoiceId == null)
        {
            return false;
        }

        if (BlockReturnMutationIfNotEditable())
        {
            return false;
        }

        // Asks only when the panel holds unsaved selections for a different invoice; answering No
        // keeps them.
        if (AddFromInvoiceDetailedPanelViewModel.HasUnsavedSelections && AddFromInvoiceDetailedPanelViewModel.SelectedInvoice?.InvoiceId != row.InvoiceId)
        {
            if (_messageDialog.Show(Resources.Dictionary.m_switchingInvoicesDiscardsReturnQty, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return false;
            }
        }


        ShowSalesHistoryPanel();

        // The customer id is passed only while the credit has no id yet.
        var result = await AddFromInvoiceDetailedPanelViewModel.ShowForInvoiceAsync(Model?.Id, Model?.Id == null ? SelectedCustomer?.Id : null, row.InvoiceId.Value, row.Name, row.InvoiceItemId).ConfigureAwait(true);

        if (result)
        {
            // A line is preselected only after the invoice loads successfully.
            AddFromInvoiceDetailedPanelViewModel.PreselectLineForTarget();
        }

        return result;
    }

    #endregion

    #endregion Extra
}
