/*
 * Runs the steps that follow saving a customer credit from its editor. A null result from
 * SaveInternal skips them all. Otherwise it may offer a tag on the first save and ask about a
 * refund. It may then email and close the credit, closes the window and opens the linked sale
 * order. Each refundable payment then gets its own add-check dialog, and one variable,
 * customerCreditTotal, tracks what is left to refund. Each dialog reads its input from ViewParams,
 * so the entry must be set right before each Show call.
 */
using MireDex.Client.Utils;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.Payment;
using OMS.Managers.Settings;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CustomerCredit.Save;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.SaleOrder.Edit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<Domain.Models.CustomerCredit.CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>,
        IDiscountableOrderModel, IDiscountableOrder, IDiscountable, ISyncEntityViewModel, OMS.Shared.Common.Models.IIdModel,
        IHandleEscOrder, IAskAndQuickSaveViewModel<Domain.Models.CustomerCredit.CustomerCreditModel>
    {
        /// <summary>
        /// Saves the credit, closes its editor, and may open the linked sale order and offer
        /// refunds. Returns false only when the save returned null; nothing else runs in that case.
        /// </summary>
        /// <summary>
        /// After the first save of a new credit the user is offered to assign it a tag.
        /// </summary>
        private async Task ShowAssignTagDialogOnFirstSave(bool isNewOrder)
        {
            // Runs only for a credit that had no id when the save started. It also needs an id on
            // Model after the save.
            if (!isNewOrder || Model?.Id == null)
            {
                return;
            }

            // The callback writes the chosen tag id, name and color back onto Model, so the editor
            // shows the new tag.
            await _tagAttentionController.ShowAssignTagDialog(BusinessObjectType.CustomerCredit, Model.Id.Value, Model.Number,
                (id, name, color) =>
                {
                    Model.TagId = id;
                    Model.TagName = name;
                    Model.TagColor = color;
                }, Wait);
        }

        public async Task<bool> SaveAndClose(BaseChildControl window)
        {
            // Read before SaveInternal runs, so the tag dialog sees whether the credit was new
            // when the save began.
            var isNewOrder = Model.Id == null;

            var saveResult = await SaveInternal();
            if (saveResult != null)
            {
                await ShowAssignTagDialogOnFirstSave(isNewOrder);

                var companySettings = await _companySettingsProvider.Get();
                // The refund prompt needs three things: the status is not Closed, the current user
                // has the PayCustomerCredit role, and the company setting does not turn the prompt
                // off. A null user or role list counts as lacking the role. The status is checked
                // before the email step below can set it to Closed.
                bool makeARefund = false;
                if (Model.Status != CustomerCreditStatus.Closed)
                {

                    
                    if (_securityManager.CurrentUser?.Roles?.Contains(UserRoles.PayCustomerCredit) ?? false)
                    {
                        if(!companySettings.CustomerCreditDoNotPromptMakeRefund)
                        { 
                            // ask to make a refund
                            var result = _messageDialog.Show("Do you want to create a Refund for Customer Credit?", MessageType.Question, MessageBoxButton.YesNo);
                            makeARefund = (result == MessageBoxResult.Yes);
                        }
                    }
                }

                // SALE EMAIL CONFIRMATION
                if (AutomaticEmailConfirmation && Status == CustomerCreditStatus.Open )
                {
                    // Changed is cleared and Model.Status set to Closed before the email report is
                    // sent. The condition reads the Status property, while the assignment goes to
                    // Model.Status.
                    Changed = false;
                    Model.Status = CustomerCreditStatus.Closed;
                    await EmailReport(window);
                }


                // The editor window closes first, so the sale order and refund dialogs open after
                // it is gone.
                _navigationExplorer.CloseWindow(window);

                if (saveResult?.SaleOrderId != null)
                {
                    // The sale order id reaches the sale order view through the "Id" entry in
                    // ViewParams.
                    ViewParams["Id"] = saveResult.SaleOrderId;
                    _navigationExplorer.ShowSaleOrder();
                }

                if (makeARefund)
                {
                    // customerCreditTotal starts at Model.Total and is the running amount still to
                    // refund. Each confirmed check dialog lowers it.
                    var customerCreditTotal = Model.Total; 
                    // loading payments of the Sale Memo that is available for refund
                    var paymentList = await _customerCreditService.LoadCustomerCreditAvailableToRefundPayments(saveResult.CustomerCreditId);
                    if(paymentList.Count > 0)
                    foreach (var payment in paymentList)
                    {
                        // Stops once the remainder is used up. Example: a total of 100 with
                        // payments of 60 and 80. The first dialog proposes 60; if confirmed, 40
                        // remains, and the second proposes min(80, 40) = 40.
                        if (customerCreditTotal <= 0)
                            break;

                        var checkInput = new CheckModel
                        {
                            CustomerId = SelectedCustomer.Id.Value,
                            OwnerName = SelectedCustomer.Name,
                            NotNeedCustomerCredit = true,
                            WarehouseId = Warehouse?.Id,
                            RelatedCustomerCreditId = saveResult.CustomerCreditId,
                            MaxAmount = customerCreditTotal
                        };

                        // Only Visa, MasterCard, American Express and Discover map to a refund
                        // type. Other card types, and payment types other than card, cash or
                        // check, leave Type at its default.
                        if (payment.PaymentType == PaymentType.CreditCard)
                        {
                            switch (payment.CardType)
                            {
                                case CreditCardTypes.Visa:
                                    checkInput.Type = RefundType.Visa;
                                    break;
                                case CreditCardTypes.MasterCard:
                                    checkInput.Type = RefundType.MasterCard;
                                    break;
                                case CreditCardTypes.AmericanExpress:
                                    checkInput.Type = RefundType.AmericanExpress;
                                    break;
                                case CreditCardTypes.Discover:
                                    checkInput.Type = RefundType.Discover;
                                    break;
                            }
                        }
                        else if ( payment.PaymentType == PaymentType.Cash)
                        {
                            checkInput.Type = RefundType.Cash;
                        } 
                        else if (payment.PaymentType == PaymentType.Check)
                        {
                            checkInput.Type = RefundType.Check;
                        }

                        // The refundable amount is the payment amount minus what was already
                        // refunded; a null refunded amount counts as 0. MerchantPayment is true
                        // only when merchant info exists with status Approved or
                        // PartiallyApproved.
                        checkInput.Payment = new Models.Shared.Payment.AvailableToRefundPayment
                        {
                            Id = payment.ReceivePaymentId,
                            Name = payment.PaymentNumber,
                            Amount = payment.Amount - payment.RefundedAmount.GetValueOrDefault(),
                            MerchantPayment = payment.MerchantPaymentInfo != null && (payment.MerchantPaymentInfo.Status ==
                                                                                      Models.Shared.Payment.Merchant.Enums.MerchantTransactionStatus.Approved ||
                                                                                      payment.MerchantPaymentInfo.Status == Models.Shared.Payment.Merchant.Enums.MerchantTransactionStatus.PartiallyApproved)
                        };
                        // The proposed amount is capped at the remainder; MaxAmount passes the
                        // same limit to the dialog.
                        checkInput.Amount = Math.Min(checkInput.Payment.Amount.GetValueOrDefault(), customerCreditTotal);
                        ViewParams["InputParameter"] = checkInput;
                        var handled = _navigationExplorer.ShowAddCheckDialog();

                        // Only a dialog that returns a CheckModel lowers the remainder. If the
                        // user cancels, the remainder stays the same and the loop moves to the
                        // next payment.
                        if (handled.HasOutputResult<CheckModel>())
                        {
                            var outputResult = handled.GetOutputResult<CheckModel>();
                            customerCreditTotal -= outputResult.Amount.GetValueOrDefault();
                        }

                    }


                    // Any remainder left after the payments, or all of it when none are
                    // refundable, is offered in one more check dialog. That dialog is tied to the
                    // credit rather than to a payment, and its result is not read.
                    if (customerCreditTotal > 0)                       
                    { 
                        // The credit is loaded again by the saved id so the dialog's list item
                        // carries its current status, customer, number and return date. Total is
                        // set to the remainder.
                        var customerCredit = await _customerCreditService.Get(saveResult.CustomerCreditId);
                        ViewParams["InputParameter"] = new CheckModel
                        {
                            CustomerId = SelectedCustomer.Id.Value,
                            OwnerName = SelectedCustomer.Name,
                            Amount = customerCreditTotal,
                            CustomerCredit = new CustomerCreditListItemModel
                            {
                                Id =  customerCredit.Id,
                                Status = customerCredit.Status,
                                CustomerId = customerCredit.Customer?.Id,
                                CustomerName = customerCredit.Customer?.DisplayName,
                                CustomerDisplayName = customerCredit.Customer?.DisplayName,
                                Number = customerCredit.Number,
                                ReturnDate = customerCredit.ReturnDate,
                                Total = customerCreditTotal
                            }
                        };
                        _navigationExplorer.ShowAddCheckDialog();
                    }

                }

                // True means the save succeeded, whatever happened in the refund dialogs.
                return true;
            }

            // Reached only when SaveInternal returned null. No dialog, navigation or window close
            // has happened by this point.
            return false;
        }
    }
}
