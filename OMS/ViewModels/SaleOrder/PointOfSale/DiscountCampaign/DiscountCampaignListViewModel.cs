/*
 * Lists discount campaigns and filters them by coupon number, name, active state, campaign period
 * and coupon base. It also handles multi-row selection and deletion. ApplySearchParams copies the
 * filter fields into Filter for the base search, and MapSearchResultToItems wraps each DTO in a
 * row that points back here. Rows report selection changes through SelectionChanged. Delete asks
 * the service whether the campaigns may be removed, asks the user to confirm, deletes them on the
 * service, then continues with the base delete. A DiscountCampaignListRefresh message reloads the
 * list.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign
{
    public class DiscountCampaignListViewModel : ListViewModel<DiscountCampaignListItemDto, DiscountCampaignFilter, DiscountCampaignListItemViewModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly DiscountCampaignService _service;
        private readonly MessageDialog _messageDialog;

        public DiscountCampaignListViewModel(ViewParams viewParams,
            DiscountCampaignService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog) : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;

            // The date range filter gets this list as its parent and runs with validation
            // disabled.
            DateRange = listFilterDateRangeRequiredViewModel;
            DateRange.ParentViewModel = this;
            DateRange.DisabledValidation = true;
            ActiveStates = new List<KeyValuePair<string, ActiveState>>
            {
                new KeyValuePair<string, ActiveState>( AttributeHelper.GetDisplayName(ActiveState.Active), ActiveState.Active),
                new KeyValuePair<string, ActiveState>( AttributeHelper.GetDisplayName(ActiveState.Inactive), ActiveState.Inactive),
                new KeyValuePair<string, ActiveState>( AttributeHelper.GetDisplayName(ActiveState.Expired), ActiveState.Expired),

            };
            // Active is the default state here, and ClearFilter restores the same default.
            _selectedActiveState = ActiveStates.FirstOrDefault(x => x.Value == ActiveState.Active);
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        public List<KeyValuePair<string, ActiveState>> ActiveStates { get; set; }

        public ListFilterDateRangeRequiredViewModel DateRange { get; set; }

        private KeyValuePair<string, ActiveState> _selectedActiveState;
        public KeyValuePair<string, ActiveState> SelectedActiveState
        {
            get { return _selectedActiveState; }
            set { _selectedActiveState = value; RaisePropertyChanged(() => SelectedActiveState); }
        }

        private bool _selectedAll;
        public bool SelectedAll
        {
            get
            {
                return _selectedAll;
            }
        }

        private string _number;
        public string Number
        { 
            get { return _number; } 
            set { _number = value; RaisePropertyChanged(() => Number); }
        }

        private string _name;
        public string Name
        { 
            get { return _name; } 
            set { _name = value; RaisePropertyChanged(() => Name); }
        }
        
        private bool _couponBase; 
        public bool CouponBase
        { 
            get { return _couponBase; } 
            set { _couponBase = value; RaisePropertyChanged(() => CouponBase); }
        }

        public void SelectionChanged()
        {
            // True only when every row is selected, and also true for an empty list.
            // RaiseCanExecuteChanged makes commands such as delete re-check CanDelete.
            _selectedAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll);
            RaiseCanExecuteChanged();
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();

            // Any message of this type triggers a reload. The task returned by RefreshData is
            // discarded.
            Messenger.Register<object>(EventMessageTypes.DiscountCampaignListRefresh, x => RefreshData(), this);
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.DiscountCampaignEdit();
        }

        protected override void ApplySearchParams()
        {
            Filter.CouponNumber = Number;
            Filter.ActiveState = SelectedActiveState.Value;
            Filter.CompanyName = Name;
            // The campaign period comes from the nested DateRange of the date range filter.
            Filter.CampaignPeriodFrom = DateRange.DateRange.StartDate;
            Filter.CampaignPeriodTo = DateRange.DateRange.EndDate;
            Filter.CouponBase = CouponBase;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The date range filter is initialized before the base list initializes and loads.
            await DateRange.Initialize();
            return await base.InitializeInternal();
        }

        protected override async Task ClearFilter()
        {
            Number = null;
            SelectedActiveState = ActiveStates.FirstOrDefault(x => x.Value == ActiveState.Active);
            Name = null;
            DateRange.Clear();
            CouponBase = false;
            // The select-all flag is reset before the reload, so it does not carry over to the new
            // rows.
            _selectedAll = false;
            RaisePropertyChanged(nameof(SelectedAll));

            await RefreshData();
        }

        protected override async Task Delete()
        {
            // If any row is ticked, this collects the Ids of the ticked rows and skips rows whose
            // Id is null. For example, with 3 ticked rows and one null Id, 2 Ids are sent.
            // Otherwise only the focused SelectedModel's Id is used.
            var selectedItems = Items.Any(x => x.Selected) ? Items.Where(x => x.Selected && ((DiscountCampaignListItemViewModel)x).Id != null).Select(x => ((DiscountCampaignListItemViewModel)x).Id.Value).ToList() : new List<long> { SelectedModel.Id.Value };

            // The server check runs first. When it refuses, only an info message is shown and
            // nothing is deleted.
            var canDelete = await _service.CanDelete((selectedItems));

            if (!canDelete)
            {
                _messageDialog.Show("You can’t delete this Discount Campaign because it is used", MessageType.Info);
                return;
            }

            // Answering anything but Yes returns without deleting on the service and without
            // calling base.Delete.
            var result = _messageDialog.Show("Are you sure you want to delete?", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                await _service.Delete(selectedItems);
            }
            else
            {
                return;
            }

            await base.Delete();
        }

        protected override bool CanDelete()
        {
            // Falls back to the focused row when nothing is ticked. Deletion is allowed only if
            // every candidate has UsedCount 0. For example, two ticked rows with counts 0 and 3
            // give false. No candidates at all also gives false.
            var selectedItems = Items.Where(x => x.Selected).ToList();
            if (selectedItems.Count == 0 && SelectedModel != null)
                selectedItems.Add(SelectedModel);

            if (selectedItems.Count > 0)
                return selectedItems.All(x => x.Model.UsedCount == 0);

            return false;
        }

        protected override IEnumerable<DiscountCampaignListItemViewModel> MapSearchResultToItems(IEnumerable<DiscountCampaignListItemDto> items)
        {
            return items.Select(x =>
            {
                // Each row is resolved from the container and linked to this list, so its Selected
                // setter can call SelectionChanged.
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DiscountCampaignListItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            }).ToList();
        }
    }
}
