/*
 * Decides which sale-order grid columns are visible and handles the side effects of choosing or
 * changing the order's customer. Each Show…Column helper combines a flag on the order with
 * form-builder settings. Each one also hides the column when the order uses split shipping and
 * that column's HideOnSpecificCase setting is true. The customer helpers reassign tax codes and
 * clear or snapshot hold state so a customer change can be rolled back. They also ask whether
 * rates should change, reload contact cards and drop a deleted shipping address.
 * UpdateCustomerSummaryHoldOverride keeps the transaction panel's customer summary in step with
 * the order's hold status.
 */
using DevExpress.XtraReports.UI;
using MoreLinq;
using NLog;
using OMS.CashRegister;
using OMS.Controls;
using OMS.Core;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common;
using OMS.Managers;
using OMS.Measurements;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls;
using OMS.UserControls.Orders.SaleOrder;
using OMS.UserControls.Orders.SaleOrder.Dialogs;
using OMS.View;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.ViewModels.Managers;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.Commands;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeCustomerWithRate;
using Newtonsoft.Json;
using SimpleInjector;
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Task = System.Threading.Tasks.Task;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
                                      ICustomerPaymentBasedViewModel, ISaleOrderViewModel
    {
        #region Helpers

        /// <summary>
        /// Three conditions must all hold. The item-level NumOfPallets setting must list BaseItems
        /// among its display options. The order must either not split shipping or not ask to hide
        /// the column in that case. UseCases must be on. A null anywhere in the settings chain
        /// makes the first test false, so the column stays hidden.
        /// </summary>
        private bool ShowNumOfPalletsColumn() =>
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.BaseItems) == true &&
            (!SplitShipping ||
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.NumOfPallets?.HideOnSpecificCase != true) &&
            UseCases;

        private bool ShowInvoicedColumn()
        {
            // These DisplayOnUi-based checks read only sale-order settings, and a missing setting
            // counts as not displayed.
            if (HasInvoicedQty && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Invoiced?.DisplayOnUi == true)
            {
                // With split shipping, only HideOnSpecificCase equal to true hides the column;
                // null or false keeps it shown.
                return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Invoiced?.HideOnSpecificCase != true;
            }

            return false;
        }

        /// <summary>
        /// Estimates use a fixed label, while other orders take the column name from form-builder
        /// settings.
        /// </summary>
        private string GetInvoicedColumnName() => IsEstimate ? "Qty Processed" : _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Invoiced.DisplayName;

        private bool ShowUomColumn()
        {
            if (HasUom && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.UOM?.DisplayOnUi == true)
            {
                return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.UOM?.HideOnSpecificCase != true;
            }

            return false;
        }

        private bool ShowTaxAmountColumn()
        {
            if (ShowTax && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.TaxAmount?.DisplayOnUi == true)
            {
                return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.TaxAmount?.HideOnSpecificCase != true;
            }

            return false;
        }

        private bool ShowShippedColumn()
        {
            // The column is considered only for orders that are not estimates and whose status is
            // not NotProcessed.
            if (SaleOrderType != SaleOrderType.Estimate && SalesOrderStatus != SaleOrderStatus.NotProcessed)
            {
                if (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Shipped?.DisplayOnUi == true)
                {
                    return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Shipped?.HideOnSpecificCase != true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same pattern as the pallet column, but keyed to the Pieces option and gated
        /// by ManagePiecePerUnitOnSaleOrder; the rate-per-piece column below mirrors it with its
        /// own settings.
        /// </summary>
        private bool ShowPiecesQtyColumn() =>
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesQty?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Pieces) == true &&
            (!SplitShipping ||
           _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.PiecesQty?.HideOnSpecificCase != true) &&
            ManagePiecePerUnitOnSaleOrder;

        private bool ShowRatePerPieceColumn() =>
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Pieces) == true &&
            (!SplitShipping ||
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.RatePerPiece?.HideOnSpecificCase != true) &&
            ManagePiecePerUnitOnSaleOrder;

        private bool ShowChannelColumn()
        {
            if (CanShowChannels && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Channel?.DisplayOnUi == true)
            {
                return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Channel?.HideOnSpecificCase != true;
            }
            return false;
        }

        private bool ShowDocumentColumn()
        {
            // This check is the reverse of the shipped column's type check: the document column is
            // considered only for estimates.
            if (SaleOrderType == SaleOrderType.Estimate && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Document?.DisplayOnUi == true)
            {
                return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Document?.HideOnSpecificCase != true;
            }

            return false;
        }

        /// <summary>
        /// For a null customer this does nothing. For any other customer it sets tax codes on all
        /// items (UpdateTaxByCustomer); prices are not recalculated here.
        /// </summary>
        private async Task UpdatePriceBasedOnCustomer(CustomerShortDto customer)
        {
            if (customer != null)
            {
                await UpdateTaxByCustomer(customer);

            }
        }

        private bool IsItemSelected()
        {
            // Group headers and group footers are rows in OrderItems, but neither counts as a
            // selected item.
            var isGroupItem = SelectedOrderItem?.SelectedItemShortModel?.Type == ItemType.Group;
            var orderItemFooter = SelectedOrderItem is SaleOrderGroupItemFooterViewModel;

            // A row counts only if it is a real, non-empty line that is neither group header nor
            // footer. Editing must also be allowed, either through linked pick orders or because
            // the order is not limited to serviced items.
            return SelectedOrderItem is { IsEmptyItem: false } &&
                    isGroupItem == false &&
                    orderItemFooter == false &&
                    (IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);
        }

        private bool CanEmail(BaseChildControl window)
        {
            // Emailing is allowed exactly when printing is.
            return CanPrint(window);
        }

        private async Task UpdateTaxByCustomer(CustomerShortDto customer)
        {
            if (customer == null)
            {
                return;
            }

            CheckTaxItem();

            // ToList takes a snapshot of the matching lines before SetTaxCode runs. Empty lines,
            // group headers and footers, and lines whose quantity cannot change keep their current
            // tax code.
            foreach (var orderItem in OrderItems.Where(x => !x.IsEmptyItem &&
                                                            x.CanChangeQty &&
                                                            x is not SaleOrderGroupItemViewModel &&
                                                            x is not SaleOrderGroupItemFooterViewModel).ToList())
            {
                orderItem.SetTaxCode();
            }

            // Expenses follow the same rule, without the group checks.
            foreach (var expense in Expenses.Where(x => !x.IsEmptyItem && x.CanChangeQty).ToList())
            {
                expense.SetTaxCode();
            }
        }

        private void ClearPreviousCustomerHold()
        {
            // The hold info on the order and on the customer summary is always cleared.
            CustomerHoldOnInfo = null;

            if (TransactionPanel?.CustomerSummaryInfo != null)
            {
                TransactionPanel.CustomerSummaryInfo.CustomerHoldOnInfo = null;
            }

            // The order's own hold status, reason, override button and restrictions are reset only
            // while the order is not processed, so a processed order keeps its recorded hold.
            if (!IsNotProcessed)
            {
                return;
            }

            HoldOnStatus = HoldOnStatus.None;
            HoldOnReason = OrderHoldOnReason.None;
            IsDisplayOverrideBtnBlock = false;
            ProcessingRestrictionsState = null;
        }

        /// <summary>
        /// Snapshots every hold-related field and returns an action that writes them back, so a
        /// caller can undo a customer change by invoking it.
        /// </summary>
        private Action CaptureCustomerHold()
        {
            var holdOnInfo = CustomerHoldOnInfo;
            // Only the summary's value is captured here; the restore looks up TransactionPanel
            // again when it runs and skips the summary if it is gone.
            var summaryHoldOnInfo = TransactionPanel?.CustomerSummaryInfo?.CustomerHoldOnInfo;
            var holdOnStatus = HoldOnStatus;
            var holdOnReason = HoldOnReason;
            var isDisplayOverrideBtnBlock = IsDisplayOverrideBtnBlock;
            var processingRestrictionsState = ProcessingRestrictionsState;

            return () =>
            {
                CustomerHoldOnInfo = holdOnInfo;

                if (TransactionPanel?.CustomerSummaryInfo != null)
                {
                    TransactionPanel.CustomerSummaryInfo.CustomerHoldOnInfo = summaryHoldOnInfo;
                    UpdateCustomerSummaryHoldOverride();
                }

                HoldOnStatus = holdOnStatus;
                HoldOnReason = holdOnReason;
                IsDisplayOverrideBtnBlock = isDisplayOverrideBtnBlock;
                ProcessingRestrictionsState = processingRestrictionsState;
            };
        }

        private async Task<bool?> ShowChangeCustomerWithRateDialog(string oldCustomerName, string newCustomerName)
        {
            var inputParam = new ChangeCustomerWithRateInputParam
            {
                OldCustomerName = oldCustomerName,
                NewCustomerName = newCustomerName
            };

            var result = await _navigationExplorer.ShowDialogControl<ChangeCustomerWithRateInputParam, ChangeCustomerWithRateOutputParam, ChangeCustomerWithRateControl>(inputParam, null, null, null, false, false);

            // Returns null when the dialog returns no output, so callers must handle null apart
            // from an explicit false.
            return result?.ChangeRate;
        }

        private async Task SearchCustomerContactCards()
        {
            if (SelectedCustomer == null)
            {
                return;
            }

            // The selection is replaced with a new empty collection before the lookup is awaited.
            SelectedContactCard = new ObservableCollection<CustomerContactCardShortModel>();

            // Id.Value throws if the selected customer has no Id.
            var contactCards = await _initExistingSaleOrderCommand.GetCustomerContactCards(SelectedCustomer.Id.Value, SelectedCustomer.AdditionalInfo?.Email);

            ContactCards = new ObservableCollection<CustomerContactCardShortModel>(contactCards);

            // Cards whose email matches the customer's own email are also marked checked by
            // default, on top of any already flagged.
            if (!string.IsNullOrEmpty(SelectedCustomer.AdditionalInfo?.Email))
            {
                MoreEnumerable.ForEach(contactCards.Where(x => x.Email == SelectedCustomer.AdditionalInfo.Email), c => c.CheckedByDefault = true);
            }

            // Example: given card A (already flagged), card B (email matches the customer) and
            // card C, the selection becomes A and B.
            foreach (var contactCard in contactCards.Where(x => x.CheckedByDefault))
            {
                SelectedContactCard.Add(contactCard);
            }

            OnSelectedContactCardsChanged();
        }

        private void DeletedCustomerAddresses(List<long> addressIds)
        {
            // Address deletions matter only while the order is not processed; null or empty id
            // lists are ignored.
            if (!SalesOrderStatus.IsNotProcessed() || addressIds == null || addressIds.Count == 0)
            {
                return;
            }

            // Only the shipping address is cleared, and only when its id is among the deleted
            // ones; an address with no Id is kept.
            if (SelectedShippingAddress?.Id.HasValue == true && addressIds.Contains(SelectedShippingAddress.Id.Value))
            {
                SelectedShippingAddress = null;
            }
        }

        #endregion

        /// <summary>
        /// Tells the customer summary whether this order overrides the customer's hold, so its
        /// hold display matches the order.
        /// </summary>
        public void UpdateCustomerSummaryHoldOverride()
        {
            var summaryInfo = TransactionPanel?.CustomerSummaryInfo;
            // Without a transaction panel or customer summary there is nothing to update.
            if (summaryInfo == null)
            {
                return;
            }

            // HoldDisabled, Override and Ovveriden count as overridden; any other status,
            // including None, clears the flag.
            summaryInfo.IsHoldOverriddenForOrder = HoldOnStatus is HoldOnStatus.HoldDisabled
                or HoldOnStatus.Override
                or HoldOnStatus.Ovveriden;
        }

        /// <summary>
        /// Raised once the selected contact cards have been rebuilt.
        /// </summary>
        private void OnSelectedContactCardsChanged()
        {
            RaisePropertyChanged(() => SelectedContactCard);
        }
    }
}
