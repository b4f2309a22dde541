/*
 * Handles a change of customer on the bulk payments screen and the upload of payments from an
 * Excel file. Outside edit mode, a customer change reloads the order list and totals. In edit
 * mode, a switch to a different customer must be confirmed; the payment is then saved and unlinked
 * under the new customer, and the panel, logs and edit state are reloaded. Declining restores the
 * saved customer. An upload opens a dialog for choosing orders, resets the screen while keeping
 * the customer, and adds the chosen orders already selected, summing any write-offs into the
 * payment panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Core.Base;
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Payment;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UserControls.Invoice.BulkPayments.Dialogs;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Payments;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Invoice.BulkPayments;

//Please DO NOT use this view model as a reference to writing new ones, this it a specific one for this invoice 
//of payments 
public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel
{
    private async Task OnSavedCustomerChanged(CustomerShortDto value)
    {
        // The first customer seen becomes the saved one, so later edits are compared against it;
        // in that first call the ids match and no prompt appears.
        if (_savedCustomer == null)
        {
            _savedCustomer = value;
        }

        // The rest runs only when SetProperty reports a changed value.
        if (SetProperty(() => SelectedCustomer, ref _selectedCustomer, value))
        {
            if (!IsEdit)
            {
                // When not editing, the payment panel owner follows the customer before the list
                // is reloaded and totals are recomputed.
                PaymentPanel.SetOwnerId(SelectedCustomer?.Id);
                await RefreshData();
                UpdateTotal();
            }
            else
            {
                if (value != null)
                {
                    if (_savedCustomer != null)
                    {
                        // Only a customer with a different id triggers the confirmation prompt.
                        if (_savedCustomer.Id != SelectedCustomer?.Id)
                        {
                            string m = string.Format(Resources.Dictionary.m_sureToChangeCustomerOnBulkPayments, _savedCustomer.Name,
                                SelectedCustomer.Name);

                            if (_messageDialog.Show(m, MessageType.Question, MessageBoxButton.YesNo) ==
                                MessageBoxResult.Yes)
                            {
                                // On acceptance the saved customer is replaced first, so later
                                // changes are compared with the new one.
                                _savedCustomer = value;

                                var model = PaymentPanel.PaymentViewModel.GetModel();

                                // The current PaymentId is put on the model so the service acts on
                                // the existing payment; value.Id is asserted to be non-null.
                                model.Id = PaymentId;
                                var payment = await _paymentService.SaveAndUnlink(model, value.Id!.Value);

                                //update model
                                PaymentPanel.OwnerId = _selectedCustomer?.Id;
                                PaymentPanel.PaymentViewModel.SetModel(payment, true);
                                // The payment id is broadcast on the Payment channel after the
                                // panel holds the saved model.
                                Messenger.Send<long?>(EventMessageTypes.Payment, PaymentId);

                                var logs = await _paymentService.LoadLogs(PaymentId!.Value);
                                TransactionPanel.TransactionLogs.Logs = new ObservableRangeCollection<ActionLogModel>(logs);

                                await EditPayment();
                            }
                            else
                            {
                                // Declining puts the saved customer back and returns early, which
                                // skips the credit refresh below.
                                SelectedCustomer = _savedCustomer;
                                return;
                            }
                        }
                    }
                }
            }
        }

        // The credit refresh is not awaited; it runs on every path except a declined change.
        UpdateAvailableCredits().Forget();
    }

    private async Task UploadPayments()
    {
        try
        {
            // Busy state is paired with the finally block, so it is cleared even when the upload
            // or the dialog throws.
            Wait(true);
            //upload payments
            var result = await _excelHelper.UploadFile<AmazonPaymentInfoModel>(ExcelUploadObjectType.AmazonPayment,
                warningMassage: Resources.Dictionary.UploadPaymentWarningMassage);

            // Processing continues only when the upload returns a result with at least one row.
            if (result is { Result.Count: > 0 })
            {
                //fill payments transactions
                IList<OrderForPaymentDto> selectedOrders =
                    await new DialogControl<IList<OrderForPaymentDto>>(typeof(InvoiceBulkPaymentUploadPaymentsDialog))
                        .ShowDialog<InvoiceBulkPaymentUploadModel>(
                            new InvoiceBulkPaymentUploadModel
                            {
                                Customer = SelectedCustomer,
                                Payments = result.Result
                            },
                            title: "Upload Payments");

                // A dialog that returns null is treated like an empty selection, which leaves the
                // screen unchanged.
                selectedOrders ??= new List<OrderForPaymentDto>();
                if (selectedOrders.Count > 0)
                {
                    // Reset clears the screen, so the customer is captured first and then written
                    // back straight into the backing field.
                    var customer = SelectedCustomer;
                    await Reset();
                    _selectedCustomer = customer;

                    //convert to viewModels
                    var convertedOrders = MapSearchResultToItems(selectedOrders).ToList();
                    foreach (var order in convertedOrders)
                    {
                        // Every uploaded order starts out selected.
                        order.SetSelection(true);
                    }

                    //fill writte off
                    if (convertedOrders.Any(x => x.WriteOffAmount is not null))
                    {
                        // Example: write-offs of 5, 2.5 and null give 7.5, and the panel is
                        // flagged as having a manually applied write-off.
                        PaymentPanel.PaymentViewModel.WriteOffWasManuallyApplied = true;
                        PaymentPanel.PaymentViewModel.WriteOffAmount = convertedOrders
                            .Where(x => x.WriteOffAmount is not null)
                            .Sum(x => x.WriteOffAmount!.Value);
                    }

                    // The rows are added before Search runs.
                    Items.AddRange(convertedOrders);
                    await Search();
                }
            }
        }
        finally
        {
            Wait(false);
        }
    }
}
