/*
 * One row of the day-by-day comparison, holding the date of a single result, whether it passed and
 * its field results. ShowDetails builds a detail model from the parent's two report types and this
 * row's fields, then asks the parent to show it in its detail panel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Reports.ReportChecker;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Reports.ReportChecker.Models;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Reports.ReportChecker;

public class ReportCheckerCompareDayByDayItemViewModel : EditViewModel
{
    public ReportCheckerCompareDayByDayItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand ShowDetailsCommand => GetCommand(() => ShowDetailsCommand, ShowDetails);

    /// <summary>
    /// Weak reference to the owning day-by-day view model, which sets it when it creates the row.
    /// </summary>
    private WeakReferenceEx<ReportCheckerCompareDayByDayViewModel> _parentViewModel;
    public ReportCheckerCompareDayByDayViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ReportCheckerCompareDayByDayViewModel>(value);
    }
    public DateTime? Date { get; set; }
    public bool IsGood { get; set; }
    public List<StandardReportFieldComparisonResultDto> Fields { get; set; }

    private void ShowDetails()
    {
        // DisableCompare is set here, so a panel opened from a row reports true, while items in
        // the main checker leave it at its default of false.
        var detailsModel = new ReportCheckerItemDetailedPanelModel
        {
            ActualReportType = ParentViewModel.ActualReportType,
            ExpectedReportType = ParentViewModel.ExpectedReportType,
            Fields = Fields,
            DisableCompare = true
        };

        ParentViewModel?.ShowDetails(detailsModel);
    }
}
