using OMS.Domain.Enums;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Models.Shared.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Models.Emails;
using OMS.Shared.Common.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.ObjectModel;

namespace OMS.Domain.Models.ShipOrders
{
	/// <summary>
	/// The full shipping order, used for editing, printing and e-mails; properties marked
	/// EmailShortcut supply the values for e-mail template placeholders.
	/// </summary>
	public class ShipOrderModel : IdModel,
		IOrderNoteSource,
		IBrandRelation,
		ICategoryRelation,
		IContainsCustomDictionary,
		IContainsCustomFields,
		IEmailWithCustomer,
		IParentOrderItemCustomData,
		IEmailWithPaymentOptions,
		INumberedOrder
	{
		#region Customer

		public long? CustomerId { get; set; }
		/// <summary>
		/// Number is the same value as ShipOrderNumber and serves the numbered-order contract.
		/// </summary>
		public string Number => ShipOrderNumber;
		/// <summary>
		/// Follows SalesRepresentative, so it is null whenever no representative is set.
		/// </summary>
		public long? SalesRepresentativeId => SalesRepresentative?.Id;
		public string CustomerName { get; set; }

		/// <summary>
		/// One property feeds four placeholders: the whole customer plus the first, middle and last
		/// name read through InnerPropertyName.
		/// </summary>
		[EmailShortcut(EmailShortcutType.CustomerName)]
		[EmailShortcut(EmailShortcutType.CustomerNameFirstName, InnerPropertyName = nameof(CustomerShortDto.FirstName))]
		[EmailShortcut(EmailShortcutType.CustomerNameLastName, InnerPropertyName = nameof(CustomerShortDto.LastName))]
		[EmailShortcut(EmailShortcutType.CustomerNameMiddleName, InnerPropertyName = nameof(CustomerShortDto.MiddleName))]
		public CustomerShortDto Customer { get; set; }

		public string PaymentTerms { get; set; }

		public string Email { get; set; }

		public string BuyerName { get; set; }

		public NameDto TruckType { get; set; }

		/// <summary>
		/// The nullable members here may be missing on an order, so code using them must handle
		/// null.
		/// </summary>
		public CarrierDto? Carrier { get; set; }

		public OrderAddressDto? OrderShippingAddress { get; set; }
		public OrderAddressDto? OrderBillingAddress { get; set; }

		public ShippingTypeDto? ShippingType { get; set; }

		public string ShippingAddress { get; set; }

		public string AmountToCollect { get; set; }

		public string BillingAddress { get; set; }

		#endregion

		#region SO / SOO

		[EmailShortcut(EmailShortcutType.ShipOrderNumber)]
		public string ShipOrderNumber { get; set; }


		[EmailShortcut(EmailShortcutType.SONumber)]
		public string SaleOrderNumber { get; set; }

		[EmailShortcut(EmailShortcutType.PONumber)]
		public string CustomerPONumber { get; set; }

		[EmailShortcut(EmailShortcutType.SODate)]
		public DateTime? SaleOrderDate { get; set; }

		[EmailShortcut(EmailShortcutType.ShipmentDate)]
		public DateTime? ShipmentDate { get; set; }

		public DateTime? CancelDate { get; set; }

		public DateTime? PickupDate { get; set; }

		public string ShipTo { get; set; }

		[EmailShortcut(EmailShortcutType.ActualShipDate)]
		public DateTime? ActualShipDate { get; set; }

		public ShipOrderStatus ShipOrderStatus { get; set; }

		public PickedStatus ShipOrderPickedStatus { get; set; }

		public bool PrintedRoute { get; set; }

		public DateTime? DatePrinted { get; set; }

		public NameDto? ShippingMethod { get; set; }

		[EmailShortcut(EmailShortcutType.ShippingInstructions)]
		public string ShippingInstructions { get; set; }

		public ShipOrderBucket Bucket { get; set; }

		public ShipOrderPalletAssignStatus PalletAssignStatus { get; set; }

		public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

		/// <summary>
		/// A sales order where this shipping order was created from.
		/// </summary>
		public long? SaleOrderId { get; set; }

		public decimal SaleOrderTotal { get; set; }

		/// <summary>
		/// A transfer order where this shipping order was created from.
		/// </summary>
		public long? TransferOrderId { get; set; }

		public string TransferOrderNumber { get; set; }

		public DateTime? TransferOrderRequestDate { get; set; }

		#endregion

		#region CompanyNameSettings

		[EmailShortcut(EmailShortcutType.CompanyName)]
		public string CompanyNameSettings { get; set; }

		#endregion

		public int OpenUserTasksCount { get; set; }

		public IList<UserTaskListItemModel> OpenUserTasks { get; set; }

		public int CompletedUserTasksCount { get; set; }

		#region Hold On

		public OrderHoldOnReason HoldOnReason { get; set; }
		public HoldOnStatus HoldOnStatus { get; set; }

		#endregion

		#region Customer Shipping Address

		public CustomerAddressDto? CustomerShippingAddress { get; set; }

		#endregion

		public int CountShipOrdersInSaleOrder { get; set; }

		public string Barcode { get; set; }

		public string TermsAndConditions { get; set; }

		public bool Layaway { get; set; }

		public bool CanPick { get; set; }

		#region IOrderNoteSource

		public ObservableCollection<OrderNoteModel> Notes { get; set; }

		#endregion

		public NameDto Warehouse { get; set; }

		#region Items

		/// <summary>
		/// Lines and expenses are kept in separate lists of the same line type, and both start
		/// empty rather than null.
		/// </summary>
		public IList<ShipOrderItemModel> ShipOrderItems { get; set; } = new List<ShipOrderItemModel>();

		public IList<ShipOrderItemModel> Expenses { get; set; } = new List<ShipOrderItemModel>();

		#endregion

		/// <summary>
		/// These lists start empty, so they can be walked without a null check.
		/// </summary>
		public IList<ItemInventoryInfoDto> ItemsInventoryInfo { get; set; } = new List<ItemInventoryInfoDto>();
		public IList<UserListItemDto> SuggestedPickers { get; set; } = new List<UserListItemDto>();
		public IList<UserListItemDto> SuggestedCheckers { get; set; } = new List<UserListItemDto>();

		#region IBrandRelation

		public List<BrandDto> Brands { get; set; }

		#endregion

		#region ICategoryRelation

		public List<NameDescriptionDto> Categories { get; set; }

		#endregion

		public SalesRepresentativeDto SalesRepresentative { get; set; }

		public IList<ShipOrderPackingItemDto>? PackingItems { get; set; }

		public decimal? TotalWeight { get; set; }

		/// <summary>
		/// WeightOverriden tells whether TotalWeightOverriden holds a manual weight to use in place
		/// of TotalWeight.
		/// </summary>
		public decimal? TotalWeightOverriden { get; set; }

		public decimal? TotalOrderCBM { get; set; }

		public bool WeightOverriden { get; set; }

		public decimal? CasesTotal { get; set; }

		#region CreatePackingTask

		public CreatePackingTaskDto CreatePackingTask { get; set; }

		/// <summary>
		/// Asks the server to reset the order's packing when the order is saved.
		/// </summary>
		public bool ResetPacking { get; set; }

		#endregion

		public CustomerLabelPrintSettingsDto LabelPrintSettings { get; set; }

		public bool BlindShipping { get; set; }

		public IList<long> InvoiceIds { get; set; }

		/// <summary>
		/// Determine if the shipping order has shipping labels or not.
		/// </summary>
		public bool HasLabels { get; set; }

		public long? LabelFileId { get; set; }

		public bool IsVendorPickUpOrder { get; set; }

		public ECommerceServiceTypeDto ServiceType { get; set; }

		public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
		public IList<CustomFieldValueModel> CustomFields { get; set; }

		public NameDto? ShippingZone { get; set; }

		public bool PrintDifferentBol { get; set; }

		public DriverListDto? Driver { get; set; }

		public DynamicDictionaryItemDto LtlPaymentTerm { get; set; }

		public List<PalletListDto> Pallets { get; set; }

		/// <summary>
		/// Gets or sets the sscc code.
		/// </summary>
		public string SsccCode { get; set; }

        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }
        
