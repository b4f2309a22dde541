/*
 * Converts purchase order data in both directions between the server's transfer objects and the
 * client's models. It covers a full order, its save and update contracts, list rows, hold info,
 * short references, a reorder suggestion filter and spreadsheet rows for bulk creation. Reading an
 * order goes through Map(PurchaseOrderDto), which rebuilds the nested date models and fills both
 * order addresses through MapAddress. Writing goes through Map with linkItemsToVendor for a full
 * save, MapNotClosed for an update of a saved order, or MapToDto for the transfer shape. Notes in
 * every direction are handed to the one OrderNoteMapper given to the constructor, which is the
 * class's only state, so its methods can be called in any order.
 */
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.Save;
using OMS.Models.Shared.Vendor.ContactCard;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Models.Address;

namespace OMS.Remote.Mappers.PurchaseOrder
{
    /// <summary>
    /// Converts purchase order data between server transfer objects and client models. Notes are
    /// converted through the injected note mapper.
    /// </summary>
    public class PurchaseOrderMapper
    {
        /// <summary>
        /// The only state the class holds, and it is never reassigned after construction. Every
        /// note conversion in Map, MapNotClosed, Map(PurchaseOrderDto) and MapToDto goes through
        /// it, so that mapper alone decides how notes look on either side.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;

        /// <summary>
        /// Stores the note mapper as given, without a null check, so a null argument is not caught
        /// at construction.
        /// </summary>
        public PurchaseOrderMapper(OrderNoteMapper orderNoteMapper)
        {
            _orderNoteMapper = orderNoteMapper;
        }

        /// <summary>
        /// Picks the address of one type out of the order's address list and is called by
        /// Map(PurchaseOrderDto) once for shipping and once for billing. OrderAddresses itself must
        /// not be null, because FirstOrDefault is called on it directly. Because a placeholder is
        /// returned when nothing matches, an order read from the server and then passed to Map,
        /// MapNotClosed or MapToDto always sends two addresses, even if the server sent none. In
        /// that case the placeholder has EntityType None and only the vendor name and address type
        /// filled in.
        /// </summary>
        private OrderAddressDto MapAddress(PurchaseOrderDto contract, AddressType addressType)
        {
            // Only the first address of the requested type is used; any later duplicates of that
            // type are ignored.
            var address = contract.OrderAddresses.FirstOrDefault(x => x.AddressType == addressType);

            // When the order has no address of this type, a placeholder is built with the vendor
            // name, or null when there is no vendor. Callers therefore always get an address
            // object and never null.
            return address ?? new OrderAddressDto {
                Name = contract.Vendor?.Name,
                EntityType = BusinessObjectType.None,
                AddressType = addressType,
            };
        }

        /// <summary>
        /// Dates pass through ToSpecifyKind before sending. A missing expected or confirmed date
        /// still sends TimeFrameType.At. linkItemsToVendor is not part of the model and comes
        /// only from the caller.
        /// </summary>
        public PurchaseOrderContract Map(OMS.Domain.Models.PurchaseOrders.PurchaseOrderModel model, bool linkItemsToVendor)
        {
            // Builds the full save contract field by field. Brands and Categories are copied into
            // new lists with ToList, so later changes to the model's lists do not alter the
            // contract, and a null list stays null. Contact cards go through the private
            // short-contact Map overload, and notes go one by one through the note mapper.
            // OrderAddresses always holds two entries, shipping first and billing second, and an
            // entry is null when that model address is null. Vendor, Warehouse, TruckType,
            // ShippingZone, PaymentTerm and OrderChecklist are reduced to their Id, which is null
            // when the object is missing.
            var contract = new PurchaseOrderContract
            {
                Id = model.Id,
                PONumber = model.Number,
                VendorId = model.Vendor?.Id,
                VendorPONumber = model.VendorPONumber,
                VendorBillingAddress = model.VendorBillingAddress,
                PODate = model.PODate?.ToSpecifyKind(),
                WarehouseId = model.Warehouse?.Id,

                ExpectedDate = model.ExpectedDate?.Date?.ToSpecifyKind(),
                ExpectedDateFrom = model.ExpectedDate?.DateFrom?.ToSpecifyKind(),
                ExpectedDateTo = model.ExpectedDate?.DateTo?.ToSpecifyKind(),
                ExpectedDateMessage = model.ExpectedDate?.Message,
                ExpectedTimeFrameType = model.ExpectedDate?.TimeFrameType ?? TimeFrameType.At,

                ConfirmedDate = model.ConfirmedDate?.Date?.ToSpecifyKind(),
                ConfirmedDateFrom = model.ConfirmedDate?.DateFrom?.ToSpecifyKind(),
                ConfirmedDateTo = model.ConfirmedDate?.DateTo?.ToSpecifyKind(),
                ConfirmedDateMessage = model.ConfirmedDate?.Message,
                ConfirmedTimeFrameType = model.ConfirmedDate?.TimeFrameType ?? TimeFrameType.At,

                CancelDate = model.CancelDate?.ToSpecifyKind(),
                Total = model.Total,
                TermsAndConditions = model.TermsAndConditions,
                RequireVendorAcknowledgment = model.RequireVendorAcknowledgment,
                SendEmailWithPrices = model.SendEmailWithPrices,
                DisplayOnPoPdfCustomerNameFromLinkedSo = model.DisplayOnPoPdfCustomerNameFromLinkedSo,
                DisplayExpensesOnPDF = model.DisplayExpensesOnPDF,
                ShowOrderTotalOnPurchaseOrderPdf = model.ShowOrderTotalOnPurchaseOrderPdf,
                ShowItemAmountOnPurchaseOrderPdf = model.ShowItemAmountOnPurchaseOrderPdf,
                AutomaticEmailConfirmation = model.AutomaticEmailConfirmation,
                IsDropShip = model.IsDropShip,
                TruckTypeId = model.TruckType?.Id,
                ShippingZoneId = model.ShippingZone?.Id,
                ShippingZoneManuallySet = model.ShippingZoneManuallySet,
                RequestedPickupDate = model.RequestedPickupDate,
                VendorContacts = model.ContactCards?.Select(Map).ToArray(),
                ShippingAddress = model.ShippingAddress,
                UpdateVendorListCost = model.UpdateVendorListCost,
                Brands = model.Brands?.ToList(),
                Categories = model.Categories?.ToList(),
                PaymentTermId = model.PaymentTerm?.Id,

                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                DueDate = model.DueDate,
                Consignment = model.Consignment,
                Labels = model.Labels,
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                OrderPaymentTermSettings = model.OrderPaymentTermSettings,
                OrderAddresses = new List<OrderAddressDto> { model.OrderShippingAddress, model.OrderBillingAddress },
                BasedOnPurchaseOrderId = model.BasedOnPurchaseOrderId,
                TotalWeight = model.TotalWeight,
                OrderChecklistId = model.OrderChecklist?.Id,
                ChecklistOnlyForReceipt = model.ChecklistOnlyForReceipt,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                LinkItemsToVendor = linkItemsToVendor
            };

            // No validation runs before the contract is returned, so fields the model lacks are
            // simply sent as null.
            return contract;
        }

