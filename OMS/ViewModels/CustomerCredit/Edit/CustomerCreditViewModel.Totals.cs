/*
 * Aggregates the credit's line rows into document-level figures and keeps the grid, validation
 * state and transaction panel in step with them. UpdateTotal is the central step: it sums amounts,
 * tax, freight, quantity, SKUs, weight, cases and pallets over OrderItems, applies the discount,
 * and pushes the results into TransactionPanel's DeliveryTotals and OrderInfo. The other members
 * handle row selection, search filtering, per-tab error flags, eligibility for a vendor credit,
 * and bulk insertion of last-sold items. AddFromLastSold ends by calling UpdateUom and then
 * UpdateTotal. UpdateTotal does nothing while a line batch is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using NLog;
using OMS.Client.Data.Enums;
using OMS.Core;
using OMS.Core.Base.Events;
using OMS.Domain.Enums.Credit;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.CustomerCredit.DetailedPanels;
using OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel.Models;
using OMS.ViewModels.CustomerCredit.JournalEntry;
using OMS.ViewModels.TransactionPanel;
using CustomerType = OMS.Models.Shared.Enums.Customer.CustomerType;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditViewModel : OMS.ViewModels.Core.Base.Order.BaseOrderWithCustomDataViewModel<OMS.Domain.Models.CustomerCredit.CustomerCreditModel, OMS.Domain.Models.CustomerCredit.CustomerCreditItemModel, OMS.ViewModels.CustomerCredit.Edit.CustomerCreditItemViewModel>, OMS.Shared.Common.Discount.Interfaces.Models.Order.IDiscountableOrderModel, OMS.Shared.Common.Discount.Interfaces.Models.Order.IDiscountableOrder, OMS.Shared.Common.Discount.Interfaces.Models.IDiscountable, OMS.Domain.Base.Interfaces.ISyncEntityViewModel, OMS.Shared.Common.Models.IIdModel, OMS.ViewModels.Core.Base.Interfaces.Order.IHandleEscOrder, OMS.ViewModels.Core.Base.Interfaces.Order.IAskAndQuickSaveViewModel<OMS.Domain.Models.CustomerCredit.CustomerCreditModel>
    {
        #region Public
        #endregion

        #region FromBase

        public bool UseBrands { get; set; }

        public bool UseCategories { get; set; }

        public bool UseCases { get; set; }

        public bool UsePallets { get; set; }

        public bool AutomaticallyRoundUpQty { get; set; }

        /// <summary>
        /// Raises change notification because the grid's column layout depends on it; within this
        /// code only UpdateUom assigns it.
        /// </summary>
        public bool HasUom
        {
            get => _hasUom;
            private set
            {
                _hasUom = value;
                RaisePropertyChanged(() => HasUom);
            }
        }

        /// <summary>
        /// Yields null, not an empty string, when there is no selected customer, no additional info
        /// or no payment term.
        /// </summary>
        public string PaymentTermsType => SelectedCustomer?.AdditionalInfo?.PaymentTerm?.Name;

        public bool SupportTax { get; set; }

        public bool ShowCustomerDisplayName { get; set; }

        public bool CustomerCreditSalesRepIsMandatory { get; set; }

        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }

        public CreateVendorCreditPanelResult CreateVendorCreditResult { get; set; }

        /// <summary>
        /// Only UpdateCanCreateVendorCredit writes this, and only when it is called with showPanel
        /// false or when its gating checks fail.
        /// </summary>
        public bool CreateVendorCreditVisibility
        {
            get => _createVendorCreditVisibility;
            private set
            {
                _createVendorCreditVisibility = value;
                RaisePropertyChanged(() => CreateVendorCreditVisibility);
            }
        }

        public bool ShowJournalEntryTab { get; set; }

        public CustomerCreditJournalEntryViewModel CustomerCreditJournalEntry { get; set; }
        #endregion Public

        #region Protected
        protected bool ExcludeWarehouseTypeStores { get; set; }

        protected bool ExcludeSalesTypeInAllocationStores { get; set; }
        #endregion

        #region InformationPanel
        /// <summary>
        /// Read-only view of the backing field; no change notification is raised from here.
        /// </summary>
        public bool IsVisibleInfoPanel => _isVisibleInfoPanel;
        public bool IsValidInfoPanel { get => _isValidInfoPanel; set => SetProperty(() => IsValidInfoPanel, ref _isValidInfoPanel, value); }
        #endregion InformationPanel

        public CostSourceSelectionViewModel? CostSourceSelectionPanel { get; private set; }

        /// <summary>
        /// A nonzero depth makes UpdateTotal return immediately, so totals stay stale until it is
        /// called again after the batch.
        /// </summary>
        internal bool IsLineBatchRunning => _lineBatchDepth > 0;

        #region Public

        #region ICollectionViewModel
        /// <summary>
        /// A null or empty list returns early without resetting HasUom, so the flag keeps its
        /// previous value when every row is removed.
        /// </summary>
        public void UpdateUom()
        {
            if (OrderItems == null || OrderItems.Count == 0)
            {
                return;
            }
            HasUom = OrderItems.Any(x => !string.IsNullOrEmpty(x.Uom));
            ColumnSelector.Refresh();
        }
        #endregion ICollectionViewModel

        #endregion Public

        #region Public

        #region Order

        /// <summary>
        /// Acts as a toggle driven by the current SelectedAll value, and touches only real item
        /// rows, never empty, group header or group footer rows. If no such rows exist, All returns
        /// true, so SelectedAll becomes true.
        /// </summary>
        public void SelectAll()
        {
            var filteredOrderItems = OrderItems
                .Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupItemViewModel && x is not CustomerCreditGroupFooterItemViewModel)
                .ToList();

            var selected = !SelectedAll;
            filteredOrderItems.ForEach(x => x.Selected = selected);

            SelectedAll = filteredOrderItems.All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll);
        }

        /// <summary>
        /// The Info Tab flag copies the event value directly. The Items Tab flag is true if the
        /// group itself has errors or any non-empty row reports HasErrors.
        /// </summary>
        public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            if ("Info Tab" == e.EventData.Key)
            {
                InfoTabHasErrors = e.EventData.Value;
            }

            if ("Items Tab" == e.EventData.Key)
            {
                if (ValidationManager.HasGroupErrors("Items Tab"))
                {
                    ItemsTabHasErrors = true;
                }
                else
                {
                    var hasItemError = OrderItems.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
                    ItemsTabHasErrors = hasItemError;
                }
            }
        }

        /// <summary>
        /// An empty query shows everything. Empty rows and rows with no selected item always pass.
        /// Otherwise the match is case-insensitive on the item name or on any non-empty description
        /// text. Objects that are not CustomerCreditItemViewModel are hidden while a query is set.
        /// </summary>
        public bool FilterItems(object obj)
        {
            if (string.IsNullOrEmpty(SearchQuery))
            {
                return true;
            }

            if (obj is CustomerCreditItemViewModel item)
            {
                if (item.IsEmptyItem)
                {
                    return true;
                }

                if (item.SelectedItem == null)
                {
                    return true;
                }

                if (item.SelectedItem.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                {
                    return true;
                }

                if (item.Descriptions?.Count > 0 && item.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())))
                {
                    return true;
                }
            }
            return false;
        }

        public void UpdateTotal()
        {
            if (OrderItems == null || IsLineBatchRunning)
            {
                return;
            }

            // Only empty rows and group footers are skipped here. The same list feeds every sum
            // below.
            var linesTotal = OrderItems.Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel).ToList();
            decimal totalValue = 0;
            decimal totalTax = 0;
            // Stays null unless some freight line has a TotalAmount, so OrderInfo.FreightAmount is
            // cleared to null rather than set to 0.
            decimal? totalFreight = null;
            foreach (var invoiceLine in linesTotal)
            {
                totalValue += invoiceLine.TotalAmount ?? 0;
                totalTax += invoiceLine.TaxAmount;
                if ((invoiceLine.SelectedItem?.AdditionalInfo?.IsFreightItem) == true && invoiceLine.TotalAmount != null)
                {
                    totalFreight ??= 0;
                    totalFreight += invoiceLine.TotalAmount;
                }
            }

            SubTotal = totalValue;
            // Runs after SubTotal is assigned and before DiscountAmount is read below.
            RecalculateDiscount();
            // Example: line tax totals 10, DiscountRate 10 and DiscountTaxable true give 10 / 100
            // * 10 = 1, so TaxAmount becomes 9 after rounding. With the rate unset or
            // DiscountTaxable false, the full tax is kept.
            var discountTaxable = DiscountRate.HasValue && DiscountTaxable ? (DiscountRate.Value / 100 * totalTax) : 0;
            TaxAmount = OMS.Shared.Common.Helpers.RoundHelper.RoundTotal(totalTax - discountTaxable, MidpointRounding.AwayFromZero);

            // Total is SubTotal minus DiscountAmount when one exists, plus the rounded tax.
            // Example: SubTotal 150, DiscountAmount 15 and tax 9 give a Total of 144.
            Total = SubTotal;

            if (DiscountAmount != null)
            {
                Total = Total - DiscountAmount.Value;
            }

            Total += TaxAmount;
            RaisePropertyChanged(() => CurrencyTotal);

            // Quantity and distinct SKU count only use rows with a selected item. Weight, cases
            // and pallets are summed over all kept rows.
            var total = linesTotal.Where(item => item.SelectedItem != null).Sum(item => item.Qty);

            var totalSku = linesTotal.Where(item => item.SelectedItem != null).Select(item => item.SelectedItem?.Id).Distinct().ToList().Count;
            var totalWeight = linesTotal.Sum(item => item.TotalWeight);

            var totalCases = linesTotal.Sum(item => item.CasesCount);
            var totalPallets = linesTotal.Sum(item => item.PalletsCount);

            // Weight is rounded once and stored both on the model and on the view model property,
            // so the two always match.
            Model.TotalWeight = OMS.Shared.Common.Helpers.RoundHelper.RoundWeight(totalWeight, MidpointRounding.AwayFromZero);
            TotalWeight = Model.TotalWeight;

            if (TransactionPanel?.DeliveryTotals != null)
            {
                TransactionPanel.DeliveryTotals.TotalQty = total;
                TransactionPanel.DeliveryTotals.TotalSku = totalSku;
                TransactionPanel.DeliveryTotals.TotalAmount = Total;
                TransactionPanel.DeliveryTotals.TotalWeight = TotalWeight;
                TransactionPanel.DeliveryTotals.TotalCases = totalCases;
                TransactionPanel.DeliveryTotals.TotalPallets = totalPallets;
            }

            if (TransactionPanel?.OrderInfo != null)
            {
                TransactionPanel.OrderInfo.FreightAmount = totalFreight;
            }

            if (TransactionPanel != null)
            {
                // A negative Total, for example when the discount exceeds the subtotal plus tax,
                // marks the order total as invalid.
                TransactionPanel.OrderTotalValid = Total >= 0;

                RaisePropertyChanged(() => TransactionPanel.NeedToShowOrderTotalValidation);
                RaisePropertyChanged(() => TransactionPanel.OrderTotalValid);
            }
        }

        /// <summary>
        /// The early exit applies when settings are missing, the back-to-vendor option is off, the
        /// order is a non-trackable inventory order, or the status is not Approved. The status
        /// check is waived when showPanel is true. That exit always hides the option, even when
        /// showPanel is true.
        /// </summary>
        public bool UpdateCanCreateVendorCredit(bool showPanel = false)
        {
            if (_settings == null || !_settings.CustomerCreditShowBackToVendor || NotTrackableInventoryOrder || (!showPanel && Status != OMS.Shared.Common.Enums.Credits.CustomerCreditStatus.Approved))
            {
                CreateVendorCreditVisibility = false;
                return false;
            }

            // A row qualifies only if it has positive quantity, is not damaged, can be returned to
            // the vendor, and still has unallocated quantity.
            var all = OrderItems
                .ToList()
                .Where(x =>
                    !x.IsEmptyItem &&
                    x is not CustomerCreditGroupFooterItemViewModel &&
                    x.Qty > 0 &&
                    !x.IsDamaged &&
                    x.CanBeReturnedToVendor &&
                    x.AllocatedInventoriesQty < x.Qty)
                .Any();

            // With showPanel true, the result is only returned and visibility is left unchanged.
            if (!showPanel)
            {
                CreateVendorCreditVisibility = all;
            }

            return all;
        }
        #endregion

        #endregion Public

        #region Public

        /// <summary>
        /// Shows the busy state, and the finally block clears it even if mapping throws. Each input
        /// item gets a fresh row that is marked non-empty and mapped asynchronously. The Contains
        /// check keeps one entry per view model instance.
        /// </summary>
        public async Task AddFromLastSold(IList<ShortAddSaleOrderItemModel> items)
        {
            Wait(true);
            try
            {
            var viewModels = new List<CustomerCreditItemViewModel>();

            foreach (var item in items)
            {
                var vm = AddNewEmptyOrderItem(false);
                vm.IsEmptyItem = false;
                await vm.MapByAddInfo(item);
                if (!viewModels.Contains(vm))
                {
                    viewModels.Add(vm);
                }
            }

            // New rows are inserted before the first empty row so that any empty placeholder row
            // stays below them. With no empty row, they are appended to the end.
            var firstEmpty = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

            if (firstEmpty != null)
            {
                var emptyIndex = OrderItems.IndexOf(firstEmpty);
                OrderItems.InsertRange(viewModels, emptyIndex);
            }
            else
            {
                OrderItems.AddRange(viewModels);
            }

            // Row numbers are renumbered before the view refresh so the grid shows the final
            // order. UOM and totals are then recomputed for the added lines.
            UpdateRowNumbers();
            OrderItemsView.Refresh();

            UpdateUom();
            UpdateTotal();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Closes the invoice history panel and moves selection to the first affected row when one
        /// is given. It then shows the success message and refreshes the linked-invoice summary.
        /// </summary>
        public void CompleteInvoiceReturnFlow(CustomerCreditItemViewModel? firstAffectedRow, string successMessage)
        {
            InvoiceItemHistoryDetailedPanelViewModel.ClosePanelCommand.Execute(null);

            if (firstAffectedRow != null)
            {
                SelectedOrderItem = firstAffectedRow;
            }

            _sendNotificationManager.Success(successMessage);
            RaiseLinkedInvoicesSummaryChanged();
        }

        private void RaiseLinkedInvoicesSummaryChanged()
        {
            // The text is rebuilt first so that bindings reading LinkedInvoicesSummaryText and
            // HasLinkedInvoicesSummary see the new values.
            BuildLinkedInvoicesSummaryText();
            RaisePropertyChanged(() => LinkedInvoicesSummaryText);
            RaisePropertyChanged(() => HasLinkedInvoicesSummary);
        }

        public async Task InitDeliveryTotals()
        {
            // Does nothing when there is no transaction panel or no delivery totals object.
            if (TransactionPanel?.DeliveryTotals == null)
            {
                return;
            }

            // The visibility flags and parent link are set before Initialize is awaited, so
            // initialization runs with them already in place.
            TransactionPanel.ShowDeliveryTotals = true;
            TransactionPanel.DeliveryTotals.ParentViewModel = TransactionPanel;
            TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
            TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();
            await TransactionPanel.DeliveryTotals.Initialize();
        }
        #endregion

        #region Private

        protected override void InitViewParamsInternal()
        {
            // Id is read as nullable. The customer is assigned only when an InputParameter of type
            // CustomerShortDto is present; otherwise InitCustomerModel is left as it was.
            Id = ViewParams.Get<long?>("Id");
            if (ViewParams.HasValue<CustomerShortDto>("InputParameter"))
            {
                InitCustomerModel = ViewParams.Get<CustomerShortDto>("InputParameter");
            }
        }

        #endregion Private
    }
}
