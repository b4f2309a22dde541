/*
 * Holds the work order form builder's five column items: bill of materials, inventory,
 * non-inventory, service and assembly. Each item is built by CreateViewModel with this object as
 * its parent, so the items can call back into the lock and custom-field methods here. The lock of
 * one item sets whether the four item-type columns are shown and editable. CheckLockedState
 * unlocks bill of materials when none of those four columns is shown. GetModel copies each item's
 * Model into a new settings model.
 */
#region

using System.Threading.Tasks;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Models.Shared.Settings.FormBuilder.Types;

#endregion

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class WorkOrderFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<WorkOrderFormBuilderSettingsModel>, IWorkOrderFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel, IFormBuilderLockedParentViewModel
    {
        private IFormBuilderSettingsItemViewModel _billOfMaterials;
        private IFormBuilderSettingsItemViewModel _inventoryItems;
        private IFormBuilderSettingsItemViewModel _nonInventoryItems;
        private IFormBuilderSettingsItemViewModel _serviceItems;
        private IFormBuilderSettingsItemViewModel _assemblyItems;

        public IFormBuilderSettingsItemViewModel BillOfMaterials { get => _billOfMaterials; set => _billOfMaterials = value; }
        public IFormBuilderSettingsItemViewModel InventoryItems { get => _inventoryItems; set => _inventoryItems = value; }
        public IFormBuilderSettingsItemViewModel NonInventoryItems { get => _nonInventoryItems; set => _nonInventoryItems = value; }
        public IFormBuilderSettingsItemViewModel ServiceItems { get => _serviceItems; set => _serviceItems = value; }
        public IFormBuilderSettingsItemViewModel AssemblyItems { get => _assemblyItems; set => _assemblyItems = value; }

        /// <summary>
        /// Creates and initializes the items one at a time, in declaration order. The other methods
        /// expect them to be set, and RaiseLocked and CheckLockedState dereference them without a
        /// null check.
        /// </summary>
        public override async Task Initialize()
        {
            BillOfMaterials = await CreateViewModel();
            InventoryItems = await CreateViewModel();
            NonInventoryItems = await CreateViewModel();
            ServiceItems = await CreateViewModel();
            AssemblyItems = await CreateViewModel();
        }

        /// <summary>
        /// A null item gives a null section in the model, not an exception.
        /// </summary>
        public override WorkOrderFormBuilderSettingsModel GetModel()
        {
            return new WorkOrderFormBuilderSettingsModel
            {
                BillOfMaterials = BillOfMaterials?.Model,
                InventoryItems = InventoryItems?.Model,
                NonInventoryItems = NonInventoryItems?.Model,
                ServiceItems = ServiceItems?.Model,
                AssemblyItems = AssemblyItems?.Model
            };
        }

        /// <summary>
        /// Bill of materials is left untouched. Only the four item-type columns follow the lock of
        /// the item passed in.
        /// </summary>
        public void RaiseLocked(IFormBuilderSettingsItemViewModel model)
        {
            if (model is null)
            {
                return;
            }

            // Locked true gives DisplayOnUi true with an editable toggle. Locked false gives
            // DisplayOnUi false with a read-only toggle.
            InventoryItems.DisplayOnUi = model.Locked;
            InventoryItems.IsDisplayOnUiReadonly = !model.Locked;
            NonInventoryItems.DisplayOnUi = model.Locked;
            NonInventoryItems.IsDisplayOnUiReadonly = !model.Locked;
            ServiceItems.DisplayOnUi = model.Locked;
            ServiceItems.IsDisplayOnUiReadonly = !model.Locked;
            AssemblyItems.DisplayOnUi = model.Locked;
            AssemblyItems.IsDisplayOnUiReadonly = !model.Locked;
        }

        /// <summary>
        /// The argument is only checked for null. The outcome depends on the four display flags
        /// alone.
        /// </summary>
        public void CheckLockedState(IFormBuilderSettingsItemViewModel model)
        {
            if (model is null)
            {
                return;
            }

            // GetValueOrDefault makes a null flag count as hidden. If all four are hidden, bill of
            // materials is unlocked; otherwise its lock is left as it is.
            if (InventoryItems.DisplayOnUi.GetValueOrDefault() is false)
            {
                if (NonInventoryItems.DisplayOnUi.GetValueOrDefault() is false)
                {
                    if (ServiceItems.DisplayOnUi.GetValueOrDefault() is false)
                    {
                        if (AssemblyItems.DisplayOnUi.GetValueOrDefault() is false)
                        {
                            BillOfMaterials.Locked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the custom-field anchor on one item: the passed item is flagged and the others are cleared.
        /// </summary>
        public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
        {
            // Null items are skipped, so this is safe to call before Initialize has set every
            // item.
            foreach (var item in new[] { BillOfMaterials, InventoryItems, NonInventoryItems, ServiceItems, AssemblyItems })
            {
                if (item == null)
                    continue;
                // Items are matched by reference. The chosen item sets its flag on Model directly,
                // while the other items are cleared through UpdatePutCustomFieldAfter.
                if (item == model)
                    item.Model.PutCustomFieldAfter = true;
                else
                    item.UpdatePutCustomFieldAfter(false);
            }
        }

        /// <summary>
        /// Returns the display name of the first flagged item in the fixed column order, or null if
        /// no item is flagged.
        /// </summary>
        public string GetPutCustomFieldAfterColumnName()
        {
            return new[] { BillOfMaterials, InventoryItems, NonInventoryItems, ServiceItems, AssemblyItems }
                .FirstOrDefault(x => x != null && x.PutCustomFieldAfter)?.DisplayName;
        }

        /// <summary>
        /// The resolved item gets its parent before its own Initialize runs, so it can already
        /// reach this view model while initializing.
        /// </summary>
        protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
            itemViewModel.ParentViewModel = this;
            await itemViewModel.Initialize();
            return itemViewModel;
        }
    }
}
