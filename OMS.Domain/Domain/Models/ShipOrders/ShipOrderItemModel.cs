/*
 * Describes one line of a ship order as a mutable data model: its identity, the item and its
 * quantities, statuses, case and pallet data, and linked notes, tags, landed costs and inventory
 * locations. Lines can nest, since ChildItems holds further models of the same type, and GroupId
 * and ParentId carry grouping keys. Nearly all members are plain auto-properties. The logic lies
 * in ToString and in the explicit IBaseOrderItemModel members, which map a nullable quantity onto
 * the non-nullable Qty and keep the amount and group mode in private fields that the public
 * surface does not expose.
 */
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using System.Collections.ObjectModel;

namespace OMS.Domain.Models.ShipOrders
{
	public class ShipOrderItemModel : IdModel,
		IOrderNoteSource,
		IOrderDescriptionSource,
		IBrandRelation,
		ICategoryRelation,
		IBaseOrderItemCustomData, IBaseOrderItemModel
	{
		/// <summary>
		/// Backing store for IBaseOrderItemModel.Amount. It is reached only through that interface,
		/// so code holding the class type can neither read nor write it.
		/// </summary>
		private decimal? _amount;
		/// <summary>
		/// Backing store for IBaseOrderItemModel.OrderItemGroupMode, reachable only through that
		/// interface, like the amount field.
		/// </summary>
		private OrderItemGroupMode _orderItemGroupMode;

		/// <summary>
		/// ItemId and Item are set separately, and nothing here keeps them in step.
		/// </summary>
		public long ItemId { get; set; }

		public SellingItemModel Item { get; set; }

		public long? TransferOrderItemId { get; set; }

		public ItemType ItemType { get; set; }

		#region Name

		public string Name { get; set; }
		public string SKUNumber { get; set; }

		#endregion

		#region Qty

		public decimal ShippedQty { get; set; }

		public decimal? Available { get; set; }

		public decimal? PickedQty { get; set; }

		#endregion

		#region Consignment

		public bool Consignment { get; set; }

		#endregion

		#region GroupId

		public long? GroupId { get; set; }

		#region Display Name

		public string DisplayName { get; set; }

		#region Parent

		public long? ParentId { get; set; }

		public decimal? OrderedInGroup { get; set; }

		#endregion

		#endregion

		#endregion

		#region Status

		public ShipOrderItemStatus Status { get; set; }

		public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

		public PickedStatus PickedStatus { get; set; }

		#endregion

		public bool CanGoToNegative { get; set; }
		/// <summary>
		/// This value is non-nullable, and it also backs the interface's nullable Qty further down.
		/// </summary>
		public decimal Qty { get; set; }
		public decimal? ScannedQty { get; set; }

		public decimal? CasePack { get; set; }
		public decimal? QtyCasePack { get; set; }
		public decimal? CasePerPallet { get; set; }
		public decimal? NumberOfPallets { get; set; }
		public CartonCBMRuleDto CartonCBMRule { get; set; }

		#region UnitOfMeasure

		/// <summary>
		/// Gets or sets the used unit of measure of the item.
		/// </summary>
		public UnitOfMeasureDto UnitOfMeasure { get; set; }

		#endregion

		public int OpenUserTasksCount { get; set; }

		#region SaleOrderItem

		public SaleOrderItemStatus RelatedSOItemStatus { get; set; }

		public TransferOrderItemStatus RelatedTransferOrderItemStatus { get; set; }

		public AllocationType RelatedSoItemAllocationType { get; set; }

		public NotReserveAllocationSubType RelatedSoItemNotReserveAllocationSubType { get; set; }

		#endregion

		public long? ImageId { get; set; }

		public bool NotNeedTrackQty { get; set; }

		public bool IsHeader { get; set; }

		public bool IsEmptyItem { get; set; }

		public NameDescriptionDto DynamicDictionaryArea { get; set; }

		/// <summary>
		/// Tags.
		/// </summary>
		public ObservableCollection<TagModel> Tags { get; set; }

		#region LinkedLandedCost

		public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostDocuments { get; set; }

		#endregion

		#region ChildItems

		/// <summary>
		/// Holds nested lines of this same type, so a line tree can be walked recursively. The list
		/// is not initialized here and may be null.
		/// </summary>
		public IList<ShipOrderItemModel> ChildItems { get; set; }

		#endregion

		#region InventoryLocation

		public IList<OrderItemInventoryLocationDto> InventoryLocations { get; set; }

		#endregion

		#region IOrderNoteSource

		public ObservableCollection<OrderNoteModel> Notes { get; set; }

		#endregion

		#region IOrderDescriptionSource

		public List<OrderDescriptionModel> Descriptions { get; set; }

		#endregion

		#region IBrandRelation

		public List<BrandDto> Brands { get; set; }

		#endregion

		#region ICategoryRelation

		public List<NameDescriptionDto> Categories { get; set; }

		#endregion

		#region Pallets

		public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }

		public IList<NameQtyDto> Pallets { get; set; }

		#endregion

		public long? SaleOrderItemId { get; set; }

		#region Expense Item

		public bool IsExpenseItem { get; set; }

		/// <summary>
		/// This setting needs to decide if an expense should/shouldn't be included in a subtotal.
		/// </summary>
		public bool IncludeInTotal { get; set; }

		/// <summary>
		/// Toggles on Inventory Tracking Screen.
		/// </summary>
		public bool IncludeInPDF { get; set; }

		#endregion

		public OrderItemCustomDataModel CustomData { get; set; }

		public decimal? TotalWeight { get; set; }

		public decimal InvoiceQty { get; set; }

		public bool ExcludedFromLandedCost { get; set; }
		public IList<NameQtyDto> Lots { get; set; }
		public AttentionNeededReasonDto AttentionNeededReason { get; set; }
		public DateTime? AttentionNeededCreatedDate { get; set; }
		public string AttentionNeededUserName { get; set; }

		/// <summary>
		/// The objects the line is linked to for the action at hand (the pallet build lines it is
		/// packed on).
		/// </summary>
		public IList<NameDto> ConnectedObjects { get; set; }

		/// <summary>
		/// Through the interface, the quantity is nullable, but it reads from the non-nullable Qty,
		/// so a read through the interface never yields null.
		/// </summary>
		decimal? IBaseOrderItemModel.Qty
		{
			get => Qty;
			// A null written through the interface becomes 0. For example, setting null leaves Qty
			// at 0, and a later read returns 0, not null, so the absence of a value is lost.
			set => Qty = value ?? 0;
		}

		/// <summary>
		/// Unlike Qty, Amount keeps a null as given, because it maps onto a nullable field.
		/// </summary>
		decimal? IBaseOrderItemModel.Amount
		{
			get => _amount;
			set => _amount = value;
		}

		OrderItemGroupMode IBaseOrderItemModel.OrderItemGroupMode
		{
			get => _orderItemGroupMode;
			set => _orderItemGroupMode = value;
		}

		/// <summary>
		/// Returns DisplayName as it is, so the text is null until DisplayName is set.
		/// </summary>
		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// This value is set on its own, apart from Qty and ShippedQty, and nothing in this class
		/// computes it.
		/// </summary>
		public decimal? TotalQty { get; set; }
		public bool IsUnitItem { get; set; }
	}
}
