using System;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base;
using MireDex.Client.Commands;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;

namespace OMS.ViewModels.PurchaseOrder.QuickView
{
    /// <inheritdoc cref="PurchaseOrderQuickItemViewPanelModuleViewModel"/>
    public class PurchaseOrderQuickItemViewPanelViewModel : 
        EditViewModel<PurchaseOrderItemShortModel>,
        ICalculateSubtotalBase,
        IAttentionLineItemSource
    {
        /// <summary>
        /// True when this row's children are hidden; only ChangeItemsVisibility updates it
        /// alongside the children.
        /// </summary>
        private bool _isItemsHidden;
        /// <summary>
        /// True when this row is hidden because its group header collapsed.
        /// </summary>
        private bool _isHidden;
        private ObservableRangeCollection<PurchaseOrderQuickItemViewPanelViewModel> _childItems;

        /// <inheritdoc cref="PurchaseOrderQuickItemViewPanelViewModel"/>
        public PurchaseOrderQuickItemViewPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            :base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Selected"/>
        public bool Selected
        {
            // Kept on this view model and not written back to the model.
            get; set;
        }

        /// <inheritdoc cref="PurchaseOrderItemShortModel.DynamicDictionaryArea"/>
        public string Area => Model.DynamicDictionaryArea?.Name ?? string.Empty;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Item.Name"/>
        public string ItemName => Model.Item?.Name;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Item.ManufacturerPartNumber"/>
        public string ManufacturerPartNumber => Model.Item?.ManufacturerPartNumber;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Item.DisplayName"/>
        public string ItemDisplayName => Model.Item?.DisplayName;

        /// <summary>
        /// The description with ShowAsDefault flag is returned as the Description.
        /// </summary>
        public string Description => Model.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Tags"/>
        public string Tags
        {
            get
            {
                // Returns null, not an empty string, when there are no tags or every tag text is
                // null or empty.
                if (Model.Tags == null || !Model.Tags.Any(x => !string.IsNullOrEmpty(x.Text)))
                {
                    return null;
                }
                // Tags with empty text are skipped, each kept tag gets a "#" prefix, and they are
                // joined with ", ", so tags "a" and "b" give "#a, #b".
                return string.Join(", ", Model.Tags.Where(x => !string.IsNullOrEmpty(x.Text)).Select(x => "#" + x.Text));
            }
        }

        /// <inheritdoc cref="PurchaseOrderItemShortModel.UnitOfMeasure"/>
        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Qty"/>
        public decimal? Qty => Model.Qty;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.ItemCost"/>
        public decimal? Price => Model.ItemCost;


        /// <inheritdoc cref="PurchaseOrderItemShortModel.EstTimeOfArrival"/>
        public DateTime? EstTimeOfArrival => Model?.EstTimeOfArrival;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Amount"/>
        public decimal? Amount => Model.Amount;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Amount"/>
        public decimal? TotalAmount => Model.Amount;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Status"/>
        public PurchaseOrderItemStatus Status => Model.Status;

        /// <summary>
        /// PurchaseOrder line item entity attent by attention needed
        /// Both HasAttention (short) and HasAttentionNeeded should be equivalent and return the same value.
        /// </summary>
        public bool HasAttention => Model.AttentionNeededReason != null;

        /// <summary>
        /// PurchaseOrder line item entity attent by attention needed
        /// Both HasAttention (short) and HasAttentionNeeded should be equivalent and return the same value.
        /// </summary>
        public bool HasAttentionNeeded => Model.AttentionNeededReason != null;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.AttentionNeededReason"/>
        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.AttentionNeededCreatedDate"/>
        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        /// <summary>
        /// Determines the line Entity id 
        /// </summary>
        public long? LineEntityId => Model?.Id;

        /// <summary>
        /// Determines the line Attention Reason Name
        /// </summary>
        public string AttentionReasonName => AttentionNeededReason?.Name;

        /// <summary>
        /// Determines the line Attention Reason Description
        /// </summary>
        public string AttentionReasonDescription => AttentionNeededReason?.Description;

        /// <summary>
        /// Determines the line Attention Item Name
        /// </summary>
        public string AttentionItemName => ItemName;

        /// <summary>
        /// Determines the line Attention request user Name
        /// </summary>
        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.Item.IsHeader"/>
        public bool IsHeader => Model.Item?.IsHeader ?? false;

        /// <inheritdoc cref="PurchaseOrderItemShortModel.IsSubtotal"/>
        public bool IsSubtotal => Model.IsSubtotal;

        /// <inheritdoc cref="ICalculateSubtotalBase.CanShowSubtotalTitle" />
        public bool CanShowSubtotalTitle { get => true; }

        /// <inheritdoc cref="ICalculateSubtotalBase.SkipSubTotal" />
        public bool SkipSubTotal { get => false; set { } }

        /// <inheritdoc cref="ICalculateSubtotalBase.SubtotalAmount" />
        public decimal? SubtotalAmount => Model.SubtotalAmount;
        decimal? ICalculateSubtotalBase.SubtotalAmount { get => Model.SubtotalAmount; set => Model.SubtotalAmount = value; }

        /// <inheritdoc cref="ICalculateSubtotalBase.SubtotalDescription" />
        public string SubtotalDescription => Model.SubtotalDescription;

        /// <inheritdoc cref="ICalculateSubtotalBase.CanEditSubtotalDescription" />
        public bool CanEditSubtotalDescription { get => true; set { } }

        /// <inheritdoc cref="ICalculateSubtotalBase.CanShowSubtotalDescription" />
        public bool CanShowSubtotalDescription { get => true; set { } }

        /// <summary>
        /// CollapseItemsCommand
        /// </summary>
        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

        /// <summary>
        /// Function that checks if row is group header or not
        /// </summary>
        public bool IsGroupHeader => ChildItems != null && ChildItems.Count > 0;

        /// <summary>
        /// Function that checks if row is group child or not
        /// </summary>
        public bool IsGroupChild => Model.GroupId.HasValue;

        /// <summary>
        /// Property to hide or show quick line items rows. Used for group feature.
        /// </summary>
        public bool IsHidden
        {
            get => _isHidden;
            // No change notification is raised here, so a bound view is not told when this value
            // changes.
            set => _isHidden = value;
        }

        /// <summary>
        /// Check if items are hidden. Used for group feature.
        /// </summary>
        public bool IsItemsHidden
        {
            // No change notification is raised here; CollapseItems reads this value to decide
            // which way to toggle.
            get => _isItemsHidden;
            set => _isItemsHidden = value;
        }

        /// <summary>
        /// Childs of grouped row. Used for group feature.
        /// </summary>
        public ObservableRangeCollection<PurchaseOrderQuickItemViewPanelViewModel> ChildItems
        {
            // No setter or other assignment of the field is shown here, so this can be null;
            // IsGroupHeader treats null the same as an empty list.
            get => _childItems;
        }

        /// <summary>
        /// Change visibility of child items. Used for group feature.
        /// </summary>
        public void ChangeItemsVisibility(bool isVisible)
        {
            // Throws if ChildItems is null, so call this only on rows where IsGroupHeader is true.
            foreach (PurchaseOrderQuickItemViewPanelViewModel item in ChildItems)
            {
                item.IsHidden = !isVisible;
            }

            // Set after the loop so this flag matches the state just applied to the children.
            IsItemsHidden = !isVisible;
        }

        // group functionality
        private void CollapseItems()
        {
            // Passing the current hidden flag toggles it: a hidden group gets shown and a shown
            // group gets hidden.
            ChangeItemsVisibility(IsItemsHidden);
        }
    }
}
