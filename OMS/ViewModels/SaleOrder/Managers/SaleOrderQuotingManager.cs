/*
 * Turns the quote approval saved on a sale order view model into a request to create vendor
 * quotes. Initialize binds the view model through the base manager and has to run before
 * CreateQuoteRequest, which reads it back with GetViewModel. CreateQuoteRequest restores the saved
 * check-price-cost state from the order's JSON if it is not loaded yet. When an approval other
 * than NewSalesOrder was recorded, it builds a CreateVendorQuotesModel from the selected vendors
 * and requested items, then sends it through the quote request manager. It then writes the new
 * vendor quote ids back into that state and the JSON, and may schedule the approval email; in
 * every other case it returns false without sending anything.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Email;
using OMS.Quoting.Email;
using OMS.Quoting.Models;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Objects;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Models.VendorQuote;
using Newtonsoft.Json;
using OMS.UnitOfMeasure.Models;
using OMS.Quoting.Models.Enums;

namespace OMS.ViewModels.SaleOrder.Managers;

public class SaleOrderQuotingManager : BaseViewModelManager<SaleOrderViewModel>
{
    #region Fields

    private readonly SaleOrderQuoteRequestManager _saleOrderQuoteRequestManager;
    private readonly QuotingEmailManager _quotingEmailManager;

    #endregion

    #region Init

    public SaleOrderQuotingManager(
        SaleOrderQuoteRequestManager saleOrderQuoteRequestManager,
        QuotingEmailManager quotingEmailManager)
    {
        _saleOrderQuoteRequestManager = saleOrderQuoteRequestManager;
        _quotingEmailManager = quotingEmailManager;
    }

    /// <summary>
    /// Stores the view model that CreateQuoteRequest later reads; it has to be called first.
    /// </summary>
    public void Initialize(SaleOrderViewModel viewModel)
    {
        SetViewModel(viewModel);
    }

    #endregion

    #region Quote Request

    /// <summary>
    /// Создание запроса котировок (QuoteRequest) в quoting
    /// </summary>
    public async Task<bool> CreateQuoteRequest()
    {
        var viewModel = GetViewModel();

        // ??= keeps a SaveModel that is already loaded and deserializes only when it is null; with
        // empty JSON it stays null and the method returns false.
        viewModel.SaveModel ??= string.IsNullOrEmpty(viewModel.Model.CheckPriceCostJson)
            ? null
            : JsonConvert.DeserializeObject<CheckPriceCostModel>(viewModel.Model.CheckPriceCostJson);

        // A missing SaveModel, or an approval result of NewSalesOrder, leads straight to returning
        // false.
        if (viewModel.SaveModel != null && viewModel.SaveModel.SaveModel.ApproveQuoteRequestResult !=
            ApproveTenderOrderResultType.NewSalesOrder) // Проверяем, что было действие Approve
        {
            var model = new CreateVendorQuotesModel
            {
                // Пара: QuoteReqest + SaleOrder
                QuoteRequestId = viewModel.SaveModel.QuoteRequestId,
                SaleOrderId = viewModel.Id,
            };

            // Any other CheckPriceCostType leaves QuoteRequestType at its default value.
            if (viewModel.SaveModel.CheckPriceCostType == CheckPriceCostType.Preorder) // Если добавили по Preorder
                model.QuoteRequestType =
                    TenderOrderType.Preorder; // НАПОМИНАЮ!!!-> [QuoteRequest] - это для ЗАПРОСА котировок!!!
            else if (viewModel.SaveModel.CheckPriceCostType == CheckPriceCostType.Override) // Если добавили по Override
                model.QuoteRequestType =
                    TenderOrderType.QuoteRequest; // НАПОМИНАЮ!!!-> [QuoteRequest] - это для ЗАПРОСА котировок!!!

            var vendors = new List<VendorModel>();
            // A vendor is sent only when it is selected and has at least one selected item.
            foreach (var v in viewModel.SaveModel.ApproveVendorQuoteModel
                         .Where(v =>
                             v.IsSelected && v.Items.Any(c => c
                                 .IsSelected))
                         .ToList()) // Добавляем вендоров которые ВЫБРАНЫ для approve
            {
                var vendor = new VendorModel
                {
                    PreReject = v.PreReject,
                    RejectReason = v.QuoteRejectReason?.Description,
                    VendorId = v.VendorId,
                    ShowUnquotedSoItems = v.Unquoted
                };

                vendor.AddEmailsIfNotExist(v.SelectedVendorEmails.ToArray());

                vendors.Add(vendor);
            }

            model.Vendors = vendors.ToArray();

            // Собираем модели для создания ItemVendor-ов
            var items = new List<QuoteRequestItemVendorsSaveModel>();

            // Every requested item gets a save model here, with its vendors filled in just below.
            foreach (var item in viewModel.SaveModel.RequestedItems)
            {
                var itemModel = new QuoteRequestItemVendorsSaveModel
                {
                    ItemId = item.ItemId,
                    Qty = item.OriginalQty,
                    SaleOrderItemId = item.SaleOrderItemId,
                    UnitOfMeasureId = item.UnitOfMeasureId,
                    UnitOfMeasureAbbreviation = item.UnitOfMeasureAbbreviation
                };

                // An item's vendors are the selected vendors that selected this exact
                // SaleOrderItemId: if vendor A selected items 1 and 2 and vendor B only item 2,
                // item 1 gets [A] and item 2 gets [A, B].
                itemModel.VendorIds = viewModel.SaveModel.ApproveVendorQuoteModel.Where(
                        x => x.IsSelected &&
                             x.Items.Any(i => i.IsSelected &&
                                              i.SaleOrderItemId == item.SaleOrderItemId))
                    .Select(x => x.VendorId)
                    .ToArray();

                items.Add(itemModel);
            }

            // Items that no selected vendor picked are dropped from the request.
            model.QuoteRequestItemVendorsSave = items!
                .Where(x => x.VendorIds.Any())
                .ToArray();
            IList<CreateVendorQuotesResult> quoteRequestResult =
                await _saleOrderQuoteRequestManager.CreateVendorQuotesAsync(model);

            // The write-back and the email happen only when at least one vendor quote was created
            // and email sending is not skipped.
            if (quoteRequestResult.Any() && !viewModel.SaveModel.SkipEmailSending)
            {
                // Перекладываем в локальную модель SaleOrderViewModel IDшки VendorQuotes, которые создались в результате запроса в quoting
                foreach (var createVendorQuotesResult in quoteRequestResult)
                {
                    // Results whose vendor has no entry in the approval list are ignored.
                    var v = viewModel.SaveModel.ApproveVendorQuoteModel
                        .FirstOrDefault(x => x.VendorId == createVendorQuotesResult.VendorId);

                    if (v != null)
                    {
                        v.Id = createVendorQuotesResult.VendorQuoteId;
                    }
                }

                // Re-serializing after the ids are set keeps the new vendor quote ids in the
                // order's stored JSON.
                viewModel.Model.CheckPriceCostJson = JsonConvert.SerializeObject(viewModel.SaveModel);

                var modelOfSaveModel = viewModel.SaveModel;
                
                if (modelOfSaveModel.ApprovedSendEmail)
                {
                    // ContinueWith with an async lambda yields a task wrapping the send task, and
                    // only the outer one is awaited. The method therefore waits for the 50 ms
                    // delay and the start of the send, not its end, and send errors do not reach
                    // this method.
                    await Task.Delay(50)
                        .ContinueWith(async (_) => await _quotingEmailManager.SendEmailAsync(modelOfSaveModel));
                }
            }

            // This runs whatever the creation result was, so an order without a TenderOrderId
            // always takes the quote request id.
            if (viewModel.Model.TenderOrderId == null) // Если не был сохранен TenderOrderId
            {
                viewModel.Model.TenderOrderId =
                    viewModel.SaveModel.QuoteRequestId; // Сохраняем TenderOrderId в правое текстовое поле
            }

            // True only when the quoting service returned at least one created vendor quote.
            return quoteRequestResult.Any();
        }

        return false;
    }

    #endregion
}
