/*
 * A row view model for one gift card in a bulk-create dialog, holding its number, amount and
 * warehouse and checking that the number is unique both on the server and among its sibling rows.
 * Setting Number stores the value, then asks GiftCardService and the parent's NumberUniqueLocal
 * about it. The combined answer goes into IsNumberUnique, after which Number is re-validated,
 * command states are refreshed and the parent is told that Number changed. The parent is held
 * through WeakReferenceEx and read through its Target, and the parent's CanSave reads IsValid for
 * each row.
 */
using System.Threading.Tasks;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.GiftCards;

public class GiftCardBulkCreateItemViewModel : ValidationViewModel
{
    #region fields

    /// <summary>
    /// Used only for the server-side uniqueness check of Number.
    /// </summary>
    private readonly GiftCardService _giftCardService;

    private string _number;

    private decimal? _amount;

    private WarehouseDto _selectedWarehouse;

    /// <summary>
    /// ServerUniqueRule names this flag as its IsUniqueProperty, and only ValidateNumberUnique
    /// writes it.
    /// </summary>
    private bool _isNumberUnique;

    private WeakReferenceEx<GiftCardBulkCreateViewModel> _parentViewModel;

    private SetFocusModel _scanNumberFocusModel;

    #endregion

    public GiftCardBulkCreateItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger, MireDex.Client.Utils.ViewParams viewParams, GiftCardService giftCardService) : base(validationManager, navigationManager, messenger, viewParams)
    {
        _giftCardService = giftCardService;
    }

    #region properties

    public GiftCardBulkCreateViewModel ParentViewModel
    {
        // Returns null when no parent has been set.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<GiftCardBulkCreateViewModel>(value);
    }

    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNumberUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(100, null, Order = 2)]
    public string Number
    {
        get => _number;
        // SetNumber is started without being awaited, so the uniqueness check finishes after the
        // setter returns.
        set => SetNumber(value);
    }

    public bool IsNumberUnique
    {
        get => _isNumberUnique;
        set => _isNumberUnique = value;
    }

    [RequiredRule(Order = 0)]
    public decimal? Amount
    {
        get => _amount;
        set => SetProperty(() => Amount, ref _amount, value);
    }

    public WarehouseDto SelectedWarehouse
    {
        get => _selectedWarehouse;
        set => SetProperty(ref _selectedWarehouse, value);
    }

    public SetFocusModel ScanNumberFocusModel
    {
        get => _scanNumberFocusModel;
        set => _scanNumberFocusModel = value;
    }

    /// <summary>
    /// The parent's CanSave requires this to be true for every row.
    /// </summary>
    public bool IsValid => !HasErrors && !HasUnhandledErrors;

    #endregion

    #region methods

    private async Task<bool> SetNumber(string value)
    {
        SetProperty(() => Number, ref _number, value);

        await ValidateNumberUnique();
        
        ParentViewModel.RaisePropertyChanged(nameof(Number));
        return true;
    }

    private async Task ValidateNumberUnique()
    {
        // An empty number counts as unique, which leaves the RequiredRule as the only error
        // reported for it.
        if (string.IsNullOrEmpty(Number))
        {
            IsNumberUnique = true;
        }
        else
        {
            var numberUnique = await _giftCardService.NumberUnique(Number, null, null);
            
            // The local check counts the rows with this number, this row included, so it passes
            // only when one row has it. If two rows both hold "A1", both rows fail.
            IsNumberUnique = numberUnique && ParentViewModel .NumberUniqueLocal(Number);
        }

        // Validation runs after the flag is set so that ServerUniqueRule sees the new result.
        Validate(() => Number);
        RaiseCanExecuteChanged();
    }

    #endregion
}