        /// <summary>
        /// Only the short contact fields are carried; the order refers to contacts by Id.
        /// </summary>
        private VendorContactCardShortDto Map(VendorContactCardShortModel model)
        {
            // Called from Map, MapNotClosed and MapToDto through Select(Map), where overload
            // resolution picks this method from the element type. There is no null check, so a
            // null entry in ContactCards would throw when it is dereferenced here.
            return new VendorContactCardShortDto
            {
                Id = model.Id,
                Email = model.Email,
                ContactName = model.ContactName,
                Title = model.Title,
            };
        }

        /// <summary>
        /// Fills a contract that is separate from the full save contract and has its own copy of
        /// the field list. A field added to Map above is therefore not sent on this path unless it
        /// is added here as well. The ToSpecifyKind date handling, the TimeFrameType.At fallback,
        /// the two-entry OrderAddresses list with shipping first and the caller-supplied
        /// linkItemsToVendor all match Map.
        /// </summary>
        public UpdateNotClosedPurchaseOrderContract MapNotClosed(PurchaseOrderModel model, bool linkItemsToVendor)
        {
            // Id.Value throws when the model has no Id, so this update path only works for an
            // order that has already been saved. This contract has no vendor, PO number, total or
            // drop-ship fields. The model's ShippingAddress is sent as WarehouseBillingAddress.
            var contract = new UpdateNotClosedPurchaseOrderContract
            {
                Id = model.Id.Value,

                ExpectedDate = model.ExpectedDate?.Date?.ToSpecifyKind(),
                ExpectedDateFrom = model.ExpectedDate?.DateFrom?.ToSpecifyKind(),
                ExpectedDateTo = model.ExpectedDate?.DateTo?.ToSpecifyKind(),
                ExpectedDateMessage = model.ExpectedDate?.Message,
                ExpectedTimeFrameType = model.ExpectedDate?.TimeFrameType ?? TimeFrameType.At,
                ConfirmedDate = model.ConfirmedDate?.Date?.ToSpecifyKind(),
                ConfirmedDateFrom = model.ConfirmedDate?.DateFrom?.ToSpecifyKind(),
                ConfirmedDateTo = model.ConfirmedDate?.DateTo?.ToSpecifyKind(),
                ConfirmedDateMessage = model.ConfirmedDate?.Message,
                ConfirmedTimeFrameType = model.ConfirmedDate?.TimeFrameType ?? TimeFrameType.At,
                CancelDate = model.CancelDate?.ToSpecifyKind(),
                TermsAndConditions = model.TermsAndConditions,
                SendEmailWithPrices = model.SendEmailWithPrices,
                DisplayOnPoPdfCustomerNameFromLinkedSo = model.DisplayOnPoPdfCustomerNameFromLinkedSo,
                DisplayExpensesOnPDF = model.DisplayExpensesOnPDF,
                ShowOrderTotalOnPurchaseOrderPdf = model.ShowOrderTotalOnPurchaseOrderPdf,
                ShowItemAmountOnPurchaseOrderPdf = model.ShowItemAmountOnPurchaseOrderPdf,
                AutomaticEmailConfirmation = model.AutomaticEmailConfirmation,
                RequireVendorAcknowledgment = model.RequireVendorAcknowledgment,
                TruckTypeId = model.TruckType?.Id,
                ShippingZoneId = model.ShippingZone?.Id,
                ShippingZoneManuallySet = model.ShippingZoneManuallySet,
                RequestedPickupDate = model.RequestedPickupDate,
                DueDate = model.DueDate,
                PODate = model.PODate?.ToSpecifyKind(),
                VendorPONumber = model.VendorPONumber,
                VendorContacts = model.ContactCards?.Select(Map).ToArray(),
                WarehouseId = model.Warehouse?.Id,
                WarehouseBillingAddress = model.ShippingAddress,
                UpdateVendorListCost = model.UpdateVendorListCost,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToArray(),
                Brands = model.Brands?.ToList(),
                Categories = model.Categories?.ToList(),
                PaymentTermId = model.PaymentTerm?.Id,
                Consignment = model.Consignment,
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                OrderPaymentTermSettings = model.OrderPaymentTermSettings,
                OrderAddresses = new List<OrderAddressDto> { model.OrderShippingAddress, model.OrderBillingAddress },
                BasedOnPurchaseOrderId = model.BasedOnPurchaseOrderId,
                TotalWeight = model.TotalWeight,
                Labels = model.Labels,
                OrderChecklistId = model.OrderChecklist?.Id,
                ChecklistOnlyForReceipt = model.ChecklistOnlyForReceipt,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                LinkItemsToVendor = linkItemsToVendor
            };

            // As in Map, nothing is checked before the contract is returned.
            return contract;
        }

