/*
 * One selectable report in a checker tab, holding the report type compared against the tab's
 * reference, its selection state and its last comparison result. Selection goes through
 * SetSelection, which the ISelectableItemViewModel setter also uses, so both paths raise a change
 * notification for Selected. The owning checker fills DetailsModel, IsGood and IsCompared when a
 * result arrives, and CleanDetailsData resets them before a new run. ShowDetails passes
 * DetailsModel up through the tab to the checker's detail panel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Reports.ReportChecker;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Reports.ReportChecker.Models;

namespace OMS.ViewModels.Reports.ReportChecker;

public class ReportCheckerItemViewModel : EditViewModel, ISelectableItemViewModel
{
    #region Fields

    /// <summary>
    /// Weak reference to the owning tab; ShowDetails reaches the checker through the tab's own
    /// ParentViewModel.
    /// </summary>
    private WeakReferenceEx<ReportCheckerTabViewModel> _parentViewModel;

    private bool _selected = false;
    private bool _isCompared = false;
    private bool _isGood = false;

    #endregion

    #region Ctor

    public ReportCheckerItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Commands

    public DelegateCommand ShowDetailsCommand => GetCommand(() => ShowDetailsCommand, ShowDetails);

    #endregion

    #region Properties

    public ReportCheckerTabViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ReportCheckerTabViewModel>(value);
    }
    public bool Selected => _selected;
    public bool IsCompared { get => _isCompared; set { _isCompared = value; RaisePropertyChanged(() => IsCompared); } }
    public bool IsGood { get => _isGood; set { _isGood = value; RaisePropertyChanged(() => IsGood); } }

    public string ActualReportName { get; set; }
    public ReportCheckerTypes ReportType { get; set; }
    public ReportCheckerItemDetailedPanelModel DetailsModel { get; set; }

    #endregion

    #region Methods

    public void CleanDetailsData()
    {
        // Clears the previous result, so an item that gets no new result shows as not compared.
        DetailsModel = null;
        IsCompared = false;
        IsGood = false;
    }

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    private void ShowDetails()
    {
        // Does nothing if the tab or the checker is gone; DetailsModel stays null until a result
        // is mapped.
        ParentViewModel?.ParentViewModel?.ShowDetails(DetailsModel);
    }
    #endregion
}
