/*
 * Exposes the bill editor's bindable state for expenses, journal entries, payment terms, tags and
 * attention-needed reasons. Most properties either keep a private field through SetProperty or
 * read and write the bill Model directly. Changing the payment term recomputes the due date and
 * refreshes the discount-date values derived from it. The two radio flags move SelectedTabMenu
 * when set to true. Choosing a tag writes it straight into the Model when _suppressTagAssign is
 * set, and otherwise hands the choice to a confirmation dialog that runs without being awaited.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.PaymentTerm;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.Client.Data;
using OMS.Shared.Common.Enums.Bill;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Utils;

namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>,
        ISyncEntityViewModel
    {
        public List<BillJournalEntryItemViewModel> BillJournalEntryItemViewModels
        {
            get => _billJournalEntryItemViewModels;
            set => SetProperty(ref _billJournalEntryItemViewModels, value);
        }

        /// <summary>
        /// Setting this property replaces the whole collection and raises a change for the
        /// property; adding or removing elements notifies through the collection itself, not
        /// through this setter.
        /// </summary>
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set => SetProperty(ref _chartOfAccounts, value);
        }

        public ObservableRangeCollection<BillExpenseViewModel> Expences
        {
            get => _expences;
            set => SetProperty(ref _expences, value);
        }
        public bool ItemsRadioButtonIsChecked
        {
            get => _itemsRadioButtonIsChecked;
            set
            {
                SetProperty(ref _itemsRadioButtonIsChecked, value);
                // Checking a radio chooses its tab.
                if (value)
                    SelectedTabMenu = BillEditTabMenu.OrderItems;
            }
        }
        /// <summary>
        /// Works like ItemsRadioButtonIsChecked; setting false leaves SelectedTabMenu as it was and
        /// does not touch the other radio flag.
        /// </summary>
        public bool ExpensesRadioButtonIsChecked
        {
            get => _expensesRadioButtonIsChecked;
            set
            {
                SetProperty(ref _expensesRadioButtonIsChecked, value);
                if (value)
                    SelectedTabMenu = BillEditTabMenu.Expenses;
            }
        }
        public PaymentTermDto PaymentTerm
        {
            get => Model.PaymentTerm;
            set
            {
                // Dependents are refreshed only when the Model's term actually changed. The
                // discount date and its warning are computed from PaymentTerm, so they get
                // explicit notifications here or the view would keep stale values. A change to
                // BillDate alone does not pass through this setter.
                if(SetProperty(() => PaymentTerm, Model, value))
                {
                    UpdateDueDate();
                    RaisePropertyChanged(() => PaymentTermsDiscountDate);
                    RaisePropertyChanged(() => ShowPaymentTermsDiscountDateWarning);
                }
            }
        }
        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get => _paymentTerms;
            set => SetProperty(ref _paymentTerms, value);
        }

        /// <summary>
        /// Null unless the term has both discount days and a discount and the bill has a date. For
        /// a bill dated the 10th with DiscountDays 15, a plain term gives the 25th. A driven-date
        /// term instead builds day 15 of the bill's own month and passes it to
        /// GetDateForDrivenDate. The day is kept within that month, so zero becomes the 1st and a
        /// value larger than the month's length, for example 31 in a 30-day month, becomes its last day.
        /// </summary>
        public DateTime? PaymentTermsDiscountDate => PaymentTerm?.DiscountDays.HasValue == true &&
                                                    PaymentTerm.Discount.HasValue &&
                                                    BillDate.HasValue
            ? PaymentTerm.IsDrivenDate
                ? GetDateForDrivenDate(new DateTime(BillDate.Value.Year, BillDate.Value.Month,
                    Math.Min(Math.Max(PaymentTerm.DiscountDays.Value, 1),
                        DateTime.DaysInMonth(BillDate.Value.Year, BillDate.Value.Month))))
                : BillDate.Value.AddDays(PaymentTerm.DiscountDays.Value)
            : null;

        public bool IsNew
        {
            get => _isNew;
            set => SetProperty(ref _isNew, value);
        }
        public bool IsView
        {
            get => _isView;
            set => SetProperty(ref _isView, value);
        }
        /// <summary>
        /// These are read-only Model pass-throughs, and this code raises no change notification for
        /// them, so bindings refresh only when a notification is raised elsewhere.
        /// </summary>
        public bool LandedCostWasAdded => Model.LandedCostWasAdded;
        public bool AppliedAsLandedCost => Model.AppliedAsLandedCost;
        public bool ConsignmentOrder => Model.ConsignmentOrder;
        public bool CanUseAsLandedCost
        {
            get => _canUseAsLandedCost;
            set => SetProperty(ref _canUseAsLandedCost, value);
        }
        public bool UseCartons
        {
            get => _useCartons;
            set => SetProperty(ref _useCartons, value);
        }
        public bool CanDeleteItems
        {
            get => _canDeleteItems;
            set => SetProperty(ref _canDeleteItems, value);
        }
        public bool CanDeleteExpence
        {
            get => _canDeleteExpence;
            set => SetProperty(ref _canDeleteExpence, value);
        }
        public bool СanChangeItem
        {
            get => _canChangeItem;
            set => SetProperty(ref _canChangeItem, value);
        }
        public bool СanChangeVendor
        {
            get => _canChangeVendor;
            set => SetProperty(ref _canChangeVendor, value);
        }

        public bool SkipSync
        {
            get => Model.SkipSync;
            set => SetProperty(() => SkipSync, Model, value);
        }

        /// <summary>
        /// The rule attribute caps the terms text at 5000 characters during validation.
        /// </summary>
        [StringLengthRule(5000, Order = 0)]
        public string TermsAndConditions
        {
            get => Model.TermsAndConditions;
            set => SetProperty(() => TermsAndConditions, Model, value);
        }

        /// <summary>
        /// The setter handles only replacing the whole notes collection; notes added to the
        /// existing collection do not pass through here.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes
        {
            get => Model.Notes;
            set => SetProperty(() => Notes, Model, value);
        }

        /// <summary>
        /// Counts one for a bill-level reason plus one per flagged item. For example, a set reason
        /// with 2 of 5 items flagged gives 3. A null OrderItems counts as 0. No change notification
        /// is raised for this value in this code.
        /// </summary>
        public int AttentionEntriesCount =>
            (HasAttentionNeededReason ? 1 : 0) +
            (OrderItems?.Count(x => x.HasAttentionNeeded) ?? 0);
        public BillType Type
        {
            get => Model.Type;
            set => SetProperty(() => Type, Model, value);
        }
        public long? TagId
        {
            get => Model.TagId;
            set => SetProperty(() => TagId, Model, value);
        }
        public string TagName
        {
            get => Model.TagName;
            set => SetProperty(() => TagName, Model, value);
        }
        public string TagColor
        {
            get => Model.TagColor;
            set => SetProperty(() => TagColor, Model, value);
        }
        public string TagHighlightColor
        {
            get => Model.TagHighlightColor;
            set => SetProperty(() => TagHighlightColor, Model, value);
        }

        /// <summary>
        /// An id without a non-empty name counts as untagged. A null Model also gives false.
        /// </summary>
        public bool HasTag => Model?.TagId != null && !string.IsNullOrEmpty(Model.TagName);

        public ObservableRangeCollection<LabelDto> RelatedGeneralTags
        {
            get => _relatedGeneralTags;
            set => SetProperty(ref _relatedGeneralTags, value);
        }

        public long? AttentionNeededReasonId
        {
            get => Model.AttentionNeededReasonId;
            set => SetProperty(() => AttentionNeededReasonId, Model, value);
        }
        public string AttentionNeededReasonName
        {
            get => Model.AttentionNeededReasonName;
            set => SetProperty(() => AttentionNeededReasonName, Model, value);
        }
        public string AttentionNeededReasonDescription
        {
            get => Model.AttentionNeededReasonDescription;
            set => SetProperty(() => AttentionNeededReasonDescription, Model, value);
        }

        /// <summary>
        /// This follows the same rule as HasTag: the reason needs both an id and a non-empty name.
        /// </summary>
        public bool HasAttentionNeededReason => Model?.AttentionNeededReasonId != null && !string.IsNullOrEmpty(Model.AttentionNeededReasonName);

        public ObservableRangeCollection<DocumentTagDto> TagSuggestions
        {
            get => _tagSuggestions;
            set => SetProperty(ref _tagSuggestions, value);
        }

        /// <summary>
        /// The previous tag is captured before SetProperty overwrites the field, so the
        /// confirmation step receives both the new and the old choice.
        /// </summary>
        public DocumentTagDto SelectedTag
        {
            get => _selectedTag;
            set
            {
                var oldTag = _selectedTag;
                // Reassigning the same tag stops here, and neither the Model nor the dialog is
                // touched.
                if (!SetProperty(ref _selectedTag, value))
                {
                    return;
                }

                // In suppressed mode the tag's Id, Name and Color are copied into the Model
                // directly. Because that bypasses SetProperty, each dependent property, HasTag
                // included, is raised by hand. A null value clears all three.
                if (_suppressTagAssign)
                {
                    Model.TagId = value?.Id;
                    Model.TagName = value?.Name;
                    Model.TagColor = value?.Color;
                    RaisePropertyChanged(() => TagId);
                    RaisePropertyChanged(() => TagName);
                    RaisePropertyChanged(() => TagColor);
                    RaisePropertyChanged(() => HasTag);
                    return;
                }

                // At this point the field already holds the new tag while the Model is unchanged.
                // Forget starts the dialog task without awaiting it, so the setter returns at once
                // and any later Model update happens after the setter has returned.
                ConfirmTagSelectionViaDialog(value, oldTag).Forget();
            }
        }

        public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions
        {
            get => _attentionNeededReasonSuggestions;
            set => SetProperty(ref _attentionNeededReasonSuggestions, value);
        }
    }
}
