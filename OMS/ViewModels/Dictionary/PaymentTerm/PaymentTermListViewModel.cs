/*
 * Lists payment terms through the ListViewModel base, backed by PaymentTermService. When search
 * parameters are applied, the Name box is copied into Filter.Search. After the base
 * initialization, the list registers for the AddedNewModel messages that PaymentTermEditViewModel
 * sends on save, and then loads its data. Deletion asks the service whether the term is in use,
 * asks the user to confirm, and removes the row only after the server reports success.
 */
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PaymentTerm;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System.Collections.Generic;
using System.Windows;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.PaymentTerm
{
    public class PaymentTermListViewModel : ListViewModel<PaymentTermDto, SearchFilterModel, PaymentTermDto>
    {
        private string _name;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly PaymentTermService _service;
        private readonly MessageDialog _messageDialog;

        public PaymentTermListViewModel(
            ViewParams viewParams,
            PaymentTermService service,
            MessageDialog messageDialog,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            NavigationManager navigationManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
        }

        public override string NoItemsMessage => OMS.Resources.Dictionary.l_PaymentTermsNotFound;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            Messenger.Register<PaymentTermDto>(EventMessageTypes.AddedNewModel, AddedNewModel, this);
            await RefreshData();
            return true;
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.Search = Name;
        }

        protected override Task ClearFilter()
        {
            Name = null;
            // The reload is started without being awaited, so the returned task completes before
            // the list is filled again.
            RefreshData().Forget();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Search results and list items share the PaymentTermDto type, so items pass through
        /// unchanged.
        /// </summary>
        protected override IEnumerable<PaymentTermDto> MapSearchResultToItems(IEnumerable<PaymentTermDto> items)
        {
            return items;
        }

        protected void AddedNewModel(PaymentTermDto value)
        {
            // The sent term itself is not used. The whole list is reloaded instead of the term
            // being inserted.
            RefreshData().Forget();
        }

        protected override async Task Delete()
        {
            // Without a selected, stored term there is nothing to delete, and the method returns
            // without any message.
            if (SelectedModel?.Id == null)
            {
                return;
            }

            if (await _service.IsInUse(SelectedModel.Id.Value))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_PaymentTermIsUsed, MessageType.Error);
                return;
            }

            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) ==
                MessageBoxResult.No)
            {
                return;
            }

            // The row is removed only when DeleteById returns true. base.Delete runs whatever the
            // result.
            if (await _service.DeleteById(SelectedModel.Id.Value))
            {
                Items.Remove(SelectedModel);
            }

            await base.Delete();
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowPaymentTermEdit();
        }
    }
}
