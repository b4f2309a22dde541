/*
 * Represents one ship order as a row in a ship-orders list. Map copies a ShipOrderListItemModel
 * into flat properties and keeps the model itself; tag and attention properties read and write
 * that model directly. Derived flags combine hold state, bucket and picked status to tell whether
 * the order is on hold, ready to ship or picked. Changing Selected updates the flag and asks the
 * parent list to re-check its commands; the parent is held through a weak reference. Opening the
 * context menu reloads the user-task count, and linked documents open as quick views through the
 * parent. Map has to run before any Model-backed property is read, because those properties
 * dereference Model.
 */
using OMS.Core;
using OMS.Core.Providers.UserTask;
using OMS.Domain.Base;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Navigation;
using System.Windows.Input;
using OMS.Models.Shared.DocumentTag;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System;

namespace OMS.ViewModels.ShipOrders.List;

public class ShipOrderListItemViewModel : NotificationObject, IBaseListItemModel, IUserTaskOrderViewModel, ISelectableChildViewModel<ShipOrdersListViewModel>, ISelectableItemViewModel
{
	private readonly UserTaskProvider _userTaskProvider;
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;

	private bool _selected;
	private int _userTasksCount;
	/// <summary>
	/// Read through ParentViewModel, which can be null once no target remains.
	/// </summary>
	private WeakReferenceEx<ShipOrdersListViewModel> _parentViewModel;


	public DelegateCommand OpenLinkedDocumentCommand => GetCommand(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
	public AsyncDelegateCommand<bool> ContextMenuOpeningCommand => GetAsyncCommand(() => ContextMenuOpeningCommand, ContextMenuOpening);
	/// <summary>
	/// Uses Id.Value, so Id must have been set by Map before this command runs.
	/// </summary>
	public ICommand OpenUserTasksCommand => GetCommand(() => OpenUserTasksCommand, () => _userTaskProvider.OpenUserTasks(Id.Value, SaleOrderNumber, UserTaskEntityType.ShippingOrders));

	public ShipOrdersListViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<ShipOrdersListViewModel>(value);
	}

	public ShipOrderListItemViewModel(UserTaskProvider userTaskProvider, ITransactionNavigationHelper transactionNavigationHelper)
	{
		_userTaskProvider = userTaskProvider;
		_transactionNavigationHelper = transactionNavigationHelper;
	}

	/// <summary>
	/// Sets and notifies the flag without calling the parent's RaiseCanExecuteChanged, unlike the
	/// Selected setter.
	/// </summary>
	public void SelectInternal(bool value)
	{
		_selected = value;
		RaisePropertyChanged(() => Selected);
	}

	#region BaseListItemModel

	public long? Id { get; set; }

	#endregion

	public ShipOrderListItemModel Model { get; private set; }

	public string SaleOrderNumber { get; set; }

	public string ShipOrderNumber { get; set; }

	public DateTime? ShipmentDate { get; set; }

	public DateTime? ActualShipDate { get; set; }

	public string ShipTo { get; set; }

	public long SaleOrderId { get; set; }


	public ShipOrderStatus Status { get; set; }

	public PickedStatus? PickedStatus { get; set; }

	public ShipOrderBucket Bucket { get; set; }

	public OrderHoldOnReason HoldOnReason { get; set; }

	public HoldOnStatus HoldOnStatus { get; set; }

	/// <summary>
	/// True only for HoldOnStatus.OnHold; any other hold status counts as not on hold.
	/// </summary>
	public bool IsOnHold => HoldOnStatus == HoldOnStatus.OnHold;

	/// <summary>
	/// Every condition must hold. For example, bucket PartialPicked, not on hold, HoldOrder false
	/// and PickedStatus Picked gives true; setting HoldOrder true alone makes it false.
	/// </summary>
	public bool IsPicked => !IsOnHold && IsReadyToShip && !HoldOrder && PickedStatus == OMS.Shared.Common.Enums.ShipOrders.PickedStatus.Picked;

	/// <summary>
	/// Only the ReadyToShipFinal and PartialPicked buckets count as ready to ship.
	/// </summary>
	public bool IsReadyToShip => Bucket is ShipOrderBucket.ReadyToShipFinal or ShipOrderBucket.PartialPicked;

	public string CustomerName { get; set; }
	public string CustomerDisplayName { get; set; }

	public long CustomerId { get; set; }

	/// <summary>
	/// The public setter notifies the parent after updating the flag. The explicit interface setter
	/// below routes through it, so both paths notify.
	/// </summary>
	public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
	bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

	public int UserTasksCount { get => _userTasksCount; set { _userTasksCount = value; RaisePropertyChanged(() => UserTasksCount); } }

	public IList<NameModel> LinkedDocuments { get; set; }

	public IList<NameModel> LinkedInvoices { get; set; }
	public List<BrandDto> Brands { get; set; }
	public List<NameDescriptionDto> Categories { get; set; }
	public string ManualHoldOnReasonText { get; set; }
	public bool HoldOrder { get; set; }

	public string WarehouseName { get; set; }

	public DateTime? LastEmailDate { get; set; }
	public DateTime? EmailScheduleDate { get; set; }
	public bool IsFailedEmail { get; set; }
	public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

	public long? TagId
	{
		get => Model.TagId;
		// SetProperty writes the value into Model and raises the change; its bool result is used
		// by the setters below.
		set => SetProperty(() => TagId, () => Model.TagId, Model, value);
	}
	public string TagName
	{
		get => Model.TagName;
		set => SetProperty(() => TagName, () => Model.TagName, Model, value);
	}
	public string TagColor
	{
		get => Model.TagColor;
		set => SetProperty(() => TagColor, () => Model.TagColor, Model, value);
	}

