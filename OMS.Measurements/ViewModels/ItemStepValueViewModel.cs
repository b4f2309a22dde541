/*
 * Wraps one selectable option of an item selector step, taking its id and name from the mapped
 * model and holding a selection flag. Changing IsSelected through the property notifies the parent
 * step so the selector can reset and refresh. For measurement steps it also records the chosen id
 * on the parent. Unselect clears the flag without that notification. Map must run before Id or
 * Name are read, since both read Model.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base.ItemSelector;

namespace OMS.Measurements.ViewModels
{

    public class ItemStepValueViewModel<T> : EditViewModel<T>, IItemStepValueViewModel
        where T : IStepValue
    {
        private bool _isSelected;

        public ItemStepValueViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public long? Id
        {
            get => Model.Id;
            set
            {
                // Writes straight into the model object; no change notification is raised for Id.
                var model = Model;
                model.Id = value;
            }
        }

        public string Name => Model.Name;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // The parent callbacks run only when SetProperty reports an actual change, so
                // assigning the current value again does nothing.
                if (SetProperty(() => IsSelected, ref _isSelected, value))
                {
                    ParentViewModel.SelectionChanged();
                    ParentViewModel.RaisePropertyChanged();
                    if (ParentViewModel.StepType == ConfigurationMasterStepType.Measurement)
                    {
                        // Selecting an option with Id 7 sets the parent's SelectedItemSetId to 7,
                        // and deselecting it sets null.
                        ParentViewModel.SelectedItemSetId = IsSelected ? Model.Id : null;
                    }
                }
            }
        }

        public IItemStepViewModelBase ParentViewModel { get; set; }

        public void Map(T stepValue)
        {
            Model = stepValue;
        }

        public void Unselect()
        {
            // Bypasses the setter, so the parent's SelectionChanged is not called; the parent's
            // UnselectAll relies on this to clear values without re-entering itself.
            _isSelected = false;
            RaisePropertyChanged(() => IsSelected, forceImmediateExecute: true);
        }
    }

}
