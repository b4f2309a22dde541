/*
 * Backs a point-of-sale dialog in which the user picks items of an existing sale order to return
 * or void. The parent view model reads a SaleOrderReturnModel from the "InputModel" view
 * parameter. It builds one item view model per order item, moving each item's incoming ReturnQty
 * into AvailableQty as that row's return limit. Each item reports selection changes back to the
 * parent, which recomputes SelectAll and command state. Saving checks the selection, row errors
 * and admin permission, then closes the dialog with a ReturnDialogResultModel listing only rows
 * that have a positive return or void quantity.
 */
using System.Collections.ObjectModel;
using System.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Flurl.Util;
using OMS.Core.Helpers;
using OMS.Models.Shared.SaleOrder.Return;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using NLog;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// One row of the return dialog, wrapping a SaleOrderItemReturnModel and validating its ReturnQty
/// and VoidQty against the shipped, ordered and available quantities.
/// </summary>
public class PointOfSaleReturnOrderDialogItemViewModel :
    EditViewModel<SaleOrderItemReturnModel>,
    ISelectableItemViewModel
{
    /// <summary>
    /// The parent is held through WeakReferenceEx and read via Target; ParentViewModel yields null
    /// when no parent was ever assigned.
    /// </summary>
    private WeakReferenceEx<PointOfSaleReturnOrderDialogViewModel> _parentViewModel;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private bool _selected;
    private decimal _availableQty;
    private bool _skipQtyValidation;

    public PointOfSaleReturnOrderDialogItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger, IFormBuilderSettingsManager formBuilderSettingsManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _formBuilderSettingsManager = formBuilderSettingsManager;
    }

    public PointOfSaleReturnOrderDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleReturnOrderDialogViewModel>(value);
    }

    public string Name
    {
        get
        {
            return Model.Item?.Name;
        }
    }

    public string Description
    {
        get
        {
            var descriptions = Model.Descriptions;
            return descriptions?.FirstOrDefault(x => x.DescriptionType == Shared.Common.Enums.Item.DefaultItemDescriptionType.DefaultInfo)?.Description;
        }
    }

    public SaleOrderItemStatus Status
    {
        get
        {
            return Model.Status;
        }
    }

    public decimal? Qty
    {
        get
        {
            return Model.Ordered;
        }
    }

    public decimal? UnitsPerCase
    {
        get
        {
            return Model.UnitsPerCase;
        }
    }
    
    public decimal? NumOfCases
    {
        get
        {
            return Model.NumOfCases;
        }
    }

    public decimal ShippedQty
    {
        get
        {
            return Model.ShippedQty;
        }
    }

    public decimal? Rate
    {
        get
        {
            return Model.Rate;
        }
    }

    public bool UseCases { get; set; }

    public bool ShowNumOfCases { get; set; }
    
    public bool ShowUnitPerCase { get; set; }

    /// <summary>
    /// The setter revalidates both quantity properties straight away, so their required rules,
    /// which name this flag as their disabling property, are re-evaluated with the new value.
    /// </summary>
    public bool SkipQtyValidation
    {
        get
        {
            return _skipQtyValidation;
        }
        set
        {
            _skipQtyValidation = value;

            Validate(() => ReturnQty);
            Validate(() => VoidQty);
        }
    }

    public string ReturnQtyErrorMessage
    {
        get; set;
    }

    /// <summary>
    /// The required rule is switched by SkipQtyValidation, and the action rule runs
    /// ValidateReturnQty and shows ReturnQtyErrorMessage when it fails.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(SkipQtyValidation))]
    [ActionRule(Action = "ValidateReturnQty", ErrorMessageProperty = nameof(ReturnQtyErrorMessage))]
    public decimal? ReturnQty
    {
        get
        {
            return Model.ReturnQty;
        }
        set => SetProperty(() => ReturnQty, () => Model.ReturnQty, Model, value);
    }

    public bool CanVoid
    {
        get
        {
            return Status.IsNotShipped();
        }
    }

    public string VoidQtyErrorMessage
    {
        get; set;
    }

    /// <summary>
    /// Same pairing as ReturnQty: required unless SkipQtyValidation is set, plus ValidateVoidQty
    /// with VoidQtyErrorMessage.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(SkipQtyValidation))]
    [ActionRule(Action = "ValidateVoidQty", ErrorMessageProperty = nameof(VoidQtyErrorMessage))]
    public decimal? VoidQty
    {
        get
        {
            return Model.VoidQty;
        }
        set => SetProperty(() => VoidQty, () => Model.VoidQty, Model, value);
    }

    /// <summary>
    /// Upper bound for ReturnQty, filled by the parent from the item's incoming ReturnQty, or 0
    /// when that was null, before the item's own ReturnQty is cleared.
    /// </summary>
    public decimal AvailableQty
    {
        get
        {
            return _availableQty;
        }
        set
        {
            _availableQty = value;
        }
    }

    public decimal ReturnedQty
    {
        get
        {
            // A null ReturnedQty on the model reads as 0.
            return Model.ReturnedQty.GetValueOrDefault();
        }
    }

    [RequiredRule]
    public decimal? Amount => Model.Amount;

    public bool Selected
    {
        get
        {
            return _selected;
        }
        // Notifies the parent after raising its own change, so SelectAll and the commands'
        // can-execute state follow every check or uncheck, including the ones made by
        // LoadReturnQty.
        set
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
            ParentViewModel?.SelectionChanged();
        }
    }

    /// <summary>
    /// The base task is captured first and returned unchanged; setting SkipQtyValidation in between
    /// triggers validation of both quantities once the model is in place.
    /// </summary>
    protected override Task<bool> InitializeInternal()
    {
        var result = base.InitializeInternal();

        SkipQtyValidation = true;

        return result;
    }

    /// <summary>
    /// Checks ReturnQty against ShippedQty first and then against AvailableQty, reporting whichever
    /// limit is broken first; an empty value passes and clears the message. Example: shipped 5,
    /// available 3, entered 4 passes the first check, fails the second, and reports 3.
    /// </summary>
    private bool ValidateReturnQty()
    {
        if (!ReturnQty.HasValue)
        {
            ReturnQtyErrorMessage = null;
            return true;
        }

        var result = ReturnQty.Value <= ShippedQty;
        if (!result)
        {
            ReturnQtyErrorMessage = "Qty can’t be more than " + string.Format(RoundConstants.QtyShortStringFormat, ShippedQty);
            return result;
        }

        result = ReturnQty.Value <= _availableQty;
        if (!result)
        {
            ReturnQtyErrorMessage = "Qty can’t be more than " + string.Format(RoundConstants.QtyShortStringFormat, _availableQty);
            return result;
        }

        return result;
    }

    /// <summary>
    /// Allows voiding at most the unshipped part, Qty minus ShippedQty. Example: ordered 10,
    /// shipped 6, entered 5 fails with a limit of 4; an empty value passes and clears the message.
    /// </summary>
    private bool ValidateVoidQty()
    {
        if (!VoidQty.HasValue)
        {
            VoidQtyErrorMessage = null;
            return true;
        }

        var result = VoidQty.Value <= Qty - ShippedQty;
        if (!result)
        {
            VoidQtyErrorMessage = "Qty can’t be more than " + string.Format(RoundConstants.QtyShortStringFormat, Qty - ShippedQty);
        }

        return result;
    }
}