	public string TagHighlightColor
	{
		get => Model.TagHighlightColor;
		set => SetProperty(() => TagHighlightColor, () => Model.TagHighlightColor, Model, value);
	}
	public long? AttentionNeededReasonId
	{
		get => Model.AttentionNeededReasonId;
		set
		{
			// The derived attention flags are raised only when SetProperty reports an actual
			// change.
			if (SetProperty(() => AttentionNeededReasonId, () => Model.AttentionNeededReasonId, Model, value))
			{
				RaisePropertyChanged(() => HasAttentionNeeded);
				RaisePropertyChanged(() => HasAnyAttentionNeeded);
			}
		}
	}

	public string AttentionNeededReasonDescription
	{
		get => Model.AttentionNeededReasonDescription;
		set => SetProperty(() => AttentionNeededReasonDescription, () => Model.AttentionNeededReasonDescription, Model, value);
	}

	public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;
	public string AttentionNeededUserName => Model.AttentionNeededUserName;
	public long? CreatedFromShippingRouteId => Model.CreatedFromShippingRouteId;
	public string CreatedFromShippingRouteNumber => Model.CreatedFromShippingRouteNumber;
	/// <summary>
	/// These are aliases of the CreatedFromShippingRoute values, not separate model fields.
	/// </summary>
	public long? AttentionRouteId => Model.CreatedFromShippingRouteId;
	public string AttentionRouteNumber => Model.CreatedFromShippingRouteNumber;

	/// <summary>
	/// Read straight from Model, so it stays in step with the AttentionNeededReasonId setter.
	/// </summary>
	public bool HasAttentionNeeded => Model.AttentionNeededReasonId.HasValue;

	public bool HasLineAttentionNeeded
	{
		get => Model.HasLineAttentionNeeded;
		set
		{
			if (SetProperty(() => HasLineAttentionNeeded, () => Model.HasLineAttentionNeeded, Model, value))
			{
				RaisePropertyChanged(() => HasAnyAttentionNeeded);
			}
		}
	}

	public IList<DocumentItemAttentionLineModel> LineAttentionDetails
	{
		get => Model.LineAttentionDetails;
		set => SetProperty(() => LineAttentionDetails, () => Model.LineAttentionDetails, Model, value);
	}

	/// <summary>
	/// True if either a header-level reason id exists or any line-level attention flag is set.
	/// </summary>
	public bool HasAnyAttentionNeeded => Model.AttentionNeededReasonId.HasValue || HasLineAttentionNeeded;

	#region ISelectableItemsViewModel

	public void SetSelection(bool value)
	{
		_selected = value;
		RaisePropertyChanged(() => Selected);
	}

	#endregion

	public void Map(ShipOrderListItemModel model)
	{
		Model = model;

		// These plain auto-properties do not notify on their own; the single RaisePropertyChanged
		// call at the end covers them.
		SaleOrderNumber = model.SaleOrderNumber;
		ShipOrderNumber = model.ShipOrderNumber;
		ShipmentDate = model.ShipmentDate;
		ActualShipDate = model.ActualShipDate;
		ShipTo = model.ShipTo;
		// A null LinkedDocuments becomes an empty list, while LinkedInvoices, Brands and
		// Categories keep whatever the model holds, including null.
		LinkedDocuments = model.LinkedDocuments ?? new List<NameModel>();
		Brands = model.Brands;
		Categories = model.Categories;

		SaleOrderId = model.SaleOrderId;
		Bucket = model.Bucket;
		Status = model.Status;
		PickedStatus = model.PickedStatus;
		HoldOnStatus = model.HoldOnStatus;
		HoldOrder = model.HoldOrder;
		HoldOnReason = model.HoldOnReason;

		CustomerName = model.CustomerName;
		CustomerDisplayName = model.CustomerDisplayName;
		CustomerId = model.CustomerId;
		WarehouseName = model.WarehouseName;
		LinkedInvoices = model.LinkedInvoices;
		ManualHoldOnReasonText = model.ManualHoldOnReasonText;
		NegativeInventorySubStatus = model.NegativeInventorySubStatus;
		LastEmailDate = model.LastEmailDate;
		EmailScheduleDate = model.EmailScheduleDate;
		IsFailedEmail = model.IsFailedEmail;
		Id = model.Id;

		// Called with no property name, once all fields have been copied from the model.
		RaisePropertyChanged();
	}

	private void OpenLinkedDocument(INameModel model)
	{
		// A null model or one without an Id is ignored.
		if (model?.Id == null)
		{
			return;
		}

		// In show-only mode with a linked-documents model available, any document type is shown
		// there and nothing else runs.
		if (ParentViewModel.ViewMode == ViewMode.ShowOnly && ParentViewModel.ParentOrderLinkedDocumentsModel != null)
		{
			ParentViewModel.ParentOrderLinkedDocumentsModel.ShowQuickView(model.BusinessObjectType, model.Id.Value);

			return;
		}

		// Outside that mode, only purchase orders and invoices open a quick view; other types do
		// nothing.
		if (model.BusinessObjectType == BusinessObjectType.PurchaseOrder)
		{
			ParentViewModel.ShowPurchaseOrderQuickView(model.Id.Value);
		}

		if (model.BusinessObjectType == BusinessObjectType.Invoice)
		{
			ParentViewModel.ShowInvoiceQuickView(model.Id.Value);
		}
	}

	private async Task<bool> ContextMenuOpening(bool param)
	{
		// The count is loaded again every time the menu opens, and it needs Id to be set.
		var item = await _userTaskProvider.LoadUserTasksCount(Id.Value, UserTaskEntityType.ShippingOrders);
		UserTasksCount = item;

		return true;
	}
}
