/*
 * Holds the state of one step in a stepper: a weakly held parent, a free-form Value payload, a
 * status colour and a flag for whether the step can be picked. The public setters go through
 * SetProperty, while the explicit IStepperItemViewModel setters write the field directly and then
 * raise the change notice for the matching public property.
 */
namespace OMS.ViewModels
{
    using MireDex.Client.Utils;
    using OMS.Shared.Common;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Stepper;
    using OMS.ViewModels.Core.Validation;

    public class StepperItemViewModel : EditViewModel, IStepperItemViewModel
    {
        private WeakReferenceEx<IStepperParentViewModel> _parentViewModel;
        private string _statusColor;
        private bool _canBeSelected;

        public StepperItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) :
            base(validationManager, viewParams, navigationManager, messenger)
        {

        }

        /// <summary>
        /// The getter yields null until a parent is assigned. Each set wraps the new value in a
        /// fresh weak wrapper, so the item does not hold its parent strongly.
        /// </summary>
        public IStepperParentViewModel ParentViewModel 
        { 
            get => _parentViewModel?.Target; 
            set =>  _parentViewModel = new WeakReferenceEx<IStepperParentViewModel>(value);
        }
        public object Value { get; set; }
        public string StatusColor { get => _statusColor; set => SetProperty(() => StatusColor, ref _statusColor, value); }
        public bool CanBeSelected { get => _canBeSelected; set => SetProperty(() => CanBeSelected, ref _canBeSelected, value); }
        /// <summary>
        /// Code that works through the interface bypasses SetProperty. It still raises the notice
        /// under the public property's name, so bindings on StatusColor and CanBeSelected update
        /// either way.
        /// </summary>
        string IStepperItemViewModel.StatusColor { get => _statusColor; set { _statusColor = value; RaisePropertyChanged(() => StatusColor); } }
        bool IStepperItemViewModel.CanBeSelected { get => _canBeSelected; set { _canBeSelected = value; RaisePropertyChanged(() => CanBeSelected); } }
    }
}
