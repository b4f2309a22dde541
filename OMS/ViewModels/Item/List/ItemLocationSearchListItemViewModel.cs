/*
 * Row view model for one hit of the item-location search, exposing the fields of an
 * ItemLocationSearchDto as read-only properties. Its check mark is stored here, and a change made
 * through Selected also asks the parent list to re-check its commands. The parent is reached
 * through ParentViewModel, which must be set for that re-check to happen.
 */
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;
using System.Linq.Expressions;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Item.List
{
    public class ItemLocationSearchListItemViewModel : EditViewModel<ItemLocationSearchDto>, ISelectableItemViewModel
    {
        /// <summary>
        /// Holds the parent list in a WeakReferenceEx; while this field is null, ParentViewModel
        /// returns null and ticks notify no one.
        /// </summary>
        private OMS.Shared.Common.WeakReferenceEx<ItemLocationSearchListViewModel>? _parentViewModel;

        private bool _selected;

        public ItemLocationSearchListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public ItemLocationSearchListViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new OMS.Shared.Common.WeakReferenceEx<ItemLocationSearchListViewModel>(value);
        }

        public string Name => Model.Name;

        public string Description => Model.Description;

        public long WarehouseId => Model.WarehouseId;

        public string WarehouseName => Model.WarehouseName;

        public string Location => Model.Location;

        public decimal LocationQty => Model.LocationQty;

        public string UnitOfMeasure => Model.UnitOfMeasure;

        public bool IsDefaultLocation => Model.IsDefaultLocation;

        public string DefaultLocation => Model.DefaultLocation;

        public long? ImageId => Model.ImageId;

        public long? LocationId => Model.LocationId;

        public long? ItemId => Model.Id;

        /// <summary>
        /// Every change goes through SetSelection, which raises the change notification; a tick
        /// re-checks the list's commands.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        /// <summary>
        /// Raises the property change but, unlike the Selected setter, never calls the parent's
        /// RaiseCanExecuteChanged.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Forwards to Selected, so a tick set through the interface also re-checks the parent's
        /// commands.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => Selected = value; }
    }
}
