/*
 * Drives the dialog or window where the user answers one item variation question for a sale order
 * line: checking options, filling custom field and dictionary selectors, and optionally choosing
 * an item. InitViewParamsInternal copies the navigation parameters. InitializeInternal then either
 * builds a bare model from Name or loads the item's variation, with its options, image and custom
 * selectors, from ItemService. Saving turns the answers into a SaleOrderItemVariationResultModel.
 * It holds a description, composed by the default item-variation-description script when one
 * exists, and an additional charges amount. The result is handed back either by closing the window
 * or by setting the dialog container's result.
 */
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Scripting;
using OMS.Scripting.Models;
using OMS.Server.Core.DataContracts;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Scripts;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.View.Interfaces;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ItemVariation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Scripting;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using System.IO;

namespace OMS.ViewModels.SaleOrder;

public class SaleOrderItemVariationViewModel : EditViewModel<SaleOrderItemVariationModel>
{
    private ObservableRangeCollection<SaleOrderItemVariationOptionViewModel> _options;
    private readonly ItemService _itemService;
    private readonly ScriptManager _scriptManager;
    private readonly ScriptService _scriptService;
    private readonly FileStorageService _fileStorageService;

    /// <summary>
    /// SaveInternal cuts SoItemDescription at the last occurrence of this separator to recover the
    /// text that came before the variation part.
    /// </summary>
    private const string FirstSeparator = " - ";
    /// <summary>
    /// Splits that recovered prefix into parts; only the first non-empty part is used unless it
    /// matches an option text.
    /// </summary>
    private const string SplitSeparator = ", ";

    private Stream _imageSource;
    private decimal _totalAmount;

    private ObservableRangeCollection<IContainCustomValueSelectorViewModel> _customSelectors;
    private ObservableRangeCollection<ItemListModel> _items;
    private ItemListModel _selectedItem;
    private bool _required;


