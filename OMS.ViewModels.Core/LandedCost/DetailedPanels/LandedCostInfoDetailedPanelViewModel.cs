/*
 * Backs a panel that lists the landed cost documents linked to one order item, grouped into row
 * view models. InitData builds rows from the model's own links, which can be unlinked, and from
 * related links, which are locked against unlinking. Rows report selection and edits back through
 * their parent so that the unlink command re-evaluates. Unlinking only drops rows from the list;
 * Save then passes this item's remaining documents out through ViewParams before the base save
 * runs.
 */
namespace OMS.ViewModels.Core.LandedCost.DetailedPanels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.LandedCost.DetailedPanels.Models;
    using OMS.ViewModels.Core.Locators;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.Utils.Helpers.Messenger;

    /// <summary>
    /// LandedCostInfoDetailedPanelViewModel
    /// </summary>
    public class LandedCostInfoDetailedPanelViewModel : DetailedPanelViewModel<LandedCostInfoDetailedPanelModel>
    {
        private bool _selectAll;
        private ObservableCollection<LandedCostInfoListItemViewModel> _linkedLandedCostDocuments;
        private LandedCostInfoListItemViewModel _selectedModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public LandedCostInfoDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams, 
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Enabled only while GeItemsForUnlinkItems finds at least one row to remove.
        /// </summary>
        public DelegateCommand UnlinkLandedCostCommand => GetCommand(() => UnlinkLandedCostCommand, UnlinkLandedCost, CanUnlink);
        
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                // Only a real change goes on. Every row gets the new value through SetSelection,
                // which skips each row's own parent refresh, and the command state is refreshed
                // once after the loop.
                if (!SetProperty(() => SelectAll, ref _selectAll, value))
                {
                    return;
                }

                foreach (var model in LinkedLandedCostDocuments)
                {
                    model.SetSelection(value);
                }
                
                RaiseCanExecuteChanged();
            }
        }
        
        public string Name => Model?.ItemName;

        public string Description
        {
            get => Model?.Description;
        }
        
        /// <summary>
        /// False when no model is loaded.
        /// </summary>
        public bool DisableUnlink => Model?.DisableUnlink ?? false;

        public ObservableCollection<LandedCostInfoListItemViewModel> LinkedLandedCostDocuments
        {
            get => _linkedLandedCostDocuments;
            set => SetProperty(() => LinkedLandedCostDocuments, ref _linkedLandedCostDocuments, value);
        }
        
        public LandedCostInfoListItemViewModel SelectedModel
        {
            get => _selectedModel;
            set => SetProperty(() => SelectedModel, ref _selectedModel, value);
        }

        #region Overrides

        protected override async Task InitData(
            object param)
        {
            if (param is LandedCostInfoDetailedPanelModel model)
            {
                Model = model;
            }

            // The list is rebuilt from scratch on each load, so earlier rows are dropped.
            LinkedLandedCostDocuments = new ObservableCollection<LandedCostInfoListItemViewModel>();

            // Unlink is disabled when the item's own link list is empty but related links exist,
            // since only locked related rows would be shown; a null own list does not trigger
            // this.
            if (Model.LinkedLandedCostDocuments?.Count == 0)
            {
                if (Model.RelatedLinkedLandedCostDocuments?.Count > 0)
                {
                    Model.DisableUnlink = true;
                    RaisePropertyChanged(() => DisableUnlink, false, true);
                }
            }
            
            LandedCostInfoListItemViewModel vm;

            if (Model.LinkedLandedCostDocuments != null)
            {
                // This makes one row per source order, order type, creator and split mode; for
                // example, three documents from one order by one user, two of one split mode and
                // one of another, become two rows.
                var groups = Model.LinkedLandedCostDocuments.GroupBy(x => new
                {
                    x.FromOrderId,
                    x.FromOrderType,
                    x.CreatedBy,
                    x.Type
                }).ToList();

                foreach (var group in groups)
                {
                    vm = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostInfoListItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.LandedCostDocuments = group.ToList();
                    await vm.Initialize();

                    LinkedLandedCostDocuments.Add(vm);
                }
            }

            if (Model.RelatedLinkedLandedCostDocuments != null)
            {
                // Related documents are grouped without the split mode, and every such row gets
                // DisallowDelete before Initialize, so unlinking never picks it.
                var groups = Model.RelatedLinkedLandedCostDocuments.GroupBy(x => new
                {
                    x.FromOrderId,
                    x.FromOrderType,
                    x.CreatedBy
                }).ToList();

                foreach (var group in groups)
                {
                    vm = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostInfoListItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.LandedCostDocuments = group.ToList();
                    vm.DisallowDelete = true;
                    await vm.Initialize();

                    LinkedLandedCostDocuments.Add(vm);
                }
            }
        }

        protected override void ClearDataInternal()
        {
            // This resets the backing field directly, so no change notification for the list is
            // raised here; only command states are refreshed.
            _linkedLandedCostDocuments = new ObservableCollection<LandedCostInfoListItemViewModel>();
            RaiseCanExecuteChanged();
        }

        #endregion

        #region Actions

        private bool CanUnlink()
        {
            if (GeItemsForUnlinkItems().Count == 0)
            {
                return false;
            }

            return true;
        }

        private void UnlinkLandedCost()
        {
            // Rows are only removed from the list here; nothing is passed on until Save.
            foreach (var item in GeItemsForUnlinkItems())
            {
                LinkedLandedCostDocuments.Remove(item);
            }

            // SelectAll is recomputed into its field rather than through the setter, which would
            // push the value to every remaining row. For example, after two checked rows of three
            // are removed, the unchecked survivor leaves it false; an empty list also leaves it
            // false.
            _selectAll = LinkedLandedCostDocuments.Count > 0 && LinkedLandedCostDocuments.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false, true);
        }
        
        protected override Task Save()
        {
            if (LinkedLandedCostDocuments != null)
            {
                // The output carries, across all rows, only documents whose OrderItemId equals
                // this model's Id; related documents with another OrderItemId are left out. When
                // the list is null, no output is set.
                var model = new LandedCostInfoDetailedPanelModel
                {
                    Id = Model.Id,
                    ItemName = Model.ItemName,
                    Description = Model.Description,
                    LinkedLandedCostDocuments = LinkedLandedCostDocuments
                        .SelectMany(x => x.LandedCostDocuments)
                        .Where(x => x.OrderItemId == Model.Id.Value)
                        .ToList()
                };

                ViewParams["OutputParameter"] = model;
            }

            return base.Save();
        }
        
        #endregion

        private IList<LandedCostInfoListItemViewModel> GeItemsForUnlinkItems()
        {
            if (LinkedLandedCostDocuments == null)
            {
                // No list yet means nothing to unlink.
                return new List<LandedCostInfoListItemViewModel>();
            }

            // Checked rows take precedence, and the current row counts only when none is checked;
            // in both cases rows marked DisallowDelete are skipped.
            var result = LinkedLandedCostDocuments.Where(x => x.Selected && !x.DisallowDelete).ToList();

            if (result.Count == 0 && SelectedModel != null && !SelectedModel.DisallowDelete)
            {
                result.Add(SelectedModel);
            }

            return result;
        }
    }
}
