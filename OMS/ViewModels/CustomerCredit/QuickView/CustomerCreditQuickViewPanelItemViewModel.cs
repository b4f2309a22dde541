/*
 * Wraps one customer credit line model for a quick-view panel, passing its fields through as
 * read-only properties and deriving a few display values, such as the net total and the attention
 * reason. Lines can form groups: a header row holds child rows in ChildItems, and the collapse
 * command toggles the hidden flag of every child along with the header's own IsItemsHidden flag.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Domain.Models.CustomerCredit;
using CustomerCreditItemModel = OMS.Domain.Models.CustomerCredit.CustomerCreditItemModel;
using OMS.Utils;

namespace OMS.ViewModels.CustomerCredit.QuickView;

public class CustomerCreditQuickViewPanelItemViewModel : EditViewModel<CustomerCreditItemModel>
{
    #region Private

    /// <summary>
    /// True when this header's children are collapsed; it changes only through
    /// ChangeItemsVisibility.
    /// </summary>
    private bool _isItemsHidden;
    /// <summary>
    /// True when a group header has hidden this row; a header sets it on each of its children
    /// through ChangeItemsVisibility.
    /// </summary>
    private bool _isHidden;
    private ObservableRangeCollection<CustomerCreditQuickViewPanelItemViewModel> _childItems;

    #endregion

    #region Constructors
        
    public CustomerCreditQuickViewPanelItemViewModel(
        IValidationManager validationManager, 
        ViewParams viewParams, NavigationManager navigationManager, 
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Falls back to an empty string when no area is set, while ItemName and UnitOfMeasure stay
    /// null in the same case.
    /// </summary>
    public string Area => Model.DynamicDictionaryArea?.Name ?? string.Empty;
        
    public string ItemName => Model.Item?.Name;
    
    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
    
    public List<OrderDescriptionModel> Descriptions => Model.Descriptions;

    public ObservableCollection<TagModel> Tags => Model.Tags;

    public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

    public decimal? NotTrackableItemCost => Model.NotTrackableItemCost;

    public decimal? NotTrackableTotalCost => Model.NotTrackableTotalCost;
        
    public decimal? Qty => Model.Qty;

    public decimal? QtyCasePack => Model.QtyCasePack;

    public decimal? CasePack => Model.CasePack;

    public decimal? Price => Model.ItemCost;

    public decimal? Amount => Model.Amount;

    /// <summary>
    /// The amount net of discount and restocking fee, where a missing discount or fee counts as
    /// zero. For example, an Amount of 100 with a discount of 10 and no fee gives 90. A null Amount
    /// makes the result null.
    /// </summary>
    public decimal? TotalAmount => Model.Amount - (Model.DiscountAmount ?? 0m) - (Model.RestockingFeeValue ?? 0m);

    public bool IsHeader => Model.Item?.IsHeader ?? false;

    public bool HasAttention => Model.AttentionNeededReason != null;

    /// <summary>
    /// The line's attention reason with when and by whom it was set; null when the line needs no
    /// attention.
    /// </summary>
    public CustomerCreditQuickViewLineAttentionReason AttentionReason => Model.AttentionNeededReason == null
        ? null
        : new CustomerCreditQuickViewLineAttentionReason
        {
            Id = Model.AttentionNeededReason.Id,
            Name = Model.AttentionNeededReason.Name,
            Description = Model.AttentionNeededReason.Description,
            AttentionNeededCreatedDate = Model.AttentionNeededCreatedDate,
            UserName = Model.AttentionNeededUserName,
        };

    /// <summary>
    /// Set when the line's data was edited in the panel, so the credit is saved with it.
    /// </summary>
    public bool DataChanged { get; set; }

    public decimal? DiscountRate => Model.DiscountRate;

    public decimal? RestockingFeeRate => Model.RestockingFeeRate;

    public int LineNumber { get; set; }
    
    #endregion

    #region Commands
    public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

    #endregion

    #region Methods

    private void CollapseItems()
    {
        // Passing the current hidden state as the visibility toggles it: hidden children become
        // visible, and visible children become hidden.
        ChangeItemsVisibility(IsItemsHidden);
    }

    /// <summary>
    /// A row counts as a group header only when it has at least one child.
    /// </summary>
    public bool IsGroupHeader => ChildItems != null && ChildItems.Count > 0;

    /// <summary>
    /// Any row with a GroupId counts as part of a group, whether or not it is also a header.
    /// </summary>
    public bool IsGroupChild => Model.GroupId != null;

    public bool IsHidden
    {
        get => _isHidden;
        private set => _isHidden = value;
    }

    public bool IsItemsHidden
    {
        get => _isItemsHidden;
        private set => _isItemsHidden = value;
    }

    public ObservableRangeCollection<CustomerCreditQuickViewPanelItemViewModel> ChildItems => _childItems;

    /// <summary>
    /// Sets every child's IsHidden to the opposite of isVisible and records the same hidden state
    /// on this header, so the next collapse command reverses it.
    /// </summary>
    public void ChangeItemsVisibility(bool isVisible)
    {
        foreach (CustomerCreditQuickViewPanelItemViewModel child in ChildItems)
        {
            child.IsHidden = !isVisible;
        }

        IsItemsHidden = !isVisible;
    }

    #endregion
}
