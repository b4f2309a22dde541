using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using OMS.Domain.Base;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.SaleOrder.Expense;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Domain.Models.SaleOrders
{
	/// <summary>
	/// A sale order line; it can total its child lines and produce a fresh, unsaved copy of itself.
	/// </summary>
	public class SaleOrderItemModel: SaleOrderItemBaseModel, ICloneable, IOrderNoteSource, IOrderDescriptionSource, IBaseOrderItemModel, IBaseOrderItemModel<SaleOrderItemModel>, INotifyPropertyChanged, IBaseOrderItemCustomData, IBrandRelation
	{
        /// <summary>
        /// The open transaction the line is kept under on the server while its order is open.
        /// </summary>
        public long? TransactionId { get; set; }

        /// <summary>
        /// An imported line: the date its shipment is expected, the future purchase rate (in the
        /// factory's and the supplier's currency) and the markup put on it.
        /// </summary>
        public DateTime? ShipmentExpectedDate { get; set; }

        public bool GetFuturePurchaseRate { get; set; }

        public decimal? FuturePurchaseRateFactoryCurrency { get; set; }

        public long? FuturePurchaseRateFactoryCurrencyId { get; set; }

        public decimal? FuturePurchaseRateSupplierCurrency { get; set; }

        public long? FuturePurchaseRateSupplierCurrencyId { get; set; }

        public decimal? FuturePurchaseRate { get; set; }

        public decimal? FuturePurchaseMarkup { get; set; }

        /// <summary>
        /// The price (USD) per unit of measure the line's rate is worked out from.
        /// </summary>
        public decimal? PriceUoD { get; set; }

        /// <summary>
        /// The N-series number and the SSCC (serial shipping container code) of the line.
        /// </summary>
        public string NSNumber { get; set; }

        public string SSCC { get; set; }

        /// <summary>
        /// The withholding tax of the line.
        /// </summary>
        public TaxCodeDto WHTaxRate { get; set; }

		private ObservableCollection<ItemIncomingPoInfoDto> _toolTipItemList;

		public SaleOrderItemModel()
		{
			// Every instance gets its own id at construction, so two lines never share one until
			// Copy overwrites it.
			InternalUniqueId = Guid.NewGuid();
		}

		public long SaleOrderId { get; set; }


		public event PropertyChangedEventHandler? PropertyChanged;

		public SellingItemModel Item { get; set; }
		public bool IsCustomerDescriptionSet { get; set; }

		public decimal? OriginalQty { get; set; }

		public decimal? OriginalRate { get; set; }
		public bool IsItemVariationSuggested { get; set; }

		public UnitOfMeasureDto UnitOfMeasure { get; set; }

		public IList<UnitOfMeasureDto> CaseUnitOfMeasures { get; set; }

		public CartonCBMRuleDto CartonCBMRule { get; set; }

		public TaxCodeDto TaxCode { get; set; }
		public TaxItemDto TaxItem { get; set; }


		public bool CanDeleteItem { get; set; }

		public bool CanVoidItem { get; set; }

		public bool CanRejectItem { get; set; }
		public bool CanChange { get; set; }

		public bool CanChangeQty { get; set; }

		public bool CanChangeRate { get; set; }

		public decimal? RatePerPiece { get; set; }
		public decimal? PiecesQty { get; set; }
		public decimal? PiecesPerUnit { get; set; }
		public bool IsDamaged { get; set; }
		public bool NotFoundReplacedToMisc { get; set; }
		public CreateItemAdjustmentShortModel Adjustment { get; set; }
		public IList<SaleOrderItemModel> ChildItems { get; set; }

		/// <summary>
		/// The marker items the line was cut into.
		/// </summary>
		public IList<OMS.Domain.Models.ProductionRequest.ItemMarkerWizardResultItemModel> Markers { get; set; }

		/// <summary>
		/// Whether the line's item is cut with netting.
		/// </summary>
		public bool IsNettingEnabled { get; set; }
		public ObservableCollection<OrderNoteModel> Notes { get; set; }
		public ObservableCollection<TagModel> Tags { get; set; }
		public List<OrderDescriptionModel> Descriptions { get; set; }
		public List<NameModel> LinkedDocuments { get; set; }
		public IList<DoorMeasurementItemModel> Requirements { get; set; }
		public Guid InternalUniqueId { get; set; }
		public Guid CopyFromInternalUniqueId { get; set; }
		public bool HasPo { get; set; }
		public bool HasCreatedPo { get; set; }
		public bool HasPickOrders { get; set; }
		/// <summary>
		/// The promotion applied to the line, if any.
		/// </summary>
		public long? PromoId { get; set; }
		/// <summary>
		/// The chosen variant of a variant product; null when none is chosen.
		/// </summary>
		public long? ProductVariantId { get; set; }
		/// <summary>
		/// The ids of the units of measure the chosen variant is sold in.
		/// </summary>
		public IList<long> VariantsUnits { get; set; }
		/// <summary>
		/// The bundle slot the line fills; an empty slot (no code) when the line is in no bundle.
		/// </summary>
		public BundleSlotModel BundleSlot { get; set; } = new BundleSlotModel();
		/// <summary>
		/// The expiration date of the line's lot.
		/// </summary>
		public DateTime? ExpirationDate { get; set; }
		public string PromoName { get; set; }
		/// <summary>
		/// The line that is built to be picked for this one, as the server sends it; null for a line
		/// taken from stock as it is.
		/// </summary>
		public SaleOrderItemModel BuildToPickItem { get; set; }
		/// <summary>
		/// The drop-ship line linked to this one, as the server sends it; null when none.
		/// </summary>
		public SaleOrderItemModel DropShipItem { get; set; }

		public List<BrandDto> Brands { get; set; }

		public List<NameDescriptionDto> Categories { get; set; }
		public bool IsExpenseItem { get; set; }
		public bool IsPickUpItem { get; set; }
		public bool HasExpenses { get; set; }
		public decimal? ActualCost { get; set; }
		public bool ActualCostManuallyEntered { get; set; }
		public decimal? ExpenseActualCostByLinkedDocuments { get; set; }
		public IList<SaleOrderExpenseAllocationQtyModel> ExpenseAllocations { get; set; }
		public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
		public PointOfSaleProcessingActionType PointOfSaleProcessingActionType { get; set; }
		public long? AllocationWarehouseId { get; set; }
		public WarehouseDto Warehouse { get; set; }
		public bool LinkToCustomer { get; set; }
		public bool RequestDelivery { get; set; }
		public IList<SaveGiftCardResultModel> GiftCards { get; set; }

		/// <summary>
		/// Vouchers sold on this line.
		/// </summary>
		public IList<OMS.Models.Shared.Vouchers.SaveVoucherResultModel> Vouchers { get; set; }
		public bool Damaged { get; set; }
		public long? DamageTypeId { get; set; }
		public IList<DamagedItemModel> DamagedItems { get; set; }
		public long? ItemGroupItemId { get; set; }
		public bool HasLinkedFreightBill { get; set; }
		public bool HasAssemblyOrderItem { get; set; }
		public bool SaleGiftCardOrderItem { get; set; }
		public bool IncludeInSOTotal { get; set; }
		public bool IncludeInPDF { get; set; }
		public long? LinkedToItemId { get; set; }
		public bool IsSubtotal { get; set; }
		public string SubtotalDescription { get; set; }
		public decimal? SubtotalAmount { get; set; }
		public decimal? ApprovedCostFromVendorQuote { get; set; }
		public decimal? VoidQty { get; set; }
		public decimal? MarginPercent { get; set; }
		public IList<NameDto> Pallets { get; set; }

		public OrderItemCustomDataModel CustomData { get; set; }

		public decimal? EstimatedCost { get; set; }
		public decimal? EstimatedExpenseAmount { get; set; }
		/// <summary>
		///     Use estimatedCost On Po documents
		/// </summary>
		public bool UseEstimatedCostOnPo { get; set; }

		public IList<long> ShipOrderItemIds { get; set; }

		/// <summary>
		/// Raises PropertyChanged so bound views refresh when the list is replaced; changes inside
		/// the collection do not raise it here.
		/// </summary>
		public ObservableCollection<ItemIncomingPoInfoDto> ToolTipItemList
		{
			get => _toolTipItemList;
			set
			{
				_toolTipItemList = value;
				OnPropertyChanged();
			}
		}

		public DimensionGroupModel DimensionsGroup { get; set; }
		public bool IsDimensionGroupItem { get; set; }
		public AttentionNeededReasonDto AttentionNeededReason { get; set; }
		public DateTime? AttentionNeededCreatedDate { get; set; }
		public string AttentionNeededUserName { get; set; }
		public decimal? SplitShipQTY { get; set; }
		public decimal? SplitShipQTYByCase { get; set; }
		public bool HasOpenInvoices { get; set; }
		public decimal? RemainingShipOrderItemQty { get; set; }

		public decimal ScheduledShipOrderItemQty { get; set; }

		public bool IsHeader => Item?.IsHeader ?? false;
		public bool IsFreightItem => Item?.AdditionalInfo?.IsFreightItem == true;
		public NameDescriptionDto DynamicDictionaryArea { get; set; }

		public IList<string> AllocatedLots { get; set; }

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Net total of non-void child lines, e.g. amounts 100 and 50 with discounts 10 and 0 give
		/// 140. Null when children are hidden or ChildItems is null; an empty list gives 0.
		/// </summary>
		public decimal? GetGroupAmount()
		{
			if (OrderItemGroupMode == OrderItemGroupMode.HideChildItems)
				return null;

			// A child with a null Amount adds nothing to the sum, because a null difference is
			// skipped by Sum.
			return ChildItems?.Where(x => x.Status != SaleOrderItemStatus.Void)
				.Sum(x => x.Amount - (x.DiscountAmount ?? 0));
		}

		/// <summary>
		/// Gross child total divided by this line's quantity; a null or zero Qty counts as 1, so
		/// the division never fails. Example: children 100 and 50 with Qty 3 give 50.
		/// </summary>
		public decimal? GetGroupRate()
		{
			// Computed before the mode check, but only used when children are shown.
			var qty = Qty == null || Qty == 0 ? 1 : Qty;

			if (OrderItemGroupMode == OrderItemGroupMode.HideChildItems)
				return null;

			return (decimal?)ChildItems?.Where(x => x.Status != SaleOrderItemStatus.Void)
				.Sum(x => x.Amount) / qty.Value;
		}

		/// <summary>
		/// Takes the discount rate from the first non-void child that applied its discount to the
		/// group; null if there is none.
		/// </summary>
		public decimal? GetGroupDiscountRate()
		{
			if (OrderItemGroupMode == OrderItemGroupMode.HideChildItems)
				return null;

			return ChildItems?.Where(x => x.Status != SaleOrderItemStatus.Void && x.DiscountAppliedToGroup)
				.Select(x => x.DiscountRate)
				.FirstOrDefault();
		}

		public override string ToString()
		{
			return Item?.Name;
		}

		/// <summary>
		/// Shallow copy: lists and nested objects stay shared with the source, unlike Copy.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Used on a copied line: the copy keeps its own id, and setId is handed that id only when
		/// the copy has one, so a copy that is not saved yet leaves the source untouched.
		/// </summary>
		public SaleOrderItemModel SetDefaultRelations(Action<long?> setId)
		{
			if (Id.HasValue)
			{
				setId?.Invoke(Id);
			}

			return this;
		}

		/// <summary>
		/// Used on a copied group line: the copy joins the group groupId, and setGroupId is handed
		/// that group so the source line stays in the same group.
		/// </summary>
		public SaleOrderItemModel UpdateRelationsAfterPopulate(long? groupId, Action<long?> setGroupId)
		{
			GroupId = groupId;
			setGroupId?.Invoke(groupId);
			return this;
		}

		/// <summary>
		/// Deep copy through a JSON round trip, then reset to a new, unsaved line. Only members
		/// that Newtonsoft.Json serializes and restores carry over.
		/// </summary>
		public SaleOrderItemModel Copy()
		{
			var copyResult = JsonConvert.DeserializeObject<SaleOrderItemModel>(JsonConvert.SerializeObject(this));

			// Clearing ids makes the copy and its notes, tags, descriptions and children save as
			// new records instead of updating the source.
			copyResult.Id = null;
			// A new line starts editable and deletable, with no void, reject or processing state
			// taken from the source.
			copyResult.CanVoidItem = copyResult.CanRejectItem = copyResult.VoidedByPurchaseOrderItem = false;
			copyResult.CanDeleteItem =
				copyResult.CanChange = copyResult.CanChangeQty = copyResult.CanChangeRate = true;

			copyResult.HasLinkedQuotes = copyResult.IsProcessed = false;

			copyResult.UniqueSystemIdentificator = null;
			copyResult.Status = SaleOrderItemStatus.New;
			copyResult.OpenUserTasksCount = 0;

			copyResult.ShippedQty = decimal.Zero;
			copyResult.PrintedQty = decimal.Zero;
			copyResult.DiscountAppliedToGroup = false;

			// The copy keeps the source's InternalUniqueId rather than the new one from its
			// constructor, and also records it as CopyFromInternalUniqueId.
			copyResult.InternalUniqueId = InternalUniqueId;
			copyResult.CopyFromInternalUniqueId = InternalUniqueId;

			copyResult.Adjustment = null;

			// Linked documents and requirements belong to the source line, so the copy starts with
			// empty lists.
			copyResult.LinkedDocuments = new List<NameModel>();
			copyResult.Requirements = new List<DoorMeasurementItemModel>();

			if (copyResult.Notes != null)
			{
				foreach (var item in copyResult.Notes)
				{
					if (item != null)
					{
						item.Id = null;
					}
				}
			}

			if (copyResult.Tags != null)
			{
				foreach (var item in copyResult.Tags)
				{
					if (item != null)
					{
						item.Id = null;
					}
				}
			}

			if (copyResult.Descriptions != null)
			{
				foreach (var item in copyResult.Descriptions)
				{
					if (item != null)
					{
						item.Id = null;
					}
				}
			}

			if (copyResult.ChildItems != null)
			{
				// Children are not null-checked here, unlike notes, tags and descriptions; a null
				// entry throws. GroupId is cleared so children do not point at the source's group.
				foreach (var item in copyResult.ChildItems)
				{
					item.GroupId = null;
					item.Id = null;
				}
			}

			return copyResult;
		}
	}
}