        /// <summary>
        /// Builds the client model from an order read from the server. An expected or confirmed
        /// date model is created only when the matching main date has a value. For example, a
        /// contract with ExpectedDateFrom and ExpectedDateTo but no ExpectedDate gives a null
        /// ExpectedDate, and the range, message and time frame are dropped. IsDraft is derived and
        /// is true only when Status is Draft. Notes use the note mapper's overload that takes
        /// BusinessObjectType.None. Vendor, ContactCards, TruckType, CustomerHoldOnInfo, ItemsTotal
        /// and ExpensesTotal are not set by this method.
        /// </summary>
        public PurchaseOrderModel Map(PurchaseOrderDto contract)
        {
            // OpenBalance is clamped so a negative server value shows as 0. MapToDto sends the
            // clamped value back, not the original. Notes is never null here: a missing list
            // becomes an empty observable collection. Both order addresses come from MapAddress,
            // so neither is null.
            var model = new PurchaseOrderModel
            {
                Id = contract.Id,
                RelatedOrderState = contract.RelatedOrderState,
                IsDraft = contract.Status == PurchaseOrderStatus.Draft,
                Number = contract.PONumber,
                CompanyNameFromSettings = contract.CompanyNameSettings,
                VendorPONumber = contract.VendorPONumber,
                VendorBillingAddress = contract.VendorBillingAddress,
                PODate = contract.PODate,
                ExpectedDate = contract.ExpectedDate.HasValue ? new OrderDateModel
                {
                    Date = contract.ExpectedDate,
                    DateFrom = contract.ExpectedDateFrom,
                    DateTo = contract.ExpectedDateTo,
                    Message = contract.ExpectedDateMessage,
                    TimeFrameType = contract.ExpectedDateTimeFrameType,
                } : null,
                PaidAmount = contract.PaidAmount,
                OpenBalance = contract.OpenBalance < 0 ? 0.0M : contract.OpenBalance,
                WriteOffAmount = contract.WriteOffAmount,
                Total = contract.Total,
                TermsAndConditions = contract.TermsAndConditions,
                IsDropShip = contract.IsDropShip,
                ShippingAddress = contract.ShippingAddress,
                Status = contract.Status,
                PurchaseOrderBucket = contract.Bucket,
                HoldOnReason = contract.HoldOnReason,
                HoldOnStatus = contract.HoldOnStatus,
                OpenUserTasksCount = contract.OpenUserTasksCount,
                CompletedUserTasksCount = contract.CompletedUserTasksCount,
                CanChangeTruckType = contract.CanChangeTruckType,
                ShippingZone = contract.ShippingZone,
                ShippingZoneManuallySet = contract.ShippingZoneManuallySet,
                RequestedPickupDate = contract.RequestedPickupDate,
                CanChangeExpectedDate = contract.CanChangeExpectedDate,
                ConfirmedDate = contract.ConfirmedDate.HasValue ? new OrderDateModel
                {
                    Date = contract.ConfirmedDate,
                    DateFrom = contract.ConfirmedDateFrom,
                    DateTo = contract.ConfirmedDateTo,
                    Message = contract.ConfirmedDateMessage,
                    TimeFrameType = contract.ConfirmedDateTimeFrameType,
                } : null,
                CancelDate = contract.CancelDate,
                SendEmailWithPrices = contract.SendEmailWithPrices,
                DisplayOnPoPdfCustomerNameFromLinkedSo = contract.DisplayOnPoPdfCustomerNameFromLinkedSo,
                DisplayExpensesOnPDF = contract.DisplayExpensesOnPDF,
                ShowOrderTotalOnPurchaseOrderPdf = contract.ShowOrderTotalOnPurchaseOrderPdf,
                ShowItemAmountOnPurchaseOrderPdf = contract.ShowItemAmountOnPurchaseOrderPdf,
                AutomaticEmailConfirmation = contract.AutomaticEmailConfirmation,
                RequireVendorAcknowledgment = contract.RequireVendorAcknowledgment,
                SubStatus = contract.SubStatus,
                CanChangeShipTo = contract.CanChangeShipTo,
                Barcode = contract.Barcode,
                RequireTruckType = contract.RequireTruckType,
                RequireShippingDate = contract.RequireShippingDate,
                Warehouse = contract.Warehouse,
                CreatedBy = contract.CreatedBy,
                CreatedById = contract.CreatedById,
                PaymentTerm = contract.PaymentTerm,
                Brands = contract.Brands?.ToList(),
                Categories = contract.Categories?.ToList(),
                Notes = new System.Collections.ObjectModel.ObservableCollection<OrderNoteModel>(contract.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.None)) ?? new List<OrderNoteModel>()),
                AddressFromSaleOrder = contract.AddressFromSaleOrder,
                DueDate = contract.DueDate,
                Consignment = contract.Consignment,
                Currency = contract.Currency,
                ExchangeRate = contract.ExchangeRate,
                DepositAmount = contract.DepositAmount,
                DepositPercent = contract.DepositPercent,
                HasLinkedSaleOrders = contract.HasLinkedSaleOrders,
                LandedCostWasAdded = contract.LandedCostWasAdded,
                OrderPaymentTermSettings = contract.OrderPaymentTermSettings,
                DraftItemReceiptShortInfo = contract.DraftItemReceiptShortInfo,
                OrderShippingAddress = MapAddress(contract, AddressType.ShippingAddress),
                OrderBillingAddress = MapAddress(contract, AddressType.Billing),
                HasClt = contract.HasClt,
                CanCreateSaleOrderFromPo = contract.CanCreateSaleOrderFromPo,
                CanConvertToDraft = contract.CanConvertToDraft,
                TotalWeight = contract.TotalWeight,
                Labels = contract.Labels,
                OrderChecklist = contract.OrderChecklist,
                

