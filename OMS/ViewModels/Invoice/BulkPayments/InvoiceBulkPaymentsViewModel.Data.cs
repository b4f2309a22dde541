/*
 * Loads the invoices for the selected customer into Items for the bulk payment screen, and
 * rebuilds that data when the screen is refreshed. LoadInternal puts the LoadFirstly results ahead
 * of the filtered search results, resets or recalculates the write-off state, and merges the
 * result into the existing list. CanLoad acts as a re-entry guard: a call that arrives during a
 * load is only recorded in RefreshSearch, and it is replayed through Search once the load
 * finishes. RefreshDataInternal either reinitializes the view model fully or resets it and
 * searches again.
 */
using MireDex.Client.ViewModels;
using Microsoft.Scripting.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Domain;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http.Content;
using OMS.Domain.Base;
using OMS.Models.Shared;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    partial class InvoiceBulkPaymentsViewModel
    {
        #region events
        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            // With no customer selected, the list is emptied and the attachment panel is left as
            // it was.
            if (SelectedCustomer == null)
            {
                Items.Clear();
                return;
            }

            if (!CanLoad)
            {
                // Only the flag of the most recent blocked call is kept, so several blocked calls
                // lead to at most one replayed search.
                RefreshSearch = isSearch;
                return;
            }

            CanLoad = false;
            // When concat is set, Skip continues from the rows already shown. For example, with 50
            // items loaded the next page starts at 50; a fresh load starts at 0.
            Filter.Skip = concat ? Items.Count : 0;
            Filter.Take = Take;
            ApplySearchParams();
            IsFilterEmpty = Filter.IsEmpty;
            // The counters refresh is started without being awaited, so it runs alongside the
            // load.
            RefreshCounters().Forget();

            // The busy indicator is shown only for a first page or a replayed search; appended
            // pages load silently.
            if (Filter.Skip == 0 || RefreshSearch)
                Wait(true);

            try
            {
                var firstlyItems = await LoadFirstly();
                // _loadAll applies to a single load only; it is cleared here and lifts the page
                // size to int.MaxValue for this search.
                if (_loadAll)
                {
                    _loadAll = false;
                    Filter.Take = int.MaxValue;
                }

                var items = await Service.Search(Filter);
                firstlyItems.AddRange(items);

                // Without an existing payment, write-off values carried on the models are cleared,
                // so a new payment starts with no write-off.
                if (!PaymentId.HasValue)
                {
                    foreach (var x in firstlyItems)
                    {
                        x.WriteOffAmount = null;
                        x.WriteOffChartOfAccount = null;
                    }
                }

                var newItems = MapSearchResults(firstlyItems).ToList();
                if (PaymentId.HasValue && !SimulatePaymentEdit)
                {
                    await InitPayment();
                }

                if (IsEdit)
                {
                    // In edit mode, the write-off flags are derived from the loaded rows. Any
                    // positive write-off marks it as manual, and WriteOffPayment is true only if a
                    // selected row has a write-off amount.
                    PaymentPanel.PaymentViewModel.WriteOffWasManuallyApplied =
                        newItems.Any(x => x.WriteOffAmount > 0);
                    PaymentPanel.PaymentViewModel.WriteOffPayment =
                        newItems.Where(x => x.Selected).Any(x => x.WriteOffAmount.HasValue);
                    foreach (var x in newItems)
                    {
                        // Rows already linked to the payment get their paid amount restored; rows
                        // with neither a linked amount nor a write-off account are deselected.
                        if (x.Model.LinkedPaidAmount > 0)
                            x.SetPayment(x.Model.LinkedPaidAmount, x.CreditAmount);
                        else if (x.WriteOffChartOfAccount == null)
                            x.SetSelection(false);
                    }

                    // The write-off is recalculated for the selected rows only when no stored
                    // write-off was found.
                    if (!PaymentPanel.PaymentViewModel.WriteOffPayment)
                    {
                        RecalculateWriteOffForItemsInternal(newItems
                            .Where(x => x.Selected)
                            .ToList(), true);
                    }
                }

                // OrderBy on !Selected puts selected rows (false) before unselected ones (true)
                // and keeps their relative order.
                newItems = newItems
                    .OrderBy(x => !x.Selected)
                    .ToList();


                if (!concat)
                {
                    // On a fresh load, existing rows are kept either because they match a
                    // LoadFirstly item by Id or, when LoadFirstly returned nothing, because they
                    // are selected. Kept rows stay at the top above the new results.
                    var savedSelectedItems = firstlyItems?.Count > 0
                        ? Items.Where(x => firstlyItems.Any(fi => fi.Id == x.Id)).ToList()
                        : Items.Where(x => x.Selected).ToList();

                    // While moving into edit, the list is replaced outright and no earlier rows
                    // are kept.
                    if (_movingToEdit == false && savedSelectedItems.Count > 0)
                    {
                        Items.Clear();
                        Items.AddRange(savedSelectedItems);
                        Items.AddRange(newItems);
                    }
                    else
                    {
                        Items.ReplaceRange(newItems);
                    }
                }
                else
                {
                    Items.AddRange(newItems);
                }

                NoItems = Items.Count == 0;
                // CanLoad is set back here on success so a queued rerun can start; if loading
                // throws, the finally block sets it back instead.
                CanLoad = true;

                if (RefreshSearch)
                {
                    RefreshSearch = false;
                    await Search();
                }
            }
            finally
            {
                CanLoad = true;
                // Wait(false) runs even on loads that never showed the indicator.
                Wait(false);
            }

            // Rows that were just added get the select-all state through ChildSelectionChanged.
            if (SelectAll)
                ChildSelectionChanged();

            UpdateTotal();

            // The attachment panel is rebound to the current PaymentId after each successful load;
            // with no payment, SourceId is null.
            AttachFilesPanelViewModel.SourceId = PaymentId;
            AttachFilesPanelViewModel.StorageSourceType = StorageSourceType.Payment;
            await AttachFilesPanelViewModel.Initialize();
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // An external refresh only reinitializes the view model and returns, so the credit
            // payments and transaction documents below are not reloaded on that path.
            if (externalRefresh)
            {
                await InitializeInternal();
                return;
            }
            else
            {
                await Reset();
                await Search();
            }

            // Credit payments are reloaded for the selected customer, whose Id may be null.
            await PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.ReloadData(SelectedCustomer?.Id, UserType.Customer, false);
            SkipChargeFeeUnlinkInvoice = false;
            await ReloadTransactionDocuments(new List<long>());
        }
        #endregion
    }
}
