/*
 * Handles a change of the point-of-sale customer. SetSelectedCustomerAsync compares the new
 * customer with _savedCustomer, the last accepted one. When the order already has lines, it asks
 * whether to switch and whether to reprice, and reverts if the dialog is cancelled. Payments may
 * be removed, walk-in mode is applied for anonymous customers through SetWalkInInternal, and the
 * shipping zone is looked up from the default shipping address. _savedCustomer is updated at the
 * end, so the next change is compared against this customer.
 */
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Domain.Models.SaleOrders;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
namespace OMS.ViewModels.SaleOrder.PointOfSale;
using Dictionary = OMS.Resources.Dictionary;

using System.Windows;
using OMS.Models.Shared.Customer;
using OMS.Resources;
using OMS.Shared.Common.Enums;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel
{
    /// <summary>
    /// doNotSetInternal skips the final SetCustomer call; generateNumber is passed through to it.
    /// </summary>
    private async Task SetSelectedCustomerAsync(CustomerShortDto value, bool doNotSetInternal, bool generateNumber)
    {
        // On the first call the incoming customer becomes the baseline, so the change dialog
        // cannot appear.
        if (_savedCustomer == null)
            _savedCustomer = value;

        // Captured before SetProperty replaces _selectedCustomer, so these describe the previous
        // customer and its payment state.
        var wasAnonymous = _selectedCustomer?.IsAnonymous ?? false;
        var hadSavedPayments = PaymentPanel?.PaymentViewModel.HasSavedPayments ?? false;
        var updatePrices = false;

        void RemovePaymentsOnCustomerChange()
        {
            // Payments taken while the previous customer was anonymous are kept.
            if (wasAnonymous)
                return;

            if (hadSavedPayments)
            {
                if (_messageDialog.Show(Dictionary.PosChangeCustomerMessage, MessageType.Warning, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    PaymentPanel?.PaymentViewModel.RemovePayments();
            }
            else
            {
                PaymentPanel?.PaymentViewModel.RemovePayments();
            }
        }

        // Stops here when the value is unchanged.
        if (!SetProperty(() => SelectedCustomer, ref _selectedCustomer, value, false, false))
            return;

        if (PaymentPanel != null)
            PaymentPanel.IsWalkIn = SelectedCustomer?.IsAnonymous ?? false;

        await SetCustomerType();

        if (value != null && _savedCustomer != null && _savedCustomer.Id != SelectedCustomer?.Id
            && OrderItems.Any(x => !x.IsEmptyItem) && (IsNotProcessed || !_savedCustomer.IsAnonymous))
        {
            await Task.Delay(50);
            var result = await ShowChangeCustomerWithRateDialog(_savedCustomer.Name, SelectedCustomer?.Name);
            // A null dialog result means cancel: the model goes back to the saved customer and the
            // view is refreshed and revalidated. Otherwise the result's value decides whether
            // prices are recalculated.
            if (!result.HasValue)
            {
                Model.Customer = _savedCustomer;
                RaisePropertyChanged(() => SelectedCustomer);
                Validate(() => SelectedCustomer);
                return;
            }

            RemovePaymentsOnCustomerChange();
            updatePrices = result.Value;
            _savedCustomer = SelectedCustomer;
        }
        else if (value != null && _savedCustomer != null && _savedCustomer.Id != SelectedCustomer?.Id && Id.HasValue
                 && (PaymentPanel?.PaymentViewModel.HasSavedPayments ?? false))
        {
            // When the first branch does not apply but the order has an Id and saved payments, the
            // change is undone by reassigning the saved customer.
            RemovePaymentsOnCustomerChange();
            SelectedCustomer = _savedCustomer;
        }

        if (SelectedCustomer?.IsAnonymous ?? false)
        {
            _isWalkIn = true;
            RaisePropertyChanged(() => IsWalkIn);
            SetWalkInInternal(true);
        }

        if (updatePrices)
            await OnCustomerShortChanged(SelectedCustomer);

        if (!doNotSetInternal)
            await SetCustomer(value, generateNumber);

        var formattedAddress = SelectedCustomer?.AdditionalInfo?.DefaultShippingAddress?.FormattedAddress;
        if (!string.IsNullOrEmpty(formattedAddress))
        {
            // The address is geocoded, and its postal code selects the zone; a missing zone sets
            // ZoneId to null.
            var geoCode = await _geoCodeManager.ParseAddress(formattedAddress);
            var postalCode = geoCode.PostalCode;
            if (!string.IsNullOrEmpty(postalCode))
            {
                var zone = await _zoneService.GetByZip(postalCode);
                Model.OrderShippingAddress.ZoneId = zone?.Id;
            }
        }

        _savedCustomer = SelectedCustomer;
        RaisePropertyChanged(() => HasLimitInfo);
        RaisePropertyChanged(() => OpenSpecialOrdersCount);
        ColumnSelector?.Refresh();
    }

    /// <summary>
    /// Applies walk-in to the order: pickup and delivery are turned off and every line is taken
    /// with the customer. Turning walk-in off leaves the lines as they are.
    /// </summary>
    private void SetWalkInInternal(bool isWalkIn)
    {
        SetWalkIn(isWalkIn);

        if (!isWalkIn)
        {
            return;
        }

        SetPickUp(false);
        SetDelivery(false);

        // The non-empty lines are copied to a list before the loop, and a null OrderItems gives an
        // empty loop.
        foreach (var item in OrderItems?.Where(x => !x.IsEmptyItem).ToList() ?? new List<PointOfSaleItemViewModel>())
        {
            item.ActionType = PointOfSaleProcessingActionType.WalkIn;
        }
    }
}
