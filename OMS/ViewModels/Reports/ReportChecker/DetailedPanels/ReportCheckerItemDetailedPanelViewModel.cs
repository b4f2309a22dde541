/*
 * Holds one comparison result for display: the actual and expected report types and the per-field
 * results. It can also open a day-by-day comparison dialog for the same pair of report types.
 * InitData takes the model it is given and copies its DisableCompare flag, and ClearDataInternal
 * drops the model. The dialog gets its input through the shared ViewParams entries "InputModel"
 * and "InputParameter", so both are written before the dialog is created.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Reports.ReportChecker;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Reports.ReportChecker.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.ReportChecker.DetailedPanels;

public class ReportCheckerItemDetailedPanelViewModel : DetailedPanelViewModel<ReportCheckerItemDetailedPanelModel>
{
    #region Fields

    /// <summary>
    /// Weak reference, so the panel does not keep the owning checker view model alive;
    /// ParentViewModel returns null once that owner is gone.
    /// </summary>
    private WeakReferenceEx<ReportCheckerViewModel> _parentViewModel;
    private bool _showOnlyFailed;
    private bool _disableCompare;
    #endregion

    #region Ctor

    public ReportCheckerItemDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    { }

    #endregion

    #region Commands

    public SimpleAsyncDelegateCommand CompareDayByDayCommand => GetAsyncCommand(() => CompareDayByDayCommand, CompareDayByDay);

    #endregion

    #region Properties

    public ReportCheckerViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ReportCheckerViewModel>(value);
    }

    public bool ShowOnlyFailed => _showOnlyFailed;

    public bool DisableCompare => _disableCompare;

    public string ActualReportName => Model.ActualReportType.GetEnumDescription();

    public string ExpectedReportName => Model.ExpectedReportType.GetEnumDescription();

    public List<StandardReportFieldComparisonResultDto> Fields => Model.Fields;

    #endregion

    #region Overrides

    protected override void InitData(ReportCheckerItemDetailedPanelModel param)
    {
        Model = param;
        // Copied once at init rather than read live, so a later change to the model's flag is not
        // seen by DisableCompare.
        _disableCompare = Model.DisableCompare;
    }

    protected override void ClearDataInternal()
    {
        Model = null;
    }

    #endregion

    #region Methods

    #endregion

    #region Private methods

    private async Task CompareDayByDay()
    {
        ViewParams["InputModel"] = Model;
        // Null when no parent was set; the day-by-day view model then returns early from reading
        // its input and keeps its default range and report types.
        ViewParams["InputParameter"] = ParentViewModel?.DateRange;

        DialogControl<object> dialog = new(typeof(UserControls.Reports.ReportChecker.ReportCheckerCompareDayByDayDialog));

        try
        {
            await dialog.ShowDialog<object>(null, Resources.Dictionary.t_CompareDayByDay, null, false, false, null);
        }
        catch (Exception ex)
        {
            // Failures while showing the dialog are logged and not rethrown, so the command
            // completes normally.
            NLog.LogManager.GetCurrentClassLogger().Error(ex);
        }
    }
    #endregion
}
