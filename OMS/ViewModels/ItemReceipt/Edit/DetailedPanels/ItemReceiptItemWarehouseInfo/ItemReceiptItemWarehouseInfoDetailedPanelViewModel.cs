/*
 * Edits how one receipt line's quantity is split across warehouse locations. InitData groups the
 * line's LocationInfo by sale order into group view models, and each group holds row view models
 * built on deep clones, so the line is not changed until Save. The group with no sale order is the
 * default group. Its first row absorbs the remainder through UpdateDefaultQty when another row's
 * quantity changes or a row is removed. Save writes back only the rows that have both a location
 * and a quantity, and it moves the line's own location to the default row's location. CanSave
 * requires every row to validate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo
{
    public class ItemReceiptItemWarehouseInfoDetailedPanelViewModel : DetailedPanelViewModel<ItemReceiptItemViewModel>
    {
        #region Constructors

        public ItemReceiptItemWarehouseInfoDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Properties

        private IList<ItemReceiptItemWarehouseInfoGroupItemViewModel> _groups;
        private ItemReceiptItemViewModel _item;

        public ItemReceiptItemViewModel Item
        {
            get => _item;
            private set
            {
                _item = value;
                RaisePropertyChanged(() => Item);
            }
        }
        
        public IList<ItemReceiptItemWarehouseInfoGroupItemViewModel> Groups
        {
            get => _groups;
            private set
            {
                _groups = value;
                RaisePropertyChanged(() => Groups);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// item is the row that changed. When it is the default row itself, nothing is recomputed,
        /// so a value typed on the default row stays as entered.
        /// </summary>
        public void UpdateDefaultQty(ItemReceiptItemWarehouseInfoItemViewModel item)
        {
            var defaultGroup = _groups.FirstOrDefault(x => x.SaleOrder == null);
            var defaultItem = defaultGroup?.Items?.FirstOrDefault();
            if (defaultItem != null && item != defaultItem)
            {
                // Example: 10 received and 3 + 4 assigned to sale orders leaves 3 on the default
                // row. The result can go negative if the other rows exceed the received quantity.
                defaultItem.Qty = Item.ReceivedQty - Groups.SelectMany(x => x.Items).Where(x => x != defaultItem).Sum(x => x.Qty ?? 0);
            }

            // Makes commands re-query their availability, which depends on CanSave.
            RaiseCanExecuteChanged();
        }

        #endregion

        #region BaseOverride

        protected override Task Save()
        {
           // Replaces LocationInfo with the edited clones. A row lacking either a location or a
           // quantity is dropped rather than saved half-filled.
           var locations = Groups.SelectMany(x => x.Items).Where(x => x.SelectedLocation != null && x.Qty.HasValue).Select(x => x.Model).ToList();
            Item.Model.LocationInfo = locations;

            // Update location using default value
            var defaultLocation = locations.FirstOrDefault(x => x.SaleOrder == null);
            // Assigns only when the location ids differ, so an unchanged location does not go
            // through the setter again.
            if (defaultLocation != null && defaultLocation.InventoryLocation?.Id != Item.SelectedLocation?.Id)
            {
                Item.SelectedLocation = defaultLocation.InventoryLocation;
            }
            
            return base.Save();
        }

        protected override bool CanSave()
        {
            // Groups being null yields false through == true. All stops at the first failing row,
            // so later rows are not validated on that pass.
            return Groups?.SelectMany(x => x.Items).All(x => x.Validate() == ValidationResult.Successful) == true;
        }

        protected override void ClearDataInternal()
        {
            // Sets the backing fields directly and then raises a single notification for all
            // properties.
            _item = null;
            _groups = null;

            RaisePropertiesChanged();
        }

        /// <summary>
        /// When LocationInfo is null or empty, Groups is not assigned and keeps its previous value.
        /// </summary>
        protected override void InitData(ItemReceiptItemViewModel param)
        {
            Item = param;

            var locations = Item.Model.LocationInfo;
            if (locations != null && locations.Count > 0)
            {
                var list = new List<ItemReceiptItemWarehouseInfoGroupItemViewModel>();
                // The key is SaleOrder?.Id, so all rows without a sale order fall into one group
                // keyed by null.
                foreach (var group in locations.GroupBy(x => x.SaleOrder?.Id).ToList())
                {
                    var groupVm = DependencyLocatorBase.Resolve<ItemReceiptItemWarehouseInfoGroupItemViewModel>();
                    groupVm.ParentViewModel = this;

                    // A GroupBy group always holds at least one element, so the group takes
                    // SaleOrder and SaleOrderQty from its first row.
                    var locData = group.FirstOrDefault();
                    if (locData != null)
                    {
                        groupVm.SaleOrder = locData.SaleOrder;
                        groupVm.SaleOrderQty = locData.SaleOrderQty;
                    }
                    
                    // Select is lazy, so the row view models are created when the
                    // ObservableCollection constructor enumerates them below.
                    var items = group.Select(x =>
                        {
                            var itemVm = DependencyLocatorBase.Resolve<ItemReceiptItemWarehouseInfoItemViewModel>();
                            // The clone keeps edits away from Item.Model until Save copies them
                            // back.
                            itemVm.Model = x.DeepClone();
                            itemVm.ParentGroup = groupVm;
                            itemVm.ParentViewModel = this;
                            itemVm.Initialize().Forget();

                            return itemVm;
                        });

                    groupVm.Items = new System.Collections.ObjectModel.ObservableCollection<ItemReceiptItemWarehouseInfoItemViewModel>(items);
                    list.Add(groupVm);
                }

                Groups = list;
            }
        }

        #endregion
    }
}
