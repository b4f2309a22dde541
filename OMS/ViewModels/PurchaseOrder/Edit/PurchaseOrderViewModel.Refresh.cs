/*
 * Builds the purchase order grid's column picker, reloads the order on refresh, and carries data
 * to and from several side panels. RefreshInternal reloads the order through the init manager and
 * rebuilds totals and row numbers while IsInitialized is false. It resets IsChanged at the very
 * end. Payment term search pages results into PaymentTerms, and the due date is derived from the
 * PO date and the selected payment term. The link-to-CLT and landed cost panels get models built
 * from the current lines, and their results are written back to the matching lines by
 * InternalUniqueId or by Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Docking;
using OMS.Client.Data;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.LandedCost.DetailedPanels.Models;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.PurchaseOrder.Edit.Managers;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.Domain;
using OMS.Domain.Extensions;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.PurchaseOrders.LinkToClt;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Utils;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
        IAddVendorItemsViewModel
    {
        #region Override methods

        /// <summary>
        /// Each column gets a fresh ColumnSelectorItemViewModel resolved from the container, mapped
        /// with a key, a flag, a visibility delegate and, except for Item Quick View, a header-text
        /// delegate. The delegates read form builder settings or the current user's roles each time
        /// they are invoked rather than once here. Visibility delegates written with
        /// null-conditional access and a false default yield false instead of throwing when the
        /// PurchaseOrder settings entry or the column entry is absent.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            List<ColumnSelectorItemViewModel> columnList = new List<ColumnSelectorItemViewModel>
            {
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Line #", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.LineNumber?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.LineNumber.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Area", true, ShowAreaColumn,
                    () => AreaDictionaryName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Quick View", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ROLE_ITEM_INQUIRY_VIEW)),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Transaction Info", true,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemTransactionInfo?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemTransactionInfo.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("MP #", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ManufacturerPartNumber?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ManufacturerPartNumber.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Description", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemDescription?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemDescription.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand", true, ShowBrandColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemBrand.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Category", true,ShowCategoryColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemCategory.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Original Qty", true, ShowOriginalQtyColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemOriginalQty.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Actual Qty", true, ShowActualQtyColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemActualQty.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("UOM", true, ShowUomColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemUnitOfMeasure.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("CBM", true,ShowCBMColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemCBM.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("In Stock", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemInStock?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemInStock.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Incoming PO", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemIncomingPo?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemIncomingPo.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Qty Per Carton", true, ShowUnitPerCaseColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Num. of Cartons", true, ShowNumOfCasesColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Carton Per Pallet", true, ShowCasePerPalletColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.CasePerPallet.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Num. of Pallets", true, ShowNumOfPalletsColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfPallets.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Landed Cost", true, ShowLandedCostColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemLandedCost.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Received Qty", true, ShowReceiveQtyColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemReceivedQty.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Return Qty", true, ShowReturnQtyColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemReturnQty.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipped Qty", true, ShowShippedQtyColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemShippedQty.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Est. time of Arrival", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemEstimateTimeOfArrival?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemEstimateTimeOfArrival.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Status", true, ShowStatusColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemStatus.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Channel", true, ShowChannelColumn,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemChannel.DisplayName),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Tasks", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemTasks?.DisplayOnUi ?? false,
                    () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder.ItemTasks.DisplayName)
            };

            // The whole list is handed over with the "PurchaseOrderEdit" key, and the bool that
            // Init returns is passed straight back to the caller.
            return await ColumnSelector.Init(columnList, "PurchaseOrderEdit", true);
        }

        /// <summary>
        /// externalRefresh is not used, so external and internal refreshes take the same reload
        /// path.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await RefreshInternal();
        }

        #endregion

        private async Task RefreshInternal()
        {
            // Wait() here and Wait(false) near the end bracket the entire reload, including the
            // awaited init and grand-total steps.
            Wait();

            // IsInitialized stays false until the order, columns, totals and row numbers have all
            // been rebuilt.
            IsInitialized = false;

            // The null-conditional skips the clear when Actions has not been created yet.
            Actions?.Clear();

            await _purchaseOrderInitManager.InitBySingleOrder();

            // Runs after InitBySingleOrder so the picker refresh happens against the freshly
            // loaded order.
            ColumnSelector?.Refresh();

            IsChangedNotesAndDescriptions = false;

            await InitGrandTotal();
           

            UpdateRowNumbers();

            IsInitialized = true;
            Wait(false);

            // Set last, after initialization finishes, so any change flag raised while the reload
            // assigned values is cleared and a fresh reload counts as unedited.
            IsChanged = false;
        }

        /// <summary>
        /// Skip == 0 marks the first page: PaymentTerms is replaced by a new collection. Any later
        /// page is appended to the existing one. For example, a first call returning 20 terms
        /// yields a collection of 20. A call with Skip 20 that returns nothing leaves it as is and
        /// returns false, which tells the caller there is no further page.
        /// </summary>
        private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            var payments = await _paymentTermService.Search(filter);
            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(payments);
            }
            else
            {
                PaymentTerms.AddRange(payments);
            }

            return payments.Any();
        }

        /// <summary>
        /// Without a PO date the due date is left untouched. With a payment term it is computed
        /// from the PO date by PaymentTermHelper. With no term it simply equals the PO date.
        /// </summary>
        private void UpdateDueDate()
        {
            if (!PODate.HasValue)
            {
                return;
            }

            DueDate = PaymentTerm != null
                ? PaymentTermHelper.GetDueDate(PaymentTerm, PODate.Value)
                : PODate;
        }

        private void ShowCurrency()
        {
            // Cancelled lines are dropped from the currency breakdown, while Total below is passed
            // as it stands.
            var items = GerOrderItems().Where(x => x.Status != PurchaseOrderItemStatus.Cancelled).ToList();

            OrderCurrencyViewModel.Total = Total;
            OrderCurrencyViewModel.Show(_orderCurrencyItemMapper.Map(items));
        }

        private async Task RefreshView()
        {
            // After a 50 ms pause both views are refreshed on the synchronization context captured
            // at call time. TaskScheduler.FromCurrentSynchronizationContext throws
            // InvalidOperationException if there is none, so this must be called from a thread
            // that has one, such as the UI thread.
            await Task.Delay(50).ContinueWith(e =>
            {
                OrderItemsView.Refresh();
                ExpensesView.Refresh();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ApplyAmount(ApplyAmountActionParam param)
        {
            // Lines are matched on InternalUniqueId, not Id. Only the first match is updated, and
            // an unknown id changes nothing.
            PurchaseOrderItemViewModel item = OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == param.UniqueNumber);

            if (item != null)
            {
                item.Amount = param.Amount;
            }
        }

        private void ParseSaveResult(PurchaseOrderActionsResult result)
        {
            // A null result does nothing. Otherwise each new purchase order is opened, then each
            // new sale order, in the order the result lists them.
            if (result == null) return;

            if (result.NewPurchaseOrders != null)
            {
                foreach (var poNumber in result.NewPurchaseOrders)
                {
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, poNumber);
                }
            }

            if (result.NewSaleOrders != null)
            {
                foreach (var soNumber in result.NewSaleOrders)
                {
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, soNumber);
                }
            }
        }
        private void ShowLinkToClt()
        {
            // Opening the panel by hand passes fromSave false, so applying its result afterwards
            // does not continue a save.
            ShowLinkToCltBase(false);
        }

        /// <summary>
        /// The link-to-CLT panel needs at least one line with an item to link.
        /// </summary>
        private bool CanShowLinkToClt()
        {
            return OrderItems?.Any(x => !x.IsEmptyItem && x.SelectedItem != null) == true;
        }

        /// <summary>
        /// Opens the link-to-CLT panel with every line that has an item; a line already linked
        /// offers its linked quantity, any other its order quantity. fromSave is handed back with
        /// the panel's result, so ApplyLinkToClt goes on with the save.
        /// </summary>
        private void ShowLinkToCltBase(bool fromSave)
        {
            // Model.Id falls back to 0 for an order without an id. For a line with Qty 5 and no
            // link, PoQty and LinkToCltQty are both 5. If that line is already linked with Qty 3,
            // LinkToCltQty becomes 3. A line whose Qty is null gets PoQty 0 but a null
            // LinkToCltQty.
            var model = new PurchaseOrderLinkToCltModel
            {
                PurchaseOrderId = Model.Id.GetValueOrDefault(),
                FromSave = fromSave,
                Items = OrderItems
                    .Where(x => !x.IsEmptyItem && x.SelectedItem != null)
                    .Select(x => new PurchaseOrderLinkToCltItemModel
                    {
                        Id = x.Model.Id,
                        InternalUniqueId = x.Model.InternalUniqueId,
                        Item = x.SelectedItem,
                        PoQty = x.Qty.GetValueOrDefault(),
                        LinkToCltQty = x.Model.LinkToClt?.Qty ?? x.Qty
                    })
                    .ToList()
            };

            PurchaseOrderLinkToCltViewModel.Show(model);
        }

        /// <summary>
        /// Writes the panel's choices onto the lines and, when continueSave is true, resumes the
        /// save that opened the panel. A null items list skips the update but still honors
        /// continueSave. IsChanged is raised before the loop, so even an empty list marks the order
        /// changed.
        /// </summary>
        public async Task ApplyLinkToClt(IList<PurchaseOrderLinkToCltItemModel> items, bool continueSave)
        {
            if (items != null)
            {
                IsChanged = true;

                foreach (var item in items)
                {
                    // Each returned item must match an existing line by InternalUniqueId, since
                    // First throws otherwise, and must carry an Order with an Id, since .Value
                    // throws on null. A null LinkToCltQty is stored as 0. Any earlier link on the
                    // line is replaced wholesale.
                    OrderItems.First(x => x.Model.InternalUniqueId == item.InternalUniqueId).Model.LinkToClt =
                        new PurchaseOrderItemLinkToCltModel
                        {
                            ContainerLoadOrderId = item.Order.Id.Value,
                            Qty = item.LinkToCltQty.GetValueOrDefault(),
                        };
                }
            }

            if (continueSave)
            {
                // The save resumes with fixed arguments and NewItem as the next action, whatever
                // the panel was opened from.
                await SaveInternal(true, true, false, ActionsManagerNextAction.NewItem);
            }
        }

        private void ShowLandedCostInfoDetailedPanel(PurchaseOrderItemViewModel item)
        {
            // Description takes the text of the line's first description, or null when there is
            // none. Both the line's own landed cost documents and the bill-related ones go to the
            // panel.
            var model = new LandedCostInfoDetailedPanelModel
            {
                Id = item.Model.Id,
                ItemName = item.Model.Item.DisplayName,
                Description = item.Model.Descriptions?.FirstOrDefault()?.Text,
                LinkedLandedCostDocuments = item.Model.LandedCostDocuments,
                RelatedLinkedLandedCostDocuments = item.Model.BillLandedCostDocuments
            };


            LandedCostInfoDetailedPanelViewModel.Show(model);
        }

        private void LandedCostInfoDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            // The panel's result is read from ViewParams under "OutputParameter". If no such entry
            // exists, the handler changes nothing.
            if (ViewParams.HasValue<LandedCostInfoDetailedPanelModel>("OutputParameter"))
            {
                var result = ViewParams.Get<LandedCostInfoDetailedPanelModel>("OutputParameter");
                // The line is matched by Id, and only LinkedLandedCostDocuments is copied back. If
                // no line matches, the total is still recomputed and the order still marked
                // changed below.
                OrderItems.FirstOrDefault(x => x.Model.Id == result?.Id)?.UpdateLandedCostDocuments(result
                    .LinkedLandedCostDocuments);
                UpdateTotal();
                IsChanged = true;
            }
        }

        /// <summary>
        /// No expected date counts as valid. Otherwise both dates are compared by calendar day
        /// only, so an expected date on the same day as the PO date passes whatever its time. If
        /// PODate has no value, the lifted comparison yields false and validation fails.
        /// </summary>
        private bool ValidateExpectedDate()
        {
            if (ExpectedDate == null)
            {
                return true;
            }

            return ExpectedDate.Date >= PODate?.Date;
        }
    }
}
