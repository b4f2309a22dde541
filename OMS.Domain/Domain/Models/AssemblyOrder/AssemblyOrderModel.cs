using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using OMS.Domain.Models.Note;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models.Order;

namespace OMS.Domain.Models.AssemblyOrder;

/// <summary>
/// Assembly (work) order with its items, notes and recent transactions. Only RecentTransactions is
/// created by the constructor; OrderItems and Notes start null until a caller assigns them.
/// </summary>
public class AssemblyOrderModel : IdModel, IBaseOrderModel<AssemblyOrderItemModel>, IOrderNoteSource
{
	public AssemblyOrderModel()
	{
		// Starts empty so code that appends transactions needs no null check.
		this.RecentTransactions = new List<RecentTransactionItemModel>();
	}

	public string Number { get; set; }

	public DateTime? AssemblyOrderDate { get; set; }

	public DateTime? DueDate { get; set; }

	public AssemblyOrderStatus Status { get; set; }

	public AssemblyOrderBucket Bucket { get; set; }

	/// <summary>
	/// The order's bucket (Bucket).
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public AssemblyOrderBucket BucketStatus => Bucket;

	public bool IsCustomWorkOrder { get; set; }

	public decimal SubTotal { get; set; }

	public decimal Total { get; set; }

	public IList<AssemblyOrderItemModel> OrderItems { get; set; }

	public DateTime CreateDate { get; set; }

	public DateTime? LastModifiedDate { get; set; }

	public string CreatedByUser { get; set; }

	public string LastModifiedByUser { get; set; }

	public IList<RecentTransactionItemModel> RecentTransactions { get; set; }

	public PickedStatus PickedStatus { get; set; }

	public NameDto Warehouse { get; set; }

	/// <summary>
	/// Actions gathered by the actions manager panel, sent with the order on save.
	/// </summary>
	public List<OMS.Models.Shared.ActionModel> Actions { get; set; }

	/// <summary>
	/// Count of files attached to the order, shown on the attach files button before the list loads.
	/// </summary>
	public int? NumberOfAttachedFiles { get; set; }

	/// <summary>
	/// True when the order lies outside the production schedule horizon.
	/// </summary>
	public bool OutsideScheduleHorizon { get; set; }

	#region IOrderNoteSource

	/// <summary>
	/// An ObservableCollection, so bound views see notes being added or removed.
	/// </summary>
	public ObservableCollection<OrderNoteModel> Notes { get; set; }

	#endregion IOrderNoteSource

	/// <summary>
	/// Returns null when Number has not been set.
	/// </summary>
	public override string ToString()
	{
		return this.Number;
	}
}
