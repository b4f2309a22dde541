/*
 * Adds selling items to the point-of-sale order and changes the order's customer, along with the
 * helpers those steps use. AddItem either raises the quantity of the last matching line and moves
 * that line to the end, or builds new lines (one for each member of a group item). It then applies
 * the gift-card rate and description, freight delivery, totals and selection. SetCustomer takes a
 * new receipt number and queues a hold-on refresh once a customer is already set or lines exist,
 * and only then runs the hold-on check, the taxable question and re-initialization. The remaining
 * members map the cash register, order number and address onto the order and pick printer
 * templates from the user's workstation.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Item.SellingItem;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.PointOfSale.Printing;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using System.Windows;
using System.Threading;
namespace OMS.ViewModels.SaleOrder.PointOfSale;
using Dictionary = OMS.Resources.Dictionary;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel
{
    #region [ External Methods ]

    public async Task AddItem(SellingItemModel? value, IList<SaveGiftCardResultModel>? giftCards, decimal? qty, bool skipRateAndQtyPopupPos = false, bool forceNewItem = false, bool isMisc = false, bool isBulkAdd = false, bool skipFocusLogic = false)
    {
        // Only open orders, or orders under review, accept new lines; any other status shows an
        // info message and changes nothing.
        if (!Model.Status.IsOpen() && Model.Status != SaleOrderStatus.UnderReview)
        {
            _messageDialog.Show(Dictionary.CannotAddAnyItemToProcessedPos, MessageType.Info);
            return;
        }

        // A missing or locked selling item is ignored silently.
        if (value is null || value is not null && value.Locked) return;

        // With a return store set, a tax item that differs from the sale store's tax item shows a
        // warning and drops the return store, so sale and return come from one store.
        if (ReturnWarehouse != null && Warehouse != null && TaxItem?.Id != Warehouse.TaxItem?.Id)
        {
            _messageDialog.Show(string.Format(Resources.Dictionary.m_POSDifferentSaleAndReturnStoreMessage, ReturnWarehouse.Name, Warehouse?.Name), MessageType.Warning);
            ReturnWarehouse = null;
        }

        // Gift cards sold in one scan share one line, so the line rate is the average refill
        // amount: cards of 50 and 100 give 75, and a card without an amount counts as 0.
        var amount = giftCards?.Average(x => x.RefillAmount ?? 0);
        // Quantity falls back in order: explicit qty, then the number of gift cards, then the
        // multiplier, then 1. With no qty and three cards this gives 3, and on a return dqty
        // becomes -3.
        var qtyNew = qty ?? giftCards?.Count ?? ItemQtyMultiplicator ?? 1;
        var dqty = IsReturn ? -qtyNew : qtyNew;

        var companySettings = await _companySettingsProvider.Get();

        // The line to reuse is the last one with the same item id and the same coupon, bonus and
        // bonus-type flags, so bonus or coupon copies of an item stay on their own lines.
        var lastItem = OrderItems.LastOrDefault(i => i.Id == value.Id
            && i.AdditionalInfo.IsEcCouponItem == value.AdditionalInfo.IsEcCouponItem
            && i.AdditionalInfo.Bonus == value.AdditionalInfo.Bonus
            && i.AdditionalInfo.B2ShmonthBonusType == value.AdditionalInfo.B2ShmonthBonusType);

        var needToIncreaseQtyForLastEntry = !forceNewItem;

        if (needToIncreaseQtyForLastEntry)
        {
            // Ordinary items need the item to allow merging, the company setting, an existing line
            // and NextItemShouldIncrease; gift cards only need their own setting and an existing
            // line.
            if (giftCards?.Count is null or 0)
            {
                needToIncreaseQtyForLastEntry = value.AlwaysMakeNewOnPointOfSale == false
                    && companySettings.POSIncreaseQTYForSameItemsAfterSearchOrScan
                    && lastItem != null
                    && NextItemShouldIncrease;
            }
            else // gift Cards
            {
                needToIncreaseQtyForLastEntry = companySettings.GiftCardIncreaseQtyOnScan && lastItem != null;
            }
        }

        if (needToIncreaseQtyForLastEntry)
        {
            // The rule quantity wins over the scanned one. A line with 2 ordered and no rule
            // quantity on a return (dqty -1) ends at 1.
            lastItem.Ordered = lastItem.Ordered is null ? value.RuleQty ?? dqty : lastItem.Ordered + (value.RuleQty ?? dqty);

            var lastEntryIndex = OrderItems.IndexOf(lastItem);

            // The merged line is moved to the end so the latest change sits last in the list.
            if (lastEntryIndex != (OrderItems.Count - 1))
            {
                OrderItems.Move(lastEntryIndex, OrderItems.Count - 1);
            }
        }
        else
        {
            if (value.Type == ItemType.Group)
            {
                // A group item expands into its member items, priced for the selected customer and
                // store, each on its own new line.
                var sellingItems = await _itemService.LoadGroupSellingItems(value.Id!.Value, SelectedCustomer?.Id, Warehouse?.Id);
                foreach (var sellingItem in sellingItems)
                {
                    lastItem = AddNewEmptyOrderItem();
                    var ok = await lastItem.SetItem(sellingItem, skipRateAndQtyPopupPos, value.RuleQty);
                    // A member whose SetItem fails gets the quantity but is not added to the list.
                    if (!ok) lastItem.Ordered = dqty;
                    else OrderItems.Add(lastItem);
                }
            }
            else
            {
                lastItem = AddNewEmptyOrderItem();
                var ok = await lastItem.SetItem(value, skipRateAndQtyPopupPos, value.RuleQty);

                // Re-arms merging, so a later scan of the same item increases this line again.
                if (!NextItemShouldIncrease) NextItemShouldIncrease = true;

                // When SetItem fails, the method returns here: no UoM, discount, gift-card or
                // total steps run and the line is not added.
                if (!ok)
                {
                    lastItem.Ordered = dqty;
                    return;
                }

                // An explicit qty overrides any quantity SetItem put on the line.
                if (qty != null)
                    lastItem.Ordered = qty;

                lastItem.Model.NotFoundReplacedToMisc = isMisc;

                OrderItems.Add(lastItem);
            }

            // Units of measure and discounts are rechecked only after new lines, not after a
            // quantity merge.
            CheckUom();
            CheckOrderItemsDiscounts();
        }

        if (giftCards?.Count > 0)
        {
            lastItem.Rate = amount;
            // Refill cards are marked with "[Refill]"; the card lines come after any existing
            // primary description, one per line.
            var addStr = giftCards.Select(x => "Gift Card " + (x.IsReopen ? "[Refill]" : string.Empty) + " #" + x.GiftCard.Number).ToList();

            if (!string.IsNullOrWhiteSpace(lastItem.PrimaryDescription?.Text))
            {
                addStr.Insert(0, lastItem.PrimaryDescription.Text);
            }

            lastItem.AddDescription(string.Join(Environment.NewLine, addStr));
        }

        // A freight item on an order that is not walk-in, delivery or pickup turns the line into a
        // delivery line, but only for a customer known to be non-anonymous (null does not
        // qualify).
        if ((value.AdditionalInfo?.IsFreightItem ?? false) && !IsWalkIn && !IsDelivery && !IsPickup)
        {
            if (SelectedCustomer?.IsAnonymous == false)
            {
                lastItem.ActionType = PointOfSaleProcessingActionType.Delivery;
            }
        }

        CheckFreightItem();

        // A merged gift-card line keeps its earlier cards and appends the new ones.
        if (lastItem.Model.GiftCards?.Count > 0)
        {
            lastItem.Model.GiftCards = lastItem.Model.GiftCards.Concat(giftCards!).ToList();
        }
        else
        {
            lastItem.Model.GiftCards = giftCards!;
        }

        // The line counts as a gift-card sale whenever it holds at least one card.
        lastItem.SaleGiftCardOrderItem = lastItem.Model.GiftCards?.Count > 0;

        PaymentPanel.RaiseCanExecuteChanged();

        ItemsSearch = string.Empty;
        SelectedItem = null;

        // Bulk adds skip totals and selection so that the caller can do them once at the end.
        if (!isBulkAdd)
        {
            CalculateTotalAmount();
            RefreshCanAddPayment();

            // Reselecting the same line is done by clearing it and waiting briefly first, so that
            // setting it again is seen as a change.
            if (SelectedOrderItem == lastItem)
            {
                SelectedOrderItem = null;
                await Task.Delay(100);
            }

            SelectedOrderItem = lastItem;
            RaisePropertyChanged(nameof(SelectedOrderItem));
        }

        if (!skipFocusLogic)
        {
            ResetFocus(true);
        }

        RaiseCanExecuteChanged();
    }

    public async Task SetCashRegister(CashRegisterDto dto)
    {
        CashRegister = dto;
        // The store is loaded from the register's warehouse id, which must be set.
        Warehouse = await _warehouseService.Get(dto.WarehouseId!.Value);
    }

    public async Task SetCustomer(CustomerShortDto? customer, bool copyAddresses = false, bool generateNumber = true)
    {
        // A null customer just clears the selection, with no number, hold-on or re-init steps.
        if (customer is null)
        {
            SelectedCustomer = customer;
            return;
        }

        var companySettings = await _companySettingsProvider.Get();

        // An order that already has a customer or items is treated as a new order, so it gets a
        // new number.
        var createNewSaleOrder = SelectedCustomer != null || TotalItemsCount > 0;

        if (createNewSaleOrder && generateNumber)
        {
            Thread.Sleep(Constants.m_NumberGenerationDelay);
            var numbers = await GenerateNumber();
            var number = numbers.Nums[0];
            CurrentOrderNumber = number.Return();
            NumberGenerationSequenceId = number.GetTrimmedId();

            var customerAdditionalInfo = await _customerService.LoadAdditionalInfo(customer.Id!.Value);

            // Labels are counted only for customers that print labels at once, otherwise the count
            // stays null.
            int? printLabelsRequiredCount = customerAdditionalInfo.PrintLabelAtOnce ? companySettings.NumberOfLabelsToPrintForOrder : default;

            // The entry carries OnlyHoldOnInfo, so the print command only refreshes the customer's
            // hold-on state and prints no labels here.
            AddSaleOrderToPrintExec.Execute([new AddSaleOrderToPrint
                {
                    Id = customer.Id,
                    Name = customer.Name,
                    PrintCount = printLabelsRequiredCount,
                    AdditionalInfo = customerAdditionalInfo,
                    OnlyHoldOnInfo = true
                }]);
        }

        // Anonymous customers are set directly, with no hold-on check and no re-initialization.
        if (customer.IsAnonymous == true)
        {
            SelectedCustomer = customer;
            return;
        }

        // The hold-on check uses the current order total; a customer on hold is refused with a
        // warning and the previous customer stays selected.
        var customerHoldOnInfo = await _customerService.GetSaleOrderHoldOnStatusAsync(customer.Id!.Value, Total);
        if (customerHoldOnInfo.IsOnHold == true)
        {
            _messageDialog.Show(string.Format(Resources.Dictionary.m_OnHoldCannotBeOperatedUntill, customer.Name, customerHoldOnInfo.FormattedHoldOnDate), MessageType.Warning);
            return;
        }

        // The first customer on an empty order is simply set, then the order is re-initialized and
        // given a receipt number.
        if (!createNewSaleOrder)
        {
            SelectedCustomer = customer;
            ReInitExec.Execute(true);
            UpdateReceiptNumber(generateNumber);
            return;
        }

        if (OrderItems.Count > 0 && (customer.IsRegularCustomer || customer.IsAnonymous == true))
        {
            // Yes applies the customer and makes the order untaxable, No applies it and keeps the
            // tax, and Cancel re-applies the customer that was selected before.
            var result = await _messageDialog.ShowAsync(string.Format(Resources.Dictionary.m_NeedToSetUnTaxable, customer.Name), MessageType.Question, MessageBoxButton.YesNoCancel);

            if (result == MessageBoxResult.Yes)
            {
                SelectedCustomer = customer;
                SetCustomerConditionsExec.Execute(true);
            }
            else if (result == MessageBoxResult.No)
            {
                SelectedCustomer = customer;
                SetCustomerConditionsExec.Execute(false);
            }
            else
            {
                SetCustomerModel(SelectedCustomer);
            }
        }
        else
        {
            // Switching with no lines to keep resets pickup and delivery type and the shipping
            // address, then re-initializes for the new customer.
            UpdateReceiptNumber(generateNumber);
            SelectedCustomer = customer;
            SetCustomerModel(customer, copyAddresses);

            Model.OrderPickUpType = null;
            Model.OrderDeliveryType = null;
            SelectedCustomerAddress = null;
            ReInitExec.Execute(true);
        }
    }

    #endregion

    #region [ Customer change ]

    private CashRegisterDto? _cashRegister;

    /// <summary>
    /// The cash register the point of sale works on.
    /// </summary>
    public CashRegisterDto? CashRegister
    {
        get => _cashRegister;
        set => SetProperty(() => CashRegister, ref _cashRegister, value);
    }

    /// <summary>
    /// Another name of the order's cash register id.
    /// </summary>
    public long? CashRegisterId
    {
        get => Model?.CashRegisterId;
        set
        {
            // With no order model the id cannot be stored: the getter returns null and the setter
            // does nothing.
            if (Model != null)
            {
                Model.CashRegisterId = value;
            }
        }
    }

    /// <summary>
    /// Another name of Number: the number the current order (receipt) is taken under.
    /// </summary>
    public string? CurrentOrderNumber
    {
        get => Number;
        set => Number = value;
    }

    /// <summary>
    /// The number sequence the current order number was taken from.
    /// </summary>
    public long? NumberGenerationSequenceId { get; set; }

    /// <summary>
    /// Another name of SelectedShippingAddress: the customer address the order goes to.
    /// </summary>
    public CustomerAddressDto? SelectedCustomerAddress
    {
        get => SelectedShippingAddress;
        set => SelectedShippingAddress = value;
    }

    /// <summary>
    /// Initializes the order again for the customer now selected.
    /// </summary>
    public DelegateCommand ReInitExec => GetCommand<DelegateCommand, bool>(() => ReInitExec, _ => ReInit().Forget());

    /// <summary>
    /// Applies the selected customer to the order; with true the order is also made untaxable.
    /// </summary>
    public DelegateCommand SetCustomerConditionsExec => GetCommand<DelegateCommand, bool>(() => SetCustomerConditionsExec, SetCustomerConditions);

    /// <summary>
    /// Queues the new order of a customer for printing: an entry carrying only the hold-on
    /// information refreshes the customer's hold-on state; any other entry prints its number of
    /// order labels.
    /// </summary>
    public DelegateCommand<IList<AddSaleOrderToPrint>> AddSaleOrderToPrintExec => GetCommand<IList<AddSaleOrderToPrint>>(nameof(AddSaleOrderToPrintExec), AddSaleOrderToPrintExecute);

    /// <summary>
    /// A new number for the order, taken from the empty point-of-sale order the server prepares.
    /// </summary>
    private async Task<OrderNumbersModel> GenerateNumber()
    {
        var emptyOrder = await _saleOrderService.GetNewEmptyOrderInfo(SaleOrderType.PointOfSale, null, null);

        // Always a single number, which is null when the server returns no empty order.
        return new OrderNumbersModel
        {
            Nums = new List<OrderNumberModel> { new OrderNumberModel { Number = emptyOrder?.Number } }
        };
    }

    /// <summary>
    /// With generateNumber the order takes a new receipt number.
    /// </summary>
    private async Task UpdateReceiptNumber(bool generateNumber)
    {
        // False keeps the current number and sequence id unchanged.
        if (!generateNumber)
        {
            return;
        }

        var number = (await GenerateNumber()).Nums.FirstOrDefault();
        CurrentOrderNumber = number?.Return();
        NumberGenerationSequenceId = number?.GetTrimmedId();
    }

    /// <summary>
    /// Sets the customer on the order, copying its addresses when asked.
    /// </summary>
    private Task SetCustomerModel(CustomerShortDto? customer, bool copyAddresses = false)
    {
        return ChangeSelectedCustomer(customer, false, copyAddresses);
    }

    private void SetCustomerConditions(bool untaxable)
    {
        // The customer update runs without being awaited; the untaxable change below does not wait
        // for it.
        SetCustomerModel(SelectedCustomer).Forget();

        if (untaxable)
        {
            // Clearing the tax item makes the order untaxable, and totals are recalculated to drop
            // the tax.
            TaxItem = null;
            CalculateTotalAmount();
        }
    }

    private void AddSaleOrderToPrintExecute(IList<AddSaleOrderToPrint> orders)
    {
        // A null list is treated as empty.
        foreach (var order in orders ?? new List<AddSaleOrderToPrint>())
        {
            // Hold-on-only entries refresh the hold-on state and print nothing.
            if (order.OnlyHoldOnInfo)
            {
                _saleOrderHoldOnManager.GetCustomerHoldOn(false).Forget();
                continue;
            }

            // A null print count prints no labels; otherwise one generic label of the order is
            // printed for each count.
            for (var i = 0; i < order.PrintCount.GetValueOrDefault(); i++)
            {
                _pointOfSalePrintManager.PrintGenericLabel(null, Model).Forget();
            }
        }
    }

    #endregion
    #region [ Helpers ]

    public UserWorkstationModel? UserWorkstation { get; set; }

    public List<APrinterTemplate> GetPrinterTemplates(PrinterJobType jobType)
    {
        // Receipt jobs take receipt templates; any other job type takes label templates.
        var type = jobType == PrinterJobType.Receipt ? DocumentType.RECEIPT : DocumentType.LABEL;
        // Templates of every printer on the workstation are flattened into one list, and printers
        // without templates add nothing; UserWorkstation must be set.
        var res = UserWorkstation!.Printers
            .SelectMany(c => c.Templates?.Where(x => x.DocumentType == type) ?? Array.Empty<APrinterTemplate>()).ToList();

        return res;
    }

    #endregion
}
