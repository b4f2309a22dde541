/*
 * Handles invoice editor commands: price history for a line, paged sales rep search, approval,
 * conversion to in-review, tracking info, the subtotal-line check and payment links.
 * SaveAndApprove is the central path. It copies payment, items, expenses, custom data and journal
 * entries into Model. It then either hands off to the actions manager panel or approves through
 * the invoice service. After a direct approval it may email payment receipts, broadcasts the
 * approval, may open a return and closes the window. ConvertToInReview and the panel branch of
 * approval both read Model.Id!.Value, so they expect a saved invoice.
 */
using DevExpress.Xpf.Core;
using NLog;
using OMS.CashRegister;
using OMS.Controls;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Vendor;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Managers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.Reports.Client;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.CustomDictionary;
using OMS.Shared.Common.Enums.CustomField;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Invoice.Edit.ActionsManager;
using OMS.ViewModels.Invoice.Edit.ActionsManager.Models;
using OMS.ViewModels.Item;
using OMS.UserControls.Dialogs;
using System.Linq.Expressions;
using System.Windows;
using OMS.ViewModels.Invoice.List;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using Action = System.Action;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>,
        ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISyncEntityViewModel, IInvoiceDetailedPanelParent,
        IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
    {
        
        private void ViewItemPriceHistory(InvoiceItemViewModel item)
        {
            // Each id is read through null-conditional access, so a missing item, selected item,
            // customer or unit leaves that id null instead of throwing.
            var param = new VendorPriceHistoryPanelInputParams
            {
                ItemId = item?.SelectedItem?.Id,
                CustomerId = SelectedCustomer?.Id,
                UnitOfMeasureId = item?.SelectedUnitOfMeasure?.Id,
                IsCustomerFlow = true
            };
            
            PriceHistoryDetailedPanelViewModel.ShowTabMode(param);
        }
        
        /// <summary>
        /// Returns true when the requested page contained at least one sales rep.
        /// </summary>
        private async Task<bool> SearchRepByName(SearchFilterModel filter)
        {
            var items = await _salesRepresentativeService.Search(filter.GetNameFilter());

            // A Skip of 0 marks the first page and replaces the collection. A later page, for
            // example Skip 20, appends to the existing list.
            if (filter.Skip == 0)
            {
                SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(items);
            }
            else
            {
                SalesRepresentatives.AddRange(items);
            }
            return items.Any();
        }

        private bool CanCreateSaleOrder()
        {
            // An invoice that has never been saved has no Id, so the command stays disabled until
            // the first save.
            return Model.Id.HasValue;
        }
        
        /// <summary>
        /// Returns true once the panel is shown or the invoice is approved and the window closed.
        /// Every early stop returns false.
        /// </summary>
        private async Task<bool> SaveAndApprove(BaseChildControl window)
        {
            // When CheckRecalculateTax returns true, approval ends before Model is touched.
            if (await CheckRecalculateTax())
            {
                return false;
            }

            // Captured before the service call and refresh, so the later return check uses the
            // type the invoice had when approval began.
            var isInReview = Model.Type == InvoiceType.InReview;
            var paymentResponse = GetPaymentModel();
            if (paymentResponse.Break)
            {
                return false;
            }

            var items = GetItems();
            var expenses = GetExpenses();

            // Only a null item list stops here. Expenses are assigned as returned.
            if (items == null)
            {
                return false;
            }

            // Model is filled in before the branch below, so it carries the edited data whichever
            // path runs.
            Model.Payment = paymentResponse.Payment;
            Model.OrderItems = items;
            Model.Expenses = expenses;
            Model.CustomDictionaries = CustomDictionaries.Select(x => x.Model).ToList();
            Model.CustomFields = CustomFields.Select(x => x.Model).ToList();
            Model.InvoiceJournalEntryItems = InvoiceJournalEntry.InvoiceCOGSJournalEntryItemViewModels?.Select(x => x.Model).ToList();

            // Decreased items need a saved row id, a changeable quantity, a non-empty row and an
            // original quantity above the current one. For example, OriginalQty 5 and Qty 3 is
            // included, while 3 and 3 is not.
            if (CanShowActionsManager())
            {
                var inputModel = new InvoiceActionManagerInputModel
                {
                    Title = string.Format(Resources.Dictionary.t_approveOrderActionManagerTitle, Number),
                    InvoiceId = Model.Id!.Value,
                    ActionType = ActionType.ApproveInvoice,
                    IsDropShip = IsDropShip,
                    DeletedItems = DeletedItemIds,
                    DecreasedItems = OrderItems
                        .Where(x => !x.IsEmptyItem && x.CanChangeQty && x.OriginalQty is not null && x.OriginalQty > x.Qty && x.Model.Id is not null)
                        .Select(x => x.Model.Id!.Value)
                        .ToList(),
                    NextAction = ActionsManagerNextAction.ActionManagerConvertOrderToSaleOrder,
                };

                // This path returns right after showing the panel, and the approve call below is
                // not made here.
                InvoiceActionsManagerPanelViewModel.Show(inputModel);
                return true;
            }

            // The loading check comes after the panel branch, so it blocks only the direct
            // approval.
            if (IsDataLoading)
            {
                return false;
            }
            // The finally block clears the busy state set by Wait() on every exit, including the
            // early returns and exceptions below.
            try
            {
                Wait();

                try
                {
                    Id = await _invoiceService.Approve(Model, null, false);
                }
                catch (RequestException e) when (e.HasError("CustomerPoRequired"))
                {
                    _messageDialog.Show(e.Message);
                    return false;
                }

                if (!_companySettings.DoNotShowInvoiceSendEmailDialog)
                {
                    // The data is reloaded after approval, so the report and payment model reflect
                    // the approved invoice.
                    await RefreshDataInternal(false);
                    var reportParam = new BaseOrderReportParam<InvoiceModel, InvoiceItemModel>
                        {Items = Model.OrderItems, Model = Model, QuickSave = false, Path = string.Empty};
                    var paymentModel = PaymentPanel.PaymentViewModel.GetModel(false, false, false, false);
                    if (paymentModel is not null)
                    {
                        // The report is saved whenever a payment model exists. It is emailed only
                        // if at least one card, cash or check entry has SendEmail set.
                        var report = await _invoicePrintService.SaveReport(reportParam, true);
                        if (paymentModel.ByCards.Any(x => x.SendEmail) || paymentModel.InCash.Any(x => x.SendEmail) || paymentModel.WithChecks.Any(x => x.SendEmail))
                        {
                            // The payment owner id is used when present, otherwise the selected
                            // customer id.
                            _ = await _paymentsPrintService.EmailReport(paymentModel,
                                PaymentPanel.OwnerId ?? SelectedCustomer.Id, new List<string> { report },
                                new List<NameDto>
                                {
                                    new() { Id = Model.Id, BusinessObjectType = BusinessObjectType.Invoice, Name = Model.Number }
                                });
                        }
                    }
                }
                // Sent after approval whether or not the email branch ran.
                Messenger.Send(EventMessageTypes.InvoiceApproved, Model);

                if (isInReview && NeedOpenReturn)
                {
                    // The invoice is already approved at this point. On a return error the user is
                    // warned, data is refreshed and the window stays open with a false result.
                    var result = await _invoiceService.InitReturn(Id!.Value);
                    if (result.HasError)
                    {
                        _messageDialog.Show(result.ErrorReason, MessageType.Warning);
                        await RefreshData();

                        return false;
                    }

                    // The new credit id is placed in ViewParams under "Id" before navigating to
                    // the customer credit view.
                    ViewParams["Id"] = result.CreditId;

                    _navigationExplorer.ShowCustomerCredit();
                }

                _navigationExplorer.CloseWindow(window);
                return true;
            }
            finally
            {
                Wait(false);
            }
        }
        
        private void ConvertToInReview()
        {
            // A consignment invoice may only pass this check when it is already InReview or a
            // Proposal. Other types are refused with a warning.
            if (ConsignmentOrder && Type != InvoiceType.InReview && Type != InvoiceType.Proposal)
            {
                _messageDialog.Show(Resources.Dictionary.m_youCannotconvertBecauseOfConsignmentOrder, MessageType.Warning);
                return;
            }

            var inputModel = new InvoiceActionManagerInputModel
            {
                Title = string.Format(Resources.Dictionary.t_convertOrderToInReviewActionManagerTitle, Number),
                InvoiceId = Model.Id!.Value,
                ActionType = ActionType.ConvertToInReview,
                IsDropShip = IsDropShip,
                NextAction = ActionsManagerNextAction.ConvertInvoiceToInReview
            };

            // Conversion is not done here. The actions manager panel runs it as its next action.
            InvoiceActionsManagerPanelViewModel.Show(inputModel);
        }

        private void ShowTrackingInfo()
        {
            // Nothing is shown when the invoice has no shipment ids or an empty list.
            if (Model?.ShipOrderIds == null || Model.ShipOrderIds.ToList().Count == 0)
            {
                return;
            }
            
            TrackingInfoPanel.Show(Model?.ShipOrderIds.ToList());
        }
        
        private bool CanAddSubtotalLine()
        {
            // Subtotal lines cannot be inserted while the grid is sorted.
            if (IsSorted)
            {
                return false;
            }

            // The property pattern fails on a null selection, so no selected row also returns
            // false.
            return SelectedOrderItem is { Model.IsSubtotal: false, IsHeader: false };
        }

        private async Task GeneratePaymentLink()
        {
            // The customer id is cast to long and the invoice id is read through IdModel. The
            // created link is then shown in a PaymentLinkDialog.
            var result = await _customerService.CreatePaymentLink((long)SelectedCustomer.Id!, ((IdModel)Model).Id!, Number, BusinessObjectType.Invoice);

            await new DialogControl<object?>(typeof(PaymentLinkDialog)).ShowDialog(result);
        }
    }
}
