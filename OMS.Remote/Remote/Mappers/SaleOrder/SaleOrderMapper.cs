/*
 * Converts sale order data between the server's transfer objects and the client's models, in both
 * directions. Inbound, it builds the profit-and-loss, full-edit, list-row, related ship order and
 * acknowledgement models. Outbound, it builds the save request, the full-edit round-trip object,
 * description and print-configuration objects. Notes, the assigned user, payments, expenses and
 * single contact cards are handed to the injected mappers. The class keeps no state besides those
 * mappers, so calls can run in any order. Many properties are assigned by reference rather than
 * rebuilt, so lists and nested objects in a result are often the same instances as in the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Helpers;
using OMS.Domain.Models;
using OMS.Shared.Common.Models;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Cost;
using Newtonsoft.Json;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.SaleOrder.ProfitAndLoss;
using OMS.Models.Shared.SaleOrder.Save;
using OMS.Models.Shared.User;
using OMS.Models.Shared.WorkOrder.Simple;
using System.Collections.ObjectModel;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Remote.Mappers.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared;
using OMS.Domain.Base;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Remote.Mappers.SaleOrder
{
    /// <summary>
    /// Overloads of Map are chosen by the argument's static type, so passing a SaleOrderModel gives
    /// the save request while MapToDto gives the full-edit object for the same model. Callers must
    /// pick the method that matches the server call they make. Most methods dereference their
    /// argument without a null check. Only the full-edit Map, the reverse profit-and-loss Map, the
    /// NameDto Map and the two list helpers accept null input.
    /// </summary>
    public class SaleOrderMapper
    {
        /// <summary>
        /// Used in both directions for order notes. The inbound full-edit path passes
        /// BusinessObjectType.SaleOrder as the owner. The outbound paths use the single-argument
        /// overload through a method group.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        /// <summary>
        /// Used only when reading a full-edit contract, to turn AssignedUser into the model's User.
        /// </summary>
        private readonly UserMapper _userMapper;
        /// <summary>
        /// Used only by MapToDto, to turn the model's ReceivePayment into the transfer Payment.
        /// </summary>
        private readonly PaymentMapper _paymentMapper;
        /// <summary>
        /// Maps the model's Expenses. MapToDto and the save request both use it, and only when
        /// Expenses is not null.
        /// </summary>
        private readonly SaleOrderItemMapper _saleOrderItemMapper;
        /// <summary>
        /// Used only by the save request, and only for a phone contact that is not a group.
        /// </summary>
        private readonly CustomerMapper _customerMapper;

        /// <summary>
        /// The constructor stores the five mappers without checking them. A null mapper goes
        /// unnoticed until the method that uses it runs and dereferences it.
        /// </summary>
        public SaleOrderMapper(
            OrderNoteMapper orderNoteMapper,
            UserMapper userMapper,
            PaymentMapper paymentMapper,
            SaleOrderItemMapper saleOrderItemMapper,
            CustomerMapper customerMapper)
        {
            _orderNoteMapper = orderNoteMapper;
            _userMapper = userMapper;
            _paymentMapper = paymentMapper;
            _saleOrderItemMapper = saleOrderItemMapper;
            _customerMapper = customerMapper;
        }

        /// <summary>
        /// Unlike the reverse mapping, this overload does not guard against a null dto. A null
        /// argument throws.
        /// </summary>
        public SaleOrderProfitAndLossModel Map(SaleOrderProfitAndLossDto dto)
        {
            // Customer and CustomDataInfoModel are assigned by reference, so the model and the dto
            // share those objects. Changing one through the model also changes the dto's copy.
            // Items is always a new empty list, whatever lines the dto carries.
            var result = new SaleOrderProfitAndLossModel
            {
                SaleOrderId = dto.SaleOrderId,
                Number = dto.Number,
                Status = dto.Status,
                Bucket = dto.Bucket,
                Items = new List<SaleOrderProfitAndLossItemModel>(),
                Customer = dto.Customer,
                CustomDataInfoModel = dto.CustomDataInfoModel
            };

            // The null check keeps whatever Summary the model's initializer sets instead of
            // overwriting it with null. Items always starts empty here, and profit-and-loss lines
            // are not mapped by this method.
            if (dto.Summary != null)
            {
                result.Summary = dto.Summary;
            }

            return result;
        }

        /// <summary>
        /// The reverse of the profit-and-loss mapping. It sends no Items back, so line data is
        /// dropped in both directions. Summary is passed as is, including null, unlike the inbound
        /// direction, which keeps the model's own Summary when the dto has none.
        /// </summary>
        public SaleOrderProfitAndLossDto Map(SaleOrderProfitAndLossModel model)
        {
            // A null model gives a null dto instead of throwing, so callers can forward an
            // optional model directly.
            if (model == null)
                return null;

            // Bucket.Value throws InvalidOperationException when the model's Bucket has no value,
            // so a model that passed the null guard still needs a bucket set.
            return new SaleOrderProfitAndLossDto
            {
                SaleOrderId = model.SaleOrderId,
                Number = model.Number,
                Status = model.Status,
                Bucket = model.Bucket.Value,
                Customer = model.Customer,
                Summary = model.Summary,
                CustomDataInfoModel = model.CustomDataInfoModel
            };
        }

        /// <summary>
        /// No null check is made on the contract, so a null save result throws on the first
        /// property read. The result is a flat copy of the server's save outcome, with the lock
        /// message folded into Errors.
        /// </summary>
        public SaveSaleOrderResultModel MapSaveResult(SaveSaleOrderResult contract)
        {
            // When the server sends a list, this reuses it, so the added lock message is also
            // appended to contract.Errors.
            var errors = contract.Errors ?? new List<string>();

            // The lock-block message joins the error list only when the save was blocked and the
            // text is not blank. Because of this, a blocked save always carries at least one
            // readable error.
            if (contract.ContractLockBlocked && !string.IsNullOrWhiteSpace(contract.ContractLockBlockMessage))
            {
                // Worked cases follow. Errors null, blocked and message "M" give Errors = ["M"].
                // Blocked with a blank message gives an empty list. Not blocked with message "M"
                // leaves the message out, because the flag is checked first.
                errors.Add(contract.ContractLockBlockMessage);
            }

            // Errors in the result is never null, because the local list was created when the
            // contract had none. ProcessingRestrictions and the other reference values are shared
            // with the contract, not copied.
            return new SaveSaleOrderResultModel
            {
                ContractLockBlocked = contract.ContractLockBlocked,
                ContractLockedTotal = contract.ContractLockedTotal,
                ContractLockCurrentTotal = contract.ContractLockCurrentTotal,
                SaleOrderId = contract.SaleOrderId,
                SaleOrderNumber = contract.SaleOrderNumber,
                HasRelatedProductionRequests = contract.HasRelatedProductionRequests,
                UniquePoDraftId = contract.UniquePoDraftId,
                ShipOrderId = contract.ShipOrderId,
                AutoOpenShipOrder = contract.AutoOpenShipOrder,
                DraftPOCount = contract.DraftPOCount,
                AttentionPOCount = contract.AttentionPOCount,
                UniquePoAttentionId = contract.UniquePoAttentionId,
                OrderNotSaved = contract.OrderNotSaved,
                ProcessingBlocked = contract.ProcessingBlocked,
                ProcessingRestrictions = contract.ProcessingRestrictions,
                Errors = errors,
                ErrorKey = contract.ErrorKey
            };
        }

        /// <summary>
        /// Builds the editable client model from the full-edit transfer object and returns null for
        /// a null contract. Collections that the UI binds to, such as Notes, excluded return lines
        /// and existing-PO candidates, are replaced by empty lists when missing.
        /// </summary>
        public SaleOrderModel Map(SaleOrderFullEditDto contract)
        {
            // A null contract gives a null model instead of throwing, so a load that returned
            // nothing can be passed straight through.
            if (contract == null)
                return null;

            // ShipmentDate becomes a nested OrderDateModel only when the contract's ShipmentDate
            // has a value. For example, Date null with DateFrom and DateTo set gives a null
            // ShipmentDate, and the range, message and time frame type are lost in the model.
            // Notes are wrapped in a new ObservableCollection so the UI can observe additions.
            // CustomDictionaries and CustomFields are copied into new lists that hold the same
            // elements, and ShippingZone is rebuilt from Zone with only Id and Name. Both
            // addresses come from MapAddress, which never returns null.
            var result = new SaleOrderModel
            {
                Id = contract.Id,
                CanChangeEstimateType = contract.CanChangeEstimateType,
                TermsAndConditions = contract.TermsAndConditions,
                Number = contract.Number,
                SalesOrderDate = contract.SalesOrderDate,
                POSInvoiceDate = contract.POSInvoiceDate,
                Customer = contract.Customer,
                BasedOnOrder = contract.BasedOnOrder,
                ShippingType = contract.ShippingType,
                BuyerName = contract.BuyerName,
                Country = contract.Country,
                ShipmentDate = contract.ShipmentDate.HasValue ? new OrderDateModel()
                {
                    Date = contract.ShipmentDate,
                    DateFrom = contract.ShipmentDateFrom,
                    DateTo = contract.ShipmentDateTo,
                    Message = contract.ShipmentDateMessage,
                    TimeFrameType = contract.ShipmentDateTimeFrameType
                } : null,
                ShippingAddress = contract.ShippingAddress,
                CancelDate = contract.CancelDate,
                PickupDate = contract.PickupDate,
                SubTotal = contract.SubTotal,
                TaxRate = contract.TaxRate,
                TotalWeight = contract.TotalWeight,
                AttachedFilesCount = contract.AttachedFilesCount,
                TaxAmount = contract.TaxAmount,
                Bucket = contract.Bucket,
                SubStatus = contract.SubStatus,
                QuotingStatus = contract.QuotingStatus,
                Status = contract.Status,
                PrintedRoute = contract.PrintedRoute,
                HasRoute = contract.HasRoute,
                NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
                HoldOnReason = contract.HoldOnReason,
                HoldOnStatus = contract.HoldOnStatus,
                Total = contract.Total,
                CustomerPO = contract.CustomerPO,
                CreatedBy = contract.CreatedBy,
                CreatedBasedOnEstimate = contract.CreatedBasedOnEstimate,
                CompanyNameSettings = contract.CompanyNameSettings,
                SaleOrderPdfTitle = contract.SaleOrderPdfTitle,
                ProcessedSaleOrderPdfTitle = contract.ProcessedSaleOrderPdfTitle,
                ConsignmentSettings = contract.ConsignmentSettings,
                SaleOrderType = contract.SaleOrderType,
                IsApprovedByCustomer = contract.IsApprovedByCustomer,
                Barcode = contract.Barcode,
                OpenUserTasksCount = contract.OpenUserTasksCount,
                CompletedUserTasksCount = contract.CompletedUserTasksCount,
                CanDelete = contract.CanDelete,
                CanVoidOrder = contract.CanVoidOrder,
                CanRejectOrder = contract.CanRejectOrder,
                CanCloseOrder = contract.CanCloseOrder,
                CanCompleteOrder = contract.CanCompleteOrder,
                CanUpdateSOData = contract.CanUpdateSOData,
                IsNewSaleOrder = contract.IsNewSaleOrder,
                CanCreateTenderOrder = contract.CanCreateTenderOrder,
                CanSaveAndCloseSaleOrder = contract.CanSaveAndCloseSaleOrder,
                HoldOnNotification = contract.HoldOnNotification,
                CanAddPayment = contract.CanAddPayment,
                CanChangeCustomer = contract.CanChangeCustomer,
                OrderDateSettings = contract.OrderDateSettings,
                TenderOrderId = contract.TenderOrderId,
                DiscountAmount = contract.DiscountAmount,
                DiscountRate = contract.DiscountRate,
                CustomerShippingAddress = contract.CustomerShippingAddress,
                DiscountTaxable = contract.DiscountTaxable,
                RequireCustomerAcknowledgment = contract.RequireCustomerAcknowledgment,
                ShowItemAmountOnWebAndPdf = contract.ShowItemAmountOnWebAndPdf,
                HideItemNameOnPdf = contract.HideItemNameOnPdf,
                HideItemImageOnPdf = contract.HideItemImageOnPdf,
                IsPaymentTermManualOverride = contract.IsPaymentTermManualOverride,
                CheckOtherStores = contract.CheckOtherStores,
                ShowServiceItems = contract.ShowServiceItems,
                ChargeCC = contract.ChargeCC,
                DoNotDisplayOnShippingSchedule = contract.DoNotDisplayOnShippingSchedule,
                DisallowShipPartially = contract.DisallowShipPartially,
                BlindShipping = contract.BlindShipping,
                OpenComparePricingOnProcess = contract.OpenComparePricingOnProcess,
                ShowOrderTotalOnWebAndPdf = contract.ShowOrderTotalOnWebAndPdf,
                IsEstimate = contract.IsEstimate,
                UseCustomerAddressOnPo = contract.UseCustomerAddressOnPo,
                RequireTruckType = contract.RequireTruckType,
                RequireShippingDate = contract.RequireShippingDate,
                NoNeedValidateCustomerPoNumber = contract.NoNeedValidateCustomerPoNumber,
                CustomerPoRequired = contract.CustomerPoRequired,
                CanAddIntoExistingPOFromSOModels = contract.CanAddIntoExistingPOFromSOModels ?? new List<AddIntoExistingPurchaseOrderModel>(),
                AutomaticEmailConfirmation = contract.AutomaticEmailConfirmation,
                HoldOrder = contract.HoldOrder,
                IsPickUpOrder = contract.IsPickUpOrder,
                Notes = new ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.SaleOrder)).ToList() ?? new List<OrderNoteModel>()),
                CheckPriceCostJson = contract.CheckPriceCostJson,
                ShippingZone = contract.Zone == null ? null : new NameDto
                {
                    Id = contract.Zone.Id,
                    Name = contract.Zone.Name
                },
                ECommerceChannelId = contract.ECommerceChannelId,
                IsFromEcp = contract.IsFromEcp,
                SalesRepresentative = contract.SalesRepresentative,
                Brands = contract.Brands,
                Categories = contract.Categories,
                Labels = contract.Labels,
                Warehouse = contract.Warehouse,
                AllocationWarehouse = contract.AllocationWarehouse,
                SaleOrderRequestedSubStatus = contract.SaleOrderRequestedSubStatus,
                Currency = contract.Currency,
                ExchangeRate = contract.ExchangeRate,
                CanConvertToDraft = contract.CanConvertToDraft,
                OrderShippingAddress = MapAddress(contract, AddressType.ShippingAddress),
                OrderBillingAddress = MapAddress(contract, AddressType.Billing),
                WaitingApprovalFromCustomer = contract.WaitingApprovalFromCustomer,
                CustomDictionaries = contract.CustomDictionaries?.ToList(),
                CustomFields = contract.CustomFields?.ToList(),
                PaymentTerm = contract.PaymentTerm,
                TaxItem = contract.TaxItem,
                User = _userMapper.Map(contract.AssignedUser),
                Carrier = contract.Carrier,
                ShippingMethod = contract.ShippingMethod,
                ShippingInstructions = contract.ShippingInstructions,
                TruckType = contract.TruckType,
                Urgent = contract.Urgent,
                BaseOrderPaymentParts = contract.BaseOrderPaymentParts,
                RelatedShipOrders = contract.RelatedShipOrders,
                HasLinkedClosedQuoteRequests = contract.HasLinkedClosedQuoteRequests,
                Driver = contract.Driver,
                CashRegisterId = contract.CashRegisterId,
                CashRegisterActivityLogId = contract.CashRegisterActivityLogId,
                HasLabel = contract.HasLabel,
                AllShipOrdersPrinted = contract.AllShipOrdersPrinted,
                AllShipOrdersInTransit = contract.AllShipOrdersInTransit,
                PartiallyInTransit = contract.PartiallyInTransit,
                AmountDue = contract.AmountDue,
                SimpleWorkOrder = contract.SimpleWorkOrder,
                LandedCostWasAdded = contract.LandedCostWasAdded,
                AppliedAsLandedCost = contract.AppliedAsLandedCost,
                LandedOrderLinkedToDocuments = contract.LandedOrderLinkedToDocuments,
                CanAddNewItems = contract.CanAddNewItems,
                CanAddOnlyServicedItems = contract.CanAddOnlyServicedItems,
                AdvanceBillingInvoice = contract.AdvanceBillingInvoice,
                HasInvoicedQty = contract.HasInvoicedQty,
                HasAdvanceBillingInvoice = contract.HasAdvanceBillingInvoice,
                WasConvertedToDraft = contract.WasConvertedToDraft,
                ExcludedReturnLineIds = contract.ExcludedReturnLineIds ?? new List<long>(),
                ExcludedReturnTotal = contract.ExcludedReturnTotal,
                ExcludedReturnTaxAmount = contract.ExcludedReturnTaxAmount,
                DepositPercent = contract.DepositPercent,
                DepositAmount = contract.DepositAmount,
                DepositPaidAmount = contract.DepositPaidAmount,
                LastDepositDate = contract.LastDepositDate,
                OrderPaymentTermSettings = contract.OrderPaymentTermSettings,
                AltSalesReps = contract.AltSalesReps,
                PODate = contract.PODate,
                OrderChecklist = contract.OrderChecklist,
                IsAvailableInStock = contract.IsAvailableInStock,
                UniqueId = contract.UniqueId,
                MainShipOrderIsClosed = contract.MainShipOrderIsClosed,
                RelatedOrderState = contract.RelatedOrderState,
                PublicPageApprovalStatus = contract.PublicPageApprovalStatus,
                PublicPageApprovalDate = contract.PublicPageApprovalDate,
                PublicPageApprovalRequestedDate = contract.PublicPageApprovalRequestedDate,
                CanChangeStore = contract.CanChangeStore,
                RecurringOrder = contract.RecurringOrder,
                RecurringTemplate = contract.RecurringTemplate,
                TagId = contract.TagId,
                TagName = contract.TagName,
                TagColor = contract.TagColor,
                TagHighlightColor = contract.TagHighlightColor,
                AttentionNeededReasonId = contract.AttentionNeededReasonId,
                AttentionNeededReasonName = contract.AttentionNeededReasonName,
                AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
                AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                AttentionNeededUserName = contract.AttentionNeededUserName
            };

            // Each task's Items list is rebuilt by matching its ItemIdentifiers against the job's
            // Items by UniqueIdentifier. Tasks that carry no identifiers keep whatever Items they
            // arrived with. This runs after the model is built, so it works on the same
            // SimpleWorkOrder instance the model exposes.
            if (result.SimpleWorkOrder != null)
            {
                // Jobs with a null or empty Tasks list are skipped. Jobs itself is not
                // null-checked, so a SimpleWorkOrder arriving with a null Jobs collection throws
                // here.
                foreach (var job in result.SimpleWorkOrder.Jobs.Where(x => x.Tasks?.Count > 0))
                {
                    // Tasks whose ItemIdentifiers is null or empty are filtered out here and keep
                    // their original Items.
                    foreach (var task in job.Tasks.Where(x => x.ItemIdentifiers?.Count > 0))
                    {
                        // Order follows job.Items, not task.ItemIdentifiers. For example,
                        // identifiers [B, A] against job items [A, B, C] give [A, B]. An
                        // identifier with no matching item is silently dropped.
                        task.Items = job.Items.Where(x => task.ItemIdentifiers.Contains(x.UniqueIdentifier)).ToList();
                    }
                }
            }

            // result.SimpleWorkOrder is the same instance as contract.SimpleWorkOrder, so the
            // rebuilt task Items lists are also visible through the contract after this returns.
            return result;
        }

        /// <summary>
        /// Returns an empty list, never null, for missing or empty input, so the save payload
        /// always carries a list.
        /// </summary>
        public IList<PrintOrderItemConfigDto> MapPrintConfiguration(IList<PrintOrderItemConfigModel> items)
        {
            // Null and empty input both yield a new empty list, so MapToDto always sends a
            // PrintConfigItems list.
            if (items == null || items.Count == 0)
                return new List<PrintOrderItemConfigDto>();

            // Each config is copied field by field into a new transfer object, and the input order
            // is kept. The Index values are passed through unchanged, not renumbered.
            return items.Select(x => new PrintOrderItemConfigDto
            {
                Id = x.Id,
                ItemId = x.ItemId,
                Amount = x.Amount,
                Rate = x.Rate,
                Index = x.Index,
                PrintQty = x.PrintQty,
                InternalUniqueId = x.InternalUniqueId,
            }).ToList();
        }

        /// <summary>
        /// This mapping sends the full edit model back for the server to recalculate. Bucket.Value
        /// and Status.Value throw when either is null, so both must be set first.
        /// </summary>
        public SaleOrderFullEditDto MapToDto(SaleOrderModel model)
        {
            // No null check is made on the model. The flat ShipmentDate fields are rebuilt from
            // the nested ShipmentDate, so a model without one sends null dates with
            // TimeFrameType.At. OrderAddresses always holds exactly two entries, shipping then
            // billing, and an entry is null when the model lacks that address. PhoneContactCard is
            // always a new object, even when the model has none, and then its Id and ContactName
            // are null. Notes becomes an empty list rather than null. Print configs are converted
            // through MapPrintConfiguration.
            var result = new SaleOrderFullEditDto
            {
                Id = model.Id,
                CanChangeEstimateType = model.CanChangeEstimateType,
                TermsAndConditions = model.TermsAndConditions,
                Number = model.Number,
                SalesOrderDate = model.SalesOrderDate,
                Customer = model.Customer,
                BasedOnOrder = model.BasedOnOrder,
                ShippingType = model.ShippingType,
                BuyerName = model.BuyerName,
                Country = model.Country,
                ShipmentDate = model.ShipmentDate?.Date,
                ShipmentDateFrom = model.ShipmentDate?.DateFrom,
                ShipmentDateTo = model.ShipmentDate?.DateTo,
                ShipmentDateMessage = model.ShipmentDate?.Message,
                ShipmentDateTimeFrameType = model.ShipmentDate?.TimeFrameType ?? TimeFrameType.At,
                ShippingAddress = model.ShippingAddress,
                CancelDate = model.CancelDate,
                PickupDate = model.PickupDate,
                SubTotal = model.SubTotal,
                TaxRate = model.TaxRate,
                AttachedFilesCount = model.AttachedFilesCount,
                TaxAmount = model.TaxAmount,
                Bucket = model.Bucket.Value,
                SubStatus = model.SubStatus,
                QuotingStatus = model.QuotingStatus,
                Status = model.Status.Value,
                HoldOnReason = model.HoldOnReason,
                HoldOnStatus = model.HoldOnStatus,
                Total = model.Total,
                ExcludedReturnLineIds = model.ExcludedReturnLineIds,
                ExcludedReturnTotal = model.ExcludedReturnTotal,
                ExcludedReturnTaxAmount = model.ExcludedReturnTaxAmount,
                TotalWeight = model.TotalWeight,
                CustomerPO = model.CustomerPO,
                CreatedBy = model.CreatedBy,
                CreatedBasedOnEstimate = model.CreatedBasedOnEstimate,
                CompanyNameSettings = model.CompanyNameSettings,
                SaleOrderPdfTitle = model.SaleOrderPdfTitle,
                ProcessedSaleOrderPdfTitle = model.ProcessedSaleOrderPdfTitle,
                ConsignmentSettings = model.ConsignmentSettings,
                SaleOrderType = model.SaleOrderType,
                IsApprovedByCustomer = model.IsApprovedByCustomer,
                Barcode = model.Barcode,
                OpenUserTasksCount = model.OpenUserTasksCount,
                CompletedUserTasksCount = model.CompletedUserTasksCount,
                CanDelete = model.CanDelete,
                CanVoidOrder = model.CanVoidOrder,
                CanRejectOrder = model.CanRejectOrder,
                CanCloseOrder = model.CanCloseOrder,
                CanCompleteOrder = model.CanCompleteOrder,
                CanUpdateSOData = model.CanUpdateSOData,
                IsNewSaleOrder = model.IsNewSaleOrder,
                CanCreateTenderOrder = model.CanCreateTenderOrder,
                CanSaveAndCloseSaleOrder = model.CanSaveAndCloseSaleOrder,
                HoldOnNotification = model.HoldOnNotification,
                CanAddPayment = model.CanAddPayment,
                CanChangeCustomer = model.CanChangeCustomer,
                OrderDateSettings = model.OrderDateSettings,
                TenderOrderId = model.TenderOrderId,
                ECommerceChannelId = model.ECommerceChannelId,
                IsFromEcp = model.IsFromEcp,
                DiscountAmount = model.DiscountAmount,
                DiscountRate = model.DiscountRate,
                DiscountTaxable = model.DiscountTaxable,
                RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment,
                ShowItemAmountOnWebAndPdf = model.ShowItemAmountOnWebAndPdf,
                HideItemNameOnPdf = model.HideItemNameOnPdf,
                HideItemImageOnPdf = model.HideItemImageOnPdf,
                IsPaymentTermManualOverride = model.IsPaymentTermManualOverride,
                CheckOtherStores = model.CheckOtherStores,
                ShowServiceItems = model.ShowServiceItems,
                ChargeCC = model.ChargeCC,
                DoNotDisplayOnShippingSchedule = model.DoNotDisplayOnShippingSchedule,
                DisallowShipPartially = model.DisallowShipPartially,
                BlindShipping = model.BlindShipping,
                OpenComparePricingOnProcess = model.OpenComparePricingOnProcess,
                ShowOrderTotalOnWebAndPdf = model.ShowOrderTotalOnWebAndPdf,
                IsEstimate = model.IsEstimate,
                UseCustomerAddressOnPo = model.UseCustomerAddressOnPo,
                RequireTruckType = model.RequireTruckType,
                RequireShippingDate = model.RequireShippingDate,
                NoNeedValidateCustomerPoNumber = model.NoNeedValidateCustomerPoNumber,
                CustomerPoRequired = model.CustomerPoRequired,
                CanAddIntoExistingPOFromSOModels = model.CanAddIntoExistingPOFromSOModels ?? new List<AddIntoExistingPurchaseOrderModel>(),
                AutomaticEmailConfirmation = model.AutomaticEmailConfirmation,
                HoldOrder = model.HoldOrder,
                IsPickUpOrder = model.IsPickUpOrder,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>(),
                CheckPriceCostJson = model.CheckPriceCostJson,
                Zone = model.ShippingZone,
                SalesRepresentative = model.SalesRepresentative,
                Brands = model.Brands,
                Categories = model.Categories,
                Labels = model.Labels,
                Warehouse = model.Warehouse,
                AllocationWarehouse = model.AllocationWarehouse,
                SaleOrderRequestedSubStatus = model.SaleOrderRequestedSubStatus,
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                CanConvertToDraft = model.CanConvertToDraft,
                OrderAddresses = new List<OrderAddressDto> { model.OrderShippingAddress, model.OrderBillingAddress },
                WaitingApprovalFromCustomer = model.WaitingApprovalFromCustomer,
                CustomDictionaries = model.CustomDictionaries?.ToList(),
                CustomFields = model.CustomFields?.ToList(),
                TaxItem = model.TaxItem,
                PaymentTerm = model.PaymentTerm,
                PaymentParts = model.PaymentParts,
                Refund = model.Refund,
                Urgent = model.Urgent,
                PrintConfigItems = MapPrintConfiguration(model.PrintOrderItemConfigs),
                RelatedShipOrders = model.RelatedShipOrders,
                HasLinkedClosedQuoteRequests = model.HasLinkedClosedQuoteRequests,
                Driver = model.Driver,
                CashRegisterId = model.CashRegisterId,
                CashRegisterActivityLogId = model.CashRegisterActivityLogId,
                HasLabel = model.HasLabel,
                PhoneContactCard = new CustomerContactCardShortDto
                {
                    Id = model.PhoneContactCard?.Id,
                    ContactName = model.PhoneContactCard?.ContactName
                },
                Payment = _paymentMapper.MapToDto(model.ReceivePayment),
                AmountDue = model.AmountDue,
                LandedOrderLinkedToDocuments = model.LandedOrderLinkedToDocuments,
                AdvanceBillingInvoice = model.AdvanceBillingInvoice,
                HasInvoicedQty = model.HasInvoicedQty,
                HasAdvanceBillingInvoice = model.HasAdvanceBillingInvoice,
                OrderPaymentTermSettings = model.OrderPaymentTermSettings,
                AltSalesReps = model.AltSalesReps,
                PODate = model.PODate,
                OrderChecklist = model.OrderChecklist,
                ShippingMethod = model.ShippingMethod,
                ShippingInstructions = model.ShippingInstructions,
                IsAvailableInStock = model.IsAvailableInStock,
                UniqueId = model.UniqueId,
                DepositPercent = model.DepositPercent,
                DepositAmount = model.DepositAmount,
                DepositPaidAmount = model.DepositPaidAmount,
                RecurringTemplate = model.RecurringTemplate,
            };

            // Truck type is copied into a new NameDto holding only Id and Name. When the model has
            // none, the field is left at its default.
            if (model.TruckType != null)
            {
                result.TruckType = new NameDto
                {
                    Id = model.TruckType.Id,
                    Name = model.TruckType.Name
                };
            }

            // Expenses are mapped only when present. Otherwise the transfer field keeps its
            // default instead of becoming an empty array.
            if (model.Expenses != null)
            {
                result.Expenses = _saleOrderItemMapper.Map(model.Expenses).ToArray();
            }

            // TruckType and Expenses are set only by the conditional blocks above. Every other
            // field comes from the initializer.
            return result;
        }

        /// <summary>
        /// Returns the contract's own address of the requested type when one exists. Otherwise it
        /// builds a placeholder so the model always has an address object to bind to. For
        /// duplicates of the same type, the first wins.
        /// </summary>
        private OrderAddressDto MapAddress(SaleOrderFullEditDto contract, AddressType addressType)
        {
            // A null OrderAddresses list makes existingAddress null, which leads to the
            // placeholder path, the same as when no address of the requested type is found.
            var existingAddress = contract.OrderAddresses?.FirstOrDefault(x => x.AddressType == addressType);
            // The contract's own address object is returned, not a copy, so edits made through the
            // model's address also change the contract's list entry.
            if (existingAddress != null)
                return existingAddress;

            // Only the name, owner type, address type and phones are filled on the placeholder.
            // Every other field keeps the OrderAddressDto default, so the UI starts from an empty
            // address.
            var address = new OrderAddressDto();

            // The buyer name is preferred over the customer display name, and null is allowed when
            // both are missing. The phone fields come from the phone contact card and stay null
            // without one.
            address.Name = contract.BuyerName ?? contract.Customer?.DisplayName;
            address.EntityType = BusinessObjectType.SaleOrder;
            address.AddressType = addressType;
            address.Phone = contract.PhoneContactCard?.Phone;
            address.Phone2 = contract.PhoneContactCard?.Phone2;

            return address;
        }

        /// <summary>
        /// The caller supplies the customer-description flag because it is not part of the model.
        /// The owner type is always set to sale-order line descriptions.
        /// </summary>
        public OrderDescriptionDto Map(OrderDescriptionModel model, bool isCustomerDescriptionSet)
        {
            // No null check is made on the model. Its Text becomes Description, and the formatting
            // flags and ShowAsDefault are copied unchanged.
            return new OrderDescriptionDto
            {
                Id = model.Id,
                DescriptionType = model.DescriptionType,
                Description = model.Text,
                EntityType = BusinessObjectType.SaleOrderItem,
                IsCustomerDescriptionSet = isCustomerDescriptionSet,
                ShowAsDefault = model.ShowAsDefault,
                Bold = model.Bold,
                Italic = model.Italic,
                Underlined = model.Underlined
            };
        }

        /// <summary>
        /// Copies five fields of one log entry and does no null check on the contract.
        /// </summary>
        public AcknowledgementLogModel MapAcknowledgementLog(AcknowledgementLogDto contract)
        {
            return new AcknowledgementLogModel()
            {
                Id = contract.Id,
                Message = contract.Message,
                UserName = contract.UserName,
                ActionType = contract.ActionType,
                CreateDate = contract.CreateDate,
            };
        }

        /// <summary>
        /// Builds the save request. Related objects are mostly sent as ids (customer, payment term,
        /// tax item, zone, carrier and so on), so a null object sends a null id. Bucket.Value and
        /// Status.Value require both to be set.
        /// </summary>
        public SaveSaleOrderDto Map(SaleOrderModel model)
        {
            // No null check is made on the model. Sale order and shipment dates pass through
            // ToSpecifyKind before they are sent. Contact cards without an Id are left out of
            // CustomerContactCardIds, so ids [5, null, 9] send [5, 9]. Email comes from the first
            // card with a non-empty email. A null ContactCards list sends null for both. Notes
            // becomes null when the model has none, unlike MapToDto, which sends an empty list.
            // Warehouse and ShippingMethod are sent both as an id and as the full object.
            var result = new SaveSaleOrderDto()
            {
                Id = model.Id,
                CustomerId = model.Customer?.Id,
                ECommerceChannelId = model.ECommerceChannelId,
                AssignEcommerceChannelToCustomer = model.AssignEcommerceChannelToCustomer,
                Number = model.Number,
                SalesOrderDate = model.SalesOrderDate?.ToSpecifyKind(),
                ShipmentDate = model.ShipmentDate?.Date?.ToSpecifyKind(),
                ShipmentDateFrom = model.ShipmentDate?.DateFrom?.ToSpecifyKind(),
                ShipmentDateTo = model.ShipmentDate?.DateTo?.ToSpecifyKind(),
                ShipmentDateMessage = model.ShipmentDate?.Message,
                ShipmentDateTimeFrameType = model.ShipmentDate?.TimeFrameType ?? TimeFrameType.At,
                CancelDate = model.CancelDate,
                PickupDate = model.PickupDate,
                ShipToId = model.AddressModel?.Id,
                ShippingTypeId = model.ShippingType?.Id,
                Country = model.Country,
                BuyerName = model.BuyerName,
                ShippingAddress = model.ShippingAddress,
                TermsAndConditions = model.TermsAndConditions,
                SubTotal = model.SubTotal,
                TaxAmount = model.TaxAmount,
                TaxRate = model.TaxRate,
                TaxItemId = model.TaxItem?.Id,
                Total = model.Total,
                Bucket = model.Bucket.Value,
                Status = model.Status.Value,
                CustomerContactCardIds = model.ContactCards?.Where(c => c.Id.HasValue).Select(c => c.Id.Value).ToArray(),
                Email = model.ContactCards?.FirstOrDefault(c => !string.IsNullOrEmpty(c.Email))?.Email,
                CustomerPO = model.CustomerPO,
                SaleOrderType = model.SaleOrderType,
                PaymentTermId = model.PaymentTerm?.Id,
                SalesRepresentativeId = model.SalesRepresentative?.Id,
                TruckTypeId = model.TruckType?.Id,
                DiscountAmount = model.DiscountAmount,
                DiscountTaxable = model.DiscountTaxable,
                DiscountRate = model.DiscountRate,
                RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment,
                ShowItemAmountOnWebAndPdf = model.ShowItemAmountOnWebAndPdf,
                HideItemNameOnPdf = model.HideItemNameOnPdf,
                HideItemImageOnPdf = model.HideItemImageOnPdf,
                IsPaymentTermManualOverride = model.IsPaymentTermManualOverride,
                CheckOtherStores = model.CheckOtherStores,
                ShowServiceItems = model.ShowServiceItems,
                ChargeCC = model.ChargeCC,
                DoNotDisplayOnShippingSchedule = model.DoNotDisplayOnShippingSchedule,
                DisallowShipPartially = model.DisallowShipPartially,
                BlindShipping = model.BlindShipping,
                OpenComparePricingOnProcess = model.OpenComparePricingOnProcess,
                ShowOrderTotalOnWebAndPdf = model.ShowOrderTotalOnWebAndPdf,
                UseCustomerAddressOnPo = model.UseCustomerAddressOnPo,
                HoldOrder = model.HoldOrder,
                IsPickUpOrder = model.IsPickUpOrder,
                AutomaticEmailConfirmation = model.AutomaticEmailConfirmation,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                ZoneId = model.ShippingZone?.Id,
                CheckPriceCostJson = model.CheckPriceCostJson,
                WarehouseId = model.Warehouse?.Id,
                Warehouse = model.Warehouse,
                AllocationWarehouseId = model.AllocationWarehouse?.Id,
                Brands = model.Brands,
                Categories = model.Categories,
                Labels = model.Labels,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                TotalWeight = model.TotalWeight,
                OrderAddresses = model.OrderShippingAddress == null ? new List<OrderAddressDto>() : new List<OrderAddressDto>() { model.OrderShippingAddress },
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                RequestDelivery = model.RequestDelivery,
                InventoryStatus = model.InventoryStatus,
                UserId = model.User?.Id,
                CarrierId = model.Carrier?.Id,
                Urgent = model.Urgent,
                Driver = model.Driver,
                OverrideOnHold = model.OverrideOnHold,
                InternalUniqueId = model.InternalUniqueId,
                CashRegisterId = model.CashRegisterId,
                CashRegisterActivityLogId = model.CashRegisterActivityLogId,
                DiscountCampaignId = model.DiscountCampaignId,
                LandedOrderLinkedToDocuments = model.LandedOrderLinkedToDocuments,
                AdvanceBillingInvoice = model.AdvanceBillingInvoice,
                POSInvoiceDate = model.POSInvoiceDate,
                DateOfShipping = model.DateOfShipping,
                OrderPaymentTermSettings = model.OrderPaymentTermSettings,
                AltSalesReps = model.AltSalesReps,
                PODate = model.PODate,
                SplitShipping = model.SplitShipping,
                SaleOrderSplitShippingInfo = model.SaleOrderSplitShippingInfo,
                OrderChecklistId = model.OrderChecklist?.Id,
                ShippingMethodId = model.ShippingMethod?.Id,
                ShippingMethod = model.ShippingMethod,
                ShippingInstructions = model.ShippingInstructions,
                SplittedFromId = model.SplittedFromId,
            };

            // This replaces the OrderAddresses list set in the initializer above, so the
            // initializer value never reaches the caller. The list keeps shipping first and
            // billing second, and each is added only when present, so an order with neither sends
            // an empty list.
            result.OrderAddresses = new List<OrderAddressDto>();

            if (model.OrderShippingAddress != null)
            {
                result.OrderAddresses.Add(model.OrderShippingAddress);
            }

            if (model.OrderBillingAddress != null)
            {
                result.OrderAddresses.Add(model.OrderBillingAddress);
            }

            // Expenses are handled the same way as in MapToDto. They are mapped through the item
            // mapper only when present, and otherwise the field keeps its default.
            if (model.Expenses != null)
            {
                result.Expenses = _saleOrderItemMapper.Map(model.Expenses).ToArray();
            }

            // A phone contact that is a group is sent only as its id in PhoneContactGroupId. A
            // single contact is sent as a full contact card. Exactly one of the two fields is set,
            // and neither is set when there is no phone contact.
            if (model.PhoneContactCard != null)
            {
                if (model.PhoneContactCard.IsGroup)
                {
                    result.PhoneContactGroupId = model.PhoneContactCard.Id;
                }
                else
                {
                    result.PhoneContactCard = _customerMapper.MapContactCard(model.PhoneContactCard);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a list row. A null Notes collection leaves OrderNote null. Otherwise the first note
        /// of the order-note type supplies the text.
        /// </summary>
        public SaleOrderListItemModel Map(SaleOrderListItemDto contract)
        {
            // No null check is made on the contract. PurchaseOrders and OpenUserTasks go through
            // the Map overload that matches their element type. A null PurchaseOrders stays null,
            // while a null OpenUserTasks or LineAttentionDetails becomes an empty list. Notes is
            // passed by reference, and OrderNote takes the text of the first order-type note, so a
            // list with only other note types leaves OrderNote null. Scheduling bucket counts pass
            // through MapShipOrderSchedulingBuckets, which never returns null.
            var result = new SaleOrderListItemModel
            {
                Amount = contract.Amount,
                TotalQty = contract.TotalQty,
                TaxAmount = contract.TaxAmount,
                CustomerName = contract.CustomerName,
                CustomerDisplayName = contract.CustomerDisplayName,
                CustomerPONumber = contract.CustomerPONumber,
                CustomerPhone = contract.CustomerPhone,
                Barcode = contract.Barcode,
                WarehouseName = contract.WarehouseName,
                WarehouseNames = contract.WarehouseNames,
                Id = contract.Id,
                OrderNumber = contract.OrderNumber,
                CreateDate = contract.CreateDate,
                OrderDate = contract.OrderDate,
                DateOfProcessing = contract.DateOfProcessing,
                ShippingDate = contract.ShippingDate,
                CancelDate = contract.CancelDate,
                Bucket = contract.Bucket,
                Status = contract.Status,
                PreHoldStatus = contract.PreHoldStatus,
                NegativeInventorySubStatus = contract.NegativeInventorySubStatus,
                InventoryStatus = contract.InventoryStatus,
                SubStatus = contract.SubStatus,
                ECommerceSubStatus = contract.ECommerceSubStatus,
                OriginalHoldOnReason = contract.OriginalHoldOnReason,
                HoldOnStatus = contract.HoldOnStatus,
                HoldOrderStatus = contract.HoldOrderStatus,
                HasHoldOnShipOrders = contract.HasHoldOnShipOrders,
                LinkedShipOrderHoldOnReason = contract.LinkedShipOrderHoldOnReason,
                QuotingStatus = contract.QuotingStatus,
                HoldOnReason = contract.HoldOnReason,
                RestrictionInfo = contract.RestrictionInfo,
                ManualHoldOnReasonText = contract.ManualHoldOnReasonText,
                CustomerId = contract.CustomerId,
                PrepaymentAmount = contract.PrepaymentAmount,
                HoldOrder = contract.HoldOrder,
                IsApprovedByCustomer = contract.IsApprovedByCustomer,
                DepositDue = contract.DepositDue,
                OpenBalance = contract.OpenBalance,
                PaymentAmount = contract.PaymentAmount,
                Brands = contract.Brands,
                AltSalesReps = contract.AltSalesReps,
                HaveCurrency = contract.HaveCurrency,
                Categories = contract.Categories,
                Labels = contract.Labels,
                SaleOrderRequestedSubStatus = contract.SaleOrderRequestedSubStatus,
                UserName = contract.UserName,
                AssignedUser = contract.AssignedUser,

                PurchaseOrders = contract.PurchaseOrders?.Select(Map).ToList(),
                OpenUserTasksCount = contract.OpenUserTasksCount,
                OpenUserTasks = contract.OpenUserTasks?.Select(Map).ToList() ?? new List<NameModel>(),
                LastExpectedDate = contract.LastExpectedDate,
                TotalWithoutTax = contract.TotalWithoutTax,
                SaleOrderType = contract.SaleOrderType,
                UnRead = contract.UnRead,
                OrderAddresses = contract.OrderAddresses,
                Notes = contract.Notes,
                SalesRepresentative = contract.SalesRepresentative,
                PaymentTerm = contract.PaymentTerm,
                ShippingZoneName = contract.ShippingZoneName,
                OrderNote = contract.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order)?.Text,
                ContainsReturn = contract.ContainsReturn,
                FullReturn = contract.FullReturn,
                Aging = contract.Aging,
                BalanceToShip = contract.BalanceToShip,
                QtyToShip = contract.QtyToShip,
                ShippedInvoicedQty = contract.ShippedInvoicedQty,
                ShippedInvoicedAmount = contract.ShippedInvoicedAmount,
                NotShippedInvoicedAmount = contract.NotShippedInvoicedAmount,
                HasDeliveryItems = contract.HasDeliveryItems,
                HasPickUpItems = contract.HasPickUpItems,
                RowsCount = contract.RowsCount,
                LastEmailDate = contract.LastEmailDate,
                EmailScheduleDate = contract.EmailScheduleDate,
                IsFailedEmail = contract.IsFailedEmail,
                LastSmsDate = contract.LastSmsDate,
                CanCloseOrder = contract.CanCloseOrder,
                RecurringOrder = contract.RecurringOrder,
                TagId = contract.TagId,
                TagName = contract.TagName,
                TagColor = contract.TagColor,
                TagHighlightColor = contract.TagHighlightColor,
                AttentionNeededReasonId = contract.AttentionNeededReasonId,
                AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
                AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                AttentionNeededUserName = contract.AttentionNeededUserName,
                HasLineAttentionNeeded = contract.HasLineAttentionNeeded,
                LineAttentionDetails = contract.LineAttentionDetails ?? new List<DocumentItemAttentionLineModel>(),
                ShipOrderSchedulingBuckets = MapShipOrderSchedulingBuckets(contract.ShipOrderSchedulingBucketCounts)
            };

            // Every list-row field is set in the initializer. No step runs after it.
            return result;
        }

        /// <summary>
        /// Converts the server's per-bucket counts into the client's bucket rows. The result is
        /// never null.
        /// </summary>
        private IList<SaleOrderShipOrderBucketModel> MapShipOrderSchedulingBuckets(IList<ShipOrderSchedulingBucketCountDto> counts)
        {
            // Null and empty input both return a new empty list, so the list row always has a
            // collection to bind.
            if (counts == null || counts.Count == 0)
                return new List<SaleOrderShipOrderBucketModel>();

            // Bucket values the client enum does not define are dropped instead of being cast to
            // an unnamed value. The rows are then sorted by the presentation display order, not by
            // the order the server sent.
            return counts
                .Where(x => Enum.IsDefined(typeof(ShipOrderSchedulingBucket), x.Bucket))
                .Select(x => new SaleOrderShipOrderBucketModel
                {
                    Bucket = (ShipOrderSchedulingBucket)x.Bucket,
                    Count = x.Count
                })
                .OrderBy(x => ShipOrderSchedulingBucketPresentation.DisplayOrder(x.Bucket))
                .ToList();
        }

        /// <summary>
        /// A null NameDto maps to a null NameModel so optional references stay absent.
        /// </summary>
        public NameModel Map(NameDto dto)
        {
            // Map(NameDto) is also the overload that the list-row mapping uses through method
            // groups, so null elements in those lists become null entries, not exceptions.
            if (dto == null)
                return null;

            // Which fields are taken from the dto is decided by the NameModel constructor.
            return new NameModel(dto);
        }

        /// <summary>
        /// No null check is made on the contract. Only the hold flag and the optional bucket are
        /// carried over.
        /// </summary>
        public SaleOrderRelatedShipOrderInfoModel Map(SaleOrderRelatedShipOrderInfoDto contract)
        {
            var result = new SaleOrderRelatedShipOrderInfoModel
            {
                IsHoldOnRelatedShipOrder = contract.IsHoldOnRelatedShipOrder
            };

            // The bucket is cast only when a value is present. Otherwise the model keeps its
            // default.
            if (contract.RelatedShipOrderBucket.HasValue)
            {
                // Unlike the scheduling-bucket helper, this cast does not check Enum.IsDefined. An
                // integer outside ShipOrderBucket's named values is kept as an unnamed enum value
                // instead of being dropped.
                result.RelatedShipOrderBucket = (ShipOrderBucket)contract.RelatedShipOrderBucket.Value;
            }

            return result;
        }
    }
}
