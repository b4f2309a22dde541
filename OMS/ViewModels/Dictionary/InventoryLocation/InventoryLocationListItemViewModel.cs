/*
 * Wraps one InventoryLocationListDto as a row of the location list and exposes its fields
 * read-only. It adds a Selected flag, and each change of that flag tells the parent list to
 * recheck its commands, such as Print.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.InventoryLocation
{
    public class InventoryLocationListItemViewModel : EditViewModel<InventoryLocationListDto>, IBaseListItemModel,
        ISelectableItemViewModel
    {
        private bool _selected;
        /// <summary>
        /// Holds the parent list through WeakReferenceEx. The getter returns null when no parent
        /// has been set.
        /// </summary>
        private WeakReferenceEx<InventoryLocationListViewModel> _parentViewModel;

        public InventoryLocationListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }
        
        /// <summary>
        /// Hides the base ParentViewModel with the typed list. The list sets it in
        /// MapSearchResultToItems before assigning Model.
        /// </summary>
        public new InventoryLocationListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InventoryLocationListViewModel>(value);
        }
        
        public long? Id => Model.Id;
        /// <summary>
        /// Through IIdModel the id can be written and goes to Model.Id. The public Id stays
        /// read-only.
        /// </summary>
        long? OMS.Shared.Common.Models.IIdModel.Id { get => Id; set => Model.Id = value; }

        public string Name => Model.Name;

        public InventoryLocationType LocationType => Model.LocationType;

        public bool IsDefaultReceiveLocation => Model.IsDefaultReceiveLocation;

        public bool IsDefaultPickLocation => Model.IsDefaultPickLocation;

        public bool IsInactive => Model.IsInactive;

        public bool Selected
        {
            get => _selected;
            set => SetSelection(value);
        }

        /// <summary>
        /// Notifies on every call, even when the value has not changed. It dereferences
        /// ParentViewModel, so the parent must be set before the selection changes.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
            ParentViewModel.RaiseCanExecuteChanged();
        }
    }
}
