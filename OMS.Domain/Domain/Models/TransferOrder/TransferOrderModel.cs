using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.User;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models.Order;
using IdModel = OMS.Models.Shared.Base.IdModel;


namespace OMS.Domain.Models.TransferOrder;

public class TransferOrderModel : IdModel, IOrderNoteSource, IBaseOrderModel<TransferOrderItemModel>
{
	public bool IsNew { get; set; }

	/// <summary>
	/// The addresses the order's documents were e-mailed to.
	/// </summary>
	public string EmailAddresses { get; set; }

	/// <summary>
	/// The kind of transfer, and the kind of order it was made as.
	/// </summary>
	public OMS.Shared.Common.Enums.TransferOrder.TransferType TransferType { get; set; }

	public OMS.Shared.Common.Enums.TransferOrder.TransferType OrderType { get; set; }

	/// <summary>
	/// The id of the warehouse the order ships from.
	/// </summary>
	public long? FromWarehouse => WarehouseFrom?.Id;

	/// <summary>
	/// Exposed to e-mail templates under this shortcut; renaming the property does not change the
	/// shortcut key.
	/// </summary>
	[EmailShortcut(EmailShortcutType.TransferOrderNumber)]
	public string Number { get; set; }

	public decimal SubTotal { get; set; }

	public decimal Total { get; set; }

	/// <summary>
	/// Separate from Items; both hold TransferOrderItemModel and nothing here keeps them in step.
	/// </summary>
	public IList<TransferOrderItemModel> OrderItems { get; set; }

	public string Barcode { get; set; }

	[EmailShortcut(EmailShortcutType.TransferOrderRefNumber)]
	public virtual string RefNumber { get; set; }

	[EmailShortcut(EmailShortcutType.TransferOrderRequestDate)]
	public DateTime? RequestDate { get; set; }

	public OMS.Models.Shared.Warehouse.WarehouseDto WarehouseFrom { get; set; }

	[EmailShortcut(EmailShortcutType.TransferOrderWarehouseFromName)]
	public string WarehouseFromName => WarehouseFrom?.Name;

	public OMS.Models.Shared.Warehouse.WarehouseDto WarehouseTo { get; set; }

	[EmailShortcut(EmailShortcutType.TransferOrderWarehouseToName)]
	public string WarehouseToName => WarehouseTo?.Name;

	public TransferOrderStatus Status { get; set; }

	public TransferOrderSubStatus SubStatus { get; set; }

	public TransferOrderReceiveStatus ReceiveStatus { get; set; }

	public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

	public IList<TransferOrderItemModel> Items { get; set; }

	[EmailShortcut(EmailShortcutType.TransferOrderReceiveDate)]
	public DateTime? ReceiveDate { get; set; }

	/// <summary>
	/// An ObservableCollection so changes to the notes raise notifications to listeners.
	/// </summary>
	public ObservableCollection<OrderNoteModel> Notes { get; set; }

	public UserModel CreatedBy { get; set; }

	[EmailShortcut(EmailShortcutType.CreatedUserName)]
	public string UserName => CreatedBy?.Name;

	public bool HasOpenPickOrders { get; set; }

	public PickedStatus PickedStatus { get; set; }

	public OMS.Models.Shared.Base.NameDto ShippingZone { get; set; }

	public bool IsDeleted { get; set; }

	/// <summary>
	/// The ship sorting the order is packed under.
	/// </summary>
	public long? ShipSortingId { get; set; }

	/// <summary>
	/// The partner company branch the order goes to, when it goes to one.
	/// </summary>
	public OMS.Models.Shared.Base.NameDto CompanyPartnerBranch { get; set; }

	/// <summary>
	/// The partner company's sale order the transfer stands for.
	/// </summary>
	public long? CompanySalesOrderId { get; set; }

	[EmailShortcut(EmailShortcutType.CustomerName)]
	public string CustomerName { get; set; }
}
