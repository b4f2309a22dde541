/*
 * Describes one line of a shipping order. It holds the selling item, ordered, shipping available
 * and shipped quantities, and unit of measure. It also holds cost and price per unit and in total,
 * price level, and group and parent links. Notes, descriptions, tags, brands and categories
 * complete the line. It has no logic, so no total is computed here from quantity and unit values.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.ItemShippingOrder;

public class ItemShippingOrderItemModel : IdModel,IOrderNoteSource, IOrderDescriptionSource, IBrandRelation,ICategoryRelation
{
      public SellingItemModel Item { get; set; }

      public long? PurchaseOrderItemId { get; set; }

      public decimal? OrderedQty { get; set; }

      public decimal? ShippingAvailable { get; set; }

      public decimal? ShippedQty { get; set; }
      
      public  UnitOfMeasureDto UnitOfMeasure { get; set; }

      public decimal? ItemCost { get; set; }

      public decimal? TotalCost { get; set; }

      public decimal? ItemPrice { get; set; }

      public decimal? TotalPrice { get; set; }
      
      public long? GroupId { get; set; }
      
      public decimal? OrderedInGroup { get; set; }
      
      public long? ParentId { get; set; }

      public PriceLevelType PriceLevelType { get; set; }
      
      /// <summary>
      /// Holds sub lines of this same type, so lines can form a tree; nothing here fills this list
      /// or links it with ParentId.
      /// </summary>
      public IList<ItemShippingOrderItemModel> ChildItems { get; set; }
      
      public ObservableCollection<OrderNoteModel> Notes { get; set; }
      
      public List<OrderDescriptionModel> Descriptions { get; set; }
      
      public ObservableCollection<TagModel> Tags { get; set; }
      
      public List<BrandDto> Brands { get; set; }
      
      public List<NameDescriptionDto> Categories { get; set; }
      
      public string TrackingNumber { get; set; }
      
      public bool IsVendorDescriptionSet { get; set; }
}
