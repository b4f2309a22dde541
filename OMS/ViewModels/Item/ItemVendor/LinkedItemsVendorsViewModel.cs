using OMS.Attributes;
using OMS.Core.Base.Events;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.List;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Base.Filter;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemVendor
{
    /// <summary>
    /// Runs a side panel that links one or more vendors, each with an optional vendor item group,
    /// to items picked in the parent item list. InitData builds one ItemVendorsViewModel per chosen
    /// item and one empty vendor row, and further rows come from AddLinkedVendorCommand. Whenever a
    /// row's vendor changes, the panel asks the service which item ids that vendor is unassigned
    /// from and records the vendor on the matching items. CheckCanShowUnassigned then prunes those
    /// records and sets each item's warning flag. Save confirms with the user, sends item ids and
    /// vendor choices in one request, and then closes and clears the panel.
    /// </summary>
    public class LinkedItemsVendorsViewModel : DetailedPanelViewModel, ILinkedItemVendorViewModel
    {
        #region Fields
        private readonly VendorItemsService _vendorItemsService;
        private readonly MessageDialog _messageDialog;
        private ObservableCollection<AssignVendorListItemViewModel> _linkedVendor;
        private ObservableCollection<ItemVendorsViewModel> _items;
        private WeakReferenceEx<ItemListViewModel> _parentViewModel;
        #endregion

        #region Constructors
        public LinkedItemsVendorsViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger,
            VendorItemsService vendorItemsService, MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorItemsService = vendorItemsService;
            _messageDialog = messageDialog;
        }
        #endregion

        #region Commands 

        public SimpleAsyncDelegateCommand AddLinkedVendorCommand
        {
            get => GetAsyncCommand(() => AddLinkedVendorCommand, AddLinkedVendor);
        }

        public DelegateCommand DeleteLinkedVendorCommand
        {
            get => GetCommand<AssignVendorListItemViewModel>(() => DeleteLinkedVendorCommand, DeleteLinkedVendor);
        }

        #endregion

        #region Properties
        public ItemListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemListViewModel>(value);
        }

        public ObservableCollection<AssignVendorListItemViewModel> LinkedVendors
        {
            get => _linkedVendor;
            set
            {
                _linkedVendor = value;
                RaisePropertyChanged(() => LinkedVendors);
            }
        }

        public ObservableCollection<ItemVendorsViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public IEnumerable<long?> SelectedVendorIds
        {
            // Yields Id values that may be null; the row's search filters those out. The rows read
            // this lazily on each search, so it reflects the current selections.
            get => LinkedVendors.Where(c => c.SelectedVendor != null).Select(c => c.SelectedVendor.Id);
        }
        #endregion

        #region Methods

        public void SelectionChanged()
        {
        }

        protected override async Task InitData(object param)
        {
            if (param == null)
            {
                return;
            }

            // Accepts either an array of nullable ids or a single boxed id, which is wrapped in a
            // one-element array.
            long?[] itemIds = param is long?[] ids ? ids : new long?[] { (long?)param };
            // Only items that are both selected in the parent list and named in the parameter are
            // kept. For example, selected items 5, 6 and 7 with parameter {6, 7} produce two
            // entries.
            var items = ParentViewModel.SelectedItems
                .Where(c => itemIds.Contains(c.Id))
                .Select(c => new ItemVendorsViewModel { Id = c.Id, Name = c.Name, Description = c.Description });

            Items = new ObservableCollection<ItemVendorsViewModel>(items);
            LinkedVendors = new ObservableCollection<AssignVendorListItemViewModel>();
            // Every panel opens with one empty vendor row.
            await AddLinkedVendor();
        }

        protected override void ClearDataInternal()
        {
            if (LinkedVendors != null)
            {
                // Handlers are detached before the collection is dropped, so the discarded rows no
                // longer call back into this panel.
                foreach (var linkedVendorItem in LinkedVendors)
                {
                    linkedVendorItem.SelectedVendorChanged -= OnLinkedVendorItemSelectedVendorChanged;
                }
            }

            Items = null;
            LinkedVendors = null;
            RaisePropertyChanged();
        }

        protected override bool CanSave()
        {
            // Needs at least one row, and no row with validation errors, on top of the base
            // checks.
            if (base.CanSave() && LinkedVendors != null && LinkedVendors.Any())
            {
                return LinkedVendors.All(c => !c.HasErrors);
            }

            return false;
        }

        protected override async Task Save()
        {
            Wait(true);
            // The confirmation text is formatted with the number of items being linked.
            string message = string.Format(OMS.Resources.Dictionary.m_VendorsItemsSaveMessagePattern, Items.Count);
            MessageBoxResult result = _messageDialog.Show(message, MessageType.Info, MessageBoxButton.OKCancel);
            // Cancel keeps the panel open with its data intact. OK saves and then closes, and
            // closing also clears the data.
            if (result == MessageBoxResult.OK)
            {
                LinkVendorsToItemsModel model = GetModel();
                await _vendorItemsService.LinkVendorsToItemsAsync(model);
                ClosePanel();
            }

            Wait(false);
        }

        protected override void ClosePanel()
        {
            base.ClosePanel();
            ClearDataInternal();
        }

        private async Task AddLinkedVendor()
        {
            var linkedVendorItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<AssignVendorListItemViewModel>();
            // The parent is set before Initialize, because the row's vendor search reads
            // SelectedVendorIds through it.
            linkedVendorItemViewModel.ParentViewModel = this;
            await linkedVendorItemViewModel.Initialize();
            linkedVendorItemViewModel.SelectedVendorChanged += OnLinkedVendorItemSelectedVendorChanged;
            LinkedVendors.Add(linkedVendorItemViewModel);
            // Adding a row can change the result of CanSave, so the command state is refreshed.
            RaiseCanExecuteChanged();
        }

        private void DeleteLinkedVendor(AssignVendorListItemViewModel vendorItemBaseViewModel)
        {
            vendorItemBaseViewModel.SelectedVendorChanged -= OnLinkedVendorItemSelectedVendorChanged;
            LinkedVendors.Remove(vendorItemBaseViewModel);
            RaiseCanExecuteChanged();
            // A removed row's vendor may still be listed on items, so the lists and flags are
            // recomputed.
            CheckCanShowUnassigned();
        }

        private LinkVendorsToItemsModel GetModel()
        {
            var model = new LinkVendorsToItemsModel();
            // Each item and each row's selected vendor must have an id here. CanSave's validation
            // of the rows is what keeps vendor-less rows out.
            model.ItemIds = Items.Select(c => c.Id.Value).ToArray();
            var finalModel = new List<LinkedVendorModel>();
            foreach (var vendor in LinkedVendors)
            {
                var linkedVendor = new LinkedVendorModel
                {
                    VendorId = vendor.SelectedVendor.Id.Value
                };

                linkedVendor.VendorItemGroupId = vendor.SelectedVendorItemGroup?.Id;
                finalModel.Add(linkedVendor);
            }

            model.Vendors = finalModel.ToArray();
            return model;
        }

        private async void OnLinkedVendorItemSelectedVendorChanged(object sender, GenericEventArgs<VendorListDto> e)
        {
            AssignVendorListItemViewModel viewModel = (AssignVendorListItemViewModel)sender;
            // A cleared selection skips the lookup but still recomputes the warnings below.
            if (e.EventData != null)
            {
                long vendorId = e.EventData.Id.Value;
                var ids = await _vendorItemsService.GetVendorUnassignedItemIdsAsync(vendorId);
                if (ids.Any())
                {
                    // Narrowed to the panel's own items. For example, with items 10, 11 and 12 and
                    // returned ids {11, 12, 40}, the count becomes 2 and items 11 and 12 are
                    // updated.
                    var items = Items.Where(c => ids.Contains(c.Id.Value));
                    viewModel.UnassignedItemsCount = items.Count();
                    foreach (var item in items)
                    {
                        // Avoids duplicate entries when the same vendor is picked again or in
                        // another row.
                        if (item.UnassignedVendors.All(c => c.Id != vendorId) && viewModel.SelectedVendor != null)
                        {
                            item.UnassignedVendors.Add(new NameModel
                            {
                                Id = viewModel.SelectedVendor.Id,
                                Name = viewModel.SelectedVendor.Name
                            });
                        }
                    }
                }
            }

            CheckCanShowUnassigned();
        }

        private void CheckCanShowUnassigned()
        {
            // Only vendors currently chosen in some row still count.
            long[] vendorIds = LinkedVendors
                .Where(c => c.SelectedVendor != null)
                .Select(c => c.SelectedVendor.Id.Value).ToArray();

            foreach (var vendorItemModel in Items)
            {
                // Entries for vendors no longer chosen are removed. ToList copies them first,
                // because removing from the list while enumerating it would throw.
                vendorItemModel.UnassignedVendors
                    .Where(c => !vendorIds.Contains(c.Id.Value))
                    .ToList()
                    .ForEach(c => vendorItemModel.UnassignedVendors.Remove(c));

                // After pruning, every remaining entry belongs to a chosen vendor, so the flag is
                // true exactly when the item still lists any vendor. For example, chosen A and B
                // with entries A and C leaves A and sets the flag.
                vendorItemModel.CanShowUnassigned = vendorIds.Any(c => vendorItemModel.UnassignedVendors.Any(f => f.Id == c));
            }
        }

        #endregion
    }
}
