/*
 * Drives a panel where the user picks one cost source for an item on a customer credit.
 * InitializeAsync clears the selections, fetches cost source DTOs from the customer credit
 * service, wraps each in an option view model and shows the panel. Approve passes the first option
 * that is both selected and selectable to the callback registered with SetApproveCallback, then
 * hides the panel. Cancel hides the panel and clears the selections.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Enums;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.DetailedPanels.CostOptions;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.CustomerCredit.DetailedPanels;

public class CostSourceSelectionViewModel : BaseViewModel
{
    #region Fields

    private readonly CustomerCreditService _customerCreditService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private string _currentCostDisplayText;
    private string _currentCostDescription;
    private bool _isVisiblePanel;
    private ObservableCollection<BaseCostOptionViewModel> _costOptions;
    private Action<BaseCostOptionViewModel> _onApproveCallback;
    private bool _hasAvailableOptions;

    #endregion

    #region Constructor

    public CostSourceSelectionViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        CustomerCreditService customerCreditService,
        ITransactionNavigationHelper transactionNavigationHelper)
        : base(navigationManager, messenger, viewParams)
    {
        _customerCreditService = customerCreditService;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion

    #region Properties

    public string CurrentCostDisplayText
    {
        get => _currentCostDisplayText;
        private set
        {
            _currentCostDisplayText = value;
            RefreshProperty(() => CurrentCostDisplayText);
        }
    }

    public bool IsVisiblePanel
    {
        get => _isVisiblePanel;
        set
        {
            _isVisiblePanel = value;
            RefreshProperty(() => IsVisiblePanel);
        }
    }

    public ObservableCollection<BaseCostOptionViewModel> CostOptions =>
        _costOptions ??= new ObservableCollection<BaseCostOptionViewModel>();

    public bool HasAvailableOptions => _hasAvailableOptions;

    public DelegateCommand CancelCommand =>
        GetCommand(() => CancelCommand, OnCancel);

    public SimpleAsyncDelegateCommand ApproveCommand =>
        GetAsyncCommand(() => ApproveCommand, OnApproveAsync);

    public object ParentViewModel { get; set; }

    #endregion

    #region Public Methods

    public async Task InitializeAsync(long? customerCreditId, long itemId, string ItemName, DateTime? returnDate, Models.Shared.CustomerCredit.CustomerCreditCostSourceDto existingCostSource = null)
    {
        // ResetSelection runs on the options from the previous load before LoadCostOptions clears
        // them, so any of those that were selected get their OnDeselected hook.
        ResetSelection();
        // A null or zero credit Id takes the second branch, which fetches basic sources by item,
        // item name and return date instead of by credit.
        if (customerCreditId.HasValue && customerCreditId.Value != 0)
        {
            LoadCostOptions(await _customerCreditService.GetCostSourcesAsync(customerCreditId.Value, itemId, returnDate), ItemName);
        }
        else
        {
            LoadCostOptions(await _customerCreditService.GetBasicSourcesAsync(itemId, ItemName, returnDate), ItemName);
        }

        // The panel is shown only after the options are loaded; if either service call throws,
        // Show is never reached.
        Show();
    }

    /// <summary>
    /// Only one callback is kept, so a later call replaces the earlier one.
    /// </summary>
    public void SetApproveCallback(Action<BaseCostOptionViewModel> callback)
    {
        _onApproveCallback = callback;
    }

    /// <summary>
    /// Shows the cost source selection panel.
    /// </summary>
    public void Show()
    {
        IsVisiblePanel = true;
    }

    /// <summary>
    /// Hides the cost source selection panel.
    /// </summary>
    public void Hide()
    {
        IsVisiblePanel = false;
    }

    #endregion

    #region Private Methods - Commands

    private void OnCancel()
    {
        Hide();
        ResetSelection();
    }

    private async Task OnApproveAsync()
    {
        // If no option is both selected and selectable, nothing happens and the panel stays open.
        var selectedOption = GetSelectedOption();

        if (selectedOption != null)
        {
            // Invoke callback with selected option - parent handles cost update
            _onApproveCallback?.Invoke(selectedOption);
            // The panel hides even when no callback is registered, because the invoke is
            // null-conditional.
            Hide();
        }
    }

    #endregion

    #region Private Methods - Options Management


    /// <summary>
    /// Loads cost options from DTOs returned by API.
    /// </summary>
    private void LoadCostOptions(IList<Models.Shared.CustomerCredit.CustomerCreditCostSourceDto> costSources, string itemName)
    {
        CostOptions.Clear();

        if (costSources != null)
        {
            foreach (var dto in costSources)
            {
                var option = CreateOptionFromDto(dto);
                if (option != null)
                {
                    CostOptions.Add(option);
                }
            }
        }

        // This flag reports whether any options were added to the list.
        _hasAvailableOptions = CostOptions.Count > 0;
        // _hasAvailableOptions is written through the field, so HasAvailableOptions needs this
        // explicit refresh. A null list leaves CostOptions empty and the flag false.
        RefreshProperty(() => HasAvailableOptions);
        RefreshProperty(() => CostOptions);
        CurrentCostDisplayText = $"Current Cost: {itemName}";
    }



    /// <summary>
    /// Creates a CostOptionViewModel from DTO.
    /// </summary>
    private BaseCostOptionViewModel CreateOptionFromDto(Models.Shared.CustomerCredit.CustomerCreditCostSourceDto dto)
    {

        // Each DTO is wrapped in a CostSourceOptionViewModel resolved from the dependency locator,
        // initialized from the DTO, and linked back to this panel.
        var option = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<CostSourceOptionViewModel>();
        option.InitializeFromDto(dto);
        option.ParentViewModel = this;

        return option;
    }

    #endregion

    #region Private Methods - Option Selection Logic

    /// <summary>
    /// Gets the currently selected option, or null if none selected.
    /// </summary>
    private BaseCostOptionViewModel GetSelectedOption()
    {
        // If several options are selected, the first in list order wins; a selected option whose
        // CanSelect is false is skipped.
        return CostOptions.FirstOrDefault(o => o.IsSelected && o.CanSelect);
    }

    /// <summary>
    /// Clears all option selections.
    /// </summary>
    private void ResetSelection()
    {
        // Clearing through IsSelected fires OnDeselected on each option that was selected.
        foreach (var option in CostOptions)
        {
            option.IsSelected = false;
        }
    }

    #endregion
}
