/*
 * Converts the quote-approval DTOs into view models: the tender order, its requested items, each
 * vendor quote with its items, and the approval result. The tender-order overload passes its
 * collections to the item and vendor overloads through Select method groups. The vendor overload
 * builds its model before mapping that vendor's items, because each item falls back to the
 * vendor's confirmed delivery date. Every collection that is null on the DTO stays null on the
 * model and does not become an empty list.
 */
using System.Linq;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Quoting.Mappers
{
    public class ApproveQuoteMapper
    {
        /// <summary>
        /// The compiler picks the Vendors and RequestedItems overloads from each element type. The
        /// DTO's RequestedDeliveryDateTimeTo and RequestedDeliveryDateTimeFrom go into the shorter
        /// RequestedDateTimeTo and RequestedDateTimeFrom.
        /// </summary>
        public ApproveQuoteModel Map(ApproveTenderOrderDto dto)
        {
            return new ApproveQuoteModel
            {
                TruckType = dto.TruckType,
                ShipTo = dto.ShipTo,
                RequestedDate = dto.RequestedDate,
                RequestedDateTimeTo = dto.RequestedDeliveryDateTimeTo,
                RequestedDateTimeFrom = dto.RequestedDeliveryDateTimeFrom,
                RequestedDeliveryDateMessage = dto.RequestedDeliveryDateMessage,
                RequestedDeliveryDateTimeFrameType = dto.RequestedDeliveryDateTimeFrameType,
                SaleOrderId = dto.SaleOrderId,
                Status = dto.Status,
                Vendors = dto.Vendors?.Select(Map).ToList(),
                RequestedItems = dto.RequestedItems?.Select(Map).ToList(),
            };
        }

        /// <summary>
        /// A flat field copy of a requested item. The DTO's SkuNumber becomes SKUNumber, and no
        /// value is defaulted.
        /// </summary>
        public ApproveTenderOrderItemModel Map(ApproveTenderOrderItemDto dto)
        {
            return new ApproveTenderOrderItemModel
            {
                Id = dto.Id,
                ItemId = dto.ItemId,
                ItemName = dto.ItemName,
                OriginalQty = dto.OriginalQty,
                Description = dto.Description,
                UnitOfMeasureId = dto.UnitOfMeasureId,
                UnitOfMeasureAbbreviation = dto.UnitOfMeasureAbbreviation,
                HasPurchaseOrder = dto.HasPurchaseOrder,
                SaleOrderItemId = dto.SaleOrderItemId,
                SKUNumber = dto.SkuNumber,
                IsParentLockedItem = dto.IsParentLockedItem,
                IsHeader = dto.IsHeader,
                IsAssemblyChild = dto.IsAssemblyChild,
                DoNotAssignVendorWhenPurchasingOrComparison = dto.DoNotAssignVendorWhenPurchasingOrComparison,
            };
        }

        /// <summary>
        /// Each delivery-date object is created only when its main date time is set. A DTO with
        /// From, To or message but a null date time therefore yields a null date object, and those
        /// values are lost. Unquoted takes its value from ShowUnquotedSoItems.
        /// </summary>
        public ApproveVendorQuoteModel Map(ApproveVendorQuoteDto dto)
        {
            var model = new ApproveVendorQuoteModel
            {
                Id = dto.Id,
                VendorId = dto.VendorId,
                VendorName = dto.VendorName,
                VendorIsDefault = dto.VendorIsDefault,
                Status = dto.Status,
                Unquoted = dto.ShowUnquotedSoItems,
                ConfirmedDeliveryDate = dto.ConfirmedDeliveryDateTime != null
                    ? new OrderDateModel
                    {
                        Date = dto.ConfirmedDeliveryDateTime,
                        DateFrom = dto.ConfirmedDeliveryDateTimeFrom,
                        DateTo = dto.ConfirmedDeliveryDateTimeTo,
                        TimeFrameType = dto.ConfirmedDeliveryDateTimeFrameType,
                        Message = dto.ConfirmedDeliveryDateMessage,
                    }
                    : null,
                ConfirmedTruckTypeName = dto.ConfirmedTruckTypeName,
                RequestedDeliveryDate = dto.RequestedDeliveryDateTime != null
                    ? new OrderDateModel
                    {
                        Date = dto.RequestedDeliveryDateTime,
                        DateFrom = dto.RequestedDeliveryDateTimeFrom,
                        DateTo = dto.RequestedDeliveryDateTimeTo,
                        TimeFrameType = dto.RequestedDeliveryDateTimeFrameType,
                        Message = dto.RequestedDeliveryDateMessage,
                    }
                    : null,
                RequestedTruckTypeName = dto.RequestedTruckTypeName,
            };

            // This runs after the initializer because the item mapper reads
            // model.ConfirmedDeliveryDate, and an object initializer cannot refer to the object it
            // is building. The email lists are copied into new lists.
            model.Items = dto.Items?.Select(c => Map(c, model)).ToList();
            model.VendorEmails = dto.VendorEmails?.ToList();
            model.RateEmails = dto.VendorRateEmails?.ToList();

            return model;
        }

        /// <summary>
        /// Each delivery field falls back to the vendor's confirmed date on its own terms. For
        /// example, an item with its own DeliveryDateTime but a null DeliveryDateTimeTo keeps its
        /// own date and takes the vendor's DateTo. FromModel in the time-frame type acts as the
        /// "use the vendor's" marker. If the vendor has no confirmed date, the time-frame type
        /// becomes default(TimeFrameType) and the other fields become null.
        /// </summary>
        public ApproveVendorQuoteItemModel Map(ApproveVendorQuoteItemDto dto, ApproveVendorQuoteModel model)
        {
            // A null SaleOrderItemId becomes 0, so code reading the model cannot tell "no sale
            // order item" from an id of 0.
            return new ApproveVendorQuoteItemModel
            {
                Id = dto.Id,
                ItemId = dto.ItemId,
                SaleOrderItemId = dto.SaleOrderItemId ?? 0,
                AvailableQty = dto.AvailableQty,
                Cost = dto.Cost,
                DeliveryDateTime = dto.DeliveryDateTime != null ? dto.DeliveryDateTime : model.ConfirmedDeliveryDate?.Date,
                DeliveryDateTimeFrom = dto.DeliveryDateTimeFrom ?? model.ConfirmedDeliveryDate?.DateFrom,
                DeliveryDateTimeTo = dto.DeliveryDateTimeTo ?? model.ConfirmedDeliveryDate?.DateTo,
                DeliveryDateMessage = dto.DeliveryDateMessage ?? model.ConfirmedDeliveryDate?.Message,
                DeliveryDateTimeFrameType = dto.DeliveryDateTimeFrameType != TimeFrameType.FromModel ? dto.DeliveryDateTimeFrameType : model.ConfirmedDeliveryDate?.TimeFrameType ?? default(TimeFrameType),
                Status = dto.Status,
                RequestedToBeUnassigned = dto.RequestedToBeUnassigned,
                UnitOfMeasureAbbreviation = dto.UnitOfMeasureAbbreviation,
                DefaultUnitOfMeasureAbbreviation = dto.DefaultUnitOfMeasureAbbreviation,
                LastCost = dto.LastCost,
                ListCost = dto.ListCost,
                Discount = dto.Discount,
                CustomerRate = dto.CustomerRate,
                Margin = dto.Margin,
                OverrideVendorMarkup = dto.OverrideVendorMarkup,
                UnitOfMeasureId = dto.UnitOfMeasureId,
                ItemVendorCostUpdateDate = dto.ItemVendorCostUpdateDate,
                QuoteRequestItemId = dto.QuoteRequestItemId,
                ExpenseAmount = dto.ExpenseAmount,
                ExpenseMargins = dto.ExpenseMargins,
                UnitOfMeasure = dto.UnitOfMeasure,
            };
        }

        /// <summary>
        /// Copies the identifiers that an approval returns. PurchaseOrderId is the same array
        /// reference as on the DTO.
        /// </summary>
        public ApproveQuoteResultModel Map(ApproveQuoteResultDto dto)
        {
            return new ApproveQuoteResultModel
            {
                TenderOrderId = dto.TenderOrderId,
                SaleOrderId = dto.SaleOrderId,
                PurchaseOrderId = dto.PurchaseOrderId,
            };
        }
    }
}
