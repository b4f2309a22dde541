/*
 * Shows the landed cost documents linked to a set of production requests as one row per item, and
 * lets the user unlink selected documents. Loading builds the rows from the service result. Unlink
 * moves the documents of the selected entries onto a pending list and removes those entries from
 * the rows. Save hands the pending list out through the view parameters. Each row forwards
 * RaiseCanExecuteChanged to this view model, so its commands re-evaluate when a row changes.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Models.Shared.LandedCost;
using OMS.Schedule.LandedCost.ViewModels.DetailedPanels.Models;
using OMS.Schedule.Production.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace OMS.Schedule.LandedCost.ViewModels.DetailedPanels
{
    public class LandedCostProductionInfoDetailedViewModel : DetailedPanelViewModel<LandedCostProductionInfoDetailedModel>
    {
        readonly ProductionSchedulingService _productionSchedulingService;
        ObservableRangeCollection<LandedCostProductionInfoItemViewModel> _items;
        /// <summary>
        /// Collects the documents of every unlinked entry until the panel is cleared; it starts
        /// empty, so saving stays disabled until something has been unlinked.
        /// </summary>
        IList<LandedCostLinkedToOrderItemDocumentModel> _itemsToUnlink;

        public LandedCostProductionInfoDetailedViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ProductionSchedulingService productionSchedulingService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _productionSchedulingService = productionSchedulingService;
            _itemsToUnlink = new List<LandedCostLinkedToOrderItemDocumentModel>();
        }

        public DelegateCommand UnlinkCommand => GetCommand(() => UnlinkCommand, Unlink, CanUnlink);

        public ObservableRangeCollection<LandedCostProductionInfoItemViewModel> Items
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// async void, so errors after the first await are not observed by the caller;
        /// Wait(false) still runs if loading throws.
        /// </summary>
        protected override async void InitData(LandedCostProductionInfoDetailedModel param)
        {
            Wait(true);

            try
            {
                Model = param;
                var documents = await _productionSchedulingService.LoadLandedCostDocuments(Model.ProductionRequestIds);
                // Documents sharing ItemId, ItemName and ItemDescription form one row; for
                // example, documents for items 5, 5 and 7 give two rows, and the first row
                // receives two documents, which MapList then splits into entries.
                var items = documents.GroupBy(x => new { x.ItemId, x.ItemName, x.ItemDescription }).Select(x =>
                {
                    var item = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostProductionInfoItemViewModel>();
                    item.ItemId = x.Key.ItemId;
                    item.ItemName = x.Key.ItemName;
                    // Lets the row forward RaiseCanExecuteChanged here, so UnlinkCommand and
                    // saving re-evaluate.
                    item.ParentViewModel = this;
                    item.ItemDescription = x.Key.ItemDescription;
                    item.MapList(x.ToList());

                    return item;
                }).ToList();

                Items = new ObservableRangeCollection<LandedCostProductionInfoItemViewModel>(items);
            }
            finally
            {
                Wait(false);
            }
        }

        IList<LandedCostInfoListItemViewModel> GetSelectedItems() => Items.SelectMany(x => x.LinkedLandedCostDocuments.Where(c => c.Selected)).ToList();

        private void Unlink()
        {
            var items = GetSelectedItems();
            // A selected entry can wrap several documents, and all of them are flattened onto the
            // pending list; documents from earlier unlinks are kept because the new ones are
            // appended.
            _itemsToUnlink = _itemsToUnlink.Concat(items.SelectMany(x => x.LandedCostDocuments)).ToList();

            // Removes the selected entries from their rows; a row left with no entries stays in
            // Items.
            Items.ForEach(x => x.DeleteSelected());

            // Refreshes UnlinkCommand, which now has no selection, and saving, which depends on
            // the pending list.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Items is null until InitData assigns it after the awaited load, so the command is
        /// disabled until then.
        /// </summary>
        private bool CanUnlink() => Items != null && GetSelectedItems().Any();

        protected override bool CanSave()
        {
            return base.CanSave() && _itemsToUnlink.Any();
        }

        protected override async Task Save()
        {
            // Set before base.Save runs, so the pending list is in the view parameters during the
            // save.
            ViewParams["OutputParameter"] = _itemsToUnlink;

            await base.Save();
        }

        protected override void ClearDataInternal()
        {
            _itemsToUnlink?.Clear();
            Items?.Clear();
        }
    }
}
