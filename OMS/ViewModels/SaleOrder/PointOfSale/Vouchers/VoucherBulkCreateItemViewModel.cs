/*
 * Represents one row in a bulk voucher creation list, holding its number, amount, expiry and
 * warehouse under attribute-based validation. A change to Number starts an asynchronous uniqueness
 * check against the voucher service and against the parent list. The outcome lands in
 * IsNumberUnique, which revalidates Number and refreshes the parent's command state. Changes to
 * Amount make the parent recompute TotalAmount. The parent is held weakly.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Shared;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Vouchers;

public class VoucherBulkCreateItemViewModel : ValidationViewModel
{
    private readonly VoucherService _voucherService;

    private string _number;
    private decimal? _amount;
    private DateTime? _expirationDate;
    private WarehouseDto _selectedWarehouse;
    private bool _isNumberUnique;

    private WeakReferenceEx<VoucherBulkCreateViewModel> _parentViewModel;
    private SetFocusModel _scanNumberFocusModel;

    public VoucherBulkCreateItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
    VoucherService voucherService)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        this._voucherService = voucherService;
    }

    public VoucherBulkCreateViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set => _parentViewModel = new WeakReferenceEx<VoucherBulkCreateViewModel>(value);
    }

    /// <summary>
    /// Rules run in order: required, then the server uniqueness flag read from IsNumberUnique, then
    /// a 100-character limit.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNumberUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(100, Order = 2)]
    public string Number { get => _number; set { if (SetProperty(() => Number, ref _number, value)) SetNumber(value); } }
    /// <summary>
    /// Setting the flag always revalidates Number and refreshes the parent's commands, even when
    /// the value is unchanged.
    /// </summary>
    public bool IsNumberUnique { get => _isNumberUnique; set { _isNumberUnique = value; Validate(() => Number); ParentViewModel?.RaiseCanExecuteChanged(); } }

    /// <summary>
    /// Notifies on every assignment with no equality check, and has the parent refresh its running
    /// total.
    /// </summary>
    public decimal? Amount { get => _amount; set { _amount = value; RaisePropertyChanged(nameof(Amount)); ParentViewModel?.RaisePropertyChanged(nameof(ParentViewModel.TotalAmount)); } }

    [ActionRule(Action = nameof(ValidateExpirationDate), ErrorMessage = "The Expired Date must be equal or greatest than Creating Voucher Date")]
    public DateTime? ExpirationDate { get => _expirationDate; set => SetProperty(() => ExpirationDate, ref _expirationDate, value); }
    public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(nameof(SelectedWarehouse)); } }
    public SetFocusModel ScanNumberFocusModel { get => _scanNumberFocusModel; set => SetProperty(() => ScanNumberFocusModel, ref _scanNumberFocusModel, value); }

    /// <summary>
    /// A row is valid only when it has neither normal nor unhandled validation errors.
    /// </summary>
    public bool IsValid
    {
        get
        {
            return !HasErrors && !HasUnhandledErrors;
        }
    }

    /// <summary>
    /// The setter cannot await, so the check runs without blocking; IsNumberUnique updates when it
    /// completes.
    /// </summary>
    private async void SetNumber(string value)
    {
        await ValidateNumberUnique();
    }

    private async Task ValidateNumberUnique()
    {
        // A null or empty number counts as unique without a server call, leaving that case to the
        // required rule.
        if (string.IsNullOrEmpty(Number))
        {
            IsNumberUnique = true;
            return;
        }

        var isDbUnique = await this._voucherService.NumberUnique(Number, null);

        // Both the server and the parent's NumberUniqueLocal must agree. Example: a number free in
        // the database but already typed on another row gives false.
        IsNumberUnique = isDbUnique && ParentViewModel.NumberUniqueLocal(Number);
    }

    /// <summary>
    /// A missing date passes. Since DateTime.Today is midnight, any time today passes and yesterday
    /// fails.
    /// </summary>
    private bool ValidateExpirationDate()
    {
        if (ExpirationDate.HasValue)
        {
            return ExpirationDate.Value >= DateTime.Today;
        }

        return true;
    }
}
