/*
 * Converts vendor-item data between types from the OMS.Models.Shared namespaces and types from the
 * OMS.Domain.Models namespaces, in both directions depending on the overload. Each Map overload
 * builds a new object by copying fields, renaming some on the way, such as Level to NestedLevel
 * and ItemVendorCost to ListCost. Note collections are handed to the injected OrderNoteMapper
 * rather than copied directly. Two overloads convert incoming dates with ToLocalTime. The class
 * keeps no state apart from the note mapper, so the overloads can be called in any order.
 */
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.VendorItem;
using System.Linq;
using Item = OMS.Models.Shared.Item.VendorItem;
using LinkedVendorModel = OMS.Models.Shared.VendorItem.LinkedVendorModel;

namespace OMS.Remote.Mappers.Vendor
{
    public class VendorItemsMapper
    {
        /// <summary>
        /// Used only by the three linked-item-vendor overloads. They call the two-argument form,
        /// tagging notes with BusinessObjectType.VendorItem, when building a LinkedItemVendorModel.
        /// The reverse mapping calls the one-argument form.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;

        public VendorItemsMapper(OrderNoteMapper orderNoteMapper)
        {
            _orderNoteMapper = orderNoteMapper;
        }

        /// <summary>
        /// Turns one flat suggestion row into a nested item plus vendor. Both Name and DisplayName
        /// take ItemName. The department becomes a NameDto carrying only its name.
        /// </summary>
        public SuggestPurchaseOrderVendorItemModel Map(Models.Shared.Vendor.SuggestPurchaseOrderVendorItemDto dto)
        {
            var result = new SuggestPurchaseOrderVendorItemModel
            {
                Item = new Models.Shared.Item.SellingItem.SellingItemModel
                {
                    Id = dto.ItemId,
                    DisplayName = dto.ItemName,
                    Name = dto.ItemName,
                    InStock = dto.InStock,
                    Description = dto.ItemDescription,
                    AdditionalInfo = new Models.Shared.Item.SellingItem.SellingItemAdditionalInfoModel
                    {
                        SafetyStock = dto.SafetyStock,
                        Department = new Models.Shared.Base.NameDto { Name = dto.ItemDepartment },
                    }
                },
                Vendor = new Models.Shared.Vendor.VendorListDto
                {
                    Id = dto.VendorId,
                    Name = dto.VendorName
                },
            };

            // A unit of measure is attached only when the measure id has a value, so a row without
            // one leaves Item.UnitOfMeasure untouched. The abbreviation is reused as Name because
            // the row carries no separate unit name.
            if (dto.UnitOfMeasureSetMeasureId.HasValue)
            {
                result.Item.UnitOfMeasure = new UnitOfMeasure.Models.UnitOfMeasureDto
                {
                    Id = dto.UnitOfMeasureSetMeasureId,
                    Abbreviation = dto.UnitOfMeasureAbbreviation,
                    Name = dto.UnitOfMeasureAbbreviation,
                };
            }

            return result;
        }

        /// <summary>
        /// Straight copy between properties of the same names, with no conversion or defaults.
        /// </summary>
        public SuggestStockItemModel Map(Models.Shared.Vendor.SuggestStockItemDto dto)
        {
            return new SuggestStockItemModel()
            {
                ItemId = dto.ItemId,
                Item = dto.Item,
                SafetyStock = dto.SafetyStock,
                ItemName = dto.ItemName,
                ItemType = dto.ItemType,
                ItemDescription = dto.ItemDescription,
                ItemDepartment = dto.ItemDepartment,
                AvailableQty = dto.AvailableQty,
                ToWarehouseId = dto.ToWarehouseId,
                ToWarehouseName = dto.ToWarehouseName,
                UnitOfMeasureAbbreviation = dto.UnitOfMeasureAbbreviation,
                UnitOfMeasureSetMeasureId = dto.UnitOfMeasureSetMeasureId,
            };
        }

        /// <summary>
        /// The source's Level is stored as NestedLevel. A null Notes becomes an empty collection
        /// rather than null, so callers can enumerate the result without checking.
        /// </summary>
        public LinkedItemVendorModel Map(LinkedItemVendorDto model)
        {
            return new LinkedItemVendorModel
            {
                Id = model.Id,
                ItemId = model.ItemId,
                ListCost = model.ListCost,
                LastCost = model.LastCost,
                Name = model.Name,
                ItemDescription = model.ItemDescription,
                CustomDescription = model.CustomDescription,
                ManufacturingSku = model.ManufacturingSku,
                RequestedToBeUnassigned = model.RequestedToBeUnassigned,
                Discount = model.Discount,
                VendorItemGroupId = model.VendorItemGroupId,
                ParentId = model.ParentId,
                DisplayName = model.DisplayName,
                DepartmentName = model.DepartmentName,
                IsParent = model.IsParent,
                NestedLevel = model.Level,
                RootId = model.RootId,
                TaxCode = model.TaxCode,
                AvailableQty = model.AvailableQty,
                UnitOfMeasure = model.UnitOfMeasure,
                IncomingPO = model.IncomingPO,
                SoldInLast30Days = model.SoldInLast30Days,
                SoldMore30Less60Days = model.SoldMore30Less60Days,
                SoldMore60Less90Days = model.SoldMore60Less90Days,
                SoldMore90Days = model.SoldMore90Days,
                LastCountedDate = model.LastCountedDate,
                Notes = model.Notes == null
                    ? []
                    : [.. model.Notes.Select(x => _orderNoteMapper.Map(x, Shared.Common.Enums.BusinessObjectType.VendorItem))],
            };
        }

