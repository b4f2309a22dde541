/*
 * Builds the starting state of the credit memo edit screen. Initialize loads the side panels, the
 * brand and category lists and the company settings, then has the init manager fill the model for
 * Id. It finally records the model and the item-bearing lines as the baseline. View-model
 * notifications stay suppressed from the start of Initialize until the panels and init manager are
 * done.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel> ,IDiscountableOrderModel,IHandleEscOrder,IAskAndQuickSaveViewModel<CustomerCreditModel>
    {


        /// <summary>
        /// Sets up the credit memo screen; the order matters because the starting snapshot at the
        /// end has to be taken after every loader has filled the model, otherwise loading would
        /// count as an unsaved change.
        /// </summary>
        /// <summary>
        /// Loads the brand and category lists the lines choose from.
        /// </summary>
        private async Task ItemRelatedList()
        {
            // The two awaits run in sequence, and each one assigns a new collection instance
            // rather than refilling the existing one.
            Brands = new System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Dictionaries.Brand.BrandDto>(await _brandService.GetAll());
            Categories = new System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto>(await _categoryService.GetAllShort());
        }

        public override async Task<bool> Initialize()
        {

            // This is released further down only after loading finishes; an exception before that
            // point skips the release.
            _suppressViewModelManager.AddSuppressedViewModel(this);

           await CustomerQuickViewDetailedPanel.Initialize();

           await ItemQuickViewDetailedPanel.Initialize();

           await ItemRelatedList();

           _settings = await _companySettingsProvider.Get();
           CustomerCreditSalesRepIsMandatory = _settings.CustomerCreditSalesRepIsMandatory;

           RaisePropertyChanged(()=>SalesRepresentative);

           // The settings say what to show, while these flags store the inverse, so a true setting
           // means that store type is not excluded.
           ExcludeWarehouseTypeStores = !_settings.ShowWarehouseTypeStoreInStoreDropdown;
           ExcludeSalesTypeInAllocationStores = !_settings.ShowSalesTypeStoreInAllocationStoreDropdown;

            // The lines and explicit selection are reset before the init manager fills them, so a
            // repeated Initialize starts empty.
            OrderItems = new();
           _explicitlySelectedOrderItem = null;

            DynamicDictionaryDto areaDictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);
            // A null dictionary or item list makes this comparison false, so the area stays hidden
            // unless at least one item exists.
            if (areaDictionary?.Items?.Count > 0)
            {
                ShowArea = true;
                AreaDictionaryName = areaDictionary.Name;
            }

            await _customerCreditInitManager.Init(this, Id);

            TagAttention.PopulateInlineAssignmentSelections();

            await InvoiceItemHistoryDetailedPanelViewModel.Initialize();
            await PriceHistoryDetailedPanelViewModel.Initialize();
            CostSourceSelectionPanel = _costSourceSelectionViewModel;
            CostSourceSelectionPanel.ParentViewModel = this;

            RaisePropertiesChanged();
            ColumnSelector.Refresh();

            _suppressViewModelManager.ReleaseSuppressedViewModels();

            _initModel = Model;

            // Only lines with an ItemId go into the item baseline; blank lines are left out.
            var itemsToCreate = OrderItems.Where(x => x.ItemId.HasValue).ToList();
            _initItemModels = GetItems(itemsToCreate);

            TransactionPanel.NeedToShowOrderTotalValidation = true;
            // Zero counts as valid; only a negative total, such as -5, fails.
            TransactionPanel.OrderTotalValid = Total >= 0;
            RaisePropertyChanged(() => TransactionPanel.NeedToShowOrderTotalValidation);
            RaisePropertyChanged(() => TransactionPanel.OrderTotalValid);

            // Forget lets Initialize return without waiting, so task counts may arrive after the
            // screen is ready.
            UserTasks.LoadUserTaskCounts().Forget();

            return true;
        }
    }
}
