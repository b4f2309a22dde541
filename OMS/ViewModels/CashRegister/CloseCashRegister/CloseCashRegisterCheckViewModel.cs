/*
 * Wraps one check DTO as a selectable row. Check number and amount are read from the model, and
 * IsNotFound writes through to it. Selection lives only in this view model, not in the DTO.
 */
using OMS.Models.Shared.CashRegister;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CashRegister.CloseCashRegister;

/// <summary>
/// One check row shown when a register is closed; IsNotFound marks a check that could not be
/// located.
/// </summary>
public class CloseCashRegisterCheckViewModel : EditViewModel<CloseCashRegisterCheckDto>, ISelectableItemViewModel
{
    private bool _selected;

    public CloseCashRegisterCheckViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
    }

    public CloseCashRegisterViewModel? ParentViewModel { get; set; }
    public string CheckNumber => Model.CheckNumber;
    public decimal Amount => Model.Amount;
    /// <summary>
    /// Goes through SetProperty, so the change is stored on Model and raised as IsNotFound.
    /// </summary>
    public bool IsNotFound { get => Model.IsNotFound; set => SetProperty(() => IsNotFound, () => Model.IsNotFound, Model, value); }
    public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }
    /// <summary>
    /// Shares _selected with the public Selected and raises Selected, so selecting through the
    /// interface also refreshes bindings to the public property.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }
}
