/*
 * Represents one item row in the landed cost panel: it holds the item's identity and a list of
 * linked-document entries built from that item's documents. The panel calls MapList to fill the
 * entries and calls DeleteSelected after an unlink. RaiseCanExecuteChanged is forwarded to the
 * parent, so the panel's commands follow changes made in this row.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.LandedCost;
using OMS.Schedule.LandedCost.ViewModels.DetailedPanels.Models;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System;
using MireDex.Client.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.Schedule.LandedCost.ViewModels.DetailedPanels
{
    public class LandedCostProductionInfoItemViewModel : BaseViewModel
    {
        ObservableCollection<LandedCostInfoListItemViewModel> _linkedLandedCostDocuments;
        WeakReferenceEx<BaseViewModel> _parentViewModel;

        bool _selectAll;

        public LandedCostProductionInfoItemViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }

        public bool SelectAll => _selectAll;

        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // The parent is held through a weak reference, so the getter returns null once the
            // parent has been collected; callers use ?. for that case.
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public ObservableCollection<LandedCostInfoListItemViewModel> LinkedLandedCostDocuments
        {
            get => _linkedLandedCostDocuments;
            private set => _linkedLandedCostDocuments = value;
        }

        public void MapList(IEnumerable<LandedCostLinkedToOrderItemDocumentModel> items)
        {
            LinkedLandedCostDocuments = new ObservableCollection<LandedCostInfoListItemViewModel>();
            // Documents sharing FromOrderId, FromOrderType, CreatedBy and Type become one entry;
            // for example, three documents from the same order and creator but with two types give
            // two entries.
            foreach (var x in items.GroupBy(x => new { x.FromOrderId, x.FromOrderType, x.CreatedBy, x.Type }).ToList())
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostInfoListItemViewModel>();
                item.ParentViewModel = this;
                item.LandedCostDocuments = x.ToList();
                // Started without awaiting, so an entry is added while its initialization may
                // still be running.
                item.Initialize().Forget();

                LinkedLandedCostDocuments.Add(item);
            }

            // The property setter raises no notification, so the rebuilt collection is announced
            // here.
            RaisePropertyChanged(nameof(LinkedLandedCostDocuments));
        }

        public void DeleteSelected()
        {
            // ToList takes a snapshot of the selected entries first, because removing from the
            // collection while enumerating it would throw.
            foreach(var item in LinkedLandedCostDocuments.Where(x => x.Selected).ToList())
            {
                LinkedLandedCostDocuments.Remove(item);
            }
        }

        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }
    }
}
