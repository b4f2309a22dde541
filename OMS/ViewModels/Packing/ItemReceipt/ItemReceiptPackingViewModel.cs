/*
 * Adapts the shared packing screen to an item receipt. It turns off task creation and reset,
 * allows splitting, and takes the warehouse from the parent receipt. Packing search and creation
 * are limited to the carrier pallet TI type. New packing items start with no quantity and a fresh
 * identifier, and they copy the packing's expiration date when it is a TI packing.
 * PushItemsToParent and SetOrderItemViewModel dereference ParentViewModel, so the parent receipt
 * must be assigned before they run.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Models.Shared.Packing;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ItemReceipt.Edit;
using System.Linq;

namespace OMS.ViewModels.Packing.ItemReceipt
{
    public class ItemReceiptPackingViewModel : PackingViewModel
    {
        #region Variables

        private WeakReferenceEx<ItemReceiptViewModel> _parentViewModel;

        #endregion Variables

        #region Constructor

        public ItemReceiptPackingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, FreightPackingService freightPackingService, NavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger, freightPackingService, navigationExplorer)
        {
        }

        #endregion Constructor

        #region Public Properties

        public ItemReceiptViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        #endregion Public Properties

        #region Overrides

        public override bool CanCreateTask => false;
        public override bool CanReset => false;
        public override bool CanSplitItem => true;
        /// <summary>
        /// Null when no parent has been set or the parent has no warehouse.
        /// </summary>
        public override long? WarehouseId => ParentViewModel?.Warehouse?.Id;

        protected override PackingItemBase CreateModel(FreightPackingDto freightPacking)
        {
            var newItem = new ItemReceiptPackingItemDto
            {
                FreightPacking = freightPacking,
                Qty = null,
                UniqueIdentifier = System.Guid.NewGuid()
            };

            // The expiration date is copied only for TI packings that have one; other items keep
            // their default expiration date.
            if (newItem.FreightPacking.Type == FreightPackingType.CarrierPalletTi)
            {
                if (newItem.FreightPacking.ExpirationDate.HasValue)
                {
                    newItem.ExpirationDate = newItem.FreightPacking.ExpirationDate;
                }
            }

            return newItem;
        }

        protected override void PushItemsToParent()
        {
            // Without items the parent keeps its current packing list rather than being cleared.
            if (Items == null)
            {
                return;
            }

            // Cast throws InvalidCastException unless every model is an ItemReceiptPackingItemDto,
            // which is the type CreateModel produces.
            ParentViewModel.PackingItems = Items.Select(x => x.Model).Cast<ItemReceiptPackingItemDto>().ToList();
        }

        protected override void SetOrderItemViewModel(PackingItemViewModel viewModel)
        {
            // A saved receipt line is matched by its database id, and an unsaved one by its unique
            // identifier. If neither is set, OrderItem is left unchanged. First throws when no
            // line in the parent matches.
            if (viewModel.Model.OrderItemId != null)
            {
                viewModel.OrderItem = ParentViewModel.Items.First(x => x.Model.Id == viewModel.Model.OrderItemId);
            }
            else if (viewModel.Model.OrderItemUniqueIdentifier != System.Guid.Empty)
            {
                viewModel.OrderItem = ParentViewModel.Items.First(x => x.Model.UniqueIdentifier == viewModel.Model.OrderItemUniqueIdentifier);
            }
        }

        protected override FreightPackingFilter CreatePackingFilter(Domain.Models.Filter.SearchFilterModel filter)
        {
            var value = base.CreatePackingFilter(filter);
            // Whatever types the base filter set are replaced, so searches return TI packings
            // only.
            value.Types = new[]
                      {
            FreightPackingType.CarrierPalletTi //TI only
        };

            return value;
        }

        protected override void AddNewFreightPacking(string name)
        {
            // The TI type is stored under InputParameter before the base call, so the creation
            // flow runs with it present in ViewParams.
            ViewParams["InputParameter"] = FreightPackingType.CarrierPalletTi;
            base.AddNewFreightPacking(name);
        }

        #endregion Overrides
    }
}