        [EmailShortcut(EmailShortcutType.TrackingNumber)]
        public string TrackingNumber { get; set; }

        #region Scac

        public DynamicDictionaryItemDto ScacCode { get; set; }

		/// <summary>
		/// Both placeholders are read from ScacCode and come out null when no code is set.
		/// </summary>
		[EmailShortcut(EmailShortcutType.SCACCodeName)]
		public string ScacCodeName => ScacCode?.Value;

		[EmailShortcut(EmailShortcutType.SCACCodeDescription)]
		public string ScacCodeDescription => ScacCode?.Description;

		#endregion

		public decimal? LtlNumOfPallets { get; set; }

		public bool CanEditLtlNumOfPallets { get; set; }

		public string PickupNumber { get; set; }

		public bool CanCreateLabel { get; set; }

		public bool SplitPartiallyNegativeNotReservedItems { get; set; }

		public string CreatedBy { get; set; }

		public bool HoldOrder { get; set; }

		#region IContainBlockShipping

		public bool HasLinkedClosedQuoteRequests { get; set; }

		/// <summary>
		/// True when the order ships lines of more than one customer PO (sold-to).
		/// </summary>
		public bool HasMoreThanOnePo { get; set; }

		/// <summary>
		/// The approval application (follow-up request) opened for the order's shipping override.
		/// </summary>
		public Guid? ApprovalApplicationId { get; set; }

		/// <summary>
		/// The tracking number and actual ship date as loaded, which the shipped (outbound)
		/// notice of the order was sent with.
		/// </summary>
		public string OriginalTrackingNumber { get; set; }

		public DateTime? OriginalActualShipDate { get; set; }

