/*
 * Wraps a ShipOrderPalletDto as a selectable, read-only row of the linked-pallet-orders dialog.
 * The constructor builds two NameDto values: the ship order, tagged with
 * BusinessObjectType.ShipOrder, and its source order, which has no type set. A user toggle of
 * Selected also calls CheckSelection on the parent dialog, while the interface setter and
 * SetSelected only update the flag.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Dictionary.Pallet.Dialogs;

public class LoadLinkedPalletOrdersItemViewModel : NotificationObject<ShipOrderPalletDto>, ISelectableItemViewModel
{
	#region Data

	private bool _selected;
	/// <summary>
	/// Held weakly and read through ParentViewModel, so a missing parent skips the CheckSelection
	/// call.
	/// </summary>
	private WeakReferenceEx<LoadLinkedPalletOrdersDialogViewModel> _parentViewModel;
	private NameDto _sourceOrder;

	private NameDto _shipOrder;

	#endregion

	public LoadLinkedPalletOrdersItemViewModel(ShipOrderPalletDto model)
	{
		Model = model;
		_shipOrder = new NameDto { Id = model.Id, Name = model.Number, BusinessObjectType = BusinessObjectType.ShipOrder };
		_sourceOrder = new NameDto { Id = model.SourceOrderId, Name = model.SourceOrderNumber };
	}

	#region Bindable Properties

	public bool Selected { get => _selected; set { SetSelected(value); ParentViewModel?.CheckSelection(); } }
	bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelected(value); }

	public LoadLinkedPalletOrdersDialogViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<LoadLinkedPalletOrdersDialogViewModel>(value);
	}

	#region LinkedItem

	public long? Id => Model.Id;
	public NameDto ShipOrder => _shipOrder;

	public string Customer => Model.CustomerName;

	public string ShipOrderNumber => Model.Number;

	public NameDto SourceOrder => _sourceOrder;

	public string PalletName => Model.PalletName;

	public string Warehouse => Model.WarehouseName;

	public ShipOrderStatus ShipOrderStatus => Model.Status;

	#endregion

	#endregion

	#region Methods

	/// <summary>
	/// Raises Selected so bound controls refresh; it does not notify the parent.
	/// </summary>
	public void SetSelected(bool selected)
	{
		_selected = selected;
		RaisePropertyChanged(() => Selected);
	}

	#endregion
}