                ChecklistOnlyForReceipt = contract.ChecklistOnlyForReceipt,

                CustomDataInfoModel = contract.CustomDataInfoModel,
                CustomDictionaries = contract.CustomDictionaries,
                CustomFields = contract.CustomFields,
                BasedOnPurchaseOrderId = contract.BasedOnPurchaseOrderId,
                TagId = contract.TagId,
                TagName = contract.TagName,
                TagColor = contract.TagColor,
                TagHighlightColor = contract.TagHighlightColor,
                AttentionNeededReasonId = contract.AttentionNeededReasonId,
                AttentionNeededReasonName = contract.AttentionNeededReasonName,
                AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
                AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                AttentionNeededUserName = contract.AttentionNeededUserName,
                CreatedFromShippingRouteId = contract.CreatedFromShippingRouteId,
                CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber
            };

            // Brands, Categories and Notes on the returned model are new collections created
            // above, so editing them does not touch the contract's lists.
            return model;
        }

        /// <summary>
        /// Converts the model back into the transfer shape. Unlike the save contracts, dates are
        /// passed as stored without ToSpecifyKind. Ids such as VendorId, WarehouseId and
        /// PaymentTermId are taken from the nested objects and are null when those objects are
        /// missing.
        /// </summary>
        public PurchaseOrderDto MapToDto(PurchaseOrderModel model)
        {
            // Sends the model back without undoing every step of Map(PurchaseOrderDto). A null
            // ExpectedDate or ConfirmedDate model sends all of its date fields as null with the
            // time frame set to TimeFrameType.At. Several fields that the read path copies are
            // left out here: RelatedOrderState, VendorBillingAddress, WriteOffAmount,
            // ShippingAddress, DepositAmount, DepositPercent, Labels, CustomDataInfoModel, and the
            // tag, attention-needed and shipping-route fields. A read followed by this method
            // therefore drops them. Notes use the note mapper's single-argument overload.
            var contract = new PurchaseOrderDto
            {
                Id = model.Id,
                PONumber = model.Number,
                CompanyNameSettings = model.CompanyNameFromSettings,
                VendorPONumber = model.VendorPONumber,
                PODate = model.PODate,
                ExpectedDate = model.ExpectedDate?.Date,
                ExpectedDateTimeFrameType = model.ExpectedDate?.TimeFrameType ?? TimeFrameType.At,
                ExpectedDateFrom = model.ExpectedDate?.DateFrom,
                ExpectedDateMessage = model.ExpectedDate?.Message,
                ExpectedDateTo = model.ExpectedDate?.DateTo,
                PaidAmount = model.PaidAmount,
                OpenBalance = model.OpenBalance,
                Total = model.Total,
                ItemsTotal = model.ItemsTotal,
                ExpensesTotal = model.ExpensesTotal,
                TermsAndConditions = model.TermsAndConditions,
                IsDropShip = model.IsDropShip,
                Status = model.Status,
                Bucket = model.PurchaseOrderBucket,
                HoldOnReason = model.HoldOnReason,
                HoldOnStatus = model.HoldOnStatus,
                OpenUserTasksCount = model.OpenUserTasksCount,
                CompletedUserTasksCount = model.CompletedUserTasksCount,
                CanChangeTruckType = model.CanChangeTruckType,
                CanChangeExpectedDate = model.CanChangeExpectedDate,

                ConfirmedDate = model.ConfirmedDate?.Date,
                ConfirmedDateFrom = model.ConfirmedDate?.DateFrom,
                ConfirmedDateTo = model.ConfirmedDate?.DateTo,
                ConfirmedDateMessage = model.ConfirmedDate?.Message,
                CancelDate = model.CancelDate,
                ConfirmedDateTimeFrameType = model.ConfirmedDate?.TimeFrameType ?? TimeFrameType.At,

                SendEmailWithPrices = model.SendEmailWithPrices,
                DisplayOnPoPdfCustomerNameFromLinkedSo = model.DisplayOnPoPdfCustomerNameFromLinkedSo,
                DisplayExpensesOnPDF = model.DisplayExpensesOnPDF,
                ShowOrderTotalOnPurchaseOrderPdf = model.ShowOrderTotalOnPurchaseOrderPdf,
                ShowItemAmountOnPurchaseOrderPdf = model.ShowItemAmountOnPurchaseOrderPdf,
                AutomaticEmailConfirmation = model.AutomaticEmailConfirmation,
                RequireVendorAcknowledgment = model.RequireVendorAcknowledgment,
                SubStatus = model.SubStatus,
                CanChangeShipTo = model.CanChangeShipTo,
                Barcode = model.Barcode,
                RequireTruckType = model.RequireTruckType,
                RequireShippingDate = model.RequireShippingDate,
                Warehouse = model.Warehouse,
                CreatedBy = model.CreatedBy,
                CreatedById = model.CreatedById,
                PaymentTerm = model.PaymentTerm,
                Brands = model.Brands?.ToList(),
                Categories = model.Categories?.ToList(),
                Notes = model.Notes?.Select(x => _orderNoteMapper.Map(x)).ToList(),
                AddressFromSaleOrder = model.AddressFromSaleOrder,
                DueDate = model.DueDate,
                Consignment = model.Consignment,
                Currency = model.Currency,
                ExchangeRate = model.ExchangeRate,
                HasLinkedSaleOrders = model.HasLinkedSaleOrders,
                OrderPaymentTermSettings = model.OrderPaymentTermSettings,
                LandedCostWasAdded = model.LandedCostWasAdded,
                DraftItemReceiptShortInfo = model.DraftItemReceiptShortInfo,
                HasClt = model.HasClt,
                WarehouseId = model.Warehouse?.Id,
                VendorId = model.Vendor?.Id,
                Vendor = model.Vendor,
                CurrencyId = model.Currency?.Id,
                PaymentTermId = model.PaymentTerm?.Id,
                ContactCards = model.ContactCards?.Select(Map).ToList(),

                CustomerHoldOnInfo = MapHoldOnInfo(model.CustomerHoldOnInfo),
                TruckType = model.TruckType,
                ShippingZone = model.ShippingZone,
                ShippingZoneId = model.ShippingZone?.Id,
                ShippingZoneManuallySet = model.ShippingZoneManuallySet,
                RequestedPickupDate = model.RequestedPickupDate,
                TruckTypeId = model.TruckType?.Id,
                CanCreateSaleOrderFromPo = model.CanCreateSaleOrderFromPo,
                CanConvertToDraft = model.CanConvertToDraft,
                OrderAddresses = new List<OrderAddressDto> { model.OrderShippingAddress, model.OrderBillingAddress },
                TotalWeight = model.TotalWeight,
                OrderChecklist = model.OrderChecklist,
                ChecklistOnlyForReceipt = model.ChecklistOnlyForReceipt,
                CustomDictionaries = model.CustomDictionaries,
                CustomFields = model.CustomFields,
                BasedOnPurchaseOrderId = model.BasedOnPurchaseOrderId,
            };

            // Vendor, ContactCards, TruckType, ItemsTotal, ExpensesTotal and CustomerHoldOnInfo
            // are read here, but Map(PurchaseOrderDto) never sets them. On a model built only by
            // that method, they carry whatever other code has put on the model. In that case
            // VendorId and TruckTypeId are null unless Vendor and TruckType were filled in
            // elsewhere.
            return contract;
        }

        /// <summary>
        /// Copies one acknowledgement log entry field by field with no conversion. The contract is
        /// dereferenced without a null check, so a null entry throws NullReferenceException.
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
        /// Id.Value throws if the list row has no Id. OrderNote holds the text of the first
        /// internal note only, or null. OpenUserTasks and LineAttentionDetails are never null;
        /// missing lists become empty ones.
        /// </summary>
        public PurchaseOrderListItemModel Map(PurchaseOrderListItemDto contract)
        {
            // CustomerDisplayNames joins the distinct extended names with newlines, so two rows
            // for one customer show once. It is null, not empty, when there are no customers.
            var model = new PurchaseOrderListItemModel
            {
                Id = contract.Id.Value,
                PONumber = contract.PONumber,
                PODate = contract.PODate,
                ExpectedDate = contract.ExpectedDate,
                CancelDate = contract.CancelDate,
                Amount = contract.Amount,
                PaidAmount = contract.PaidAmount,
                OpenBalance = contract.OpenBalance,
                OpenDepositBalance = contract.OpenDepositBalance,
                VendorPONumber = contract.VendorPONumber,
                VendorId = contract.VendorId,
                VendorName = contract.VendorName,
                IsDropShip = contract.IsDropShip,
                Status = contract.Status,
                Bucket = contract.Bucket,
                HoldOnReason = contract.HoldOnReason,
                SubStatus = contract.SubStatus,
                ShippingAddress = contract.ShippingAddress,
                ManualHoldOnReasonText = contract.ManualHoldOnReasonText,
                NonServiceItemsCount = contract.NonServiceItemsCount,
                Brands = contract.Brands?.ToList(),
                Categories = contract.Categories?.ToList(),
                ReceiptStatus = contract.ReceiptStatus,
                LinkedDocuments = contract.LinkedDocuments?.Select(Map).ToList(),
                Customers = contract.Customers?.Select(Map).ToList(),
                OpenUserTasksCount = contract.OpenUserTasksCount,
                OpenUserTasks = contract.OpenUserTasks?.Select(Map).ToList() ?? new List<NameModel>(),
                Consignment = contract.Consignment,
                HaveCurrency = contract.HaveCurrency,
                EmailedDate = contract.EmailedDate,
                EmailScheduleDate = contract.EmailScheduleDate,
                IsFailedEmail = contract.IsFailedEmail,
                WarehouseId = contract.WarehouseId,
                WarehouseName = contract.WarehouseName,
                UserName = contract.UserName,
                ContainerLoadOrders = contract.ContainerLoadOrders,
                OrderNote = contract.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order)?.Text,
                OrderedQty = contract.OrderedQty,
                ReceiveAmount = contract.ReceiveAmount,
                ReceiveQty = contract.ReceiveQty,
                HasValidationErrors = contract.HasValidationErrors,
                ItemOrderQty = contract.ItemOrderQty,
                ItemNotAllocatedQty = contract.ItemNotAllocatedQty,
                CostChangeIndicator = contract.CostChangeIndicator,
                TagId = contract.TagId,
                TagName = contract.TagName,
                TagColor = contract.TagColor,
                TagHighlightColor = contract.TagHighlightColor,
                AttentionNeededReasonId = contract.AttentionNeededReasonId,
                AttentionNeededReasonDescription = contract.AttentionNeededReasonDescription,
                AttentionNeededCreatedDate = contract.AttentionNeededCreatedDate,
                AttentionNeededUserName = contract.AttentionNeededUserName,
                CreatedFromShippingRouteId = contract.CreatedFromShippingRouteId,
                CreatedFromShippingRouteNumber = contract.CreatedFromShippingRouteNumber,
                RouteId = contract.RouteId,
                RouteNumber = contract.RouteNumber,
                HasLineAttentionNeeded = contract.HasLineAttentionNeeded,
                LineAttentionDetails = contract.LineAttentionDetails ?? new List<DocumentItemAttentionLineModel>(),
                CustomerDisplayNames = contract.Customers?.Count > 0 ? string.Join("\n", contract.Customers.Select(x => x.ExtendedName).Distinct()) : null
            };

            // LinkedDocuments, Customers and OpenUserTasks each go through Select(Map), which
            // sends every element to the Map overload that matches its type. Customers is also
            // read a second time for CustomerDisplayNames, which uses the raw ExtendedName values.
            // For example, customers with extended names A, A and B give the text A, a newline,
            // then B.
            return model;
        }

        /// <summary>
        /// Id.Value throws if the row has no Id. Linked documents, container loads and customers
        /// are passed through without conversion, unlike the full list row.
        /// </summary>
        public OpenPurchaseOrderListItemModel Map(OpenPurchaseOrderListItemDto contract)
        {
            // Sets far fewer fields than the full list row: there are no notes, tasks, tags,
            // attention or route fields. CustomerDisplayNames relies on the lifted comparison
            // Customers?.Count > 0, which is false when Customers is null. That case therefore
            // yields null without a separate null check, and only the Select after it needs
            // Customers to be present.
            var model = new OpenPurchaseOrderListItemModel
            {
                Id = contract.Id.Value,
                VendorPONumber = contract.VendorPONumber,
                PONumber = contract.PONumber,
                PODate = contract.PODate,
                PoStatus = contract.PoStatus,
                ExpectedDate = contract.ExpectedDate,
                VendorId = contract.VendorId,
                VendorName = contract.VendorName,
                Amount = contract.Amount,
                PaidAmount = contract.PaidAmount,
                OpenBalance = contract.OpenBalance,
                Brands = contract.Brands?.ToList(),
                Categories = contract.Categories?.ToList(),
                ReceiptStatus = contract.ReceiptStatus,
                DraftReceiptId = contract.DraftReceiptId,
                LinkedDocuments = contract.LinkedDocuments,
                ContainerLoadOrders = contract.ContainerLoadOrders,
                Customers = contract.Customers,
                Consignment = contract.Consignment,
                CreatedBy = contract.CreatedBy,
                CostChangeIndicator = contract.CostChangeIndicator,
                CustomerDisplayNames = contract.Customers?.Count > 0 ? string.Join("\n", contract.Customers.Select(x => x.ExtendedName).Distinct()) : null,
            };

            return model;
        }

        /// <summary>
        /// A null name passes through as null, so optional names can map without a check.
        /// </summary>
        public NameModel? Map(NameDto? dto)
        {
            // OpenUserTasks in the list-row Map resolves to this overload because its result list
            // holds NameModel. A null task entry there therefore becomes a null element in the
            // list rather than being removed.
            if (dto == null)
            {
                return null;
            }

            // Everything beyond the null check is left to the NameModel constructor, which
            // receives the whole transfer object.
            return new NameModel(dto);
        }

        public AllocationManagerPONumberModel Map(AllocationManagerPONumberDto contract)
        {
            // A plain copy of Id, PONumber, ExpectedDate and Qty. Unlike the save contracts, the
            // date is not passed through ToSpecifyKind, and there is no null check on contract.
            var model = new AllocationManagerPONumberModel
            {
                Id = contract.Id,
                PONumber = contract.PONumber,
                ExpectedDate = contract.ExpectedDate,
                Qty = contract.Qty,
            };

            return model;
        }

        /// <summary>
        /// A null hold info maps to null in both directions, so an order without a customer hold
        /// keeps none.
        /// </summary>
        public CustomerHoldOnInfoModel MapHoldOnInfo(CustomerHoldOnInfoDto contract)
        {
            // Returns before any field is read, because every assignment below dereferences
            // contract.
            if (contract == null)
            {
                return null;
            }

            // The credit limit, amounts and PastDueLeftDays are copied exactly as sent. Nothing is
            // recomputed, so OverCreditLimit and PastDue keep the server's values even if the
            // amounts would suggest otherwise.
            return new CustomerHoldOnInfoModel()
            {
                Id = contract.Id,
                HoldOnReason = contract.HoldOnReason,
                CreditLimit = contract.CreditLimit,
                OverCreditLimit = contract.OverCreditLimit,
                PastDue = contract.PastDue,
                OpenSoAmount = contract.OpenSoAmount,
                OpenInvoicesAmount = contract.OpenInvoicesAmount,
                ManualHoldReason = contract.ManualHoldReason,
                AccountPastDue = contract.AccountPastDue,
                PastDueLeftDays = contract.PastDueLeftDays,
            };
        }

        /// <summary>
        /// MapToDto calls this overload for CustomerHoldOnInfo. It mirrors the overload above field
        /// for field, so a field added to only one of the two is lost when hold info passes through
        /// both.
        /// </summary>
        public CustomerHoldOnInfoDto MapHoldOnInfo(CustomerHoldOnInfoModel model)
        {
            if (model == null)
            {
                return null;
            }

            return new CustomerHoldOnInfoDto()
            {
                Id = model.Id,
                HoldOnReason = model.HoldOnReason,
                CreditLimit = model.CreditLimit,
                OverCreditLimit = model.OverCreditLimit,
                PastDue = model.PastDue,
                OpenSoAmount = model.OpenSoAmount,
                OpenInvoicesAmount = model.OpenInvoicesAmount,
                ManualHoldReason = model.ManualHoldReason,
                AccountPastDue = model.AccountPastDue,
                PastDueLeftDays = model.PastDueLeftDays,
            };
        }

        public PurchaseOrderShortModel Map(PurchaseOrderShortDto dto)
        {
            // Copies Id, Status and PONumber as given. There is no null check, so a null dto
            // throws.
            return new PurchaseOrderShortModel
            {
                Id = dto.Id,
                Status = dto.Status,
                PONumber = dto.PONumber,
            };
        }

        /// <summary>
        /// Builds the reorder suggestion filter from the settings screen. A missing
        /// AdditionalPercent or LeadTime is sent as 0. Selected locations without an Id are
        /// dropped, so the warehouse list can be shorter than the selection. It is empty when no
        /// location has an Id, and null when nothing was selected at all.
        /// </summary>
        public Models.Shared.Filter.PurchaseOrder.SuggestPurchaseOrderFilter Map(SuggestPurchaseOrderSettingsModel model)
        {
            // Each date range becomes a From and To pair, and a missing range gives null for both
            // ends. ItemIds is passed through unchanged. For WarehouseIds, a selection of three
            // locations where one has no Id sends two Ids. SplitDateRange, NotGroupByWarehouses
            // and ExcludeRequests are copied as set on the screen model.
            var suggestPurchaseOrderFilter = new Models.Shared.Filter.PurchaseOrder.SuggestPurchaseOrderFilter
            {
                AdditionalPercent = model.AdditionalPercent ?? 0,
                CalculateIncludingSafetyStock = model.CalculateIncludingSafetyStock,
                CalculateProcessSaleOrder = model.CalculateProcessSaleOrder,
                ForecastDateFrom = model.ForecastDateRange?.StartDate?.ToSpecifyKind(),
                ForecastDateTo = model.ForecastDateRange?.EndDate?.ToSpecifyKind(),
                SplitDateRange = model.SplitDateRange,
                ItemIds = model.ItemIds,
                WarehouseIds = model.SelectedLocationsTo?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToArray(),
                LeadTime = model.LeadTime ?? 0,
                SalesDateFrom = model.SalesDateRange?.StartDate?.ToSpecifyKind(),
                SalesDateTo = model.SalesDateRange?.EndDate?.ToSpecifyKind(),
                SalesDate2From = model.SalesDate2Range?.StartDate?.ToSpecifyKind(),
                SalesDate2To = model.SalesDate2Range?.EndDate?.ToSpecifyKind(),
                NotGroupByWarehouses = model.NotGroupByWarehouses,
                ExcludeRequests = model.ExcludeRequests,
            };

            // The same end-of-day step is repeated for each To bound below. From bounds are left
            // at their given time. Date keeps the Kind set by ToSpecifyKind above.
            if (suggestPurchaseOrderFilter.ForecastDateTo != null)
            {
                // A To date is widened to the last whole second of its day, so a date picked as
                // midnight covers the whole day. For example, 00:00:00 becomes 23:59:59 of the
                // same day. Times within that final second (after 23:59:59.000) still fall outside
                // the range.
                suggestPurchaseOrderFilter.ForecastDateTo = suggestPurchaseOrderFilter.ForecastDateTo.Value.Date.AddDays(1).AddSeconds(-1);
            }

            // The first sales window gets the same widening. Each To is checked on its own, so a
            // null To stays null even when its From is set.
            if (suggestPurchaseOrderFilter.SalesDateTo != null)
            {
                // A To value of 14:30 becomes 23:59:59 of the same day, because Date first drops
                // the time of day before one day is added and one second removed.
                suggestPurchaseOrderFilter.SalesDateTo = suggestPurchaseOrderFilter.SalesDateTo.Value.Date.AddDays(1).AddSeconds(-1);
            }

            // The second sales window is handled the same way as the first.
            if (suggestPurchaseOrderFilter.SalesDate2To != null)
            {
                suggestPurchaseOrderFilter.SalesDate2To = suggestPurchaseOrderFilter.SalesDate2To.Value.Date.AddDays(1).AddSeconds(-1);
            }

            // The widening changes only the new filter; the settings model passed in keeps its
            // original dates.
            return suggestPurchaseOrderFilter;
        }

        /// <summary>
        /// Maps one spreadsheet row for bulk creation. A row without a PO date gets the local
        /// current time at the moment of mapping, so rows mapped at different moments can differ.
        /// </summary>
        public BulkCreatePurchaseOrdersModel Map(PurchaseOrderListExcelInfo model)
        {
            // Every field except PurchaseOrderDate is copied as given, with names next to their
            // Ids and no lookup or validation. QbId and QbSyncToken also pass through unchanged.
            // There is no null check on model.
            return new BulkCreatePurchaseOrdersModel
            {
                Vendor = model.Vendor,
                VendorId = model.VendorId,
                PurchaseOrderNumber = model.PurchaseOrderNumber,
                PurchaseOrderId = model.PurchaseOrderId,
                PurchaseOrderDate = model.PurchaseOrderDate ?? DateTime.Now,
                ExpectedDate = model.ExpectedDate,
                Warehouse = model.Warehouse,
                WarehouseId = model.WarehouseId,
                PaymentTerm = model.PaymentTerm,
                PaymentTermId = model.PaymentTermId,
                ReferenceNumber = model.ReferenceNumber,
                ItemName = model.ItemName,
                ItemId = model.ItemId,
                ItemUnitOfMeasureId = model.ItemUnitOfMeasureId,
                ItemQty = model.ItemQty,
                ItemCost = model.ItemCost,
                ExpenseAccount = model.ExpenseAccount,
                ExpenseAccountId = model.ExpenseAccountId,
                ExpenseAmount = model.ExpenseAmount,
                QbId = model.QbId,
                QbSyncToken = model.QbSyncToken
            };
        }
    }
}