        /// <summary>
        /// Costs are renamed on the way in: ItemVendorCost becomes ListCost and ItemVendorLastCost
        /// becomes LastCost. Notes is enumerated without a null check, so this overload expects a
        /// non-null collection.
        /// </summary>
        public LinkedItemVendorModel Map(Item.LinkedItemVendorModel model)
        {
            return new LinkedItemVendorModel
            {
                Id = model.Id,
                ItemId = model.ItemId,
                VendorItemGroupId = model.VendorItemGroupId,
                VendorId = model.VendorId,
                VendorName = model.VendorName,
                CustomDescription = model.CustomDescription,
                Notes = [..model.Notes.Select(x => _orderNoteMapper.Map(x, Shared.Common.Enums.BusinessObjectType.VendorItem))],
                ManufacturingSku = model.ManufacturingSku,
                ListCost = model.ItemVendorCost,
                LastCost = model.ItemVendorLastCost,
                Discount = model.Discount,
                Preferred = model.Preferred,
                RequestedToBeUnassigned = model.RequestedToBeUnassigned,
            };
        }

        /// <summary>
        /// Inverse of the overload above: ListCost and LastCost go back to ItemVendorCost and
        /// ItemVendorLastCost. Here a null Notes stays null instead of becoming empty.
        /// Round-tripping through both overloads keeps the cost values, but Notes is built by the
        /// one-argument note mapping.
        /// </summary>
        public Item.LinkedItemVendorModel Map(LinkedItemVendorModel model)
        {
            return new Item.LinkedItemVendorModel
            {
                Id = model.Id,
                ItemId = model.ItemId,
                VendorItemGroupId = model.VendorItemGroupId,
                VendorId = model.VendorId,
                VendorName = model.VendorName,
                CustomDescription = model.CustomDescription,
                Notes = model.Notes?.Select(x => _orderNoteMapper.Map(x)).ToList(),
                ManufacturingSku = model.ManufacturingSku,
                ItemVendorCost = model.ListCost,
                ItemVendorLastCost = model.LastCost,
                Discount = model.Discount,
                Preferred = model.Preferred,
                RequestedToBeUnassigned = model.RequestedToBeUnassigned,
            };
        }

        /// <summary>
        /// Search text, ids, the unit-of-measure conversion flag, paging (Skip/Take) and ordering
        /// are passed through unchanged. No defaults are applied for missing values.
        /// </summary>
        public Models.Shared.Filter.Vendor.VendorItemFilter Map(VendorItemFilterModel model)
        {
            return new Models.Shared.Filter.Vendor.VendorItemFilter
            {
                Name = model.Name,
                Description = model.Description,
                VendorId = model.VendorId,
                ItemId = model.ItemId,
                DepartmentId = model.DepartmentId,
                ConvertToPurchaseOrderUom = model.ConvertToPurchaseOrderUom,
                Skip = model.Skip,
                Take = model.Take,
                OrderBy = model.OrderBy,
                OrderDirection = model.OrderDirection,
            };
        }

        /// <summary>
        /// The email lists are copied into new collections, so the result does not share them with
        /// the dto, and a null list stays null. CostUpdateDate goes through ToLocalTime, and a null
        /// date stays null.
        /// </summary>
        public RequestForQuotePreferredVendorModel Map(RequestForQuotePreferredVendorDto dto)
        {
            return new RequestForQuotePreferredVendorModel
            {
                Id = dto.Id,
                GroupType = dto.GroupType,
                VendorId = dto.VendorId,
                VendorName = dto.VendorName,
                VendorEmails = dto.VendorEmails == null ? null : [.. dto.VendorEmails],
                VendorRateEmails = dto.VendorRateEmails == null ? null : [.. dto.VendorRateEmails],
                CostUpdateDate = dto.CostUpdateDate?.ToLocalTime(),
            };
        }

        /// <summary>
        /// ItemIds and Vendors are materialised to arrays here, so the source sequences are
        /// enumerated once at mapping time. Each vendor entry keeps only VendorId and
        /// VendorItemGroupId.
        /// </summary>
        public Models.Shared.VendorItem.LinkVendorsToItemsModel Map(Domain.Models.VendorItems.LinkVendorsToItemsModel model)
        {
            return new Models.Shared.VendorItem.LinkVendorsToItemsModel
            {
                ItemIds = model.ItemIds.ToArray(),
                Vendors = model.Vendors.Select((x) => new LinkedVendorModel
                {
                    VendorId = x.VendorId,
                    VendorItemGroupId = x.VendorItemGroupId,
                })
                    .ToArray(),
            };
        }

        /// <summary>
        /// Cost names differ from the source: ItemVendorCost maps to ListCost and ItemCost to
        /// LastCost. For example, a dto with ItemVendorCost 12.5 and ItemCost 11 yields ListCost
        /// 12.5 and LastCost 11. The cost update date is converted with ToLocalTime, and null stays
        /// null.
        /// </summary>
        public LinkedVendorItemModel Map(LinkedVendorItemDto dto)
        {
            return new LinkedVendorItemModel
            {
                Id = dto.Id,
                ItemId = dto.ItemId,
                VendorId = dto.VendorId,
                ItemVendorCostUpdateDate = dto.ItemVendorCostUpdateDate?.ToLocalTime(),
                ListCost = dto.ItemVendorCost,
                LastCost = dto.ItemCost,
                Discount = dto.Discount,
                VendorName = dto.VendorName,
                GroupType = dto.GroupType,
                RequestedToBeUnassigned = dto.RequestedToBeUnassigned,
                DontUpdateCostAutomatically = dto.DontUpdateCostAutomatically,
            };
        }
    }
}
