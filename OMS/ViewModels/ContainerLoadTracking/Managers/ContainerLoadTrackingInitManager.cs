/*
 * Fills a ContainerLoadTrackingViewModel for editing. Initialize must run first to bind the view
 * model, and InitSlt then reads it back. InitSlt reads the company settings and sets up the
 * transaction panel. It then loads an existing load order by id, or initializes a new one from the
 * input parameters. The model's items and expenses are wrapped in row view models and padded with
 * empty rows up to EmptyItemsCount, then given filtered collection views. Finally it checks number
 * uniqueness, decides whether updates are allowed, and initializes attachments and custom fields.
 * It returns true when it finishes; there is no exception handling, so a failing service call
 * propagates to the caller.
 */
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Models.Shared.ContainerLoadOrder.Params;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.ContainerLoadTracking.Edit;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.TransactionPanel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base.Security;

namespace OMS.ViewModels.ContainerLoadTracking.Managers
{
    /// <summary>
    /// Менеджер инициализации ContainerLoadTrackingViewModel
    /// </summary>
    public class ContainerLoadTrackingInitManager : BaseViewModelManager<ContainerLoadTrackingViewModel>
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ContainerLoadOrderService _containerLoadOrderService;
        private readonly WarehouseService _warehouseService;
        private readonly SecurityManager _securityManager;
        
        public ContainerLoadTrackingInitManager(
            CompanySettingsProvider companySettingsProvider,
            ContainerLoadOrderService containerLoadOrderService,
            WarehouseService warehouseService,
            SecurityManager securityManager)
        {
            _companySettingsProvider = companySettingsProvider;
            _containerLoadOrderService = containerLoadOrderService;
            _warehouseService = warehouseService;
            _securityManager = securityManager;
        }
        
        public void Initialize(ContainerLoadTrackingViewModel vm)
        {
            // Stores the view model that InitSlt later fetches with GetViewModel.
            SetViewModel(vm);
        }
        
