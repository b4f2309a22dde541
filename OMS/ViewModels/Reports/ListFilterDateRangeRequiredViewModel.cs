/*
 * Holds a required date range for a report list and gates the list's search on it. SearchCommand
 * is enabled only when the range is non-null and non-empty. Search starts the parent's refresh
 * without waiting for it. SetRange lets the caller swap the range while telling the parent to
 * re-check its commands before the change is raised. FilterDateRangeType maps the current range
 * back to a named preset by comparing it with the range each preset produces.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Reports;

public class ListFilterDateRangeRequiredViewModel : ValidationViewModel
{
    #region Fields

    private WeakReferenceEx<IListViewModel> _parentViewModel;
    private DateRange _dateRange;

    #endregion
    
    public ListFilterDateRangeRequiredViewModel (
        IValidationManager validationManager, 
        NavigationManager navigationManager, 
        Messenger messenger,
        ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
    {
        
    }
    
    #region Commands

    public DelegateCommand SearchCommand => GetCommand(() => SearchCommand, Search, CanSearch);

    #endregion
    
    #region Props
    public IListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set
        {
            // Retargets the existing weak wrapper instead of creating a new one, and the parent is
            // held weakly so this panel does not keep it alive.
            if(_parentViewModel == null)
                _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
            else
                _parentViewModel.Target = value;
        }
    }
    
    public bool DisabledValidation { get; set; }
    
    /// <summary>
    /// Validation calls ValidateDateRange, reports the required-field message, and is skipped while
    /// DisabledValidation is true.
    /// </summary>
    [ActionRule(Action = nameof(ValidateDateRange), ErrorMessageCode = "v_RequiredMessage", IsDisableValidationProperty = nameof(DisabledValidation), Order = 0)]
    public DateRange DateRange
    {
        get => _dateRange;
        set => SetProperty(() => DateRange, ref _dateRange, value);
    }
    
    public bool NeedRefresh { get; set; }

    /// <summary>
    /// Null when no range object is set; a range with a null start also gives null.
    /// </summary>
    public DateTime? FromDate => DateRange?.StartDate;

    public DateTime? ToDate => DateRange?.EndDate;

    /// <summary>
    /// The preset whose range is the one chosen; None for a custom range or none.
    /// </summary>
    public DateRangePreset FilterDateRangeType
    {
        get
        {
            if (DateRange == null || DateRange.IsEmpty)
                return DateRangePreset.None;

            // Presets are tried in enum order and both ends must match exactly, so the first
            // preset whose computed start and end equal the current ones wins; any other range
            // yields None.
            foreach (DateRangePreset preset in Enum.GetValues(typeof(DateRangePreset)))
            {
                if (preset == DateRangePreset.None)
                    continue;

                var presetRange = DateRangePresetHelper.GetDateRangeByPreset(preset);
                if (presetRange != null && presetRange.StartDate == DateRange.StartDate && presetRange.EndDate == DateRange.EndDate)
                    return preset;
            }

            return DateRangePreset.None;
        }
    }

    #endregion

    #region Public Methods

    public void SetRange(DateRange range)
    {
        // Writes the field directly rather than through SetProperty, so the parent re-checks its
        // commands before the change notification goes out; ParentViewModel is used without a null
        // check, so a parent must be set and still alive.
        _dateRange = range;
        ParentViewModel.RaiseCanExecuteChanged();
        RaisePropertyChanged(() => DateRange, false, true);
    }
    
    protected override Task<bool> InitializeInternal()
    {
        // Guarantees a non-null range after initialization while leaving any range already
        // assigned untouched.
        DateRange ??= new DateRange(null, null);
        
        return base.InitializeInternal();
    }

    public void Clear()
    {
        // An empty range rather than null, so FromDate and ToDate become null and CanSearch
        // returns false.
        DateRange = new DateRange(null, null);
    }

    public bool CanSearch()
    {
        return ValidateDateRange();
    }
    
    #endregion

    #region Private Methods

    private void Search()
    {
        // The refresh is not awaited; Forget lets Search return at once while the load continues.
        ParentViewModel?.RefreshData().Forget();
    }

    private bool ValidateDateRange()
    {
        // Null and empty are treated the same: both keep the search disabled.
        if (DateRange == null || DateRange.IsEmpty)
            return false;

        return true;
    }

    #endregion
}
