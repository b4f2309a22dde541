/*
 * Backs one editable line of a vendor quote: most properties read or write the wrapped
 * VendorQuoteItemModel, and the vendor rate and vendor amount are kept consistent with each other
 * through OriginalQty. Changing the rate or available quantity recomputes the amount. Changing the
 * amount recomputes the rate. Each recomputation asks the owning VendorQuoteEditViewModel, if it
 * is still reachable, to refresh its totals and command states. Two commands open a calculator
 * dialog seeded with the current value and feed its result back through the same setters.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using OMS.Quoting.Models.VendorQuote;
using OMS.Shared.Common;
using OMS.Shared.Common.Models.Enums;
using OMS.Shared.Common.Models.Order;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Calculator;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace OMS.Quoting.ViewModels.VendorQuote;

public class VendorQuoteItemViewModel :
    EditViewModel<VendorQuoteItemModel>,
    IOrderItemRowNumber
{
    /// <summary>
    /// Supplies the calculator dialog that both calculator commands await.
    /// </summary>
    private readonly ICalculatorManager _calculatorManager;

    #region Constructors

    public VendorQuoteItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ICalculatorManager calculatorManager) :
        base(
            validationManager,
            viewParams,
            navigationManager,
            messenger
        )
    {
        _calculatorManager = calculatorManager;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Runs OpenRateCalculator, which uses the amount calculator dialog too but writes its result
    /// to VendorRate.
    /// </summary>
    public AsyncDelegateCommand<KeyEventArgs> OpenRateCalculatorCommand =>
        GetAsyncCommand(
            () => OpenRateCalculatorCommand,
            OpenRateCalculator
        );

    public AsyncDelegateCommand<KeyEventArgs> OpenAmountCalculatorCommand =>
        GetAsyncCommand(
            () => OpenAmountCalculatorCommand,
            OpenAmountCalculator
        );

    #endregion

    #region Properties

    /// <summary>
    /// Held weakly so an item does not keep its parent editor alive; the getter yields null when
    /// the parent was never set or has been collected, which is why every use below goes through ?.
    /// </summary>
    private WeakReferenceEx<VendorQuoteEditViewModel> _parentViewModel;

    public VendorQuoteEditViewModel ParentViewModel
    {
        get
        {
            return _parentViewModel?.Target;
        }
        set
        {
            _parentViewModel = new(value);
        }
    }

    public int? RowOrderNumber
    {
        get => _rowOrderNumber;
        set => SetProperty(() => RowOrderNumber, ref _rowOrderNumber, value);
    }

    private int? _rowOrderNumber;

    public bool IsHidden { get; set; }

    public int? RowOrderNumberGroupEndNumber
    {
        get => _rowOrderNumberGroupEndNumber;
        set => SetProperty(() => RowOrderNumberGroupEndNumber, ref _rowOrderNumberGroupEndNumber, value);
    }

    private int? _rowOrderNumberGroupEndNumber;

    public bool IsEmptyItem
    {
        get => _isEmptyItem;
        set => SetProperty(() => IsEmptyItem, ref _isEmptyItem, value);
    }

    private bool _isEmptyItem;

    public string Name => Model.ItemName;

    public IList<OrderDescriptionModel> Descriptions => Model.Descriptions;

    public IList<Domain.Models.Note.OrderNoteModel> Notes => Model.Notes;

    public ObservableCollection<TagModel> Tags
    {
        get => Model.Tags;
        set => SetProperty(() => Tags, () => Model.Tags, Model, value);
    }

    public decimal OriginalQty => Model.OriginalQty;

    [RequiredRule]
    public decimal? AvailableQty
    {
        get => Model.AvailableQty;
        // The recalculated amount is VendorRate times OriginalQty, so the new available quantity
        // does not enter the product; the change still re-raises VendorAmount and refreshes the
        // parent's totals.
        set
        {
            if (SetProperty(() => AvailableQty, () => Model.AvailableQty, Model, value))
            {
                RecalculateAmount();
            }
        }
    }

    public string UnitOfMeasure => Model.UnitOfMeasureAbbreviation;

    public decimal OriginalRate => Model.OriginalRate;

    public bool IsExpenseItem => Model.IsExpenseItem;

    [RequiredRule]
    public decimal? VendorRate
    {
        get => Model.VendorRate;
        set
        {
            // Runs only when SetProperty reports a change.
            if (SetProperty(() => VendorRate, () => Model.VendorRate, Model, value))
            {
                RecalculateAmount();
            }
        }
    }

    public decimal? OriginalAmount => Model.OriginalAmount;

    [RequiredRule]
    public decimal? VendorAmount
    {
        get => Model.Amount;
        set
        {
            // Going the other way from the rate setters: a typed amount derives the rate.
            if (SetProperty(() => VendorAmount, () => Model.Amount, Model, value))
            {
                RecalculateRate();
            }
        }
    }

    public DateTime? DeliveryDateTime
    {
        get => Model.DeliveryDateTime;
        set => SetProperty(() => DeliveryDateTime, () => Model.DeliveryDateTime, Model, value);
    }

    public DateTime? DeliveryDateTimeFrom
    {
        get => Model.DeliveryDateTimeFrom;
        set => SetProperty(() => DeliveryDateTimeFrom, () => Model.DeliveryDateTimeFrom, Model, value);
    }

    public DateTime? DeliveryDateTimeTo
    {
        get => Model.DeliveryDateTimeTo;
        set => SetProperty(() => DeliveryDateTimeTo, () => Model.DeliveryDateTimeTo, Model, value);
    }

    public string DeliveryDateMessage
    {
        get => Model.DeliveryDateMessage;
        set => SetProperty(() => DeliveryDateMessage, () => Model.DeliveryDateMessage, Model, value);
    }

    public TimeFrameType? DeliveryDateTimeFrameType
    {
        get => Model.DeliveryDateTimeFrameType;
        set => SetProperty(() => DeliveryDateTimeFrameType, () => Model.DeliveryDateTimeFrameType, Model, value);
    }

    public bool IsHeader
    {
        get => Model.IsHeader;
        set => SetProperty(() => IsHeader, () => Model.IsHeader, Model, value);
    }

    public bool IsAvailable => Model.IsAvail;

    /// <summary>
    /// Re-evaluated on every read by calling CanSave with no argument.
    /// </summary>
    public bool IsValid => CanSave(null);

    #endregion

    #region Private Methods

    /// <summary>
    /// Derives the rate from the entered amount. Example: VendorAmount 150 with OriginalQty 3 gives
    /// VendorRate 50. A null amount counts as 0, giving rate 0.
    /// </summary>
    private void RecalculateRate()
    {
        var total = VendorAmount.GetValueOrDefault();
        var qty = OriginalQty;

        // With OriginalQty 0 the divisor becomes 1, so the rate simply equals the amount.
        if (qty == 0)
        {
            qty = 1; // to avoid devision by zero
        }

        // Writes the model directly instead of the VendorRate setter, whose RecalculateAmount
        // would run and rewrite the amount the user just entered. The manual change notification
        // below stands in for the one that setter would raise.
        Model.VendorRate = total / qty;

        RaisePropertyChanged(() => VendorRate);

        // Parent totals and save or command availability depend on every item's amounts; both
        // calls are skipped when no parent is reachable.
        ParentViewModel?.UpdateTotals();

        ParentViewModel?.RaiseCanExecuteChanged();
    }

    private void RecalculateAmount()
    {
        var rate = VendorRate.GetValueOrDefault();
        var qty = OriginalQty;

        // A null rate counts as 0. Example: rate 2.5 with OriginalQty 4 gives Amount 10. Written
        // straight to the model for the same reason as in RecalculateRate, avoiding a call back
        // into RecalculateRate.
        Model.Amount = rate * qty;

        RaisePropertyChanged(() => VendorAmount);

        ParentViewModel?.UpdateTotals();

        ParentViewModel?.RaiseCanExecuteChanged();
    }

    #endregion

    #region Commands

    private async Task<bool> OpenRateCalculator(KeyEventArgs args)
    {
        decimal? refreshedTotalAmount = await _calculatorManager.OpenAmountCalculatorDialog(args, VendorRate);

        // Assigns only when the dialog returns a different value, so an unchanged result triggers
        // no recalculation; an assignment goes through the setter and recomputes the amount.
        if (refreshedTotalAmount != VendorRate)
        {
            VendorRate = refreshedTotalAmount;
        }

        return true;
    }

    private async Task<bool> OpenAmountCalculator(KeyEventArgs args)
    {
        decimal? refreshedTotalAmount = await _calculatorManager.OpenAmountCalculatorDialog(args, VendorAmount);

        if (refreshedTotalAmount != VendorAmount)
        {
            // Setting the amount through its setter recomputes the rate and refreshes the parent.
            VendorAmount = refreshedTotalAmount;
        }

        return true;
    }

    #endregion
}
