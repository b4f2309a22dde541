/*
 * Drives a detailed panel that shows invoice item history for a customer and can retitle itself
 * for a return-items panel. Each InitData call copies the customer, credit and AltItemIds values
 * from its input into the shared InvoiceItemHistoryList. It then sets or clears the item search
 * without letting that change refresh the list, and finally either refreshes the already
 * initialized list or initializes it. PanelTitle tracks the attached return-items panel by
 * listening to its property changes.
 */
using OMS.Domain.Models.Customer;
using OMS.Resources;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice;
using OMS.ViewModels.Item.DetailedPanels.List;

namespace OMS.ViewModels.Item.DetailedPanels
{
    public class InvoiceItemHistoryDetailedPanelViewModel : DetailedPanelViewModel<InvoiceItemHistoryInputModel>
    {
        private AddFromInvoiceDetailedPanelViewModel _returnItemsViewModel;

        public InvoiceItemHistoryDetailedPanelViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, InvoiceItemHistoryListViewModel invoiceItemHistoryList) : base(validationManager, viewParams, navigationManager, messenger)
        {
            InvoiceItemHistoryList = invoiceItemHistoryList;
        }

        public InvoiceItemHistoryListViewModel InvoiceItemHistoryList { get; set; }

        public AddFromInvoiceDetailedPanelViewModel ReturnItemsViewModel
        {
            get => _returnItemsViewModel;
            set
            {
                // Detach from the previous panel before replacing it, so the old panel no longer
                // raises title updates here and is not held alive by this handler.
                if (_returnItemsViewModel != null)
                {
                    _returnItemsViewModel.PropertyChanged -= OnReturnItemsViewModelPropertyChanged;
                }

                _returnItemsViewModel = value;
                if (_returnItemsViewModel != null)
                {
                    _returnItemsViewModel.PropertyChanged += OnReturnItemsViewModelPropertyChanged;
                }

                // The title depends on the new panel's visibility and selected invoice, so it is
                // re-raised on every assignment, including null.
                RaisePropertyChanged(() => PanelTitle);
            }
        }

        public string PanelTitle
        {
            get
            {
                // The "!= true" test treats a missing panel and a hidden panel alike: both fall
                // back to the sales-history title.
                if (ReturnItemsViewModel?.IsVisiblePanel != true)
                {
                    return OMS.Resources.Dictionary.t_salesHistory;
                }

                // SelectedInvoice may be null, in which case the format receives a null number.
                return string.Format(OMS.Resources.Dictionary.t_returnItemsForInvoiceFormat, ReturnItemsViewModel.SelectedInvoice?.Number);
            }
        }

        private void OnReturnItemsViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the two properties that PanelTitle reads re-raise it; all other changes on the
            // return-items panel are ignored.
            if (e.PropertyName == nameof(DetailedPanelViewModel.IsVisiblePanel) ||
                e.PropertyName == nameof(AddFromInvoiceDetailedPanelViewModel.SelectedInvoice))
            {
                RaisePropertyChanged(() => PanelTitle);
            }
        }

        protected override async void InitData(InvoiceItemHistoryInputModel param)
        {
            // A null input leaves the list and its search item exactly as they were.
            if (param == null)
            {
                return;
            }

            // An initialized list gets the new customer through UpdateCustomer and is refreshed
            // once at the end. A new list gets its ids and search item set before Initialize runs.
            if (InvoiceItemHistoryList.IsInitialized)
            {
                InvoiceItemHistoryList.CustomerId = param.CustomerId;
                InvoiceItemHistoryList.CreditId = param.CreditId;
                InvoiceItemHistoryList.AltItemIds = param.AltItemIds;
                if (param.CustomerId.HasValue)
                {
                    await InvoiceItemHistoryList.UpdateCustomer(param.CustomerId.Value);
                }
                await ApplyPreselectItem(param.PreselectItemId);
                InvoiceItemHistoryList.RefreshData();
            }
            else
            {
                InvoiceItemHistoryList.CustomerId = param.CustomerId;
                InvoiceItemHistoryList.CreditId = param.CreditId;
                InvoiceItemHistoryList.AltItemIds = param.AltItemIds;
                await ApplyPreselectItem(param.PreselectItemId);
                InvoiceItemHistoryList.Initialize();
            }
        }

        /// <summary>
        /// IsNotNeedRefresh is raised while the search item changes, so setting or clearing it does
        /// not refresh the list on its own; the caller refreshes or initializes once afterwards.
        /// The finally block resets the flag even if SetItemIdAsync throws.
        /// </summary>
        private async Task ApplyPreselectItem(long? preselectItemId)
        {
            InvoiceItemHistoryList.SearchItemViewModel.IsNotNeedRefresh = true;
            try
            {
                if (preselectItemId.HasValue)
                {
                    await InvoiceItemHistoryList.SearchItemViewModel.SetItemIdAsync(preselectItemId);
                }
                else
                {
                    InvoiceItemHistoryList.SearchItemViewModel.Clear();
                }
            }
            finally
            {
                InvoiceItemHistoryList.SearchItemViewModel.IsNotNeedRefresh = false;
            }
        }

        protected override void ClearDataInternal()
        {
            InvoiceItemHistoryList?.ClearData();
        }
    }
}