		/// <summary>
		/// The vendor a vendor pick-up order is picked up from, and the lines picked up there.
		/// </summary>
		public NameDto Vendor { get; set; }

		public IList<ShipOrderVendorPickUpItemDto> VendorPickUpItems { get; set; }

		#endregion

		public long? VendorCarrierId { get; set; }

		public string TrailerNumber { get; set; }

		public string SealNumber { get; set; }

		public string LtlSpecialInstructions { get; set; }

		public OrderChecklistDto OrderChecklist { get; set; }

		/// <summary>
		/// Gets or sets a usd currency.
		/// Used in pdf printing.
		/// </summary>
		[EmailShortcut(EmailShortcutType.AmountDue)]
		public string AmountDueString { get; set; }

		public decimal? AmountDue { get; set; }

		public ShipOrderType ShipOrderType { get; set; }

		public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

		public DateTime? DateOfShipping { get; set; }

		public string ShippedByName { get; set; }

		public bool IsAdvanceBilling { get; set; }

		public bool CanBackToReadyToShip { get; set; }

		public IList<InvoiceOrderShortInfoDto> LinkedInvoices { get; set; }

		public CustomerContactCardShortModel PhoneContactCard { get; set; }

		#region ItemsToDelete

		/// <summary>
		/// Ids of lines to delete when the order is saved; may be null when nothing is to be
		/// removed.
		/// </summary>
		public List<long>? ItemsToDelete { get; set; }

		#endregion

		public override string ToString()
		{
			return ShipOrderNumber;
		}

		/// <summary>
		/// This Property holds the keys to fill up the uploaded files modal. 
		/// The key is the EmailShortCutType, and the value is the list of the file names which will be uploaded in the modal.
		/// </summary>
		public IDictionary<EmailShortcutType, IList<string>> FilesMap { get; set; } = new Dictionary<EmailShortcutType, IList<string>>();

		#region RelatedItem

		/// <summary>
		/// Property to identify original ship order, where current record has been originated from
		/// </summary>
		public long? OriginalShipOrderId { get; set; }

		/// <summary>
		/// Property to identify status of original ship order
		/// </summary>
		public ShipOrderStatus? OriginalShipOrderStatus { get; set; }

		/// <summary>
		/// The lines of the original ship order this record came from, as they were loaded.
		/// </summary>
		public IList<ShipOrderItemModel> OriginalShipOrderItems { get; set; } = new List<ShipOrderItemModel>();

		#endregion

		/// <summary>
		/// True if current ship order is addon
		/// </summary>
		public bool AddOn { get; set; }


		#region Tag

		public long? TagId { get; set; }
		public string? TagName { get; set; }
		public string? TagColor { get; set; }
		public string? TagHighlightColor { get; set; }

		#endregion

		#region Attention Needed Reason

		/// <summary>
		/// Gets or sets the attention needed status id, a Order Level Attention Needed.
		/// </summary>
		public long? AttentionNeededReasonId { get; set; }

		public string? AttentionNeededReasonName { get; set; }

		public string? AttentionNeededReasonDescription { get; set; }

		public DateTime? AttentionNeededCreatedDate { get; set; }

		public string? AttentionNeededUserName { get; set; }

		/// <summary>
		/// The tags the order carries: its one tag when it has one.
		/// </summary>
		public IList<long> TagIds => TagId.HasValue ? new List<long> { TagId.Value } : new List<long>();

		/// <summary>
		/// The attention reasons the order's lines had before, oldest first.
		/// </summary>
		public IList<AttentionNeededReasonDto> AttentionNeededItemAttentionHistory { get; set; } = new List<AttentionNeededReasonDto>();

		/// <summary>
		/// True until the order is saved and has an id.
		/// </summary>
		public bool IsNew => !Id.HasValue;

		/// <summary>
		/// True once the order was sent by e-mail.
		/// </summary>
		public bool EmailSent { get; set; }

		/// <summary>
		/// Sets the order's own ship-to address.
		/// </summary>
		public void UpdateShippingAddress(OrderAddressDto address)
		{
			OrderShippingAddress = address;
		}

		/// <summary>
		/// Links the order's ship-to address to the customer address chosen for it, when one is.
		/// </summary>
		public void UpdateCustomerShippingAddressId()
		{
			if (OrderShippingAddress != null && CustomerShippingAddress?.Id != null)
			{
				OrderShippingAddress.CustomerAddressId = CustomerShippingAddress.Id;
			}
		}
		#endregion

		public long? CreatedFromShippingRouteId { get; set; }
		public string? CreatedFromShippingRouteNumber { get; set; }

		#region Pallet Information

		public PalletShipmentModel? PalletShipment { get; set; }
		#endregion

		public string? ShippingWhomAttn { get; set; }
		public NameDto? Contact { get; set; }
		public bool HideCancelledSOLine { get; set; }
		public string? RestrictionStatus { get; set; }
		public bool IsShippingBlocked { get; set; }
		public NameDto? ECommerceShipOrder { get; set; }
		public string? PrintSource { get; set; }
	}
}