        public async Task<bool> InitSlt(long? id, InitContainerLoadTrackingParamModel inputParameter)
        {
            ContainerLoadTrackingViewModel vm = GetViewModel();
            // Settings are read once here and copied into the view model's flags below.
            CompanySettingsDto settings = await _companySettingsProvider.Get();
            
            // A fresh panel is resolved and its parent and page type are set before it is
            // initialized. CanUseUserTasks is set only after initialization.
            vm.TransactionPanel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionPanelViewModel>();
            vm.TransactionPanel.ParentViewModel = vm;
            vm.TransactionPanel.PageType = PageType.CltAdd;
            await vm.TransactionPanel.Initialize();
            vm.TransactionPanel.CanUseUserTasks = true;
            
            vm.UseCartons = settings.VendorUseCartons;
            vm.UsePallets = settings.VendorUsePallets;
            vm.AutomaticallyRoundUpQty = settings.AutomaticallyRoundUpQty;
            vm.SltAutoFillShipQty = settings.SltAutoFillShipQty;
            // These placeholders are replaced later with the filled collections, all at once.
            vm.Items = new OMS.Utils.ObservableRangeCollection<ContainerLoadTrackingItemViewModel>();
            vm.Expenses = new OMS.Utils.ObservableRangeCollection<ContainerLoadTrackingExpenseViewModel>();
            vm.ForwarderTypeId = settings.ForwarderVendorTypeId;
            // No id means a new load order. A null inputParameter becomes a default one with an
            // empty PurchaseOrderIds list.
            if (!id.HasValue)
            {
                vm.Model = await _containerLoadOrderService.InitNew(inputParameter ?? new InitContainerLoadTrackingParamModel {PurchaseOrderIds = new List<long>()});
            }
            else
            {
                // Only an existing order gives the panel a vendor and parent id. For a new order,
                // both stay unset.
                vm.Model = await _containerLoadOrderService.Load(id.Value);
                vm.TransactionPanel.VendorId = vm.Model.Vendor?.Id;
                vm.TransactionPanel.ParentId = vm.Model.Id;
            }

            // The title is the order number, or the enum's name for ContainerLoadOrder when the
            // number is blank.
            string name = string.IsNullOrWhiteSpace(vm.Number)
                ? BusinessObjectType.ContainerLoadOrder.GetEnumName()
                : vm.Number;
            vm.ChangeTitle(name);

            // The user's default warehouse is used only when the model has no warehouse.
            if (vm.Warehouse is null)
            {
                WarehouseDto warehouse = await _warehouseService.GetDefaultByUser();
                vm.Warehouse = warehouse;
            }

            vm.DoNotRecalculateQtyAfterUnitPerCaseUpdated =
                settings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
            vm.LinkItemDescriptionToVendor = settings.LinkItemDescriptionToVendor;
            vm.AutomateLinkingItemDescriptionToVendor = settings.AutomateLinkingItemDescriptionToVendor;
            // Preset to true. ValidateNumberUnique rechecks it after the rows are built.
            vm.IsNumberUnique = true;

            List<ContainerLoadTrackingItemViewModel> items = new List<ContainerLoadTrackingItemViewModel>();
            // A null or empty item list skips straight to padding.
            if (vm.Model.Items?.Count > 0)
            {
                foreach (ContainerLoadTrackingItemModel item in vm.Model.Items)
                {
                    ContainerLoadTrackingItemViewModel itemVm =
                        DependencyLocatorBase.Resolve<ContainerLoadTrackingItemViewModel>();
                        
                    itemVm.Model = item;
                    itemVm.IsEmptyItem = false;
                    itemVm.ParentViewModel = vm;
                    // An item with no Item reference is treated as not a header.
                    itemVm.IsHeader = item.Item?.IsHeader ?? false;
                    await itemVm.Initialize();
                    itemVm.TryCreateDescriptions();
                    itemVm.TryCreateNotes(new List<Domain.Models.Note.OrderNoteModel>()); 
                       
                    // Ship quantity is prefilled with the remaining quantity only when the setting
                    // is on and input parameters were given.
                    if (vm.SltAutoFillShipQty && inputParameter != null)
                    {
                        itemVm.CltQty = itemVm.RemainingQty;
                    }

                    items.Add(itemVm);
                }
            }
            // Pads with blank rows up to EmptyItemsCount. For example, 3 real items and a count of
            // 10 give 7 blank rows; with 10 or more real items, none are added.
            for (int i = items.Count; i < vm.EmptyItemsCount; i++)
            {
                var itemVm = DependencyLocatorBase.Resolve<ContainerLoadTrackingItemViewModel>();
                itemVm.ParentViewModel = vm;
                await itemVm.Initialize();
                items.Add(itemVm);
            }

            List<ContainerLoadTrackingExpenseViewModel> expenses = new List<ContainerLoadTrackingExpenseViewModel>();
            if (vm.Model.Expenses?.Count > 0)
            {
                foreach (ContainerLoadTrackingExpenseModel expense in vm.Model.Expenses)
                {
                    ContainerLoadTrackingExpenseViewModel itemVm =
                        DependencyLocatorBase.Resolve<ContainerLoadTrackingExpenseViewModel>();
                    itemVm.Model = expense;
                    itemVm.IsEmptyItem = false;
                    itemVm.ParentViewModel = vm;
                    await itemVm.Initialize();
                    expenses.Add(itemVm);
                }
            }
            for (int i = expenses.Count; i < vm.EmptyItemsCount; i++)
            {
                // Blank expense rows come from AddNewEmptyExpense with false rather than being
                // resolved directly as item rows are.
                ContainerLoadTrackingExpenseViewModel expense = vm.AddNewEmptyExpense(false);
                expenses.Add(expense);
            }

            vm.Items = new OMS.Utils.ObservableRangeCollection<ContainerLoadTrackingItemViewModel>(items);
            vm.Expenses = new OMS.Utils.ObservableRangeCollection<ContainerLoadTrackingExpenseViewModel>(expenses);

            // Runs after Items is assigned, so custom order data is mapped onto the final rows.
            CustomOrderDataManager.MapCustomOrderDataToViewModel(vm, vm.Items);
            // Copies the model's notes, or starts an empty collection when the model has none.
            vm.Notes =
                new System.Collections.ObjectModel.ObservableCollection<Domain.Models.Note.OrderNoteModel>(
                    vm.Model.Notes ?? new System.Collections.ObjectModel.ObservableCollection<Domain.Models.Note.OrderNoteModel>());

            // Blank rows are excluded from the counts. Two items and no expenses select the items
            // radio button, while no items and three expenses select the expenses one. Any other
            // mix checks the items button and leaves the expenses button as it was.
            int itemsCount = vm.Items.Count(x => !x.IsEmptyItem);
            int expensesCount = vm.Expenses.Count(x => !x.IsEmptyItem);
            if (itemsCount > 0 && expensesCount == 0)
            {
                vm.ItemsRadioButtonIsChecked = true;
                vm.ExpensesRadioButtonIsChecked = false;
            }
            else if (itemsCount == 0 && expensesCount > 0)
            {
                vm.ItemsRadioButtonIsChecked = false;
                vm.ExpensesRadioButtonIsChecked = true;
            }
            else
            {
                vm.ItemsRadioButtonIsChecked = true;
            }

            // The default views are taken from the new collections, so they must be built after
            // the replacement above. The counts are updated once the filters are attached.
            vm.ItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(vm.Items);
            vm.ItemsView.Filter = vm.FilterItems;
            vm.ExpensesView = System.Windows.Data.CollectionViewSource.GetDefaultView(vm.Expenses);
            vm.ExpensesView.Filter = vm.FilterExpenses;
            vm.UpdateCounts();

            await vm.ValidateNumberUnique();

            // Updates are allowed only when the status is not PricedOut and the current user has
            // the CLTUpdate role. A missing manager, user or role list yields false.
            vm.IsAllowUpdate = vm.Status != ContainerLoadOrderStatus.PricedOut
                               && _securityManager?.CurrentUser?.Roles?.Contains(Shared.Common.Enums.UserRoles.CLTUpdate) == true;

            await vm.TransactionPanel.RefreshDataAsync(true);

            vm.AttachFilesList.StorageSourceType = StorageSourceType.ShipmentLoadTracking;
            // For a new order the id is null, so the attachment list gets no source id.
            vm.AttachFilesList.SourceId = id;
            await vm.AttachFilesList.Initialize();

            vm.UpdateTotal();
            vm.RaiseCanExecuteChanged();
            vm.RaisePropertyChanged(() => vm.UsePallets);
            await vm.InitCustomDictionaries();
            await vm.InitCustomFields();

            // Related purchases are checked only when input parameters were supplied.
            if (inputParameter != null)
            {
                await vm.CheckRelatedPurchases(null);
            }

            return true;
        }
    }
}
