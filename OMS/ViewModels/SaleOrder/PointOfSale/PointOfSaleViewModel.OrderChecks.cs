/*
 * Adds to the point-of-sale view model its company-driven setting flags and the checks and
 * recalculations that run as the order changes. GetHoldOnReason tests the shipping zone and
 * customer PO rules, asks the user through a dialog, and turns an accepted answer into hold flags.
 * LoadVoucherItem and LoadGiftCardItem look up one default selling item and add lines through
 * SelectItem while SuppressCalculateAmount is set. They then recompute totals once in a finally
 * block. CalculateTotalAmount derives subtotal, tax, discount and total from the counted lines,
 * pushes the total to the payment panel and may refetch the customer's hold-on state. ItemNotFound
 * loops over lookup dialogs until an item is added or the user leaves.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using ZXing.Common;
using ZXing.Windows.Compatibility;
using OMS.Resources;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel
    {
        /// <summary>
        /// Whether any line is to be bought in on a purchase order, whose PO number the order
        /// then carries.
        /// </summary>
        public bool HasOrderItemsPoNumber => OrderItems?.Any(x => !x.IsEmptyItem && x.CreatePoRequest) == true;

        /// <summary>
        /// The answer of the last question dialog the order asked.
        /// </summary>
        public MessageBoxResult DialogResult { get; private set; }

        /// <summary>
        /// True when the customer has a credit limit or a non-empty payment term to show.
        /// </summary>
        public bool HasLimitInfo => CreditLimit != null || !string.IsNullOrEmpty(PaymentTerm);
        public string NoCustomerMessage => Resources.Dictionary.m_NoCustomerMessage;
        /// <summary>
        /// An order counts as open only when it is not new and its status reports open.
        /// </summary>
        public bool IsOpenSaleOrder => !IsNewSaleOrder && SalesOrderStatus.IsOpen();
        /// <summary>
        /// True when the total is zero or the payment panel's amount due is zero. If the panel is
        /// not an IEditViewModelWithPayment, the second test yields null, which never equals zero,
        /// so only the total test applies.
        /// </summary>
        public bool IsNotNeedPaymentButton => Total == decimal.Zero || (PaymentPanel as IEditViewModelWithPayment)?.PaymentViewModel?.AmountDue == decimal.Zero;
        /// <summary>
        /// Falls back to false when no warehouse is set.
        /// </summary>
        public bool IgnoreCustomItemTaxCodes => Warehouse?.IgnoreCustomItemTaxCodes ?? false;

        public bool SupportTax { get; set; }
        public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }

        public bool SupportConsignment { get; set; }
        public bool SupportDropShip { get; set; }

        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }
        public bool LinkItemDescriptionToCustomer { get; set; }
        public bool PointOfSaleSkipDefaultAction { get; set; }
        public PointOfSaleProcessingActionType DefaultActionTypeOnPointOfSale { get; set; }

        public bool CanSearchOnlyServiceItems { get; set; }
        public bool CanSaveWithoutPayment { get; set; }
        public bool NotNeedSalesRep { get; set; }
        public bool CompanyRequiresCustomerPo { get; set; }
        /// <summary>
        /// The customer-level PO requirement is enforced only while
        /// _isCustomerPoRequirementValidationSuppressed is false.
        /// </summary>
        public bool CustomerPoRequiredByCustomerValidationEnabled => !_isCustomerPoRequirementValidationSuppressed && CustomerPoRequiredByCustomer;
        public bool ExcludeWarehouseTypeStores { get; set; }
        public bool ExcludeSalesTypeInAllocationStores { get; set; }

        public bool AllowAddDiscountWithAdminOverride { get; set; }

        public CompanySettingsAllocationType CompanySettingsAllocationType { get; set; }
        public override BusinessObjectType BusinessObjectType => BusinessObjectType.PointOfSale;

        public bool ShippingZoneRequired { get; set; }
        public bool ShowTaxItemOnlyFromStoreOnPos { get; set; }
        public bool FocusCustomerByDefaultOnPOS { get; set; }
        public bool FocusItemSearchByDefaultOnPOS { get; set; }

        /// <summary>
        /// A past-due account keeps an OnHold order from being shown as on hold. A null
        /// CustomerHoldOnInfo does not, because null != true.
        /// </summary>
        public bool IsOnHold => SalesOrderStatus == SaleOrderStatus.OnHold && CustomerHoldOnInfo?.AccountPastDue != true;
        /// <summary>
        /// Properties written through SetProperty raise change notifications; the plain
        /// auto-properties here do not.
        /// </summary>
        public bool IsDisplayOverrideBtnBlock { get => _isDisplayOverrideBtnBlock; set => SetProperty(() => IsDisplayOverrideBtnBlock, ref _isDisplayOverrideBtnBlock, value); }
        public bool ShowCustomerDisplayName { get; set; }
        public bool POSIncreaseQTYForSameItemsAfterSearchOrScan { get; set; }
        public bool FreightIsRequiredOnPOS { get; set; }
        public bool NextItemShouldIncrease { get => _nextItemShouldIncrease; set => SetProperty(() => NextItemShouldIncrease, ref _nextItemShouldIncrease, value); }
        /// <summary>
        /// These three have no setter, so their backing fields can only be changed directly.
        /// </summary>
        public bool HideConvertToSoButton => _hideConvertToSoButton;
        public bool HideCreditHoldButton => _hideCreditHoldButton;
        public bool HideSaveButton => _hideSaveButton;
        public bool IsReturn { get => _isReturn; set => SetProperty(() => IsReturn, ref _isReturn, value); }
        public bool HasReceipt { get; set; }
        public bool ReturnOnlyOnAccount { get; set; }
        public WarehouseDto ReturnWarehouse { get; set; }
        public decimal? ItemQtyMultiplicator { get => _itemQtyMultiplicator; set => SetProperty(() => ItemQtyMultiplicator, ref _itemQtyMultiplicator, value); }
        public decimal? ItemMultiplicatorRate { get => _itemMultiplicatorRate; set => SetProperty(() => ItemMultiplicatorRate, ref _itemMultiplicatorRate, value); }
        /// <summary>
        /// Both values are cached by CalculateTotalAmount, which raises their change notifications
        /// itself because these getters have no setter.
        /// </summary>
        public int TotalItemsCount => _totalItemsCount;
        public decimal TotalItemsQty => _totalItemsQty;
        public bool IsVisibleInfoPanel => _isVisibleInfoPanel;
        public bool IsValidInfoPanel { get => _isValidInfoPanel; set => SetProperty(() => IsValidInfoPanel, ref _isValidInfoPanel, value); }
        /// <summary>
        /// While true, CalculateTotalAmount returns at once. The voucher and gift card loaders set
        /// it around their bulk adds and clear it in finally.
        /// </summary>
        public bool SuppressCalculateAmount { get; set; }
        public bool UseLabels { get; set; }
        public bool UseBrands { get; set; }
        public bool ShowBrandsInSearch { get; set; }
        public bool UseCases { get; set; }
        public bool AutomaticallyRoundUpQty { get; set; }
        public bool ShowTax { get => _showTax; set => SetProperty(() => ShowTax, ref _showTax, value); }
        public ObservableCollection<LabelDto> Labels => _labels;
        public ObservableCollection<BrandDto> Brands => _brands;
        
        /// <summary>
        /// Marks every command of the execution manager as finished, then opens the payment dialog
        /// with forcing on. A zero total passes PaymentType.Account; any other total passes null
        /// for the payment type.
        /// </summary>
        public Task ForceOpenAcceptPaymentDialog()
        {
            _commandExecutionManager?.SetAllCommandsFinished();
            return OpenAcceptPaymentDialogInternal(
                Total == decimal.Zero
                      ? PaymentType.Account
                      : default(PaymentType?),
                forceOpenPaymentDialog: true);
        }

        /// <summary>
        /// Returns flags naming why the order must go on hold, or None when no rule is broken or
        /// the user does not press OK. The conditions are evaluated again after the dialog closes,
        /// so the result reflects the state at that time. Example: a missing zone while
        /// ShippingZoneRequired is set, plus a non-unique customer PO, gives Shipping |
        /// DuplicateCustomerNumber.
        /// </summary>
        public async Task<OrderHoldOnReason> GetHoldOnReason()
        {
            var settings = await _companySettingsProvider.Get();

            // An empty company title falls back to the resource text for the CO number.
            var coNumberTitle = string.IsNullOrEmpty(settings.CoNumberTitle) ? Resources.Dictionary.t_COnumber : settings.CoNumberTitle;

            // isValid is true when any hold condition holds: zone missing while required,
            // PO-ordered items without a customer PO, or a customer PO that is not unique.
            var isValid = ((SelectedShippingAddress == null || SelectedShippingAddress.Zone == null) && ShippingZoneRequired)
                || (HasOrderItemsPoNumber && CustomerPoRequired && string.IsNullOrEmpty(CustomerPO))
                || (CustomerPoRequired && !string.IsNullOrEmpty(CustomerPO) && !_isCustomerPoNumberUnique);

            if (!isValid)
            {
                return OrderHoldOnReason.None;
            }

            // The dialog receives each condition separately. CustomerPoNumberIsNotUnique is passed
            // without the PO-required and non-empty checks used in the test above.
            var model = new HoldOnWarningOptionsModel
            {
                ShippingZoneRequired = ((SelectedShippingAddress == null || SelectedShippingAddress.Zone == null) && ShippingZoneRequired),
                ItemsPoNumberCanBeExported = HasOrderItemsPoNumber && CustomerPoRequired && string.IsNullOrEmpty(CustomerPO),
                CustomerPoRequired = CustomerPoRequired,
                CustomerPoNumberIsNotUnique = !_isCustomerPoNumberUnique,
                CoNumberTitle = coNumberTitle
            };

            // An empty list handed to the dialog under SelectedCustomers; this method does not
            // read it afterwards.
            List<CustomerDto> selectedCustomers = [];
            // Configures the customer-list dialog for single selection, with the hold model
            // injected, the selected customer as input, and a 550 by 500 frame.
            ViewParams.AddRange(new[]
            {
                MireDex.Client.Utils.ViewParams.CreateItem("Caption", Resources.Dictionary.m_CanNotBeExported),
                MireDex.Client.Utils.ViewParams.CreateItem("IsCleanButtonVisible", false),
                MireDex.Client.Utils.ViewParams.CreateItem("SearchStringHintVisibility", Visibility.Collapsed),
                MireDex.Client.Utils.ViewParams.CreateItem("ColumnsVisibility", Visibility.Collapsed),
                MireDex.Client.Utils.ViewParams.CreateItem("IsShowCheckBoxesVisible", true),
                MireDex.Client.Utils.ViewParams.CreateItem("SelectFirstRowbyDefault", true),
                MireDex.Client.Utils.ViewParams.CreateItem("IsExportResultFilteringByCheckBoxesVisible", false),
                MireDex.Client.Utils.ViewParams.CreateItem("IsHoldOnReasonDialog", true),
                MireDex.Client.Utils.ViewParams.CreateItem("Frame.MinHeight", 500),
                MireDex.Client.Utils.ViewParams.CreateItem("Frame.Height", 500),
                MireDex.Client.Utils.ViewParams.CreateItem("Frame.MinWidth", 550),
                MireDex.Client.Utils.ViewParams.CreateItem("Frame.Width", 550),
                MireDex.Client.Utils.ViewParams.CreateItem("IsMoveWindow", true),
                MireDex.Client.Utils.ViewParams.CreateItem("MultiSelect", false),
                MireDex.Client.Utils.ViewParams.CreateItem("injectionData", model),
                MireDex.Client.Utils.ViewParams.CreateItem("InputParameter", SelectedCustomer),
                MireDex.Client.Utils.ViewParams.CreateItem("SelectedCustomers", selectedCustomers)
            });
            // The answer is kept in DialogResult so callers can read it after this method returns.
            DialogResult = await new DialogControl<MessageBoxResult>(typeof(NotAvailableCustomersFormulatorDialog)).ShowDialog(model, Resources.Dictionary.m_CanNotBeExported);

            // Any answer other than OK yields None, even though a condition was found.
            if (DialogResult != MessageBoxResult.OK)
            {
                return OrderHoldOnReason.None;
            }

            // Reasons are combined with |, so several can be returned together.
            var result = OrderHoldOnReason.None;

            if ((SelectedShippingAddress is null || SelectedShippingAddress.Zone == null) && ShippingZoneRequired)
            {
                result |= OrderHoldOnReason.Shipping;
            }

            if (HasOrderItemsPoNumber && CustomerPoRequired && string.IsNullOrEmpty(CustomerPO))
            {
                result |= OrderHoldOnReason.CustomerPoNumber;
            }

            if (CustomerPoRequired && !string.IsNullOrEmpty(CustomerPO) && !_isCustomerPoNumberUnique)
            {
                result |= OrderHoldOnReason.DuplicateCustomerNumber;
            }

            return result;
        }

        /// <summary>
        /// Picks the mirror screen name in order: the warehouse's name, then the company setting,
        /// then the application name. The last is null when there is no app config.
        /// </summary>
        public async Task<string> GetMirrorScreenName()
        {
            var companySettings = await _companySettingsProvider.Get();
            var mirrorName = Warehouse?.MirrorScreenCompanyName;

            if (string.IsNullOrEmpty(mirrorName))
            {
                mirrorName = string.IsNullOrEmpty(companySettings.PosMirrorScreenCompanyName)
                    ? _appConfig?.AppName
                    : companySettings.PosMirrorScreenCompanyName;
            }

            return mirrorName;
        }

        public void SelectionChanged()
        {
            // Written to the backing field with the notification raised by hand. An empty
            // OrderItems gives true, since All holds on an empty list.
            _selectAll = OrderItems.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        public void CheckUom()
        {
            // The previous value is kept so the column selector is refreshed only when HasUom
            // actually flips.
            var isWarning = HasUom;

            // True when any line's UOM quantity has a schema with a UOC. Null quantities, schemas
            // or collection all count as false.
            HasUom = OrderItems?.Any(x => x.UomQuantity?.GetUocQuantitySchema()?.HasUoc() ?? false) ?? false;

            if (isWarning != HasUom)
            {
                ColumnSelector.Refresh();
            }
        }

        public void CheckOrderItemsDiscounts()
        {
            var isWarning = HasOrderItemsDiscounts;

            // True when any line has a discount applied; a null collection gives false.
            HasOrderItemsDiscounts = OrderItems?.Any(x => x.IsDiscountApplied) ?? false;
        }

        public void CheckFreightItem()
        {
            // With the setting off or no lines, freight is never required.
            if (!FreightIsRequiredOnPOS || OrderItems is null || OrderItems.Count == 0)
            {
                FreightIsRequired = false;
                return;
            }

            // Freight is required when at least one line is shipped and no line is water, food or
            // electronic. A single such line anywhere turns the requirement off for the whole
            // order.
            FreightIsRequired = OrderItems.Any(x => x.ActionType == PointOfSaleProcessingActionType.Ship)
                && OrderItems.All(x => x.PointOfSaleItemType != PointOfSaleItemType.Water
                && x.PointOfSaleItemType != PointOfSaleItemType.Food
                && x.PointOfSaleItemType != PointOfSaleItemType.Electronic);
        }

        /// <summary>
        /// Adds the default gift card item once per card, or once per amount group when the company
        /// setting says to increase quantity. It returns false without adding anything when no gift
        /// card item exists.
        /// </summary>
        /// <summary>
        /// Adds one line per voucher, sold through the company's voucher item at the voucher's
        /// amount. Returns false when no voucher item is set up.
        /// </summary>
        public async Task<bool> LoadVoucherItem(List<OMS.Models.Shared.Vouchers.SaveVoucherResultModel> vouchers)
        {
            // Only the first match is used, so the search asks for one record from the start.
            var voucherSellingItemModels = await _itemService.Search(new SellingItemFilter
            {
                UomType = UnitOfMeasureBusinessObjectType.Primary,
                SearchVoucherItem = true,
                LoadAdditionalInfo = true,
                Skip = 0,
                Take = 1
            });

            var sellingItem = voucherSellingItemModels.FirstOrDefault();

            if (sellingItem is null)
            {
                _messageDialog.Show("Voucher cannot be sold because default item is not set. Please, create default voucher item.", MessageType.Warning);
                return false;
            }

            try
            {
                // Wait(true) is paired with Wait(false) in finally, so the busy state is cleared
                // even if adding a line throws.
                Wait(true);

                // Totals are calculated once after every voucher line is added.
                SuppressCalculateAmount = true;
                // Switched on together with the flag and off again in finally.
                ChangeSuppressProperty(true);

                foreach (var voucher in vouchers)
                {
                    // Each voucher is added as a forced new item with qty 1 and the rate and
                    // quantity popup skipped.
                    await SelectItem(
                        sellingItem,
                        null,
                        forceNewItem: true,
                        skipRateAndQtyPopupPos: true,
                        qty: 1,
                        skipFocusLogic: false);

                    // The added line is read back from SelectedOrderItem, so this depends on
                    // SelectItem leaving the new line selected.
                    var line = SelectedOrderItem;
                    if (line != null)
                    {
                        // The voucher amount replaces the item rate; a missing voucher gives a
                        // rate of 0. The line keeps its own voucher and a description with the
                        // voucher number.
                        line.Rate = voucher.Voucher?.Amount ?? 0;
                        line.Model.Vouchers = new List<OMS.Models.Shared.Vouchers.SaveVoucherResultModel> { voucher };
                        line.AddDescription($"Voucher #{voucher.Voucher?.Number}");
                    }
                }
            }
            finally
            {
                // The flag is cleared before CalculateTotalAmount, which would otherwise return
                // without doing anything.
                SuppressCalculateAmount = false;
                ChangeSuppressProperty(false);
                CalculateTotalAmount();
                RefreshCanAddPayment();
                Wait(false);
                base.RaiseCanExecuteChanged();
            }

            return true;
        }

        public async Task<bool> LoadGiftCardItem(
            List<SaveGiftCardResultModel> giftCards)
        {
            // Restricted to gift card items and capped at one result.
            var giftCardSellingItemModels = await _itemService.Search(new SellingItemFilter
            {
                Types = new List<ItemType> { ItemType.GiftCard },
                UomType = UnitOfMeasureBusinessObjectType.Primary,
                SearchGiftCardItem = true,
                LoadAdditionalInfo = true,
                Skip = 0,
                Take = 1
            });

            var sellingItem = giftCardSellingItemModels.FirstOrDefault();

            if (sellingItem is null)
            {
                _messageDialog.Show("Gift Card cannot be created because default item is not set. Please, create default gift card item.", MessageType.Warning);
                return false;
            }

            // Settings are read before the busy state starts; they decide how lines are grouped
            // below.
            var companySettings = await _companySettingsProvider.Get();

            try
            {
                Wait(true);

                // This is required to suppress calculate totals until all
                // items are added. Calculating totals is very
                // heavy call and can't be done every time when new item added
                SuppressCalculateAmount = true;
                ChangeSuppressProperty(true);

                // With GiftCardIncreaseQtyOnScan, cards of equal amount share one line whose qty
                // is the group size. For example, cards of 25, 25 and 50 give two lines, with qty
                // 2 and qty 1. Otherwise each card gets its own line with qty passed as default.
                if (companySettings.GiftCardIncreaseQtyOnScan)
                {
                    // Create item for every amount of gift card
                    foreach (var amountGroup in giftCards.GroupBy(x => x.GiftCard.Amount))
                    {
                        var group = amountGroup.ToList();
                        await SelectItem(
                            sellingItem,
                            group,
                            skipRateAndQtyPopupPos: true,
                            qty: amountGroup.Count(),
                            skipFocusLogic: false);
                    }
                }
                else
                {
                    // Create item for each new gift card
                    foreach (var giftCard in giftCards)
                    {
                        await SelectItem(
                            sellingItem,
                            new List<SaveGiftCardResultModel> { giftCard },
                            skipRateAndQtyPopupPos: true,
                            qty: default,
                            skipFocusLogic: false);
                    }
                }
            }
            finally
            {
                SuppressCalculateAmount = false;
                ChangeSuppressProperty(false);
                CalculateTotalAmount();
                RefreshCanAddPayment();
                Wait(false);
                base.RaiseCanExecuteChanged();
            }

            return true;
        }

        public async Task CheckAllocationInfo(bool toActionsManger, PointOfSaleItemViewModel selectedItem = null)
        {
            // The utils manager decides whether available quantities must be reloaded; the busy
            // indicator is shown only around that reload.
            var needAllocationUpdating = _pointOfSaleUtilsManager.CheckAllocationInfo(toActionsManger, false, selectedItem);

            if (needAllocationUpdating)
            {
                Wait(true);
                await UpdateAvailableQuantities();
                Wait(false);
            }

            // Only a selected line with the Ship action triggers the shipping address check and
            // its dialog.
            if (selectedItem?.ActionType == PointOfSaleProcessingActionType.Ship)
            {
                await CheckShippingAddressAndShowDialogIfNeed();
            }

            // Freight is rechecked here because it depends on the lines' action types.
            CheckFreightItem();

            ColumnSelector?.Refresh();
        }

        public void RefreshCanAddPayment()
        {
            // A payment can be added only once a customer is set.
            CanAddPayment = CurrentCustomer != null;
            PaymentPanel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Example with lines totalling 100 and tax 8, DiscountRate 10 with DiscountTaxable, and
        /// DiscountAmount 10, before rounding: SubTotal 100, TaxAmount 8 − 0.8 = 7.2, and Total 100
        /// − 10 + 7.2 = 97.2.
        /// </summary>
        public void CalculateTotalAmount()
        {
            if (SuppressCalculateAmount)
            {
                return;
            }

            var oldTotal = Total;
            // Empty placeholder lines and voided lines never count toward totals or item counts.
            var nonEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && x.Status != SaleOrderItemStatus.Void)
                .ToList();

            // Lines whose ids are in ExcludedReturnLineIds are left out of the money totals but
            // are still counted in TotalItemsCount and TotalItemsQty.
            var allItemsTotal = nonEmptyItems
                .Where(x =>
                {
                    if (x.Id.HasValue && Model?.ExcludedReturnLineIds is not null)
                    {
                        return !Model.ExcludedReturnLineIds.Contains(x.Id.Value);
                    }

                    return true;
                })
                .ToList();

            var totalAmount = 0.0M;
            var totalTax = 0.0M;

            foreach (var item in allItemsTotal)
            {
                // A line with no TotalAmount adds 0.
                totalAmount += item.TotalAmount ?? default;
                totalTax += item.Tax;
            }

            // Line discounts are summed over the same lines as the totals, with null counted as 0.
            _itemsDiscountAmount = allItemsTotal.Sum(x => x.DiscountAmount.GetValueOrDefault());

            SubTotal = RoundHelper.RoundTotal(totalAmount);
            _totalItemsCount = nonEmptyItems.Count;
            _totalItemsQty = nonEmptyItems.Sum(x => x.Model.Qty) ?? default;
            RaisePropertyChanged(() => TotalItemsCount);
            RaisePropertyChanged(() => TotalItemsQty);

            // Runs after SubTotal is updated and before DiscountRate and DiscountAmount are read
            // below.
            RecalculateDiscount();

            // When the order discount also applies to tax, the same percentage comes off the tax;
            // for example, a rate of 10 on tax 8 removes 0.8.
            var rateTotal = DiscountRate.HasValue && DiscountTaxable
                ? (DiscountRate.Value / 100) * totalTax
                : 0.0M;

            TaxAmount = RoundHelper.RoundTotal(totalTax - rateTotal);

            var newTotal = SubTotal;

            if (DiscountAmount is not null)
            {
                newTotal -= DiscountAmount.Value;
            }

            newTotal += TaxAmount;

            var paymentVm = PaymentPanel.PaymentViewModel;

            // The payment view model's invoice amount is kept equal to the new Total.
            paymentVm.InvoiceAmount = Total = newTotal;

            // The customer hold-on state is refetched in the background, without awaiting, only
            // when the total changed.
            if (oldTotal != Total)
            {
                if (CustomerHoldOnInfo is not null)
                {
                    // Headroom is the paid amount plus applied credits plus the credit limit,
                    // minus Total. With payments 0, credits 0, limit 500 and Total 600, this is
                    // −100.
                    var amountTotal = (PaymentPanel.PaymentViewModel.Total + PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied)
                        + (CustomerHoldOnInfo.CreditLimit ?? 0.0M) - Total;

                    // && binds before ||, so a refetch happens when headroom is negative and
                    // MaxDailyPurchaseLimit is not already a reason, or whenever Total is zero.
                    if (amountTotal < 0 && !CustomerHoldOnInfo.HoldOnReasons.Contains(CustomerHoldOnReason.MaxDailyPurchaseLimit) || Total == decimal.Zero)
                    {
                        _saleOrderHoldOnManager.GetCustomerHoldOn().Forget();
                    }
                }
                else
                {
                    // With no hold-on info, any change of total triggers a fetch.
                    _saleOrderHoldOnManager.GetCustomerHoldOn().Forget();
                }
            }

            // With restocking fees off, the label is always Discount.
            if (!PosParentViewModel.RestockingFeeEnabled)
            {
                DiscountLabel = Resources.Dictionary.t_Discount;
            }
            else
            {
                // The label follows the mix of lines: all sales give Discount, all returns give
                // Restocking Fee, and a mix gives both. With no lines, the first check sets
                // Discount, because All is true on an empty list.
                var nonEmptyModels = OrderItems.Where(x => !x.IsEmptyItem).ToList();

                if (nonEmptyModels.All(x => !x.IsItemReturn))
                {
                    DiscountLabel = Resources.Dictionary.t_Discount;
                }

                if (nonEmptyModels.Count > 0)
                {
                    if (nonEmptyModels.All(x => x.IsItemReturn))
                    {
                        DiscountLabel = Resources.Dictionary.t_RestockingFee;
                    }
                }

                if (nonEmptyModels.Any(x => x.IsItemReturn))
                {
                    if (nonEmptyModels.Any(x => !x.IsItemReturn))
                    {
                        DiscountLabel = Resources.Dictionary.t_DiscountAndRestockingFee;
                    }
                }
            }

            // Save commands re-evaluate whether they can run now that the totals have changed.
            SaveSaleCommand.RaiseCanExecuteChanged();
            SaveAndPrintSaleCommand.RaiseCanExecuteChanged();
        }

        public void UpdateTaxItem(TaxItemDto taxItem)
        {
            TaxItem = taxItem;
        }

        /// <summary>
        /// Repeats the not-found dialog until a choice adds an item or the user leaves. The only
        /// path that loops is a false result from the archive search, which shows the not-found
        /// dialog again.
        /// </summary>
        public async Task ItemNotFound(string itemName)
        {
            while (true)
            {
                var errorText = string.Format(Resources.Dictionary.m_systemCouldNotFindItem, itemName);
                // Dialog context goes through ViewParams; the allocation warehouse is preferred
                // over the order warehouse.
                ViewParams["InputParameter"] = itemName;
                ViewParams["CustomerId"] = SelectedCustomer?.Id;
                ViewParams["Warehouse"] = AllocationWarehouse?.Id ?? Warehouse?.Id;

                var dialogResult = await new DialogControl<object>(typeof(PosItemNotFoundDialog))
                    .ShowDialog<object>(null, errorText);

                // The dialog can return a new-item model, one selling item, or a list of selling
                // items; each is added and the loop ends.
                if (dialogResult is AddItemDialogModel itemDialog)
                {
                    await AddItemDialog(itemDialog);
                    break;
                }

                if (dialogResult is SellingItemModel soloModel)
                {
                    await AddSellingItem(soloModel);
                    break;
                }

                if (dialogResult is List<SellingItemModel> selectedItems)
                {
                    foreach (var selectedItem in selectedItems)
                    {
                        await AddSellingItem(selectedItem);
                    }

                    break;
                }

                // A result of true from the first dialog opens the archive item search.
                if (dialogResult is true)
                {
                    ViewParams["InputParameter"] = itemName;

                    dialogResult = await new DialogControl<object>(typeof(PosItemNotFoundSearchArchiveDialog))
                        .ShowDialog<object>(null, "Archive Items");

                    if (dialogResult is ArchiveItemDto archiveItem)
                    {
                        await QuickAddArchiveItem(archiveItem);
                        break;
                    }

                    if (dialogResult is SellingItemModel miscItem)
                    {
                        // A miscellaneous item from the archive dialog is added, and its rate is
                        // then copied onto the newly selected line.
                        await SelectItem(miscItem, null, true, true, null, false, false, true);

                        SelectedOrderItem.Rate = miscItem.Rate;
                        break;
                    }

                    if (dialogResult is false)
                    {
                        continue;
                    }

                    break;
                }

                // Null means the dialog was dismissed, and focus is reset. Any other result leaves
                // the loop without adding anything.
                if (dialogResult is null)
                {
                    ResetFocus();
                }

                break;
            }
        }
    }
}
