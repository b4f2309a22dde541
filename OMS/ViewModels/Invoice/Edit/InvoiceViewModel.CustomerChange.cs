/*
 * Reacts to a change of customer on an invoice being edited. When the selection really changes,
 * the user confirms the switch in a dialog or cancels it, and a cancel restores the previous
 * customer. A confirmed switch clears the payment model, unlinks the invoice's payments and
 * reloads the transaction and credit-payment panels for the new customer. Defaults are then copied
 * from the customer's loaded details onto the invoice: PO requirement, warehouse, sales reps,
 * payment term, sync flag, terms, addresses, email and tax. _savedCustomer carries the last
 * confirmed customer across calls so a cancelled switch can be undone.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>,
    ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable,
    ISyncEntityViewModel, IIdModel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>,
    ICalculateOrderTotal
{
    private async Task OnSelectedCustomerChanged(CustomerShortDto value)
    {
        // The previous customer is captured only when nothing is remembered yet, so it stays the
        // baseline until a switch is confirmed or cancelled.
        if (Model.Customer != null && _savedCustomer == null)
        {
            _savedCustomer = Model.Customer;
        }

        var mergeCreditMemo = false;
        // SetProperty writes Model.Customer and returns false for an unchanged value, so
        // reselecting the same customer does nothing below.
        if (SetProperty(() => SelectedCustomer, () => Model.Customer, Model, value))
        {
            RaisePropertyChanged(() => CustomerId, force: true);

            if (value == null)
            {
                // Clearing the customer stops after notification and leaves _savedCustomer in
                // place, so the next pick is compared against it.
                return;
            }

            if (_savedCustomer != null && _savedCustomer.Id != SelectedCustomer?.Id)
            {
                await Task.Delay(50);

                var mergeCreditMemoDialogResult = await ShowChangeCustomerWithRateDialog(
                    _savedCustomer.Name, SelectedCustomer.Name
                );

                // A null result means the dialog was dismissed: a deep clone of the remembered
                // customer is put back and _savedCustomer is cleared, so the next change captures
                // the baseline anew.
                if (mergeCreditMemoDialogResult == null)
                {
                    Model.Customer = _savedCustomer.DeepClone();

                    RaisePropertyChanged(() => SelectedCustomer);
                    Validate(() => SelectedCustomer);
                    _savedCustomer = null;

                    return;
                }

                // The new customer becomes the baseline that later switches are compared with.
                _savedCustomer = SelectedCustomer;

                ((IEditViewModelWithPayment)PaymentPanel).PaymentViewModel.SetModel(null);

                // A new invoice has no Id yet, so there are no payments to unlink.
                if (Model.Id != null)
                {
                    await _invoiceService.UnlinkAllPayments(Model.Id.Value);
                }

                TransactionPanel.Customer = value;

                await TransactionPanel.RefreshData(false);
                await ((IEditViewModelWithPayment)PaymentPanel).PaymentViewModel.CreditPaymentsViewModel.ReloadData(value.Id, UserType.Customer);

                // Only a true answer re-prices the lines further down; false keeps current rates
                // but still applies the other customer defaults.
                if (mergeCreditMemoDialogResult.Value)
                {
                    mergeCreditMemo = true;
                }
            }
            else
            {
                // The first customer set on an invoice that had none is accepted without a dialog,
                // and its prices are applied.
                if (_savedCustomer == null && SelectedCustomer != null)
                {
                    _savedCustomer = SelectedCustomer;
                    mergeCreditMemo = true;
                }
            }

            if (SelectedCustomer.AdditionalInfo == null)
            {
                var customer = SelectedCustomer;
                // Details are loaded on demand and stored on the selected customer object, so
                // choosing the same object again reuses them.
                customer.AdditionalInfo = await _customerService.LoadAdditionalInfo(SelectedCustomer?.Id ?? 0);
            }

            if (IsNew && !IsMergedInvoice)
            {
                //$$$ #TFS 6136: Do not update requirements based on sales orders
                if (!(Model.SaleOrderNumbers?.Count > 0))
                {
                    UpdateCustomerPoRequirement(SelectedCustomer.RequireCustomerPo ||
                                                SelectedCustomer.AdditionalInfo?.RequireCustomerPo == true); //$$$ #TFS 9045
                }
            }
            else if (!IsNew) //#TFS 6500
            {
                // On an existing invoice the customer-driven PO requirement is dropped, and
                // CustomerPO is revalidated only if it had been required, so a stale error clears.
                bool poWasRequired = CustomerPoRequiredByCustomer;
                SetCustomerPoRequirement(false);

                if (poWasRequired)
                {
                    Validate(() => CustomerPO);
                }
            }

            if (SelectedCustomer?.AdditionalInfo?.Warehouse != null)
            {
                Warehouse = SelectedCustomer?.AdditionalInfo?.Warehouse;
            }


            // Sales rep is always overwritten, even with null, while warehouse and alternate reps
            // keep their current values when the customer has none.
            SalesRepresentative = SelectedCustomer?.AdditionalInfo?.SalesRepresentative;

            if (SelectedCustomer?.AdditionalInfo?.AltSalesReps?.Count > 0)
            {
                SelectedAltSalesReps = SelectedCustomer.AdditionalInfo.AltSalesReps.ToList();
            } //#MISC_REQUEST: 934

            if (mergeCreditMemo)
            {
                await UpdatePriceBasedOnCustomer(SelectedCustomer);
            }

            //#TFS 2844 Payment term by Customer

            PaymentTerm = SelectedCustomer?.AdditionalInfo?.PaymentTerm;
            // The ?? keeps the current SkipSync when the customer's details carry no value for the
            // flag.
            SkipSync = SelectedCustomer?.AdditionalInfo?.DoNotSyncDocumentsToQb ?? SkipSync;

            await UpdateTermsAndConditions();

            string orderName = value?.Name; //$$$ #TFS 3190
            //#TFS 9154
            if (TakeCustomerNameFromShipTo && !HideCustomerNameOnShipToAddress)
            {
                // With both settings allowing it, a non-empty default shipping address text
                // replaces the customer name as the shipping address name; the billing address
                // always uses the customer name.
                if (!string.IsNullOrEmpty(SelectedCustomer.AdditionalInfo.DefaultShippingAddressModel?.Address))
                {
                    orderName = SelectedCustomer.AdditionalInfo.DefaultShippingAddressModel.Address;
                }
            }

            OrderShippingAddress = _addressMapper.Map(SelectedCustomer.AdditionalInfo.DefaultShippingAddressModel,
                phone: null, phone2: null, addressType: AddressType.ShippingAddress, name: orderName);
            OrderBillingAddress = _addressMapper.Map(SelectedCustomer.AdditionalInfo.BillingAddress, value?.Name,
                addressType: AddressType.Billing);

            //#TFS 8249
            Email = SelectedCustomer?.AdditionalInfo?.Email;
            RaisePropertyChanged(() => Email);

            //#TFS_REQUEST 2066
            await UpdateTaxByCustomer(SelectedCustomer);

            if (AutomaticallyTaxRecalculation)
            {
                // Tax recalculation is started without awaiting it, so the payment owner is set
                // while it still runs.
                RecalculateTaxOrderLevel().Forget();
            }

            ((IEditViewModelWithPayment)PaymentPanel).OwnerId = SelectedCustomer?.Id;
            ((IEditViewModelWithPayment)PaymentPanel).OwnerName = SelectedCustomer?.DisplayName;
        }
    }

    /// <summary>
    /// Re-prices lines for the given customer, skipping empty lines, lines flagged to keep their
    /// rate, and lines without an item. Each line refreshes its price-level info, and when the
    /// line's chosen unit differs from the item's default unit, the rate is passed through the
    /// unit-of-measure manager from the default unit to the line's unit.
    /// </summary>
    private async Task UpdatePriceBasedOnCustomer(CustomerShortDto customer)
    {
        if (customer == null)
        {
            return;
        }

        // ToList takes a snapshot, so the awaits inside the loop walk a fixed set of lines.
        foreach (var orderItem in OrderItems.Where(x => !x.IsEmptyItem && !x.DontOverrideRateOnCustomerChange).ToList())
        {
            if (orderItem.Model?.Item == null)
            {
                continue;
            }

            await orderItem.UpdatePriceLevelInfo(true);

            // Example: an item whose default unit differs from the line's selected unit gets its
            // rate recalculated from the old unit to the new one; matching units leave the
            // refreshed rate unchanged.
            if (orderItem.Model.Item.AdditionalInfo?.UnitOfMeasure?.Id != orderItem.SelectedUnitOfMeasure?.Id)
            {
                var model = await _unitOfMeasureManager.RecalculateItemRate(orderItem.Rate,
                    oldMeasure: orderItem.Model.Item.AdditionalInfo?.UnitOfMeasure,
                    newMeasure: orderItem.SelectedUnitOfMeasure);

                orderItem.Rate = model.Rate;
            }
        }
    }
}
