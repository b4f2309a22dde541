/*
 * Lists scan logs for a set of entities. Each search copies the search text, entity type and
 * entity ids into the filter. After every load it recomputes whether any row has a unit of
 * measure. It can switch its case pack and pallet labels between vendor and customer wording.
 */
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public partial class ScanLogHistoryListViewModel : ListViewModel<ScanLogDto, ScanItemsFilterModel, ScanLogDto>
    {
        private string _searchQuery;
        /// <summary>
        /// A weak reference, so the list does not keep the panel alive; the getter returns null
        /// when nothing was set or the panel was collected.
        /// </summary>
        private WeakReferenceEx<ScanItemsDetailedPanelViewModel> _parentViewModel;
        private bool _hasUom;
        private BusinessObjectType _orderType;

        public ScanLogHistoryListViewModel(
            ViewParams viewParams,
            ScanLogService service,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(viewParams, service, navigationManager, messenger)
        {
        }

        public ScanItemsDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ScanItemsDetailedPanelViewModel>(value);
        }

        public string SearchQuery => _searchQuery;

        public bool HasUom => _hasUom;

        public string CasePackLabel { get; set; }
        public string QtyCasePackLabel { get; set; }
        public string PalletsLabel { get; set; }
        public long[] EntityIds { get; set; }

        public BusinessObjectType EntityType { get; set; }
        public long OrderId { get; set; }

        public BusinessObjectType OrderType => _orderType;

        /// <summary>
        /// Runs before each search; a null EntityIds is copied as null.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.Search = SearchQuery;
            Filter.EntityType = EntityType;
            Filter.EntityIds = EntityIds;
        }

        /// <summary>
        /// Clears the search text, notifies the view, then runs the search again with the emptied
        /// query.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _searchQuery = null;
            RaisePropertyChanged(() => SearchQuery);
            await Search();
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);

            // Recomputed after the base step; true if any row has a non-empty UnitOfMeasure, false
            // for an empty list.
            _hasUom = Items.Any(x => !string.IsNullOrEmpty(x.UnitOfMeasure));
        }

        protected override IEnumerable<ScanLogDto> MapSearchResultToItems(IEnumerable<ScanLogDto> items)
        {
            // Materializes the results as they are, with no mapping.
            return items.ToList();
        }

        /// <summary>
        /// The labels are auto-properties without notification, so each is raised by hand after the
        /// vendor or customer text is chosen.
        /// </summary>
        public void InitLabels(bool isVendorMode)
        {
            CasePackLabel = isVendorMode ? OMS.Resources.Dictionary.scan_Items_CasePack_Vendor : OMS.Resources.Dictionary.scan_Items_CasePack_Customer;
            QtyCasePackLabel = isVendorMode
                ? OMS.Resources.Dictionary.scan_Items_QtyCasePack_Vendor
                : OMS.Resources.Dictionary.scan_Items_QtyCasePack_Customer;
            PalletsLabel = isVendorMode ? OMS.Resources.Dictionary.scan_Items_Pallets_Vendor : OMS.Resources.Dictionary.scan_Items_Pallets_Customer;

            RaisePropertyChanged(() => CasePackLabel);
            RaisePropertyChanged(() => QtyCasePackLabel);
            RaisePropertyChanged(() => PalletsLabel);
        }
    }
}
