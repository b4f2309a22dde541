/*
 * Row wrapper for the AP aging summary: each amount is read straight from the DTO, while selection
 * lives in a local flag that only SetSelection can change, whether it is called directly or
 * through the interface setter.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.APSummary;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.APAgingSummaryReport;

public class APAgingSummaryReportItemViewModel : NotificationObject<APSummaryReportDto>, IBaseListItemModel,
	ISelectableItemViewModel
{
	/// <summary>
	/// Returns null until a parent is assigned, which the report view model does right after
	/// resolving each row.
	/// </summary>
	public APAgingSummaryReportViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<APAgingSummaryReportViewModel>(value);
	}

	public long? Id
	{
		get => Model.Id;
		// Writes straight into Model and raises no notification.
		set => Model.Id = value;
	}

	public string DisplayName => Model.DisplayName;

	public decimal OpenBalance => Model.OpenBalance;

	public decimal CurrentAmount => Model.CurrentAmount;

	public decimal Balance31 => Model.Balance31;

	public decimal Balance50 => Model.Balance50;

	public decimal Balance60 => Model.Balance60;

	public decimal Balance80 => Model.Balance80;

	public decimal Balance90 => Model.Balance90;

	public decimal BalanceOver90 => Model.BalanceOver90;

	public decimal? Total => Model.Total;

	public bool Selected => _selected;

	#region Methods

	/// <summary>
	/// Raises Selected on every call; unlike the quote request row, this does not notify the
	/// parent.
	/// </summary>
	public void SetSelection(bool value)
	{
		_selected = value;

		RaisePropertyChanged(() => Selected);
	}

	bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

	#endregion

	#region Fields

	private WeakReferenceEx<APAgingSummaryReportViewModel> _parentViewModel;
	private bool _selected;

	#endregion
}
