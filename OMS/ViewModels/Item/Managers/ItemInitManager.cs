/*
 * Builds and reloads the parts of an item screen: the shared additional charge and transaction log
 * panels, the item editor, the expense template list, the variations editor and the attached file
 * list. Each public entry point suppresses the item view model before the work starts. It releases
 * the suppression and raises all property changes in a finally block, so both happen even if a
 * step throws. Refresh differs from Init only in that it first destroys and clears the existing
 * tabs. The editor is built first because it sets the item id that the expense templates and
 * attachments depend on.
 */
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Enums.Storage;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Dictionary.ExpenseTemplate;
using OMS.ViewModels.Item.ItemVariation;

namespace OMS.ViewModels.Item.Managers
{
    public class ItemInitManager : BaseViewModelManager<ItemViewModel>
    {
        public async Task<bool> Init(ItemViewModel vm)
        {
            try
            {
                AddSuppressedViewModel(vm);

                //Иницилизируем общие вьюмодели у которых могут быть зависимости от других и не которые для них подготовлены
                await vm.AdditionalChargePanelViewModel.Initialize();
                await vm.TransactionLogsDetailedPanel.Initialize();

                // Tabs are built after the shared panels. Attachments come last because they read
                // vm.Id, which InitItemEdit has set by then.
                await InitTabViewModelsInternal(vm);
                await InitAttachFiles(vm);

                return true;
            }
            finally
            {
                // This runs even when a step throws, so the item view model is not left
                // suppressed.
                ReleaseSuppressedViewModels(vm);
                vm.RaisePropertiesChanged();
            }
        }

        public async Task<bool> Refresh(ItemViewModel vm)
        {
            try
            {
                AddSuppressedViewModel(vm);

                //Иницилизируем общие вьюмодели у которых могут быть зависимости от других и не которые для них подготовлены
                await vm.AdditionalChargePanelViewModel.Initialize();
                await vm.TransactionLogsDetailedPanel.Initialize();

                // Each tab initializer returns early when its tab already exists, so without this
                // reset Refresh would keep the old tab view models.
                ResetTabViewModels(vm);

                await InitTabViewModelsInternal(vm);
                await InitAttachFiles(vm);

                return true;
            }
            finally
            {
                ReleaseSuppressedViewModels(vm);
                vm.RaisePropertiesChanged();
            }
        }

        public async Task InitTabViewModels(ItemViewModel vm)
        {
            try
            {
                AddSuppressedViewModel(vm);

                await InitTabViewModelsInternal(vm);
            }
            finally
            {
                ReleaseSuppressedViewModels(vm);
                vm.RaisePropertiesChanged();
            }
        }

        public async Task InitAttachFiles(ItemViewModel vm)
        {
            vm.AttachFilesList.StorageSourceType = StorageSourceType.Item;
            // Attachments are keyed by the item id, which is still null for a new item.
            vm.AttachFilesList.SourceId = vm.Id;
            await vm.AttachFilesList.Initialize();
        }

        private void ResetTabViewModels(ItemViewModel vm)
        {
            // Each tab is destroyed before its reference is cleared. The null-conditional calls
            // handle tabs that were never created, such as the expense list of a new item.
            vm.ItemEdit?.Destroy();
            vm.ItemEdit = null;

            vm.ItemVariations?.Destroy();
            vm.ItemVariations = null;

            vm.ExpenseTemplateList?.Destroy();
            vm.ExpenseTemplateList = null;
        }

        private async Task InitTabViewModelsInternal(ItemViewModel vm)
        {
            await InitItemEdit(vm);
            await InitExpenseTemplates(vm);
            await InitItemVariations(vm);
            // AddSubstitutedItem is called once only when the editor exists and its substituted
            // item list has zero entries. A null list makes the comparison false, so nothing is
            // added.
            if (vm.ItemEdit?.SubstitutedItemsEdit.Items?.Count == 0)
            {
                vm.ItemEdit?.SubstitutedItemsEdit.AddSubstitutedItem();
            }
        }

        private async Task InitItemEdit(ItemViewModel vm)
        {
            if (vm.ItemEdit != null)
            {
                return;
            }

            // A new editor is resolved from the container on every build, including after a
            // refresh reset.
            var itemEdit = DependencyLocatorBase.DependencyContainer.Resolve<ItemEditViewModel>();
            itemEdit.ParentViewModel = vm;

            ApplyViewParams(vm, itemEdit);

            // Assigned before InitializeAsync so the parent already exposes the editor while it loads.
            vm.ItemEdit = itemEdit;
            await itemEdit.InitializeAsync();
            // The editor's id after loading is copied back. A new item keeps a null Id and IsNew
            // is true, while an existing item with Id 42 gets IsNew false.
            vm.Id = itemEdit.Id;
            vm.IsNew = vm.Id == null;

            vm.RaisePropertyChanged(() => vm.ItemEdit);
        }

        private static void ApplyViewParams(ItemViewModel vm, ItemEditViewModel itemEdit)
        {
            itemEdit.Id = vm.Id;
            itemEdit.OriginalId = vm.OriginalId;
            itemEdit.IsCopyItem = vm.IsCopyItem;
            itemEdit.ItemInputModel = vm.ItemInputModel;
            itemEdit.RequestedItemType = vm.RequestedItemType;
            // A copy model is passed only for a new item. When an id is set, the editor receives
            // null instead.
            itemEdit.CopyModel = vm.Id != null ? null : vm.CopyModel;
        }

        private async Task InitExpenseTemplates(ItemViewModel vm)
        {
            // Expense templates need a saved item. For a new item Id has no value, so this tab
            // stays null.
            if (vm.ExpenseTemplateList != null || !vm.Id.HasValue)
            {
                return;
            }

            var list = DependencyLocatorBase.DependencyContainer.Resolve<ExpenseTemplateListViewModel>();
            // The list is restricted to the single current item id.
            list.ItemIds = [vm.Id];
            vm.ExpenseTemplateList = list;
            await list.Initialize();

            // Assigned before Initialize so the parent exposes the list while it loads. The
            // notification is raised for CanShowExpenseTemplates rather than for the list
            // property.
            vm.RaisePropertyChanged(() => vm.CanShowExpenseTemplates);
        }

        private async Task InitItemVariations(ItemViewModel vm)
        {
            if (vm.ItemVariations != null)
            {
                return;
            }

            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemVariationsEditViewModel>();
            viewModel.ParentViewModel = vm;
            // Assigned before Initialize, in the same way as the editor, so the parent exposes it
            // while it loads.
            vm.ItemVariations = viewModel;

            await viewModel.Initialize();

            vm.RaisePropertyChanged(() => vm.ItemVariations);
        }
    }
}
