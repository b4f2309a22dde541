/*
 * Edits one brand's cut-off settings as a detail panel over a BrandSettingsDto, which is loaded by
 * brand id through BrandService. CutOfDate, SelectedCutOfIntervalType and CutOfInterval must all
 * be filled in or all left empty. Each carries a rule that fails when it is empty while either of
 * the other two is set. Save first derives NextCutOfDate from the three fields, then stores the
 * DTO. If the store succeeds, it pushes the new date into the parent PurchaseScheduleViewModel
 * grid before the base save runs. The parent is assigned by PurchaseScheduleViewModel's
 * constructor.
 */
using OMS.Models.Shared.BrandSettings;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.BrandSettings;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Crm.PurchaseSchedule.DetailedPanels;

public class BrandSettingsPanelViewModel : DetailedPanelViewModel<BrandSettingsDto>
{
	private readonly BrandService _brandService;

	private WeakReferenceEx<PurchaseScheduleViewModel> _parentViewModel;

	public BrandSettingsPanelViewModel(IValidationManager validationManager,
		ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger,
		BrandService brandService) : base(validationManager, viewParams, navigationManager, messenger)
	{
		_brandService = brandService;
		// The enum values are read once here and exposed as the choices for the interval-type
		// picker.
		_cutOfIntervalTypes = Enum.GetValues<BrandSettingsCutOfIntervalType>();
	}

	public PurchaseScheduleViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<PurchaseScheduleViewModel>(value);
	}

	public decimal? MinimumOrderAmount => Model.MinimumOrderAmount;

	public decimal? MinimumOrderQty => Model.MinimumOrderQty;

	public string OrderLimits => Model.OrderLimits;

	public string OrderNotes => Model.OrderNotes;

	/// <summary>
	/// The rule names ValidateCutOfDate as its check and sets ValidateNullValue, because the null
	/// case is the one that check judges. The same pattern is used on the other two fields.
	/// </summary>
	[ActionRule(ErrorMessageCode = "v_RequiredMessage", Action = nameof(ValidateCutOfDate), ValidateNullValue = true)]
	public DateTime? CutOfDate
	{
		get => Model.CutOfDate;
		set => SetProperty(() => CutOfDate, () => Model.CutOfDate, Model, value);
	}

	private IList<BrandSettingsCutOfIntervalType> _cutOfIntervalTypes;
	public IList<BrandSettingsCutOfIntervalType> CutOfIntervalTypes => _cutOfIntervalTypes;

	[ActionRule(ErrorMessageCode = "v_RequiredMessage", Action = nameof(ValidateCutOfIntervalType), ValidateNullValue = true)]
	public BrandSettingsCutOfIntervalType? SelectedCutOfIntervalType { get => Model.CutOfIntervalType; set => SetProperty(() => SelectedCutOfIntervalType, () => Model.CutOfIntervalType, Model, value); }

	[ActionRule(ErrorMessageCode = "v_RequiredMessage", Action = nameof(ValidateCutOfInterval), ValidateNullValue = true)]
	public int? CutOfInterval
	{
		get => Model.CutOfInterval;
		set => SetProperty(() => CutOfInterval, () => Model.CutOfInterval, Model, value);
	}

	public DateTime? NextCutOfDate
	{
		get => Model.NextCutOfDate;
		set => SetProperty(() => NextCutOfDate, () => Model.NextCutOfDate, Model, value);
	}

	/// <summary>
	/// The incoming data is the brand id from the parent's row. Convert.ToInt64 turns a null into
	/// 0.
	/// </summary>
	protected override async Task InitData(object data)
	{
		Model = await _brandService.LoadSettings(Convert.ToInt64(data));
	}

	/// <summary>
	/// Clearing replaces Model with an empty DTO rather than null, so the property getters, which
	/// read Model directly, keep working.
	/// </summary>
	protected override void ClearDataInternal()
	{
		Model = new BrandSettingsDto();
	}

	protected override async Task Save()
	{
		// This must come before SaveSettings so the stored DTO carries a NextCutOfDate that
		// matches the three inputs.
		RecalculateNextCutOfDate();
		var isValid = await _brandService.SaveSettings(Model);
		// When the service returns false, the method stops here: the parent grid is not updated
		// and base.Save does not run.
		if (!isValid)
			return;

		// The parent is only weakly held, so it must still be alive here; its rows are brands.
		ParentViewModel.ApplyNextCutOfDate(Model.BrandId, NextCutOfDate);

		// The base save runs only after a successful store and the grid update.
		await base.Save();
	}

	private void RecalculateNextCutOfDate()
	{
		// If any one of the three inputs is missing, the next cut-off date is cleared rather than
		// computed.
		if (CutOfDate is null || SelectedCutOfIntervalType is null || CutOfInterval is null)
		{
			NextCutOfDate = null;
			return;
		}

		var nextCutOfDate =
			CutOfDateHelper.GetNextCutOfDate(CutOfDate.Value, SelectedCutOfIntervalType.Value, CutOfInterval.Value);

		NextCutOfDate = nextCutOfDate;
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so the check is CutOfDate set OR (both others empty).
	/// Example: CutOfDate null, CutOfInterval 2 and a type chosen gives false, and the required
	/// message is shown; all three null gives true.
	/// </summary>
	private bool ValidateCutOfDate()
		=> CutOfDate is not null || CutOfInterval is null && SelectedCutOfIntervalType is null;

	/// <summary>
	/// This is the same shape as ValidateCutOfDate. The interval is required only when the date or
	/// the type is set.
	/// </summary>
	private bool ValidateCutOfInterval()
		=> CutOfInterval is not null || CutOfDate is null && SelectedCutOfIntervalType is null;

	/// <summary>
	/// The interval type is required only when the date or the interval is set.
	/// </summary>
	private bool ValidateCutOfIntervalType()
		=> SelectedCutOfIntervalType is not null || CutOfDate is null && CutOfInterval is null;
}