/// <summary>
/// Dialog view model holding the order header, the item rows, and the save and cancel logic that
/// produces the dialog result.
/// </summary>
public class PointOfSaleReturnOrderDialogViewModel : EditViewModel<SaleOrderReturnModel>
{
    private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;
    private readonly Remote.Services.Item.ItemService _itemService;
    private readonly NavigationManager _navigationManager;
    private readonly Navigation.NavigationExplorer _navigationExplorer;
    private readonly Remote.Services.Orders.SaleOrder.SaleOrderItemService _saleOrderItemService;
    private readonly OMS.Core.Base.Security.SecurityManager _securityManager;
    private readonly Core.Helpers.MessageDialog _messageDialog;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

    /// <summary>
    /// Input model taken from view parameters; it becomes Model during initialization, and its
    /// Warehouse is copied into the save result.
    /// </summary>
    private SaleOrderReturnModel _param;
    private ObservableCollection<PointOfSaleReturnOrderDialogItemViewModel> _items;
    private bool _selectAll;
    /// <summary>
    /// Computed once in InitializeInternal by CheckCanReturn and passed unchanged into the save
    /// result.
    /// </summary>
    private bool _returnOnlyOnAccount;
    private ObservableRangeCollection<OMS.Models.Shared.Item.SellingItem.SellingItemModel> _scanItems;
    private string _searchQuery;
    private bool _isScanItemTextFieldFocused;
    private PointOfSaleReturnOrderDialogItemViewModel _selectedModel;

    public PointOfSaleReturnOrderDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        OMS.Core.Providers.CompanySettingsProvider companySettingsProvider,
        Remote.Services.Item.ItemService itemService,
        Navigation.NavigationExplorer navigationExplorer,
        Remote.Services.Orders.SaleOrder.SaleOrderItemService saleOrderItemService,
        OMS.Core.Base.Security.SecurityManager securityManager,
        Core.Helpers.MessageDialog messageDialog,
        IFormBuilderSettingsManager formBuilderSettingsManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationManager = navigationManager;
        _companySettingsProvider = companySettingsProvider;
        _itemService = itemService;
        _navigationExplorer = navigationExplorer;
        _saleOrderItemService = saleOrderItemService;
        _securityManager = securityManager;
        _messageDialog = messageDialog;
        _formBuilderSettingsManager = formBuilderSettingsManager;
    }

    public DelegateCommand LoadReturnQtyCommand
    {
        get
        {
            return GetCommand(() => LoadReturnQtyCommand, LoadReturnQty);
        }
    }

    public DelegateCommand CancelDialogCommand
    {
        get
        {
            return GetCommand<BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
        }
    }

    public DelegateCommand SaveDialogCommand
    {
        get
        {
            return GetCommand<BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSave);
        }
    }

    public ObservableRangeCollection<OMS.Models.Shared.Item.SellingItem.SellingItemModel> ScanItems
    {
        get
        {
            return _scanItems;
        }
    }

    public string SaleOrderNumber
    {
        get
        {
            return Model.SONumber;
        }
    }

    public DateTime? SaleOrderDate
    {
        get
        {
            return Model.SalesOrderDate;
        }
    }

    public PointOfSaleReturnOrderDialogItemViewModel SelectedModel
    {
        get
        {
            return _selectedModel;
        }
        set { _selectedModel = value; RaisePropertyChanged(() => SelectedModel); }
    }

    public ObservableCollection<PointOfSaleReturnOrderDialogItemViewModel> Items
    {
        get
        {
            return _items;
        }
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public bool SelectAll
    {
        get
        {
            return _selectAll;
        }
    }

    public string SearchQuery
    {
        get
        {
            return _searchQuery;
        }
    }

    public bool IsScanItemTextFieldFocused
    {
        get
        {
            return _isScanItemTextFieldFocused;
        }
        set
        {
            _isScanItemTextFieldFocused = value;
            RaisePropertyChanged(() => IsScanItemTextFieldFocused);
        }
    }

    public bool UseCases { get; set; }

    public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }

    public bool ShowNumOfCases { get; set; }
    
    public bool ShowUnitPerCase { get; set; }

    /// <summary>
    /// When "InputModel" is missing, _param stays null and InitializeInternal builds an empty item
    /// list.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<SaleOrderReturnModel>("InputModel"))
        {
            _param = ViewParams.Get<SaleOrderReturnModel>("InputModel");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        IsScanItemTextFieldFocused = true;

        if (_param != null)
        {
            // Model must be assigned before CheckCanReturn, which reads Model.PaymentTypes and
            // Model.SalesOrderDate.
            Model = _param;

            var settings = await _companySettingsProvider.Get();

            _returnOnlyOnAccount = CheckCanReturn(settings.ReturnTerms);

            var items = new List<PointOfSaleReturnOrderDialogItemViewModel>();

            if (Model.Items?.Count > 0)
            {
                foreach (var item in Model.Items)
                {
                    var vm = DependencyLocatorBase.Resolve<PointOfSaleReturnOrderDialogItemViewModel>();
                    vm.ParentViewModel = this;

                    // The incoming ReturnQty is treated as the most that may still be returned,
                    // then cleared so the row's entry field starts empty; this must happen before
                    // vm.Model is set.
                    vm.AvailableQty = item.ReturnQty ?? 0;
                    item.ReturnQty = null;
                    vm.Model = item;

                    // Each row is initialized only after its parent and model are set, because
                    // initialization validates quantities read from the model.
                    await vm.Initialize();

                    items.Add(vm);
                }
            }

            // UseCases has to be set before the two column checks below, because both return false
            // while it is false.
            UseCases = settings.CustomerUseCases;
            DontAutomaticallyAllocateFromStorageLocation = settings.DontAutomaticallyAllocateFromStorageLocation;

            ShowUnitPerCase = ShowUnitPerCaseColumn();
            RaisePropertyChanged(nameof(ShowUnitPerCase));
            
            ShowNumOfCases= ShowNumOfCasesColumn();
            RaisePropertyChanged(nameof(ShowNumOfCases));

            // Rows are collected in a local list and published in one assignment, so Items raises
            // a single change notification.
            Items = new ObservableCollection<PointOfSaleReturnOrderDialogItemViewModel>(items);
        }
        else
        {
            Items = [];
        }

        return true;
    }

    /// <summary>
    /// Returns true only when the order date plus the shortest Days among return terms matching the
    /// order's payment types lies before now. It returns false when there are no terms, no matching
    /// term with Days, or no order date. Example: terms of 7 and 30 days match, and the order is 10
    /// days old; the minimum is 7 and 10 &gt; 7, so the result is true.
    /// </summary>
    private bool CheckCanReturn(IList<OMS.Models.Shared.ReturnTermSettingDto> returnTerms)
    {
        if (returnTerms == null || returnTerms.Count == 0)
        {
            return false;
        }

        if (returnTerms.FirstOrDefault(x => Model.PaymentTypes.Contains(x.PaymentType) && x.Days.HasValue) == null)
        {
            return false;
        }

        if (!Model.SalesOrderDate.HasValue)
        {
            return false;
        }

        var maxDate = returnTerms.Where(x => Model.PaymentTypes.Contains(x.PaymentType) && x.Days.HasValue).Min(x => x.Days.Value);
        if (Model.SalesOrderDate.Value.AddDays(maxDate) < DateTime.Now)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Targets the checked rows, or the highlighted SelectedModel if none are checked, or every row
    /// if neither applies. It fills each target with the largest allowed quantities and checks it.
    /// Example: shipped 5, available 3, ordered 10 gives ReturnQty 3 and VoidQty 5.
    /// </summary>
    private void LoadReturnQty()
    {
        var list = Items
            .Where(x => x.Selected)
            .ToList();

        if (list.Count == 0)
        {
            if (SelectedModel != null)
            {
                list.Add(SelectedModel);
            }
            else
            {
                list = Items.ToList();
            }    
        }

        foreach (var model in list)
        {
            model.ReturnQty = model.ShippedQty < model.AvailableQty ? model.ShippedQty : model.AvailableQty;
            model.VoidQty = model.Qty - model.ShippedQty;
            // Setting Selected calls back into SelectionChanged, so SelectAll updates row by row.
            model.Selected = true;
        }
    }

    /// <summary>
    /// Saving is enabled once Items exists, even when it is empty; Save itself rejects an empty
    /// selection.
    /// </summary>
    private bool CanSave(BaseDialogContent dialog)
    {
        return Items != null;
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // A null result signals that nothing was returned, the same result a save with no positive
        // quantities produces.
        dialog?.DialogContainer.SetResult(null);
    }

    private void SaveDialog(BaseDialogContent dialog)
    {
        Save(dialog, _returnOnlyOnAccount);
    }

    /// <summary>
    /// Checks run in a fixed order: at least one checked row, no validation errors on checked rows,
    /// then admin permission. Any failure returns without setting a result, so the dialog stays
    /// open.
    /// </summary>
    private void Save(BaseDialogContent dialog, bool returnOnlyOnAccount)
    {
        if (Items == null || Items.Count(x => x.Selected) == 0)
        {
            _messageDialog.Show(Resources.Dictionary.PleaseSelectAtLeastOneItemReturnMessage);
            return;
        }

        if (Items.Where(x => x.Selected).Any(x => x.HasErrors))
        {
            _messageDialog.Show(Resources.Dictionary.PleaseEnterReturnOrVoidQtyForTheCheckedMessage);
            return;
        }

        // Users without the return-admin role must pass an admin verification dialog. The required
        // role is placed in ViewParams under "Permissions" before the dialog is shown, and
        // anything other than a true result aborts the save.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.PointOfSaleOrderReturnAvailableAdmin))
        {
            ViewParams["Permissions"] = new[] { UserRoles.PointOfSaleOrderReturnApplyAny };
            var result = _navigationExplorer.ShowAdminVerificationDialog();
            if (result.Result != true)
            {
                return;
            }
        }

        // Checked rows whose return and void quantities are both empty or zero are left out, since
        // a null quantity compared with 0 is false.
        var list = Items
            .Where(x => x.Selected && (x.ReturnQty > 0 || x.VoidQty > 0))
            .Select(item => new SaleOrderItemShortReturnModel { Id = item.Model.Id, ReturnQty = item.ReturnQty, VoidQty = item.VoidQty })
            .ToList();

        if (list.Any())
        {
            var result = new ReturnDialogResultModel
            {
                ReturnOnlyOnAccount = returnOnlyOnAccount,
                Warehouse = _param?.Warehouse,
                QtyList = list
            };

            dialog?.DialogContainer.SetResult(result);
        }
        else
        {
            dialog?.DialogContainer.SetResult(null);
        }
    }

    /// <summary>
    /// All over an empty Items yields true, so SelectAll reads true when the dialog has no rows.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// True only when UseCases is on and the form-builder setting for units per case includes a
    /// Checkbox display option; a missing setting or option list counts as false through the ==
    /// true comparison.
    /// </summary>
    private bool ShowUnitPerCaseColumn()
    {
        var unitPerCaseConfiguration = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase;
        var isUnitPerCaseSelected = unitPerCaseConfiguration?.DisplayOnUiSelectorSelectedOptions?
            .Any(x => x.Type == OMS.Models.Shared.Settings.FormBuilder.SimpleTypes.DisplaySelectorType.Checkbox) == true;
        
        var isUsingCasesWhileUnitPerCaseActive = UseCases && isUnitPerCaseSelected;

        return isUsingCasesWhileUnitPerCaseActive;
    }

    /// <summary>
    /// Same rule as ShowUnitPerCaseColumn, applied to the number-of-cases form-builder setting.
    /// </summary>
    private bool ShowNumOfCasesColumn()
    {
        var numOfCasesConfiguration = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases;
        var isNumOfCasesSelected = numOfCasesConfiguration?.DisplayOnUiSelectorSelectedOptions?
            .Any(x => x.Type == OMS.Models.Shared.Settings.FormBuilder.SimpleTypes.DisplaySelectorType.Checkbox) == true;

        var isUsingCasesWhileNumOfCasesActive = UseCases && isNumOfCasesSelected;

        return isUsingCasesWhileNumOfCasesActive;
    }
}
