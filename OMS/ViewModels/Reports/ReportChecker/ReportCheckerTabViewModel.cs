/*
 * One tab of the checker: a reference report type and the items compared against it. The checker
 * drives tab selection and clears IsTabSelected on the other tabs. SelectAll is recomputed only
 * when SelectionChanged is called, and that call also asks the checker to re-evaluate its
 * commands.
 */
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Reports.ReportChecker;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.ViewModels.Reports.ReportChecker;

public class ReportCheckerTabViewModel : EditViewModel
{
    #region Fields

    private WeakReferenceEx<ReportCheckerViewModel> _parentViewModel;

    private bool _isTabSelected;

    private ObservableCollection<ReportCheckerItemViewModel> _reports;

    private bool _selectAll;

    #endregion

    #region Ctor

    public ReportCheckerTabViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    #endregion

    #region Properties

    public ReportCheckerViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ReportCheckerViewModel>(value);
    }
    /// <summary>
    /// Plain field setter that raises no change notification.
    /// </summary>
    public bool IsTabSelected { get => _isTabSelected; set => _isTabSelected = value; }
    public bool SelectAll => _selectAll;

    public ReportCheckerTabNames Tab { get; set; }
    public string TabName => Tab.GetEnumDescription();

    public string ReferenceReportName => ReferenceReportType.GetEnumDescription();
    public ReportCheckerTypes ReferenceReportType { get; set; }

    /// <summary>
    /// The checker replaces this whole collection when it builds the tab; no notification is
    /// raised.
    /// </summary>
    public ObservableCollection<ReportCheckerItemViewModel> Reports { get => _reports; set => _reports = value; }

    #endregion

    #region Methods

    public void SelectionChanged()
    {
        // True only when every item is selected; a null list gives false and an empty list gives
        // true.
        _selectAll = _reports?.All(x => x.Selected) ?? false;
        RaisePropertyChanged(() => SelectAll);
        ParentViewModel?.RaiseCanExecuteChanged();
    }
    #endregion
}