    public SaleOrderItemVariationViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager,
        ItemService itemService, Messenger messenger,
        ScriptManager scriptManager, ScriptService scriptService, FileStorageService fileStorageService) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _scriptManager = scriptManager;
        _scriptService = scriptService;
        _fileStorageService = fileStorageService;
        _options = new ObservableRangeCollection<SaleOrderItemVariationOptionViewModel>();
        _customSelectors = new ObservableRangeCollection<IContainCustomValueSelectorViewModel>();
        _items = new ObservableRangeCollection<ItemListModel>();
    }

    #region Commands

    /// <summary>
    /// Closes the dialog with a null result, so the caller sees no
    /// SaleOrderItemVariationResultModel.
    /// </summary>
    public DelegateCommand CancelDialogCommand
    {
        get
        {
            return GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
        }
    }

    /// <summary>
    /// Enabled only while CanSaveDialog passes; running it goes through the same SaveInternal as
    /// the window Save path.
    /// </summary>
    public DelegateCommand SaveDialogCommand
    {
        get
        {
            return GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog,
                CanSaveDialog);
        }
    }

    /// <summary>
    /// Used for paging the item list; the filter's Skip decides whether results replace or extend
    /// Items.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchItemsByNameCommand,
                SearchItemsByName);
        }
    }

    #endregion

    #region Properties

    public string Question
    {
        get { return Model.Question; }
    }

    public bool Required
    {
        get
        {
            return _required;
        }
    }


    public ObservableRangeCollection<SaleOrderItemVariationOptionViewModel> Options
    {
        get { return _options; }
    }

    public ObservableRangeCollection<IContainCustomValueSelectorViewModel> CustomSelectors
    {
        get
        {
            return _customSelectors;
        }
    }

    public ObservableRangeCollection<ItemListModel> Items
    {
        get { return _items; }
    }

    /// <summary>
    /// The required rule is only checked while ItemSelectionOnItemDetailsIsRequired is true.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(ItemSelectionOnItemDetailsIsRequired))]
    public ItemListModel SelectedItem
    {
        get { return _selectedItem; }
        set => SetProperty(() => SelectedItem, ref _selectedItem, value);
    }

    /// <summary>
    /// When true, InitializeInternal loads the first page of up to 50 active items into Items.
    /// </summary>
    public bool ShowItemSelectionOnItemDetails { get; set; }

    public bool ItemSelectionOnItemDetailsIsRequired { get; set; }

    /// <summary>
    /// Read from view params; a missing value is passed to ItemService as 0.
    /// </summary>
    protected long? ItemId { get; set; }

    /// <summary>
    /// Current description of the sale order line, parsed by SaveInternal to keep the part before
    /// the variation text.
    /// </summary>
    protected string SoItemDescription { get; set; }

    /// <summary>
    /// If this variation is added to sale order.
    /// </summary>
    protected bool IsVariationsAreAlreadySet { get; set; }

    /// <summary>
    /// When non-empty, InitializeInternal makes no ItemService call and builds a model whose
    /// Question is this name, with no options, image or selectors.
    /// </summary>
    public string Name { get; set; }

    public long? ImageId { get; set; }

    public bool IsMultiple { get; set; }

    /// <summary>
    /// Chooses GetVariationByItemId instead of GetLatestItemVariation when the variation is loaded.
    /// </summary>
    public bool SkipCustomSelectors { get; set; }

    /// <summary>
    /// Controls whether positive option amounts are shown and whether TotalAmount is added to the
    /// additional charges on save.
    /// </summary>
    public bool ShowAmount { get; set; }

    public Stream ImageSource
    {
        get
        {
            return _imageSource;
        }
    }

    public decimal TotalAmount
    {
        get
        {
            return _totalAmount;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sums the amounts of checked options that have one; null amounts are skipped and no checked
    /// options gives 0. Example: checked options of 5 and 2.50 and an unchecked 10 give 7.50. No
    /// change notification is raised, and SaveInternal reads the stored value, so it reflects the
    /// last call here.
    /// </summary>
    public void UpdateTotalAmount()
    {
        _totalAmount = Options.Where(x => x.IsChecked && x.Amount != null)
            .Sum(x => x.Amount).GetValueOrDefault();
    }

    /// <summary>
    /// Each parameter is copied only when present, so unset ones keep their defaults;
    /// InitializeInternal depends on the values set here. IsVariationsAreAlreadySet is read under
    /// the key "VariationsAlreadySet", not under its property name.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<long?>(nameof(ItemId)))
        {
            ItemId = ViewParams.Get<long?>(nameof(ItemId));
        }

        if (ViewParams.HasValue<string>(nameof(SoItemDescription)))
        {
            SoItemDescription = ViewParams.Get<string>(nameof(SoItemDescription));
        }

        if (ViewParams.HasValue<bool>("VariationsAlreadySet"))
        {
            IsVariationsAreAlreadySet = ViewParams.Get<bool>("VariationsAlreadySet");
        }

        if (ViewParams.HasValue<string>(nameof(Name)))
        {
            Name = ViewParams.Get<string>(nameof(Name));
        }

        if (ViewParams.HasValue<long?>(nameof(ImageId)))
        {
            ImageId = ViewParams.Get<long?>(nameof(ImageId));
        }

        if (ViewParams.HasValue<bool>(nameof(IsMultiple)))
        {
            IsMultiple = ViewParams.Get<bool>(nameof(IsMultiple));
        }

        if (ViewParams.HasValue<bool>(nameof(SkipCustomSelectors)))
        {
            SkipCustomSelectors = ViewParams.Get<bool>(nameof(SkipCustomSelectors));
        }

        if (ViewParams.HasValue<bool>(nameof(ShowAmount)))
        {
            ShowAmount = ViewParams.Get<bool>(nameof(ShowAmount));
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (!string.IsNullOrEmpty(Name))
        {
            Model = MapItemVariation(new ItemVariationContract
                { Question = Name });
        }
        else
        {
            // Which service call is made depends on SkipCustomSelectors.
            var item = SkipCustomSelectors
                ? await _itemService.GetVariationByItemId(ItemId.GetValueOrDefault())
                : await _itemService.GetLatestItemVariation(ItemId.GetValueOrDefault());

            Model = MapItemVariation(item);
            // Shortcut: if the variation is not yet on the order and has exactly one option
            // without a manual amount, that option is added alone and the method returns at once.
            // The image, custom selectors, item search and base initialization are then all
            // skipped. Unlike MapOption, this option gets no ParentViewModel and is not
            // initialized, and its checked state follows Required.
            if (!IsVariationsAreAlreadySet && item.Options.Count == 1 && !item.Options.First().IsAllowManualAmount)
            {
                var option = item.Options.First();
                var amount = option.Amount;
                var toAdd = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemVariationOptionViewModel>();
                toAdd.Model = new SaleOrderItemVariationOptionModel()
                {
                    IsChecked = Required,
                    Text = option.Text,
                    Amount = option.Amount
                };
                // Amounts are shown only for positive values; a null or zero amount stays hidden.
                toAdd.ShowAmount = ShowAmount && amount is > 0;
                Options.Add(toAdd);
                return true;
            }

            // ImageSource stays null when the variation has no image.
            if (item.ImageId != null)
            {
                _imageSource = await _fileStorageService.Load(item.ImageId.GetValueOrDefault());
            }

            Options.AddRange(item.Options.Select(itemOption =>
            {
                var toAdd = MapOption(itemOption);
                return toAdd;
            }));

            // Field selectors are added before dictionary selectors, but SaveInternal orders them
            // by Index, not by list order.
            if (item.CustomFields is not null)
            {
                foreach (var relatedCustomField in item.CustomFields)
                {
                    CustomSelectors.Add(MapCustomField(relatedCustomField));
                }
            }

            if (item.CustomDictionaries is not null)
            {
                foreach (var relatedCustomDictionary in item.CustomDictionaries)
                {
                    CustomSelectors.Add(MapCustomDictionary(relatedCustomDictionary));
                }
            }
        }

        // Skip 0 makes SearchItemsByName replace Items rather than append to them.
        if (ShowItemSelectionOnItemDetails)
        {
            var filter = new SearchFilterModel
            {
                Skip = 0,
                Take = 50
            };
            await SearchItemsByName(filter);
        }

        return await base.InitializeInternal();
    }

    #endregion

    #region Overriden Functions

    /// <summary>
    /// Closes the window with the CloseParameter from SaveInternal as its result, then reports
    /// success.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        var result = await SaveInternal();
        NavigationManager.CloseWindow(window, result);
        return true;
    }

    /// <summary>
    /// Passes only when the base checks pass, each custom selector validates, and, if Required, at
    /// least one option is checked. Validate is called on the selectors in turn until one fails.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        if (base.CanSave(window))
        {
            if (CustomSelectors.All(x => x.Validate() == ValidationResult.Successful))
            {
                if (Required)
                {
                    return Options.Any(x => x.IsChecked);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same rules as CanSave, but null is passed as the window to the base check.
    /// </summary>
    protected bool CanSaveDialog(BaseDialogContent dialog)
    {
        if (base.CanSave(null))
        {
            if (CustomSelectors.All(x => x.Validate() == ValidationResult.Successful))
            {
                if (Required)
                {
                    return Options.Any(x => x.IsChecked);
                }

                return true;
            }
        }

        return false;
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Only the question text is taken from the contract; the item id comes from this view's
    /// ItemId.
    /// </summary>
    private SaleOrderItemVariationModel MapItemVariation(ItemVariationContract itemModel)
    {
        return new SaleOrderItemVariationModel
        {
            ItemId = ItemId,
            Question = itemModel.Question
        };
    }

    /// <summary>
    /// Each loaded option starts unchecked and points back to this view model. Its Initialize is
    /// started without being awaited, before its model is assigned.
    /// </summary>
    private SaleOrderItemVariationOptionViewModel MapOption(ItemVariationOptionContract itemOptionModel)
    {
        var toAdd = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemVariationOptionViewModel>();
        toAdd.ParentViewModel = this;
        toAdd.Initialize().Forget();
        toAdd.Model = new SaleOrderItemVariationOptionModel
        {
            IsChecked = false,
            Text = itemOptionModel.Text,
            Amount = itemOptionModel.Amount
        };
        toAdd.ShowAmount = ShowAmount && itemOptionModel.Amount is > 0;
        return toAdd;
    }

    /// <summary>
    /// Validation is demanded only when the selector reports IsRequired after its model is
    /// assigned; initialization runs without being awaited.
    /// </summary>
    private ItemVariationCustomFieldOrderSelectorViewModel MapCustomField(CustomFieldValueModel model)
    {
        var customSelector = DependencyLocatorBase.Resolve<ItemVariationCustomFieldOrderSelectorViewModel>();
        customSelector.Model = model;
        customSelector.NeedValidation = customSelector.IsRequired;
        customSelector.ParentViewModel = this;
        customSelector.Initialize().Forget();
        return customSelector;
    }

    /// <summary>
    /// Same set-up as MapCustomField, for a dictionary-backed selector.
    /// </summary>
    private ItemVariationCustomDictionaryOrderSelectorViewModel MapCustomDictionary(CustomDictionaryItemVariationModel model)
    {
        var customSelector = DependencyLocatorBase.Resolve<ItemVariationCustomDictionaryOrderSelectorViewModel>();
        customSelector.Model = model;
        customSelector.NeedValidation = customSelector.IsRequired;
        customSelector.ParentViewModel = this;
        customSelector.Initialize().Forget();
        return customSelector;
    }

    /// <summary>
    /// Searches active items by name, using the filter's paging and ordering. A first page (Skip 0)
    /// replaces Items and later pages append. Returns whether this page had any results. Example:
    /// with Take 50, Skip 50 appends to the first 50, and the return is false once a page comes
    /// back empty.
    /// </summary>
    private async Task<bool> SearchItemsByName(SearchFilterModel filter)
    {
        var items = await _itemService.Search(new ItemFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Query = filter.Query,
            ActiveState = ActiveState.Active
        });

        if (filter.Skip == 0)
        {
            Items.Clear();
            Items.AddRange(items);
        }
        else
        {
            Items.AddRange(items);
        }

        return items.Any();
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    /// <summary>
    /// Nothing awaits this handler. The dialog result is set only after SaveInternal completes, and
    /// it carries the inner result model rather than the CloseParameter.
    /// </summary>
    private async void SaveDialog(BaseDialogContent dialog)
    {
        var result = await SaveInternal();
        dialog?.DialogContainer.SetResult(result.Result);
    }

    /// <summary>
    /// Works in three steps: recover the original description from SoItemDescription, compose the
    /// new description, then total the additional charges.
    /// </summary>
    private async Task<CloseParameter> SaveInternal()
    {
        // Stays empty when the sale order line has no description.
        var originalDescription = string.Empty;
        if (!string.IsNullOrEmpty(SoItemDescription))
        {
            // Example: "Widget, Large - Red" has its last " - " at index 13. The prefix "Widget,
            // Large" splits to "Widget", which becomes originalDescription. If an option's text
            // equals "Widget", ignoring case, the whole prefix "Widget, Large" is kept instead.
            var descriptionPosition = SoItemDescription.LastIndexOf(FirstSeparator, StringComparison.Ordinal);
            if (descriptionPosition != -1)
            {
                originalDescription = SoItemDescription[..descriptionPosition]
                    .Split([SplitSeparator], StringSplitOptions.RemoveEmptyEntries)
                    .FirstOrDefault();

                if (Options.Any(x => x.Text.Equals(originalDescription, StringComparison.OrdinalIgnoreCase)))
                {
                    originalDescription = SoItemDescription[..descriptionPosition];
                }
            }
            else
            {
                // Without a separator the whole description counts as the original.
                originalDescription = SoItemDescription;
            }
        }

        var defaultScriptValue = await _scriptService.GetDefault(ScriptType.ItemVariationDescription);

        string description;
        // A default script with non-blank text composes the description; otherwise the original
        // description is used unchanged.
        if (!string.IsNullOrWhiteSpace(defaultScriptValue?.Value))
        {
            var options = Options.Where(x => x.IsChecked)
                .Select(x => x.Text)
                .ToArray();

            // Only selectors with a value are passed: field selectors with non-blank text and
            // dictionary selectors with a chosen value. They are ordered by Index and turned into
            // name/value pairs, taking the dictionary value's Name for dictionary selectors.
            var customSelectors = CustomSelectors.Where(x =>
                    x is ItemVariationCustomFieldOrderSelectorViewModel &&
                    !string.IsNullOrWhiteSpace(x.CustomFieldValue) ||
                    x is ItemVariationCustomDictionaryOrderSelectorViewModel && x.DictionaryValue != null)
                .OrderBy(x => x.Index)
                .Select(x => new NameValueModel<string>
                {
                    Name = x.CustomSelectorName,
                    Value = x is ItemVariationCustomFieldOrderSelectorViewModel ?
                        x.CustomFieldValue :
                        x.DictionaryValue.Name
                })
                .ToArray();

            var selectedItem = SelectedItem?.Description;

            // The script receives four variables: the selected item's description (null when no
            // item is chosen), the original description, the checked option texts and the selector
            // name/value pairs.
            var scriptVariables = new[]
            {
                new ScriptVariableModel("selectedItemDescription", selectedItem),
                new ScriptVariableModel(nameof(originalDescription), originalDescription),
                new ScriptVariableModel(nameof(options), options),
                new ScriptVariableModel(nameof(customSelectors), customSelectors)
            };

            description = _scriptManager.Compile<string>(defaultScriptValue.Value, "description", scriptVariables);
        }
        else
        {
            description = originalDescription;
        }

        // A null description from the script still yields an empty string in the result.
        description ??= string.Empty;

        // Ids of the dictionary values chosen in any selector. The query is deferred and is
        // enumerated again for each charge checked below.
        var valueIds = CustomSelectors.Where(x => x.DictionaryValue != null)
            .Select(x => x.DictionaryValue.Id);

        // Adds up the cost of each additional charge, from any selector, whose dictionary item is
        // one of the chosen values; a charge without a cost counts as 0. Example: chosen values 3
        // and 7, with charges for item 3 (cost 4) and item 9 (cost 5), give 4.
        var additionalChargesAmount = CustomSelectors.Where(x => x.AdditionalCharges is not null)
            .SelectMany(x => x.AdditionalCharges)
            .Where(x => valueIds.Any(valueId => valueId == x.CustomDictionaryItem?.Id))
            .ToList()
            .Sum(x => x.Cost.GetValueOrDefault());

        // if manual change is enabled, then add the selected value
        if (ShowAmount)
        {
            // TotalAmount is the value stored by the last UpdateTotalAmount call.
            additionalChargesAmount += TotalAmount;
        }

        // ItemId is the chosen item's id, or null when no item is selected.
        var result = new CloseParameter
        {
            IsCancel = false,
            Result = new SaleOrderItemVariationResultModel
            {
                ItemVariationDescription = description,
                AdditionalChargesAmount = additionalChargesAmount,
                ItemId = SelectedItem?.Id
            }
        };
        return result;
    }

    #endregion
}
