/*
 * Turns shipping-schedule rows from the server into ship order schedule list items, and turns zone
 * summaries into zone models. MapListItem copies the flat row fields in an object initializer. A
 * Self block then builds the nested NameDto references (confirming user, source order, ship order,
 * document, customer) from id and name pairs, each only where its id is present, and replaces the
 * note with the joined note texts. The two Map overloads convert a zone and, through method-group
 * selection, each of its customer entries.
 */
using System.Linq;
using OMS.Shared.Common.Extensions;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Schedule.Common.Models.ShippingZone;
using OMS.Shared.Common.Enums;
using OMS.Models.Schedule.Common.ScheduleZone;
using OMS.Models.Shared.DocumentTag;

namespace OMS.Schedule.Shipping.Mappers
{
    public class ShippingSchedulingMapper
    {
        /// <summary>
        /// Null Pallets, LinkedDocuments, LineAttentionDetails and OpenUserTasks become empty
        /// lists, so those four can be enumerated without a null check. Brands, Categories and the
        /// other fields are copied as they are. ShippingRoute is built only when ShippingRouteId is
        /// set, pairing it with the route number and the ShippingRoute object type.
        /// </summary>
        public ShipOrderScheduleListItemModel MapListItem(ShippingSchedulingDto dto) =>
            new ShipOrderScheduleListItemModel
            {
                SourceOrderType = dto.SourceOrderType,
                SourceOrderDate = dto.SourceOrderDate,
                ShipDate = dto.ShipDate,
                RequestedShipDate = dto.RequestedShipDate,
                CustomerPO = dto.CustomerPO,
                RefNumber = dto.RefNumber,
                ShipTo = dto.ShipTo,
                Total = dto.Total,
                AmountToCollect = dto.AmountToCollect,
                PreShippingDate = dto.PreShippingDate,
                ShippingScheduleDate = dto.ShippingScheduleDate,
                Confirm = dto.Confirm,
                ShippingZone = dto.ShippingZone,
                Truck = dto.Truck,
                Driver = dto.Driver,
                StopName = dto.StopName,
                ShipOrderStatus = dto.ShipOrderStatus,
                NegativeInventorySubStatus = dto.NegativeInventorySubStatus,
                PickedStatus = dto.PickedStatus,
                HoldOnStatus = dto.HoldOnStatus,
                HoldOnReason = dto.HoldOnReason,
                InventoryStatus = dto.InventoryStatus,
                PalletAssignStatus = dto.PalletAssignStatus,
                ScacCode = dto.ScacCode,
                PickupNumber = dto.PickupNumber,
                IsReadyToPick = dto.IsReadyToPick,
                CanPick = dto.CanPick,
                ManualHoldOnReasonText = dto.ManualHoldOnReasonText,
                InventoryAvailable = dto.InventoryAvailable,
                Pallets = dto.Pallets ?? new List<NameDto>(),
                LinkedDocuments = dto.LinkedDocuments ?? new List<NameDto>(),
                Brands = dto.Brands,
                Categories = dto.Categories,
                IsPacked = dto.IsPacked,
                UnRead = dto.UnRead,
                CustomerDisplayName = dto.CustomerDisplayName,
                WarehouseId = dto.WarehouseId,
                WarehouseName = dto.WarehouseName,
                SaleOrderLTLCarrierName = dto.SaleOrderLTLCarrierName,
                CarrierName = dto.CarrierName,
                Note = dto.Note,
                PaymentTerm = dto.PaymentTerm,
                SaleOrderLTLStatus = dto.SaleOrderLTLStatus,
                VendorPickUpOrder = dto.VendorPickUpOrder,
                CreatedDate = dto.CreatedDate,
                TotalQty = dto.TotalQty,
                TotalShipQty = dto.TotalShipQty,
                TotalWeight = dto.TotalWeight,
                TotalCartons = dto.TotalCartons,
                TotalPallets = dto.TotalPallets,
                TotalCBM = dto.TotalCBM,
                Printed = dto.Printed,
                HasLabel = dto.HasLabel,
                ShippingRoute = dto.ShippingRouteId == null ? null : new(dto.ShippingRouteId, dto.ShippingRouteNumber, BusinessObjectType.ShippingRoute),
                ShippingRouteCount = dto.ShippingRouteCount,
                HoldOrder = dto.HoldOrder,
                LastEmailDate = dto.LastEmailDate,
                EmailScheduleDate = dto.EmailScheduleDate,
                IsFailedEmail = dto.IsFailedEmail,
                CreatedBy = dto.CreatedBy,
                Invoice = dto.Invoice,
                InvoiceOpenBalance = dto.InvoiceOpenBalance,
                InvoiceTotal = dto.InvoiceTotal,
                AllInvoices = dto.AllInvoices,
                ProjectStatus = dto.ProjectStatus,
                OrderChecklist = dto.OrderChecklist,
                DisallowShipPartially = dto.DisallowShipPartially,
                FulfillmentInfos = dto.FulfillmentInfos,
                ShipOrderType = dto.ShipOrderType,
                HasNotPickedItems = dto.HasNotPickedItems,
                CanCreateLabel = dto.CanCreateLabel,
                SuggestedPickers = dto.SuggestedPickers,
                SuggestedCheckers = dto.SuggestedCheckers,
                AddOn = dto.AddOn,
                QcSubStatus = dto.QcSubStatus,
                PickOrderAttentionNeeded = dto.PickOrderAttentionNeeded,
                PickOrderAttentionMemo = dto.PickOrderAttentionMemo,
                PickOrderAttentionByUserName = dto.PickOrderAttentionByUserName,
                PickOrderAttentionDate = dto.PickOrderAttentionDate,
                HasPickOrderItemAttentionNeeded = dto.HasPickOrderItemAttentionNeeded,
                PickOrderItemAttentionSummary = dto.PickOrderItemAttentionSummary,
                PickOrderItemAttentionDetails = dto.PickOrderItemAttentionDetails,
                RestrictionInfo = dto.RestrictionInfo,
                TagId = dto.TagId,
                TagName = dto.TagName,
                TagColor = dto.TagColor,
                TagHighlightColor = dto.TagHighlightColor,
                AttentionNeededReasonId = dto.AttentionNeededReasonId,
                AttentionNeededReasonDescription = dto.AttentionNeededReasonDescription,
                AttentionNeededUserName = dto.AttentionNeededUserName,
                AttentionNeededCreatedDate = dto.AttentionNeededCreatedDate,
                CreatedFromShippingRouteId = dto.CreatedFromShippingRouteId,
                CreatedFromShippingRouteNumber = dto.CreatedFromShippingRouteNumber,
                HasLineAttentionNeeded = dto.HasLineAttentionNeeded,
                LineAttentionDetails = dto.LineAttentionDetails ?? new List<DocumentItemAttentionLineModel>(),
                OpenUserTasksCount = dto.OpenUserTasksCount,
                OpenUserTasks = dto.OpenUserTasks ?? new List<NameDto>()
            }.Self(i =>
            {
                // The Self block runs on the already initialized model. Each reference below is
                // created only when its id is non-null; otherwise the property keeps the model's
                // default.
                if (dto.ConfirmById != null)
                    i.ConfirmBy = new NameDto { Id = dto.ConfirmById, Name = dto.ConfirmByName };

                if (dto.SourceOrderId != null)
                    i.SourceOrder = new NameDto
                    {
                        Id = dto.SourceOrderId,
                        Name = dto.SourceOrderNumber,
                        BusinessObjectType = dto.SourceOrderType
                    };

                // Id and DocumentType always come from the row entity, whatever kind of document
                // the row holds, and not from ShipOrderId or SourceOrderId.
                i.DocumentType = dto.RowEntityType;
                i.Id = dto.RowEntityId;
                i.RoutePickupStage = dto.RoutePickupStage;
                i.RoutePickupTagName = dto.RoutePickupTagName;
                i.ShippingRouteStatus = dto.ShippingRouteStatus;

                if (dto.ShipOrderId != null)
                    i.ShipOrder = new NameDto
                    {
                        Id = dto.ShipOrderId,
                        Name = dto.ShipOrderNumber,
                        BusinessObjectType = BusinessObjectType.ShipOrder
                    };

                // This depends on ShipOrder having been set just above. With ShipOrderId 7,
                // Document is the same NameDto instance as ShipOrder. With ShipOrderId null and
                // RowEntityId 12, Document gets Id 12 and the row entity's type, and is still
                // named by ShipOrderNumber.
                i.Document = i.ShipOrder ?? new NameDto
                {
                    Id = dto.RowEntityId,
                    Name = dto.ShipOrderNumber,
                    BusinessObjectType = dto.RowEntityType
                };

                // CounterpartyName is set from CustomerName even when CustomerId is null and
                // Customer is left unset.
                i.CounterpartyName = dto.CustomerName;

                if (dto.CustomerId != null)
                {
                    i.Customer = new NameDto
                    {
                        Id = dto.CustomerId,
                        Name = dto.CustomerName,
                        BusinessObjectType = BusinessObjectType.Customer
                    };
                }

                // This runs after the initializer's Note = dto.Note, so any note texts replace
                // that value. A null Notes makes the ?. comparison false and keeps dto.Note. Texts
                // are joined with a blank line, so "Fragile" and "Call first" become
                // "Fragile\n\nCall first".
                if (dto.Notes?.Count > 0)
                {
                    i.Note = string.Join("\n\n", dto.Notes.Select(x => x.Text));
                }
            });

        /// <summary>
        /// CustomerInfos stays null when the DTO's list is null, unlike the empty-list defaults in
        /// MapListItem. Select(Map) picks the ScheduleZoneCustomerInfoDto overload by argument
        /// type.
        /// </summary>
        public ScheduleZoneInfoModel Map(ScheduleZoneInfoDto dto) => new ScheduleZoneInfoModel
        {
            Id = dto.Id,
            Name = dto.Name,
            Qty = dto.Qty,
            CustomerInfos = dto.CustomerInfos?.Select(Map).ToList()
        };

        /// <summary>
        /// Only Name and Qty are carried over for each customer entry in a zone.
        /// </summary>
        public ScheduleZoneCustomerInfoModel Map(ScheduleZoneCustomerInfoDto dto) => new ScheduleZoneCustomerInfoModel
        {
            Name = dto.Name,
            Qty = dto.Qty
        };
    }
}
