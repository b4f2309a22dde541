/*
 * Represents one editable, selectable row inside a CustomDictionaryEditViewModel's item list. Name
 * uniqueness is checked locally against the parent's non-empty rows, with no service call, while
 * placeholder rows flagged IsEmptyItem skip the required check. Name edits, selection changes and
 * property sets that change a value notify the parent so its commands re-evaluate. The parent is
 * held through a weak reference, so each access to it allows for null.
 */
namespace OMS.ViewModels.Dictionary.CustomDictionary
{
    #region << Using >>
    
    using System.Linq.Expressions;
    using MireDex.Client.Utils;
    using OMS.Attributes;
    using OMS.Models.Shared.Dictionaries.CustomDictionary;
    using OMS.Shared.Common;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.Models.Shared.Base;
    using OMS.Shared.Common.Models;
    using OMS.Utils.Helpers.Messenger;

    #endregion

    public class CustomDictionaryItemViewModel : EditViewModel<CustomDictionaryItemDto>, ISelectableItemViewModel
    {
        #region << Private Fields >>

        private bool _selected;
        private bool _isEmptyItem;
        /// <summary>
        /// Weak, so a row does not keep its parent alive; Target can be null once the parent is
        /// gone.
        /// </summary>
        private WeakReferenceEx<CustomDictionaryEditViewModel> _parentViewModel;
        private bool _isNameUnique;

        #endregion

        #region << Constructors >>

        public CustomDictionaryItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
            
        }

        #endregion

        #region << Public Properties >>

        public CustomDictionaryEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CustomDictionaryEditViewModel>(value);
        }

        public bool IsNameUnique { get => _isNameUnique; set => _isNameUnique = value; }

        /// <summary>
        /// While true, RequiredRule on Name is switched off and the row is left out of every
        /// uniqueness count.
        /// </summary>
        public bool IsEmptyItem { get => _isEmptyItem; set => _isEmptyItem = value; }

        /// <summary>
        /// Setting goes through SetSelection, which also refreshes the parent's commands.
        /// </summary>
        public bool Selected { get => _selected; set => SetSelection(value); }

        #region DTO Properties

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
        [ServerUniqueRule(ErrorMessage = "Name is not unique.", Order = 1, IsUniqueProperty = nameof(IsNameUnique))]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                // A typed name makes the row a real one, which Save sends.
                IsEmptyItem = false;
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
                ParentViewModel?.CheckOtherItems();
            }
        }
        
        public string Description => Model.Description;
        
        public int? Index => Model.Index;

        public bool Inactive => Model.Inactive;

        #endregion

        #endregion
        
        #region << Protected Methods >>

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Starts as unique so that, when no parent is set, the check below keeps a defined
            // value.
            IsNameUnique = true;
            ValidateNameUnique();
            return true;
        }
        
        #endregion

        #region ISelectableItemViewModel

        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected, false, true);
            // Lets the parent re-evaluate commands that depend on which rows are selected.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        #endregion

        #region << Public Methods >>

        public void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
                Validate(() => Name);
                RaiseCanExecuteChanged();
                return;
            }

            // Without a parent, IsNameUnique keeps its previous value.
            if (ParentViewModel != null)
            {
                var names = ParentViewModel.DictionaryItems
                    .Where(x => x.IsEmptyItem == false)
                    .Select(x => x.Model);

                // The current row is in the set, so a single match means unique: with rows named
                // A, A and B, each A counts 2 and fails, while B counts 1 and passes. Only the row
                // running the check is updated.
                IsNameUnique = names.Count(x => x.Name == Name) <= 1;
            }

            Validate(() => Name);
            RaiseCanExecuteChanged();
        }
        
        #endregion

        #region << Base Overrides >>
        
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var res = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            // Only a real change whose command refresh was not suppressed reaches the parent, so
            // the parent's commands follow edits made in any row.
            if (res && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return res;
        }
        
        #endregion
    }
}
