/*
 * Holds one dimension group row of a markered production request panel: its marker count,
 * dimensions name, marker relations, parent identifiers and a set of custom dictionary selectors.
 * InitCustomDictionaries swaps in a fresh selector collection and notifies bindings. Each
 * selector's selection is forwarded through this item's CustomDictionarySelected event, after
 * which the parent panel is asked to recheck its commands. The parent is held weakly, and it must
 * be set and still alive whenever a selection arrives.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel
{
    public class CreateProductionMarkeredRequestDimensionGroupItemModel : ValidationViewModel
    {
        #region Variables
        /// <summary>
        /// Weak so that this item does not keep the panel alive.
        /// </summary>
        private WeakReferenceEx<ICreateProductionMarkeredRequestPanelViewModelBase> _parentViewModel;
        /// <summary>
        /// Stays null until InitCustomDictionaries runs.
        /// </summary>
        private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
        #endregion

        #region Events
        /// <summary>
        /// Raised with this item as sender rather than the selector, so listeners can tell which
        /// dimension group changed.
        /// </summary>
        public event EventHandler<CustomDictionaryOrderValueModel> CustomDictionarySelected;
        #endregion

        #region Constructor
        public CreateProductionMarkeredRequestDimensionGroupItemModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
        {

        }
        #endregion
        #region Methods
        /// <summary>
        /// Builds one dictionary selector per dictionary of the panel, each starting with no
        /// value; a selected value is passed on through CustomDictionarySelected. A null list gives
        /// an empty collection.
        /// </summary>
        public void InitCustomDictionaries(IList<AvailableCustomDictionaryDto> dictionaries)
        {
            var selectors = new List<ICustomDictionaryOrderSelectorViewModel>();
            foreach (var dictionary in dictionaries ?? new List<AvailableCustomDictionaryDto>())
            {
                // Resolved from the container once per dictionary; each one gets its own model and
                // subscription.
                var selector = OMS.ViewModels.Core.Locators.DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Dictionary.CustomDictionary.CustomDictionaryOrderSelectorViewModelViewModel>();
                selector.Model = new CustomDictionaryOrderValueModel { Dictionary = dictionary };
                selector.ParentViewModel = this;
                selector.Selected += OnCustomDictionaryValueSelected;
                // Initialize is started but not awaited, so the selector is added at once and may
                // still be loading when shown.
                Microsoft.VisualStudio.Threading.TplExtensions.Forget(selector.Initialize());
                selectors.Add(selector);
            }

            _customDictionaries = new ObservableCollection<ICustomDictionaryOrderSelectorViewModel>(selectors);
            // The property has no setter, so bindings learn of the new collection only through
            // this notification.
            RaisePropertyChanged(() => CustomDictionaries);
        }
        #endregion
        #region Properties
        public ICreateProductionMarkeredRequestPanelViewModelBase ParentViewModel
        {
            // Null if never set or if the panel has been collected.
            get => _parentViewModel?.Target;
            set
            {
                _parentViewModel = new WeakReferenceEx<ICreateProductionMarkeredRequestPanelViewModelBase>(value);
            }
        }

        public IList<Guid> ParentIdentifiers { get; set; }
        public decimal MarkerCount { get; set; }
        public string DimensionsName { get; set; }
        public IList<KeyValuePair<long?, decimal?>> MarkerRelations { get; set; }
        public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries
        {
            get
            {
                return _customDictionaries;
            }
        }
        #endregion

        #region EventHandlers
        private void OnCustomDictionaryValueSelected(object sender, CustomDictionaryOrderValueModel e)
        {
            CustomDictionarySelected?.Invoke(this, e);
            // Runs after subscribers have handled the value, so the parent's command state
            // reflects the new selection.
            ParentViewModel.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
