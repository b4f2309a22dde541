/*
 * Holds one quote line item and its linked vendor rows, plus a draft row (NewVendorItem) where the
 * user picks a vendor to add. Map copies the item fields from the navigation model and builds one
 * VendorItemEditViewModel per linked vendor item. InitializeInternal creates the first draft row.
 * AddVendor moves the draft into Vendors and creates a fresh draft, and DeleteVendor removes a
 * row. After each change, the computed SelectedVendors and IsCostUpdatedLastWeek are re-announced
 * and ParentViewModel.UpdateVendors is called, so ParentViewModel must be set before either
 * command runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.VendorItems;
using OMS.Quoting.Navigation.Models;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.Quoting.ViewModels.PreQuote
{
    public class QuoteItemViewModel : BaseViewModel
    {
        private string _note;
        private ObservableCollection<VendorItemEditViewModel> _vendors;
        private VendorItemEditViewModel _newVendorItem;

        public QuoteItemViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(navigationManager, messenger, viewParams)
        {
        }

        /// <summary>
        /// The row to delete arrives as the command parameter.
        /// </summary>
        public DelegateCommand DeleteVendorCommand => GetCommand<DelegateCommand, VendorItemEditViewModel>(() => DeleteVendorCommand, DeleteVendor);

        /// <summary>
        /// Enabled only while CanAddVendor holds for the current draft row.
        /// </summary>
        public DelegateCommand AddVendorCommand => GetCommand(() => AddVendorCommand, AddVendor, CanAddVendor);

        public long ItemId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public long? PurchaseOrderRequestId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public decimal Qty { get; set; }

        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Joins the names of rows that are selected, have a vendor and have no validation errors;
        /// two such rows named A and B give "A, B". Vendors must already be set by Map before this
        /// is read.
        /// </summary>
        public string SelectedVendors => string.Join(", ", Vendors.Where(c => c.Selected && c.SelectedVendor != null && !c.HasErrors).Select(c => c.VendorName));

        public bool HasSelectedVendors => Vendors.Any(c => c.Selected && c.SelectedVendor != null && !c.HasErrors);

        /// <summary>
        /// Counts only rows for this item's ItemId, and returns false while Vendors is still null.
        /// </summary>
        public bool IsCostUpdatedLastWeek => Vendors != null && Vendors.Any(c => c.ItemId == ItemId && c.IsCostUpdatedLastWeek);

        public string Note
        {
            get => _note;
            set => SetProperty(() => Note, ref _note, value);
        }

        public ObservableCollection<VendorItemEditViewModel> Vendors
        {
            get => _vendors;
            set => SetProperty(() => Vendors, ref _vendors, value);
        }

        public VendorItemEditViewModel NewVendorItem
        {
            get => _newVendorItem;
            set => SetProperty(() => NewVendorItem, ref _newVendorItem, value);
        }

        public PreQuoteEditViewModel ParentViewModel { get; set; }

        public void Map(QuoteItemNavigationModel model, IList<LinkedVendorItemModel> vendorItemModels)
        {
            ItemId = model.ItemId;
            Name = model.ItemName;
            Description = model.Description;
            SaleOrderItemId = model.SaleOrderItemId;
            Qty = model.Qty;
            UnitOfMeasureId = model.UnitOfMeasureId;
            PurchaseOrderRequestId = model.PurchaseOrderRequestId;

            var vendors = new List<VendorItemEditViewModel>();

            foreach (var vendorModel in vendorItemModels)
            {
                // Each row gets its parent before Initialize runs, because the row's
                // InitializeInternal assigns SelectedVendorEmails, and that setter calls into
                // ParentViewModel and its ParentViewModel.
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorItemEditViewModel>();
                vm.ParentViewModel = this;
                vm.Map(vendorModel);
                vm.Initialize();
                vendors.Add(vm);
            }

            // The whole collection is replaced rather than filled in place. The computed
            // properties that read it are then raised by hand.
            Vendors = new ObservableCollection<VendorItemEditViewModel>(vendors);
            RaiseSelectedVendorsAndCostUpdated();
        }

        protected override Task<bool> InitializeInternal()
        {
            // Brackets the draft creation with the busy indicator; Wait(false) clears it.
            Wait();
            CreateNewVendor();
            Wait(false);

            return Task.FromResult(true);
        }

        private void DeleteVendor(VendorItemEditViewModel vendorItemEditViewModel)
        {
            Vendors.Remove(vendorItemEditViewModel);
            RaiseSelectedVendorsAndCostUpdated();
            ParentViewModel.UpdateVendors();
        }

        /// <summary>
        /// Needs NewVendorItem to exist, which InitializeInternal ensures; a draft with no vendor
        /// or with errors keeps the command disabled.
        /// </summary>
        private bool CanAddVendor() => NewVendorItem.SelectedVendor != null && !NewVendorItem.HasErrors;

        private void AddVendor()
        {
            // Setting Selected already notifies this view model and the pre-quote parent, before
            // the row is in Vendors.
            NewVendorItem.Selected = true;
            Vendors.Add(NewVendorItem);
            RaiseSelectedVendorsAndCostUpdated();
            // A new draft replaces the one just added, so the added instance is no longer edited
            // as NewVendorItem.
            CreateNewVendor();
            ParentViewModel.UpdateVendors();
        }

        /// <summary>
        /// SelectedVendors and IsCostUpdatedLastWeek have no setters, so every change to Vendors or
        /// row selection must raise them here.
        /// </summary>
        private void RaiseSelectedVendorsAndCostUpdated()
        {
            RaisePropertyChanged(nameof(SelectedVendors), forceImmediateExecute: true);
            RaisePropertyChanged(nameof(IsCostUpdatedLastWeek), forceImmediateExecute: true);
        }

        private void CreateNewVendor()
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorItemEditViewModel>();
            vm.ParentViewModel = this;
            vm.IsNew = true;
            vm.Initialize();
            NewVendorItem = vm;
        }
    }
}
