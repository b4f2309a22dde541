using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using OMS.CashRegister;
using OMS.Client.Data;
using OMS.Controls;
using OMS.Core.Base;
using OMS.Core.Helpers;
using OMS.Core.Security;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.User;
using OMS.Helpers;
using OMS.Measurements;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Reports;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeCustomerWithRate;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.UserControls.Orders.SaleOrder;
using OMS.UserControls.Orders.SaleOrder.Dialogs;
using OMS.UserControls.Orders.SaleOrder.PointOfSale;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Client;
using OMS.View.Core.Extensions;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.View.Core.Controls;
using Enums = OMS.Shared.Common.Enums;
using LabelDto = OMS.Models.Shared.Dictionaries.Label.LabelDto;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Models.Shared.Item;
using OMS.Managers;
using OMS.Managers.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models;
using Enum = System.Enum;
using Stopwatch = System.Diagnostics.Stopwatch;
using OMS.View.Core.Managers;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>,
    ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISaleOrderViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal
{
    /// <summary>
    /// Discounts can only be applied by users with the ApplyDiscount role. Users without it can
    /// still apply one through an admin override, but only when AllowAddDiscountWithAdminOverride
    /// is enabled.
    /// </summary>
    private async Task OpenOrderDiscountDialog()
    {
        // The admin verification dialog reads its context and the required permission from
        // ViewParams, so both entries must be set before the dialog is shown.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.ApplyDiscount))
        {
            if (!AllowAddDiscountWithAdminOverride)
            {
                return;
            }

            ViewParams["InputParameter"] = BusinessObjectType.PointOfSale;
            ViewParams["Permissions"] = new[] { UserRoles.ApplyDiscount };
            var response = _navigationExplorer.ShowAdminVerificationDialog();
            // Anything other than an explicit true, including null from a closed dialog, is
            // treated as a refusal.
            if (response.Result != true)
            {
                return;
            }
        }

        // The order discount only targets lines with no discount of their own (null or 0 rate) and
        // lines not flagged IgnoreDiscount. This leaves line-level discounts untouched. The dialog
        // amount is the sum of these lines only; for example, lines of 40 and 60, with a third
        // line already discounted, give 100.
        var itemsWithoutDiscount = OrderItems.Where(x => x.DiscountRate == null || x.DiscountRate == 0)
            .Where(x => x.IgnoreDiscount == false)
            .ToList();

        ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
        {
            IsView = false,
            Amount = itemsWithoutDiscount.Sum(x => x.Amount),
            CanDelete = false,
            BusinessObjectType = BusinessObjectType.PointOfSale
        };

        var outputResult = await new DialogControl<object>(typeof(PosItemDiscountDialog))
            .ShowDialog<object>(null, Resources.Dictionary.t_Discount);

        // A cancelled dialog, or any result of another type, leaves the order unchanged.
        if (outputResult is not DiscountPriceResult)
        {
            return;
        }

        SetDiscountOnOrder(itemsWithoutDiscount, outputResult as DiscountPriceResult);

        ResetFocus(true);
    }

    private async Task OpenAcceptPaymentDialog()
    {
        // A zero total preselects NoCharge, so the cashier does not have to pick a tender for a
        // free order. Any other total leaves the type open for the cashier to choose.
        PaymentType? selectedType = Total == 0 ? PaymentType.NoCharge : null;
        await OpenAcceptPaymentDialogInternal(selectedType);
    }

    private async Task OpenCashPaymentDialog()
    {
        await OpenAcceptPaymentDialogInternal(PaymentType.Cash);
    }

    /// <summary>
    /// Takes the payment in cash without asking for the tender first, as the kiosk does when the
    /// customer chooses to pay at once.
    /// </summary>
    public Task ChargeWithAutoCash() => OpenAcceptPaymentDialogInternal(PaymentType.Cash);

    /// <summary>
    /// Takes the payment by credit card, as a manager's return or the credit card line of a split
    /// return does.
    /// </summary>
    public Task ChargeWithCreditCard(bool withSplit = false) => OpenAcceptPaymentDialogInternal(PaymentType.CreditCard);

    /// <summary>
    /// Takes the payment in cash, as a manager's return does.
    /// </summary>
    public Task ChargeWithCashManager() => OpenAcceptPaymentDialogInternal(PaymentType.Cash);

    /// <summary>
    /// Takes the cash line of a split return in the accept-payment dialog, preset to cash.
    /// </summary>
    public Task Charge_CASH(long amount) => OpenAcceptPaymentDialogInternal(PaymentType.Cash);

    /// <summary>
    /// Takes the gift card line of a split return in the accept-payment dialog, preset to gift card.
    /// </summary>
    public Task ChargeWithGiftCard(long giftCardId, long amount) => OpenAcceptPaymentDialogInternal(PaymentType.GiftCard);

    /// <summary>
    /// Takes the payment of a Refrag return: the cashier picks the tender in the accept-payment
    /// dialog.
    /// </summary>
    public Task ChargeWithRefrag(string transactionId, decimal remainingPoints) => OpenAcceptPaymentDialogInternal(null);

    /// <summary>
    /// The amount pre-authorized on the card for this order.
    /// </summary>
    public decimal? PreAuthorized { get; set; }

    /// <summary>
    /// The unit of measure quantities are entered in; a returned line shown in it is added with its
    /// returnable quantity, any other with its number of items.
    /// </summary>
    public long? UnitOfMeasureId { get; set; }

    /// <summary>
    /// Changes the pre-authorized amount of the order, then pays back the return the way chosen.
    /// </summary>
    public async Task ChangePreAuth(decimal amount, SaleOrderReturnType returnType, long? serviceFeeItemId)
    {
        PreAuthorized = amount;
        Model.PreAuthorized = amount;
        await PayBackReturn(returnType);
    }

    /// <summary>
    /// Changes the post-authorization of the order: what was pre-authorized less the order total
    /// stays authorized, then the return is paid back the way chosen.
    /// </summary>
    public async Task ChangePostAuth(decimal preAuthorized, decimal total, SaleOrderReturnType returnType, long? serviceFeeItemId)
    {
        PreAuthorized = Math.Max(preAuthorized - total, 0);
        Model.PreAuthorized = PreAuthorized;
        await PayBackReturn(returnType);
    }

    private async Task PayBackReturn(SaleOrderReturnType returnType)
    {
        switch (returnType)
        {
            case SaleOrderReturnType.ManagerCreditCard:
                await ChargeWithCreditCard();
                break;
            case SaleOrderReturnType.ManagerCash:
                await ChargeWithCashManager();
                break;
            default:
                await UpdatePaymentSectionValues();
                break;
        }
    }

    /// <summary>
    /// Adds an item of a returned order as a new line linked to the original order's line.
    /// </summary>
    public async Task AddOrderItem(SellingItemModel item, long? linkedToItemId, decimal qty)
    {
        var count = OrderItems.Count;
        await AddItem(item, null, qty, skipRateAndQtyPopupPos: true, forceNewItem: true, skipFocusLogic: true);
        if (OrderItems.Count > count)
        {
            OrderItems.Last(x => !x.IsEmptyItem).Model.LinkedToItemId = linkedToItemId;
        }
    }

    /// <summary>
    /// After the lines of a returned order were added: the order is a return while any line is
    /// linked to an original line, and its totals are worked out again.
    /// </summary>
    public async Task UpdateReturnedQty()
    {
        if (OrderItems.Any(x => x.Model.LinkedToItemId != null))
        {
            IsReturn = true;
        }

        await UpdatePaymentSectionValues();
    }

    /// <summary>
    /// Puts the shipping and delivery fees of a returned order on this order's shipping fee.
    /// </summary>
    public async Task AddShippingAndDeliveryFee(decimal shippingFee, decimal deliveryFee)
    {
        ShippingFee = shippingFee + deliveryFee;
        await UpdatePaymentSectionValues();
    }

    /// <summary>
    /// Applies an order discount rate to the lines that have no discount of their own, the same
    /// lines the order discount dialog works on. With withConfirmation the user is asked first.
    /// </summary>
    public Task Set_DiscountRate_WithConfirmation(decimal discountRate, bool withConfirmation = true, bool skipCustomerFocus = true)
    {
        return SetOrderDiscountWithConfirmation(discountRate, null, withConfirmation, skipCustomerFocus);
    }

    /// <summary>
    /// Applies an order discount amount to the lines that have no discount of their own, the same
    /// lines the order discount dialog works on. With withConfirmation the user is asked first.
    /// </summary>
    public Task Set_DiscountAmount_WithConfirmation(decimal discountAmount, bool withConfirmation = true, bool skipCustomerFocus = true)
    {
        return SetOrderDiscountWithConfirmation(null, discountAmount, withConfirmation, skipCustomerFocus);
    }

    /// <summary>
    /// Builds the result the order discount dialog would return: the rate and the amount both
    /// refer to the total of the lines without a discount. For example, a 10 rate on lines of 40
    /// and 60 gives an amount of 10, and an amount of 25 on them gives a rate of 25.
    /// </summary>
    private async Task SetOrderDiscountWithConfirmation(decimal? discountRate, decimal? discountAmount, bool withConfirmation, bool skipCustomerFocus)
    {
        var itemsWithoutDiscount = OrderItems.Where(x => x.DiscountRate == null || x.DiscountRate == 0)
            .Where(x => x.IgnoreDiscount == false)
            .ToList();

        if (itemsWithoutDiscount.Count == 0)
        {
            return;
        }

        decimal total = itemsWithoutDiscount.Sum(x => x.Amount ?? 0);
        decimal rate = discountRate ?? (total == 0 ? 0 : (discountAmount.GetValueOrDefault() / total * 100m).RoundRate(MidpointRounding.AwayFromZero));
        decimal amount = discountAmount ?? Math.Round(total * rate / 100m, 2, MidpointRounding.AwayFromZero);

        if (withConfirmation)
        {
            string shown = discountAmount.HasValue ? amount.ToString("C") : $"{rate}%";
            if (!await _messageDialog.ShowYesNoQuestion(string.Format(Resources.Dictionary.m_ApplyOrderDiscountQuestion, shown), Resources.Dictionary.t_Discount))
            {
                return;
            }
        }

        SetDiscountOnOrder(itemsWithoutDiscount, new DiscountPriceResult { DiscountRate = rate, DiscountAmount = amount });

        ResetFocus(skipCustomerFocus);
    }

    /// <summary>
    /// Recalculates the order totals, refreshes whether a payment can be added and reloads the
    /// customer balance shown next to the payment buttons.
    /// </summary>
    public async Task UpdatePaymentSectionValues(bool loadFreePayments = true)
    {
        CalculateTotalAmount();
        RefreshCanAddPayment();
        await UpdateCustomerBalance(loadFreePayments);
    }

    /// <summary>
    /// Copied from the SearchMode view parameter by the point-of-sale screen and cleared when the
    /// order is cleared. Nothing in this view model reads it yet.
    /// </summary>
    public bool SearchMode { get; set; }

    /// <summary>
    /// Copied from the DontShowMessageAboutEmptyProductLine view parameter by the point-of-sale
    /// screen. Nothing in this view model reads it yet.
    /// </summary>
    public bool DontShowMessageAboutEmptyProductLine { get; set; }

    /// <summary>
    /// Set by the point-of-sale screen: false when it first opens, true after the order is
    /// cleared. Nothing in this view model reads it yet.
    /// </summary>
    public bool RestoreAttachments { get; set; }

    private async Task OpenCreditCardPaymentDialog()
    {
        await OpenAcceptPaymentDialogInternal(PaymentType.CreditCard);
    }

    /// <summary>
    /// The customer balance is refreshed after the dialog closes, whatever the dialog returned,
    /// because a payment on account may have been posted inside it.
    /// </summary>
    private async Task OpenPayOnAccountDialog()
    {
        ViewParams["InputModel"] = SelectedCustomer;
        ViewParams["Number"] = Number;
        ViewParams["Warehouse"] = Warehouse?.Id;
        await new DialogControl<object>(typeof(PosPayOnAccountDialog))
            .ShowDialog<object>(null, Resources.Dictionary.t_PaymentOnAccount);

        await UpdateCustomerBalance(true);
    }

    private void OpenCustomerInvoices()
    {
        ViewParams["OpenInvoiceCustomerId"] = CurrentCustomer.Id;
        _navigationExplorer.ShowInvoices();
    }

    private async Task ShowCustomerCenterDialog()
    {
        ViewParams["Id"] = CurrentCustomer?.Id;
        await new DialogControl<object>(typeof(PosCustomerCenterDialog)).ShowDialog<object>(null, Resources.Dictionary.t_CustomerTransactions);
    }

    public long? GetWarehouseId() => Warehouse?.Id;

    public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
    {
        model.OrderId = Model.Id;
        model.OrderNumber = Model.Number;
        model.BusinessObjectType = BusinessObjectType.SaleOrder;
        model.CustomerId = Model.Customer?.Id;
        model.WarehouseId = Model.Warehouse?.Id;

        return Task.CompletedTask;
    }

    /// <summary>
    /// The payment part uses these values to adapt itself: anonymous customers and a negative total
    /// (a refund) change which options apply. An unknown customer counts as not anonymous.
    /// </summary>
    private void PaymentPanelOnOnBeforePaymentPartShow(object sender, BeforePaymentPartShowEventArgs e)
    {
        e.IsAnonymousCustomer = SelectedCustomer?.IsAnonymous ?? false;
        e.OwnerBalance = Balance;
        e.NegativeAmount = Total < 0;
    }

    private void SaleOrderActionsManagerPanelViewModel_Saved(object sender, EventArgs e)
    {
        SaleOrderActionsManagerPanelSaved().Forget();
    }

    private Task OpenBillingAddressDialog() =>
        ShowBillingShippingAddress(false);

    private void ClearNotes()
    {
        Notes = new ObservableCollection<OrderNoteModel>();
        NoteText = Resources.Dictionary.m_OrderNote;
    }

    private void IncreaseItemQty()
    {
        SelectedOrderItem?.IncreaseOrderedCommand.Execute();
    }

    private void DecreaseItemQty()
    {
        SelectedOrderItem?.DecreaseOrderedCommand.Execute();
    }
    private async Task ShowTaxWarningDialog()
    {
        
        // The warning is shown only for a saved customer that has no tax id stored on the server.
        if (SelectedCustomer.Id!=null && string.IsNullOrEmpty(await _customerService.LoadCustomerTaxId(SelectedCustomer.Id.Value)))
        {
            ViewParams["Id"] = SelectedCustomer.Id;
            
            var customerTaxId = await new DialogControl<string>(typeof(PosCustomerTaxIdWarningDialog))
                .ShowDialog<object>(null, "Attention");

            // The entered tax id is copied onto the local customer only when AdditionalInfo
            // exists. An empty entry leaves the customer as it was.
            if (!string.IsNullOrEmpty(customerTaxId) && SelectedCustomer.AdditionalInfo != null)
            {
                SelectedCustomer.AdditionalInfo.CustomerTaxId = customerTaxId;
            }
        }
    }

    private void RaiseCustomerPoRequirementChanged()
    {
        RaisePropertyChanged(() => CustomerPoRequiredByCustomer);
        RaisePropertyChanged(() => CustomerPoRequiredByCustomerValidationEnabled);
    }

    private bool IsCustomerPoEntered()
    {
        return !string.IsNullOrWhiteSpace(CustomerPO);
    }

    /// <summary>
    /// The info panel counts as valid only when Warehouse, SalesOrderDate and CustomerPO all pass.
    /// Other properties do not affect IsValidInfoPanel.
    /// </summary>
    public void ValidateInfoPanel()
    {
        var type = GetType();

        IsValidInfoPanel = ValidationManager.Validate(type.GetProperty(nameof(Warehouse)), this) == ValidationResult.Successful
            && ValidationManager.Validate(type.GetProperty(nameof(SalesOrderDate)), this) == ValidationResult.Successful
            && ValidationManager.Validate(type.GetProperty(nameof(CustomerPO)), this) == ValidationResult.Successful;
    }

    private async Task<bool> SearchDriversByName(SearchFilterModel filter)
    {
        var drivers = await _driverService.Search(new DriverFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        // Skip 0 means a new search, so the list is replaced. Any later page is appended to it.
        // Returning whether the page had rows tells the caller whether to keep paging.
        if (filter.Skip == 0)
        {
            Drivers = new ObservableRangeCollection<DriverListDto>(drivers);
        }
        else
        {
            Drivers.AddRange(drivers);
        }

        return drivers.Any();
    }

    private async Task AddFreightItem()
    {
        // Only the first freight item found is used. If several match, the server's order decides
        // which one is added.
        var items = await _itemService.Search(new SellingItemFilter
        {
            SearchFreightItem = true,
            UomType = UnitOfMeasureBusinessObjectType.Item,
            Skip = 0,
            Take = 1
        });
        var freightItem = items.FirstOrDefault();

        if (freightItem == null)
        {
            _messageDialog.Show("Freight item not found.", MessageType.Warning);
            return;
        }

        // The freight item is added as if it were selected programmatically (isUserInput false),
        // not as user input.
        await SelectItem(freightItem);
    }

    private void SelectedCashRegister(CashRegisterDto dto)
    {
        SelectedCashRegisterChanged(dto).Forget();
    }

    private void OfflineStatusChanged(bool isOffline)
    {
        IsOffline = isOffline;
    }

    private async Task SetCustomerType()
    {
        if (SelectedCustomer?.CustomerTypeId != null)
        {
            var customerType = await _customerTypeService.Search(new CustomerTypeFilter
            {
                Id = SelectedCustomer.CustomerTypeId
            });

            // If the type id matches no customer type, the name becomes null.
            CustomerTypeName = customerType.FirstOrDefault()?.DisplayName;
        }
        else
        {
            CustomerTypeName = null;
        }
    }

    private async Task<bool?> ShowChangeCustomerWithRateDialog(string oldCustomerName, string newCustomerName)
    {
        var input = new ChangeCustomerWithRateInputParam
        {
            OldCustomerName = oldCustomerName,
            NewCustomerName = newCustomerName
        };

        var dialogResult = await new DialogControl<ChangeCustomerWithRateOutputParam>(typeof(ChangeCustomerWithRateControl))
            .ShowDialog(input, null, null, false);

        // A closed dialog or one with no output returns null. Callers therefore see three
        // outcomes: change the rate, keep the rate, or cancelled.
        return dialogResult?.ChangeRate;
    }

    /// <summary>
    /// A new label is inserted at the top of the list so it is visible right away. Inactive labels
    /// and cancelled edits are not added.
    /// </summary>
    private void AddNewLabel(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;

        var outputResult = _navigationExplorer.ShowLabelEditDialog().GetOutputResult<LabelDto>();

        if (outputResult != null && !outputResult.IsInactive)
        {
            var newLabel = new LabelDto { Id = outputResult.Id, Name = outputResult.Name };
            Labels.Insert(0, newLabel);
        }
    }

    private bool CanBulkApplyTags()
    {
        return OrderItems.Any(x => x.Selected && !x.IsEmptyItem);
    }

    private async Task BulkApplyTagsAsync()
    {
        // The selection is captured before the dialog opens, so any change to the selection while
        // the dialog is open does not affect which lines get tagged.
        var selectedItems = OrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList();

        ViewParams["InputModel"] = new EditPosNotesDialogModel
        {
            Note = null,
            Descriptions = new List<OrderDescriptionModel>(),
            TagModel = new List<TagModel>(),
            ShowTags = true
        };

        if (await new DialogControl<object>(typeof(PosOrderTagsDialog))
                .ShowDialog<object>(null, Resources.Dictionary.t_ApplyTags, null, true, true) is EditPosNotesDialogModel editPosNotes)
        {
            // Tags are appended to each line's existing tags, with no check for duplicates. Lines
            // with no tag collection get a new collection copied from the result, so lines never
            // share one list.
            foreach (var item in selectedItems)
            {
                if (item.Tags == null)
                {
                    item.Tags = new ObservableCollection<TagModel>(editPosNotes.TagModel.ToList());
                }
                else
                {
                    item.Tags.AddRange(editPosNotes.TagModel);
                }
            }
        }
    }

    /// <summary>
    /// The column requires both UseCases and a form builder setting that displays UnitsPerCase. A
    /// missing setting anywhere in the chain hides the column.
    /// </summary>
    private bool ShowUnitPerCaseColumn() => UseCases && _formBuilderSettingsManager
        ?.FormBuilderSettingsViewModel?.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions
        ?.Any(x => x.Type == DisplaySelectorType.FormBuilderSettings) == true;
}
