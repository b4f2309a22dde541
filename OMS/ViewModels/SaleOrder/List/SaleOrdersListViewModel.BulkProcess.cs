/*
 * Finishes a sale-order list load and drives bulk processing of the chosen orders. After the base
 * post-load step, LoadStatuses rewires item change handlers, starts the restriction and
 * related-order indicator loads without awaiting them, awaits profit-and-loss data and then loads
 * sync statuses for the current page. BulkProcess gathers orders, asks for confirmation, and has
 * the service validate them. It then shows warnings for blocked orders and resolves deposit and
 * related-order blocks before processing the remaining ids and refreshing the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.SaleOrder.List {
    using Dictionary = OMS.Resources.Dictionary;
    public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses, global::OMS.ViewModels.Core.Base.Interfaces.IListViewModel, global::OMS.ViewModels.Core.Base.Interfaces.ISelectableBaseViewModel, global::OMS.Core.Base.IBaseViewModel {
        /// <summary>
        /// Any load, whether a full reload or an appended page, ends in LoadStatuses, which runs
        /// the base post-load step first.
        /// </summary>
        protected override Task ActionAfterLoad(bool concat) => LoadStatuses(concat);

        public async Task LoadStatuses(bool concat = false) {
            await base.ActionAfterLoad(concat);
            LoadRelatedOrderIndicators().Forget();
            if (base.Items?.Count > 0)
            {
                foreach (SaleOrderListItemViewModel item in base.Items)
                {
                    // Removing before adding keeps one subscription per model, so items that
                    // survive an appended load are not wired twice.
                    item.Model.WeakPropertyChanged.Remove(OnItemPropertyChanged);
                    item.Model.WeakPropertyChanged.Add(OnItemPropertyChanged);
                }
            }
            // Restrictions load in the background, while profit and loss is awaited so that the
            // total below sees the per-item values.
            LoadingItemsRestrictions().Forget();
            await LoadingItemsProfitAndLoss();
            // The total is recomputed only on a full reload, not when a page is appended.
            if (!concat)
            {
                await LoadingProfitAndLossTotal();
            }
            // Sync statuses load only for the page window, for example Skip 50 and Take 25 gives
            // items 50 to 74.
            await _syncEntityManager.LoadStatuses(base.Items.Skip((int)base.Filter.Skip).Take((int)base.Filter.Take).OfType<ISyncEntityViewModel>().ToList());
        }

        private async Task BulkProcess()
        {
            List<SaleOrderListItemViewModel> selectedItems = GetSelectedItems();
            // With no checked rows, the focused row is used, but only if it has an Id.
            if (selectedItems.Count == 0)
            {
                SaleOrderListItemViewModel contractListItemViewModel = SelectedModel;
                if (contractListItemViewModel != null && contractListItemViewModel.Id.HasValue)
                {
                    selectedItems.Add(SelectedModel);
                }
            }
            if (selectedItems.Count == 0)
            {
                _messageDialog.Show(Dictionary.AtLeastOneSaleOrderShouldbeSelected);
            }
            else if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The credit check applies only to a single order that is on hold with a reason,
                // or that is a locked row.
                bool isSingle = selectedItems.Count == 1 && (selectedItems[0].HoldOnStatus == HoldOnStatus.OnHold && selectedItems[0].HoldOnReason != OrderHoldOnReason.None || selectedItems[0].IsOrderLockedRow);
                // Orders without an Id are dropped and duplicates are removed.
                List<long> ids = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
                bool customerCreditLimitExceeded = false;
                if (isSingle)
                {
                    // The flag only matters later, when nothing is processable and the list still
                    // needs a refresh.
                    if (await CustomerAccountVerificationInternal(selectedItems.FirstOrDefault(), refreshData: false))
                    {
                        customerCreditLimitExceeded = true;
                    }
                }
                Wait(true);
                // Wait(false) in finally also runs on the early returns below.
                try
                {
                    CanBulkProcessResult validationResult = await _saleOrderService.CanBulkProcess(ids);

                    IList<NameDto> contractLockedOrders = validationResult.SaleOrderBlockedByContractLock ?? new List<NameDto>();
                    if (contractLockedOrders.Count > 0)
                    {
                        string lockedReferences = string.Join(", ", contractLockedOrders
                            .Select(x => x.Name)
                            .Where(x => !string.IsNullOrWhiteSpace(x)));
                        string lockedMessageSuffix = string.IsNullOrWhiteSpace(lockedReferences)
                            ? string.Empty
                            : $"{Environment.NewLine}{lockedReferences}";
                        _messageDialog.Show(
                            $"{contractLockedOrders.Count} Contract Locked Order(s) cannot be processed because they no longer match their contract total.{lockedMessageSuffix}",
                            MessageType.Warning);
                    }

                    // Contract-locked orders already had their own warning, so they are subtracted
                    // here. For example, 5 validation errors with 2 contract-locked orders gives
                    // 3.
                    var nonContractLockedBlocked = validationResult.SaleOrderWithValidationErrors.Count - contractLockedOrders.Count;
                    if (nonContractLockedBlocked > 0)
                    {
                        // Reasons for contract-locked orders are skipped so those orders are not
                        // listed twice.
                        var contractLockedIds = contractLockedOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToHashSet();
                        var blockedReasons = (validationResult.BlockedOrders ?? new List<BulkProcessOrderResult>())
                            .Where(x => !contractLockedIds.Contains(x.SaleOrderId))
                            .Select(x => $"{x.SaleOrderNumber}: {x.Reason}")
                            .ToList();
                        _messageDialog.Show(
                            string.Format(Resources.Dictionary.m_bulkProcessOrdersBlocked, nonContractLockedBlocked) +
                                  (blockedReasons.Count > 0 ? Environment.NewLine + string.Join(Environment.NewLine, blockedReasons) : string.Empty),
                            MessageType.Warning);
                    }

                    // A false result stops the whole operation without a refresh.
                    if (!await ResolveDepositBlockedOrders(validationResult.SaleOrderBlockedByDeposit, selectedItems))
                        return;

                    var filteredIds = await ResolveOrdersBlockedByRelatedOrder(ids);
                    // A null result still refreshes the list before stopping.
                    if (filteredIds == null)
                    {
                        await RefreshData();
                        return;
                    }

                    // For example, 4 ids with 4 validation errors gives nothing to process, so the
                    // service is not called.
                    var hasProcessable = validationResult.SaleOrderWithValidationErrors.Count != ids.Count;
                    if (hasProcessable)
                    {
                        // The related-order filtered ids are sent, not the original list.
                        BulkProcessResult result = await _saleOrderService.BulkProcess(filteredIds);
                        // Select-all is cleared through its backing field, so the change is raised
                        // by hand.
                        _selectAll = false;
                        RaisePropertyChanged(() => SelectAll);
                        await RefreshData();
                        ShowBulkProcessResults(result);
                    }
                    else if (customerCreditLimitExceeded)
                    {
                        await RefreshData();
                    }
                }
                finally
                {
                    Wait(false);
                }
            }
        }
    }
}
