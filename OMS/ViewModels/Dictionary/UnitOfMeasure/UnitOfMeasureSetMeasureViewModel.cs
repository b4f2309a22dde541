/*
 * Wraps one measure row of a unit-of-measure set around its DTO so the parent edit screen can
 * validate, list and remove it. The parent resolves the row from the container, assigns Model and
 * ParentViewModel, then calls Initialize. Name, Abbreviation and Coef write through to the Model
 * and, on change, ask the parent to re-raise its command states, whose CanSave validates every
 * row. Delete hands the row back to the parent, while IsDefault and IsEnabled read the Model
 * directly.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Attributes;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.UnitOfMeasure
{
    /// <summary>
    /// One row in the set's measure list. The default row has no required checks, and only new
    /// non-default rows can be edited.
    /// </summary>
    public class UnitOfMeasureSetMeasureViewModel : EditViewModel<UnitOfMeasureSetMeasureDto>
    {
        private bool _isNameUnique;
        private bool _isAbbreviationUnique;

        public UnitOfMeasureSetMeasureViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // Both flags start true so the ServerUniqueRule checks pass until something sets them
            // false; nothing in this class changes them.
            IsNameUnique = true;
            IsAbbreviationUnique = true;
        }

        public DelegateCommand DeleteCommand
        {
            get
            {
                return GetCommand(() => DeleteCommand, Delete);
            }
        }

        /// <summary>
        /// This must be set before DeleteCommand runs, because Delete calls back into it.
        /// </summary>
        public UnitOfMeasureSetEditViewModel ParentViewModel { get; set; }

        public bool IsNameUnique
        {
            get { return _isNameUnique; }
            set
            {
                Set(ref _isNameUnique, value);
            }
        }

        public bool IsAbbreviationUnique
        {
            get { return _isAbbreviationUnique; }
            set
            {
                Set(ref _isAbbreviationUnique, value);
            }
        }

        /// <summary>
        /// IsDefault drives both CanEdit and the switch that turns off RequiredRule on Name,
        /// Abbreviation and Coef.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return Model.IsDefault;
            }
        }

        /// <summary>
        /// Only enabled rows appear in the order settings' choice lists built by the parent's
        /// ReloadOrderMeasures.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return Model.IsEnabled;
            }
        }

        /// <summary>
        /// Rows that were already saved (Id set) and the default row are read-only.
        /// </summary>
        public bool CanEdit
        {
            get { return !IsDefault && !Model.Id.HasValue; }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(IsDefault)),
         ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")
        ]
        public string Name
        {
            get { return Model.Name; }
            // The parent refresh runs only when SetProperty reports true, and the null-conditional
            // call lets Name be set before ParentViewModel is assigned.
            set { if (SetProperty(() => Name, () => Model.Name, Model, value)) ParentViewModel?.RaiseCanExecuteChanged(); }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(IsDefault)),
         ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsAbbreviationUnique), ErrorMessage = "Abbreviation is not unique.")
        ]
        public string Abbreviation
        {
            get { return Model.Abbreviation; }
            set { if (SetProperty(() => Abbreviation, () => Model.Abbreviation, Model, value)) ParentViewModel?.RaiseCanExecuteChanged(); }
        }

        /// <summary>
        /// Allowed coefficient range is 0.001 to 10000 inclusive, for example 0.5 or 1000. Null
        /// fails only on non-default rows.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(IsDefault)),
         NumericRangeRule(Order = 1, MinValue = 0.001, MaxValue = 10000, ErrorMessagePattern = "The coefficient should be between {0} and {1}.")
        ]
        public decimal? Coef
        {
            get { return Model.Coef; }
            // Coef may stay null here; the parent's Save sends a null as 1.
            set { if (SetProperty(() => Coef, () => Model.Coef, Model, value)) ParentViewModel?.RaiseCanExecuteChanged(); }
        }

        private void Delete()
        {
            // The parent moves each order setting that points at this row to the default row
            // before removing it.
            ParentViewModel.DeleteMeasure(this);
        }
    }
}
