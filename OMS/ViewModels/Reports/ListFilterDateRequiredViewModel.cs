/*
 * A filter panel that requires a single date before its search command is enabled. Search asks the
 * weakly held parent list to refresh. Unlike the customer panel, SelectedDate is publicly
 * settable. The required rule can be switched off through DisableDateValidation, which lets
 * CanSearch pass with no date.
 */
using System;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Reports;

public class ListFilterDateRequiredViewModel : ValidationViewModel
{
    private WeakReferenceEx<IListViewModel> _parentViewModel;
    private DateTime? _selectedDate;

    public ListFilterDateRequiredViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand SearchCommand => GetCommand(() => SearchCommand, Search, CanSearch);

    public IListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        // Each assignment creates a new weak reference to the parent.
        set => _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
    }

    [RequiredRule(IsDisableValidationProperty = nameof(DisableDateValidation))]
    public DateTime? SelectedDate
    {
        get => _selectedDate;
        set => SetProperty(() => SelectedDate, ref _selectedDate, value);
    }

    public void Clear()
    {
        SelectedDate = null;
    }

    public bool CanSearch()
    {
        // Only the rule on SelectedDate decides whether the command is enabled.
        return Validate(() => SelectedDate) == ValidationResult.Successful;
    }

    public void Search()
    {
        // Skipped when the parent is unset or has been collected.
        ParentViewModel?.RefreshData();
    }

    public bool DisableDateValidation { get; set; }
}
