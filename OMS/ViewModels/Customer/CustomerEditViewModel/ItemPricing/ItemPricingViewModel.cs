/*
 * Edits the price levels of one customer-linked item. InitViewParamsInternal stores the incoming
 * item, the anonymous flag and any item-defined price level templates. InitializeInternal needs
 * that done first, because it copies InputModel into Model. It then fills in levels the item lacks
 * from the templates and builds one ItemPriceLevelViewModel row per level. Finally it marks the
 * model's selected level and reads the company's markup-or-margin setting. Save writes the
 * selected row back onto Model, rebuilds Model.PriceSettings from every row, and closes the window
 * with Model as the result.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.CustomerItem;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Pricing;
using OMS.View.Core.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.Interfaces;
using OMS.Models.Shared.Customer;
using OMS.Navigation;
using OMS.Core.Providers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing;

/// <summary>
/// Each row gets this instance as its ParentViewModel, so rows call back through
/// IItemPricesParentViewModel.
/// </summary>
public class ItemPricingViewModel : EditViewModel<ICustomerLinkedItem>, IItemPricesParentViewModel
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

    /// <summary>
    /// Null until InitializeInternal builds the rows, and CanSave returns false while it is null.
    /// </summary>
    private ObservableRangeCollection<ItemPriceLevelViewModel> _itemPriceLevels;
    private bool _isAnonymousCustomer;
    /// <summary>
    /// Templates for price levels the item does not yet have. When the view params lack them, no
    /// levels are added.
    /// </summary>
    private IList<ItemPriceLevelDto> _itemDefinedPriceLevels;
    private ItemPriceLevelViewModel _selectedPriceLevel;


    public ItemPricingViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer,
        CompanySettingsProvider companySettingsProvider,
        IFormBuilderSettingsManager formBuilderSettingsManager) : base(validationManager, viewParams, navigationManager,
        messenger)
    {
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
        _formBuilderSettingsManager = formBuilderSettingsManager;
    }

    /// <summary>
    /// The command parameter is the row itself. A null row does nothing.
    /// </summary>
    public DelegateCommand UseParentPriceCommand =>
        GetCommand<DelegateCommand, ItemPriceLevelViewModel>(() => UseParentPriceCommand, UseParentPrice);

    public bool IsParentItem => Model.IsParentItem;

    public decimal AvgCost { get => Model.AvgCost; set => Model.AvgCost = value; }
    /// <summary>
    /// Getters tolerate a null Model. Setters store null as 0 through GetValueOrDefault.
    /// </summary>
    public decimal? AvgCostInUom { get => Model?.AvgCostInUom; set => Model.AvgCostInUom = value.GetValueOrDefault(); }

    public decimal? ItemCost { get => Model?.ItemCost; set => Model.ItemCost = value.GetValueOrDefault(); }

    public decimal? ItemCostInUom { get => Model?.ItemCostInUom; set => Model.ItemCostInUom = value.GetValueOrDefault(); }

    /// <summary>
    /// Plain auto-properties with no link to Model and no change notification.
    /// </summary>
    public decimal? ListCost { get; set; }
    public decimal? ListCostInUom { get; set; }

    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto SelectedPriceUom { get => Model?.UnitOfMeasure; set => Model.UnitOfMeasure = value; }

    public ObservableRangeCollection<ItemPriceLevelViewModel> ItemPriceLevels
    {
        get => _itemPriceLevels;
        set
        {
            _itemPriceLevels = value;
            RaisePropertyChanged(() => ItemPriceLevels);
        }
    }

    public ItemPriceLevelViewModel SelectedPriceLevel
    {
        get => _selectedPriceLevel;
        set
        {
            _selectedPriceLevel = value;
            RaisePropertyChanged(() => SelectedPriceLevel);
        }
    }

    public bool UseListCostPercent => false;

    public bool IsMarkupMode { get; set; }

    public string PercentHeader { get; set; }

    public bool IsAnonymousCustomer => _isAnonymousCustomer;

    protected ICustomerLinkedItem InputModel { get; set; }

    /// <summary>
    /// Forwards to RaiseCanExecuteChanged, so command availability can be re-evaluated, including
    /// the CanSave check below.
    /// </summary>
    public void CheckValidationStatus()
    {
        RaiseCanExecuteChanged();
    }

    public void RaiseCanExecuteChangedParentViewModel()
    {
    }

    private void UseParentPrice(ItemPriceLevelViewModel priceLevel)
    {
        priceLevel?.UseParentPrice();
    }

    public void UpdateEmptyPriceLevels(ItemPriceLevelViewModel priceLevel)
    {
    }

    /// <summary>
    /// Clears Selected on every other row and leaves the passed row's own Selected flag as the
    /// caller set it. A null row changes nothing.
    /// </summary>
    public void SelectPriceLevel(ItemPriceLevelViewModel priceLevel)
    {
        if (priceLevel == null)
        {
            return;
        }

        foreach (var levelViewModel in ItemPriceLevels.Where(x => x != priceLevel))
        {
            levelViewModel.Selected = false;
        }

        SelectedPriceLevel = priceLevel;
    }

    /// <summary>
    /// A missing key leaves its field at the default: null for the models, false for the anonymous
    /// flag.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<ICustomerLinkedItem>("InputParameter"))
        {
            InputModel = ViewParams.Get<ICustomerLinkedItem>("InputParameter");
        }

        if (ViewParams.HasValue<bool>("IsAnonymousCustomer"))
        {
            _isAnonymousCustomer = ViewParams.Get<bool>("IsAnonymousCustomer");
            // The backing field is written directly, so the change is announced by hand.
            RaisePropertyChanged(() => IsAnonymousCustomer);
        }

        if (ViewParams.HasValue<IList<ItemPriceLevelDto>>("ItemDefinedPriceLevels"))
        {
            _itemDefinedPriceLevels =
                ViewParams.Get<IList<ItemPriceLevelDto>>("ItemDefinedPriceLevels");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Model must be set before base initialization and before Model.PriceSettings is read
        // below.
        Model = InputModel;

        await base.InitializeInternal();

        // Each flag is false when any link in the settings chain is null.
        var requirePriceLevelA = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA
            ?.IsRequired ?? false;
        var requirePriceLevelB = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB
            ?.IsRequired ?? false;
        var requirePriceLevelC = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC
            ?.IsRequired ?? false;

        var priceLevels = new List<ItemPriceLevelViewModel>();

        // Copies into a new list, so appending templates below does not alter the list on Model.
        var priceSettings = Model.PriceSettings.ToList();


        if (_itemDefinedPriceLevels != null)
        {
            // Example: the item has A and B, and the templates are A, B, C. Only C is cloned and
            // added. Adding to existingTypes also means a second template of the same type is
            // skipped.
            var existingTypes = priceSettings.Select(x => x.PriceLevelType).ToHashSet();

            foreach (var priceLevelTemplate in _itemDefinedPriceLevels)
            {
                if (!existingTypes.Contains(priceLevelTemplate.PriceLevelType))
                {
                    var clone = priceLevelTemplate.DeepClone();
                    // The clone carries no Id from the template.
                    clone.Id = null;
                    priceSettings.Add(clone);
                    existingTypes.Add(priceLevelTemplate.PriceLevelType);
                }
            }
        }

        // Non-custom levels (false) sort before custom ones (true), then by PriceLevelType. A
        // custom A therefore follows a non-custom C.
        foreach (var item in priceSettings.OrderBy(x => x.IsCustomPrice).ThenBy(x => x.PriceLevelType).ToList())
        {
            var requireByFormBuilder = false;
            // Only A, B and C can be required by the form builder. Any other type stays not
            // required.
            switch (item.PriceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    requireByFormBuilder = requirePriceLevelA;
                    break;
                case PriceLevelType.PriceLevelB:
                    requireByFormBuilder = requirePriceLevelB;
                    break;
                case PriceLevelType.PriceLevelC:
                    requireByFormBuilder = requirePriceLevelC;
                    break;
            }

            // Each row is a fresh instance. Its parent is set before Initialize, and it is mapped
            // and price-checked after.
            var itemPriceLevel = DependencyLocatorBase.DependencyContainer.Resolve<ItemPriceLevelViewModel>();
            itemPriceLevel.ParentViewModel = this;
            await itemPriceLevel.Initialize();

            itemPriceLevel.Map(item, requireByFormBuilder);
            itemPriceLevel.CheckSellingPriceIsValid();
            priceLevels.Add(itemPriceLevel);
        }

        ItemPriceLevels = new ObservableRangeCollection<ItemPriceLevelViewModel>(priceLevels);

        // The first row matching the model's selected type is marked. With no match,
        // SelectedPriceLevel stays null.
        var selectedPriceLevel = ItemPriceLevels.FirstOrDefault(x => x.PriceLevelType == Model.SelectedPriceLevelType);
        if (selectedPriceLevel != null)
        {
            selectedPriceLevel.Selected = true;
            SelectedPriceLevel = selectedPriceLevel;
        }

        var companySetting = await _companySettingsProvider.Get();
        IsMarkupMode = companySetting.UseMarkupForSellingPrice;
        PercentHeader = IsMarkupMode ? Resources.Dictionary.m_Markup : Resources.Dictionary.m_Margin;
        // Both are auto-properties without notification, so they are announced here once set.
        RaisePropertyChanged(() => IsMarkupMode);
        RaisePropertyChanged(() => PercentHeader);

        return true;
    }

    protected override bool CanSave(View.Core.UserControls.Base.BaseChildControl window)
    {
        if (ItemPriceLevels == null)
        {
            return false;
        }

        var canSave = base.CanSave(window);

        // Every row must pass its own IsValid as well as the base check.
        var isValidSellingPrice = ItemPriceLevels.All(x => x.IsValid());

        return canSave && isValidSellingPrice;
    }

    protected override Task<bool> Save(View.Core.UserControls.Base.BaseChildControl window)
    {
        // Reads the rows' Selected flags, not the SelectedPriceLevel property.
        var selectedPriceLevel = ItemPriceLevels.FirstOrDefault(x => x.Selected);

        if (selectedPriceLevel != null)
        {
            var selectedPriceHasBeenChanged = selectedPriceLevel.PriceLevelType != Model.SelectedPriceLevelType;
            var noPriceLevelOverride = ItemPriceLevels.All(x => !x.HasOwnOverride);

            // Example: the model had A selected, the user picks B, and no row has its own
            // override, so B's discount becomes 0. Picking None, or a row with its own override,
            // keeps the discount.
            if (selectedPriceHasBeenChanged && noPriceLevelOverride &&
                selectedPriceLevel.PriceLevelType != PriceLevelType.None && !selectedPriceLevel.HasOwnOverride)
            {
                // When Marking a price level (other than 'None') as default lead to discount of the Default Level,
                // without any overwrites, it should be  0. When the price level has discount,
                // this discount should not be modified because it is not affected by default price level.
                selectedPriceLevel.Discount = 0;
            }

            // Stores the row's effective selling price and discount, together with its name and
            // code.
            Model.SelectedPriceLevelType = selectedPriceLevel.PriceLevelType;
            Model.SelectedPriceLevelSellingPrice = selectedPriceLevel.EffectiveActiveSellingPrice;
            Model.SelectedPriceLevelDiscount = selectedPriceLevel.EffectiveActiveDiscount;
            ((IPriceLevelDisplay)Model).PriceLevelName = selectedPriceLevel.PriceLevelName;
            ((IPriceLevelDisplay)Model).PriceLevelCode = selectedPriceLevel.PriceLevelCode;
        }

        // Rebuilt from every row in display order, even when no row is selected and the selection
        // fields above stay unchanged.
        Model.PriceSettings = new List<ItemPriceLevelDto>();
        foreach (var itemPriceLevel in ItemPriceLevels)
        {
            Model.PriceSettings.Add(itemPriceLevel.GetModel());
        }
        // Closes with Model as the result and completes synchronously with true.
        _navigationExplorer.CloseWindow(window, new CloseParameter { Result = Model });

        return Task.FromResult(true);
    }
}
