/*
 * Represents one value row of the dynamic dictionary grid: its DTO, a check-box selection, a color
 * picker and a Value that must be filled (except on the blank row), unique among real rows and at
 * most 50 characters. The parent editor is held through a WeakReferenceEx wrapper and is called
 * back whenever the selection or value changes, so it can recompute SelectAll, append the next
 * blank row and revalidate sibling rows. Color changes reach the DTO through the ColorChanged
 * handler attached in AttachEvents and detached in DestroyInternal.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels;

namespace OMS.ViewModels.Dictionary.DynamicDictionary;

/// <summary>
/// ViewModel for DynamicDictionaryItem.
/// </summary>
public class DynamicDictionaryItemViewModel
    : ValidationViewModel, ISelectableItemViewModel
{
    #region Fields

    /// <summary>
    /// ParentViewModel reads this wrapper's Target and returns null before the parent is set, so
    /// every call into the parent goes through a null-conditional or null check.
    /// </summary>
    private WeakReferenceEx<DynamicDictionaryEditViewModel> _parentViewModel;
    private DynamicDictionaryItemDto _model;

    private bool _selected;

    private bool _isValueUnique;
    private bool _isEmptyItem;
    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    public DynamicDictionaryItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        ColorViewModel color)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        Color = color;
    }

    #region Properties

    public DynamicDictionaryItemDto Model { get => _model; set => _model = value; }
    public DynamicDictionaryEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DynamicDictionaryEditViewModel>(value);
    }
    public ColorViewModel Color { get; set; }

    public bool IsValueUnique => _isValueUnique;
    /// <summary>
    /// Blank rows have the Required rule disabled and are skipped by saving, selection and
    /// uniqueness counts.
    /// </summary>
    public bool IsEmptyItem { get => _isEmptyItem; set => _isEmptyItem = value; }

    public bool Selected { get => _selected; set => SetSelection(value); }

    public int? Index => Model.Index;

    /// <summary>
    /// Gets property Value.
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsValueUnique), ErrorMessage = "Value is not unique.")]
    [StringLengthRule(50, null, Order = 2)]
    public string Value
    {
        get => Model?.Value;
        set
        {
            // A typed value makes the row a real one and opens the next blank row.
            IsEmptyItem = false;
            SetProperty(() => Value, () => Model.Value, Model, value);
            ValidateValueUnique();
            // Order matters: the row is marked real before the parent inspects the last row, so
            // CheckAddEmptyItem sees a real last row and appends a new blank one; CheckOtherItems
            // then revalidates every row against the new value.
            ParentViewModel?.CheckAddEmptyItem();
            ParentViewModel?.CheckOtherItems();
        }
    }

    /// <summary>
    /// Gets property Description.
    /// </summary>
    public string Description => Model?.Description;
    #endregion



    /// <summary>
    /// Does not go through SetProperty, so it raises Selected and updates the parent even when the
    /// value is unchanged.
    /// </summary>
    public void SetSelection(bool isSelected)
    {
        _selected = isSelected;

        RaisePropertyChanged(() => Selected);
        ParentViewModel?.CheckSelection();
    }

    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        Color.ColorChanged += Color_ColorChanged;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Starts as unique because ValidateValueUnique leaves the field untouched when no parent
        // is attached yet, which is the case while the parent builds its rows.
        _isValueUnique = true;
        ValidateValueUnique();
        Color.Color = Model.Color;

        return true;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        Color.ColorChanged -= Color_ColorChanged;
    }

    /// <summary>
    /// Counts real rows holding this exact value, this row included, so a count above one means a
    /// duplicate: with rows "A", "A", "B" both "A" rows fail while "B" passes. The comparison is
    /// case-sensitive, so "a" and "A" do not clash.
    /// </summary>
    public void ValidateValueUnique()
    {
        if (string.IsNullOrEmpty(Value))
        {
            _isValueUnique = true;
        }
        else
        {
            if (ParentViewModel != null)
            {
                var itemForCheck = ParentViewModel.Items
                    .Where(x => !x.IsEmptyItem)
                    .Select(x => x.Model);
                _isValueUnique = itemForCheck.Count(x => x.Value == Value) <= 1;
            }
        }

        Validate(() => Value);
        RaiseCanExecuteChanged();
    }

    private void Color_ColorChanged(object sender, EventArgs e)
    {
        Model.Color = Color.Color;
    }
}
