using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.SaleOrder.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, Domain.Models.SaleOrders.SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, ISaleOrderViewModel
    {
        /// <summary>
        /// Snapshots the current values, loads the fields, and rebuilds one selector per field.
        /// </summary>
        private async Task LoadCustomFields()
        {
            // Check version to prevent race condition when multiple calls happen concurrently
            int currentVersion = Interlocked.Increment(ref _customFieldsReloadVersion);

            // Keep the values already entered for the loaded custom fields
            var currentValues = CustomFields?
                .Where(x => x.Model?.Id != null)
                .ToDictionary(x => x.Model.Id.Value, x => x.Value) ?? new Dictionary<long, string>();
            
            // A null result is treated as no fields, which leaves CustomFields as an empty
            // collection.
            var customFieldValues = await _customFieldService.LoadOrderCustomFields(Model.Id, BusinessObjectType.SaleOrder, Model.ECommerceChannelId) ?? new List<CustomFieldValueModel>();
            
            // If another call started after this one, discard the results
            if (currentVersion != _customFieldsReloadVersion)
                return;
            
            var customFieldValueModelList = new List<ICustomFieldOrderSelectorViewModel>();
            foreach (var customFieldValue in customFieldValues)
            {
                // A typed value overrides the loaded one only when the field id matches. Fields
                // without an id, or new to this reload, keep the loaded value.
                if (customFieldValue.Id.HasValue && currentValues.TryGetValue(customFieldValue.Id.Value, out var currentValue))
                    customFieldValue.Value = currentValue;

                var customFieldSelectorViewModel = DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                // The selector is registered as suppressed before its Model and ParentViewModel
                // are set, so those assignments happen while it is suppressed.
                _suppressViewModelManager.AddSuppressedViewModel(customFieldSelectorViewModel);
                customFieldSelectorViewModel.Model = customFieldValue;
                customFieldSelectorViewModel.ParentViewModel = this;
                // Initialization is not awaited, so a selector can be in CustomFields before its
                // own loading has finished.
                customFieldSelectorViewModel.Initialize().Forget();
                customFieldValueModelList.Add(customFieldSelectorViewModel);
            }

            // Replacing the whole collection only after the version check means a stale reload
            // never overwrites the selectors of a newer one.
            CustomFields = new ObservableCollection<ICustomFieldOrderSelectorViewModel>(customFieldValueModelList);
        }

        /// <summary>
        /// Custom fields depend on the order's channel, so they are loaded again for the current
        /// channel; values already entered are kept.
        /// </summary>
        public Task ReloadCustomFieldsForChannel() => LoadCustomFields();
    }
}
