/*
 * Holds the state of one entity-type setting row on the custom dictionary edit screen.
 * DisplayOnPdf and IsRequired are read from and written to the wrapped CustomDictionarySettingDto
 * through SetProperty. CanDisplayOnPdf, CanNotBeRequired and OverrideName are kept only on this
 * object. Choosing the row through the class's own Selected property asks the parent edit screen
 * to check the selection against this row. Choosing it through the interface only stores the flag.
 * The parent is held through a weak reference.
 */
namespace OMS.ViewModels.Dictionary.CustomDictionary
{
    #region << Using >>
    
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Models.Shared.Dictionaries.CustomDictionary;
    using OMS.Shared.Common;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Extensions;
    using OMS.Shared.Common.Models;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    #endregion
    
    public class CustomDictionarySettingViewModel : EditViewModel<CustomDictionarySettingDto>, ISelectableItemViewModel
    {
        #region << Private Fields >>
        
        private bool _selected;
        private bool _canDisplayOnPdf;
        private bool _canNotBeRequired;
        private string _overrideName;
        /// <summary>
        /// Weak so a setting row does not keep the edit screen alive.
        /// </summary>
        private WeakReferenceEx<CustomDictionaryEditViewModel> _parentViewModel;
        #endregion

        #region << Constructors >>
        
        public CustomDictionarySettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }
        
        #endregion

        #region << Public Properties >>

        public CustomDictionaryEditViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<CustomDictionaryEditViewModel>(value); }
       
        public bool Edited { get; set; }
        
        /// <summary>
        /// CheckEntity runs only when the row becomes selected, so deselecting never asks the
        /// parent to recheck.
        /// </summary>
        public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); if (value) CheckEntity(); } }
        /// <summary>
        /// Selection made through the interface only stores the flag and raises the change, without
        /// calling CheckEntity on the parent.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }

        #region DTO Properties

        public bool DisplayOnPdf { get => Model.DisplayOnPdf; set => SetProperty(() => DisplayOnPdf, () => Model.DisplayOnPdf, Model, value); }

        /// <summary>
        /// This flag and the next two are stored on this object, not in Model, and setting them
        /// raises no property-change notification.
        /// </summary>
        public bool CanDisplayOnPdf { get => _canDisplayOnPdf; set => _canDisplayOnPdf = value; }

        public bool IsRequired { get => Model.IsRequired; set => SetProperty(() => IsRequired, () => Model.IsRequired, Model, value); }

        public bool CanNotBeRequired { get => _canNotBeRequired; set => _canNotBeRequired = value; }

        public string OverrideName { get => _overrideName; set => _overrideName = value; }

        public BusinessObjectType EntityType => Model.EntityType;

        /// <summary>
        /// A non-blank override name takes precedence; otherwise the display name comes from the
        /// entity type's enum name.
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(OverrideName))
                {
                    return OverrideName;
                }

                return EntityType.GetEnumName();
            }
        }

        #endregion
        #endregion

        #region << Commands >>

        /// <summary>
        /// Async void: an exception thrown while checking cannot be awaited by the caller, and a
        /// null parent throws here.
        /// </summary>
        private async void CheckEntity()
        {
            await ParentViewModel.CheckSelectionEntitiesAsync(this);
        }
        
        #endregion
    }
}
