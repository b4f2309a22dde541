/*
 * Describes one line of a pick order: the item and its unit of measure, the ship, transfer and
 * sale orders it serves, and its ordered, allocated, picked and scanned quantities. It also holds
 * case and pallet figures, pick locations, attention-needed and verification details, and the
 * notes, tags, categories and descriptions attached to the line. It implements four shared order
 * interfaces. Apart from the constructor and the SelectedCategoriesStr getter it holds no logic,
 * and collection properties without an initializer stay null until a caller fills them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.PickOrder
{
    public class PickOrderItemModel : BaseDto, IOrderDescriptionSource, IOrderNoteSource, ICategoryRelation, IBaseOrderItemCustomData
    {
        /// <summary>
        /// Each new instance gets a fresh Guid, so two lines built in the same session never share
        /// an InternalUniqueId. Because the property has a setter, a loaded or copied value can
        /// replace it afterwards.
        /// </summary>
        public PickOrderItemModel()
        {
            InternalUniqueId = Guid.NewGuid();
        }
        
        /// <summary>
        /// Like most collections here, this list has no initializer and is null until set, so
        /// readers must check for null before enumerating it.
        /// </summary>
        public IList<NameDto> CustomerNames { get; set; }
    
        public IList<ShipOrderRouteDto> ShipOrders { get; set; }

        public IList<ShipOrderRouteDto> ShipOrdersWithRoute { get; set; }
        
        public IList<NameDto> SourceOrders { get; set; }
    
        public IList<PickOrderItemPallet> Pallets { get; set; }
    
        public IList<long> ShipOrderItemIds { get; set; }
        
        public IList<long> TransferOrderItemIds { get; set; }
    
        public SellingItemModel SellingItem { get; set; }
        
        public string ItemSku { get; set; }
    
        public long? ItemId { get; set; }
    
        /// <summary>
        /// Quantities declared decimal? are null when unset, while plain decimal ones such as
        /// AllocatedQty and AvailableQtyInStock read 0 instead. For the plain ones, an unset value
        /// and a real zero cannot be told apart.
        /// </summary>
        public decimal? Qty { get; set; }

        public decimal ShipOrderItemNotAvailQty { get; set; }
    
        public bool IsPartialReservedItemPart { get; set; }
        
        public bool IsShipped { get; set; }
    
        public decimal? PickOrderQty { get; set; }
    
        public decimal? ScannedQty { get; set; }
    
        public decimal AllocatedQty { get; set; }
    
        public decimal AllocatedQtyInBaseUom { get; set; }
        
        public decimal AvailableQtyInStock { get; set; }
        
        public decimal? PickedQty { get; set; }
        
        public decimal? OriginalPickedQty { get; set; }
        
        public decimal? CasePack { get; set; }
    
        public decimal? QtyCasePack { get; set; }
    
        public decimal? CasePerPallet { get; set; }
    
        public decimal? NumberOfPallets { get; set; }
    
        public bool IsNotReservedItem { get; set; }
    
        public bool IsPoFlowItem { get; set; }
    
        public string ConfirmedBarcode { get; set; }
    
        public bool NotFound { get; set; }
    
        public bool AttentionNeeded { get; set; }
    
        public int AttentionNeededReason { get; set; }
     
        public string AttentionNeededMemo { get; set; }
        
        public long? AttentionNeededByUserId { get; set; }
    
        public string AttentionNeededByUserName { get; set; }
    
        public DateTime? AttentionNeededDate { get; set; }
    
        public bool FinishedPicking { get; set; }
        
        /// <summary>
        /// CanChange starts true for every new line, unlike the other flags here, which default to
        /// false.
        /// </summary>
        public bool CanChange { get; set; } = true;
        
        public IList<long> SaleOrderItemIds { get; set; }
        
        public decimal? SaleOrderItemRate { get; set; }
        
        public CartonCBMRuleDto CartonCBMRule { get; set; }
        
        public decimal? CasedQty { get; set; }
    
        public Guid InternalUniqueId { get; set; }
        
        public InventoryLocationDto InventoryLocation { get; set; }
        
        public InventoryLocationDto OriginalInventoryLocation { get; set; }

        public InventoryLocationDto DefaultPickLocation { get; set; }

        public int? Index { get; set; }
    
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        
        public UnitOfMeasureDto DefaultSetUnitOfMeasure { get; set; }
    
        /// <summary>
        /// Returns null when Categories is null or empty. Otherwise it returns the names sorted by
        /// name and joined with ", " after one leading space; for example, categories Toys and
        /// Books give " Books, Toys".
        /// </summary>
        public string SelectedCategoriesStr
        {
            get
            {
                if (Categories == null || !Categories.Any())
                    return null;
                
                return " " + string.Join(", ", Categories.OrderBy(x => x.Name).Select(x => x.Name));
            }
        }
    
        public string StatusColor { get; set; }
    
        public string StatusValue { get; set; }
    
        public bool Verified { get; set; }
    
        public long? VerifiedById { get; set; }
    
        public string VerifiedByName { get; set; }
    
        public DateTime? VerifiedDateTime { get; set; }
        
        public decimal SuggestedToPickQty { get; set; }
    
        public bool HasProcessedInvoice { get; set; }
    
        public OrderItemCustomDataModel CustomData { get; set; }
        
        public ObservableCollection<UserListItemDto> Pickers { get; set; }
        
        public List<NameDescriptionDto> Categories { get; set; }
        
        public List<BrandDto> Brands { get; set; }
        
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        
        public List<OrderDescriptionModel> Descriptions { get; set; }
        
        public ObservableCollection<TagModel> Tags { get; set; }
        
        public NameDescriptionDto DynamicDictionaryArea { get; set; }
        
        public IList<PickOrderItemRelationDto> PickOrderItemRelations { get; set; }
        
        public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }
        
        public IList<ItemBarcodeDto> BarcodeList { get; set; }
        
        public IList<NameQtyDto> Lots { get; set; }
        
        public DateTime? ExpirationDate { get; set; }
        
        public IList<NameDto> PurchaseOrders { get; set; }

        /// <summary>
        /// Vendors starts as an empty list, so it can be enumerated at once, unlike PurchaseOrders
        /// and the other uninitialized lists here.
        /// </summary>
        public IList<NameDto> Vendors { get; set; } = new List<NameDto>();

        /// <summary>
        /// The locations whose stock of this line is not picked yet.
        /// </summary>
        public IList<InventoryLocationQtyDto> NotPickedLocations { get; set; }
    }
}
