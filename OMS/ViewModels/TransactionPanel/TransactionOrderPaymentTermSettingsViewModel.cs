/*
 * Wraps an order's payment term settings DTO for display. Name reads straight from the model, and
 * Items holds one item view model per term, created and added by the code that builds this view
 * model.
 */
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.TransactionPanel
{
    public class TransactionOrderPaymentTermSettingsViewModel : EditViewModel<OrderPaymentTermSettingsDto>
    {
        private ObservableRangeCollection<TransactionOrderPaymentTermSettingsViewModelItem> _items;

        public TransactionOrderPaymentTermSettingsViewModel(
            IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Read from Model on each access, so Model must be set first.
        /// </summary>
        public string Name => Model.Name;

        public ObservableRangeCollection<TransactionOrderPaymentTermSettingsViewModelItem> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Raises Items again without replacing the collection, so bindings re-read it after items
        /// were changed in place.
        /// </summary>
        public void ItemsChanged()
        {
            RaisePropertyChanged(() => Items);
        }
    }
}
