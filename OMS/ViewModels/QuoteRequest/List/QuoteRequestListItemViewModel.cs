/*
 * Wraps one quote request list row DTO for binding. Most properties read straight through to
 * Model, a few are formatted on each read, and selection is kept in a local flag. Setting Selected
 * through either the public or the interface setter stores the flag, raises its notification and
 * then asks the owning list view model to re-query its commands.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.QuoteRequest.List;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.QuoteRequest;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Core.Providers;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;
using System.Runtime.CompilerServices;

namespace OMS.ViewModels.QuoteRequest.List;

public class QuoteRequestListItemViewModel : NotificationObject<QuoteRequestListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
	public QuoteRequestListItemViewModel(QuoteRequestListItemDto model, QuoteRequestListViewModel parentViewModel)
	{
		Model = model;
		ParentViewModel = parentViewModel;
	}

	/// <summary>
	/// The parent is held through a WeakReferenceEx wrapper and read back via Target, so callers
	/// must allow for a null parent, as the null-conditional call in Selected does.
	/// </summary>
	public QuoteRequestListViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<QuoteRequestListViewModel>(value);
	}

	public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
	/// <summary>
	/// The interface setter goes through the public setter, so the parent's command refresh happens
	/// on this path too.
	/// </summary>
	bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

	public long? Id
	{
		get => Model.Id;
		// Unlike the read-only pass-throughs, writes to Id go through the base SetProperty against
		// Model.Id.
		set =>
			SetProperty(() => Id, () => Model.Id,
				Model, value);
	}

	public string Number => Model.Number;
	public QuoteRequestStatus Status => Model.Status;
	public QuoteRequestBucket Bucket => Model.Bucket;
	public DateTime RequestDate => Model.RequestDate;
	public NameDto SourceOrder => Model.SourceOrder;
	public decimal? SourceOrderFreightAmount => Model.SourceOrderFreightAmount;
	public decimal? SourceOrderTotalPallets => Model.SourceOrderTotalPallets;

	public string CustomerName => Model.CustomerName;
	public long? CustomerId => Model.CustomerId;
	public string CustomerType => Model.CustomerType;
	/// <summary>
	/// Rebuilt from the five shipment fields on every read; nothing raises a notification when
	/// those fields change.
	/// </summary>
	public string ShippingDateTimeInfo => DateFromToHelper.GetDateAndTime(
		Model.ShipmentDate,
		Model.ShipmentDateFrom,
		Model.ShipmentDateTo,
		Model.ShipmentDateTimeFrameType,
		Model.ShipmentDateMessage);
	public NameDto Bill => Model.Bill;
	public decimal BillAmount => Model.BillAmount;

	public string VendorName => Model.VendorName;
	public bool Urgent => Model.Urgent;
	public string AddressLine => Model.AddressLine;
	public string City => Model.City;
	public string State => Model.State;
	public string Zip => Model.Zip;
	public decimal OrderWeight => Model.OrderWeight;
	public DynamicDictionaryItemDto SCACNumber => Model.SCACNumber;
	public string WeightUnitOfMeasureAbbreviation => Model.WeightUnitOfMeasureAbbreviation;
	/// <summary>
	/// Uses group separators and up to three decimals: 12345.6789 with abbreviation lb gives
	/// "12,345.679 lb", and 1500 gives "1,500 lb". A null abbreviation leaves a trailing space.
	/// </summary>
	public string FormattedWeight => $"{OrderWeight:#,0.###} {WeightUnitOfMeasureAbbreviation}";
	public IList<BrandDto> Brands => Model.Brands;
	/// <summary>
	/// Kept in a field rather than on Model, and setting it raises no notification.
	/// </summary>
	public DynamicDictionaryInfoDto SCACNumberInfo { get => _scacNumberInfo; set => _scacNumberInfo = value; }
	public NameDto ShipOrder => Model.ShipOrder;

	public string TrackingNumber => Model.TrackingNumber;
	public string PickupNumber => Model.PickupNumber;
	public decimal Qty => Model.Qty;
	public bool CanEdit { get; set; }

	/// <summary>
	/// Raises the notification even when the value is unchanged, but does not notify the parent;
	/// only the Selected setter does that.
	/// </summary>
	public void SetSelection(bool value)
	{
		_selected = value;
		RaisePropertyChanged(() => Selected);
	}

	#region Fields
	private WeakReferenceEx<QuoteRequestListViewModel> _parentViewModel;
	private bool _selected;
	private DynamicDictionaryInfoDto _scacNumberInfo;

	#endregion
}
