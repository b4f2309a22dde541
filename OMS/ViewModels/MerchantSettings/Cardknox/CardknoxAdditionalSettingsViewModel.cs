/*
 * Exposes Cardknox additional settings to bindings through a DoNotUseTerminalWindow flag that
 * reads and writes the model. The model comes through the constructor, and the parent screen is
 * held weakly.
 */
namespace OMS.ViewModels.MerchantSettings.Cardknox
{
    using MireDex.Client.Commands;
    using Models.Shared.Payment.Merchant.Cardknox;
    using Utils.Helpers.Messenger;
    using Core.Locators;
    using Core.Navigation;
    using Core.Validation;
    using MireDex.Client.Utils;
    using MerchantSettings.Base;
    using MireDex.Client.ViewModels;
    using Core.Helpers;

    public class CardknoxAdditionalSettingsViewModel : NotificationObject<CardknoxAdditionalSettings>
    {
        public CardknoxAdditionalSettingsViewModel(CardknoxAdditionalSettings model)
        {
            // The model must be non-null, because the flag reads it directly with no check.
            Model = model;
        }

        /// <summary>
        /// Held weakly, so the settings row does not keep its screen alive.
        /// </summary>
        private OMS.Shared.Common.WeakReferenceEx<CardknoxSettingsViewModel> _parentViewModel;

        public CardknoxSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new OMS.Shared.Common.WeakReferenceEx<CardknoxSettingsViewModel>(value);
        }

        /// <summary>
        /// Publishes the settings of the model set after construction to the bindings.
        /// </summary>
        public System.Threading.Tasks.Task Initialize()
        {
            // Only this flag is raised, because it is the only setting this view model exposes.
            RaisePropertyChanged(() => DoNotUseTerminalWindow);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public bool DoNotUseTerminalWindow
        {
            get => Model.DoNotUseTerminalWindow;
            // Writes straight to the model, so the change is carried in whatever object the parent
            // screen saves.
            set => SetProperty(() => DoNotUseTerminalWindow, () => Model.DoNotUseTerminalWindow, Model, value);
        }
    }
}
