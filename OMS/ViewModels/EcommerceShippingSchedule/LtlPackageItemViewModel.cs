/*
 * Represents one line of an LTL package: the ship order item chosen and its quantity per package.
 * It reaches the package through ParentViewModel and the package's own parent for every package
 * and every labelled package. ItemQty validation adds this item's quantity over all package lines,
 * each multiplied by its package count. That total is compared with the item's Qty minus what
 * labelled packages already hold. Since each line's limit depends on the others, changing the item
 * or quantity revalidates every sibling line and has the package recalculate its weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    public class LtlPackageItemViewModel : ValidationViewModel
    {
        #region Fields

        private WeakReferenceEx<LtlPackageViewModel> _parentViewModel;

        private IList<ECommerceShipOrderItemDto> _shipOrderItems;

        private ECommerceShipOrderItemDto _selectedItem;

        private decimal? _itemQty;

        #endregion

        #region Constructors

        public LtlPackageItemViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each access builds a new list; the result is null when either parent level is missing.
        /// </summary>
        public IList<LtlPackageViewModel> AllParentShipOrderItemPackages
        {
            get => ParentViewModel?.ParentViewModel?.ShipOrderItemPackages?.ToList();
        }

        public IList<ECommerceSendToPickPackageDto> AllParentShipOrderItemPackagesWithLabel
        {
            get => ParentViewModel?.ParentViewModel?.PackagesWithLabel?.ToList();
        }

        public  IList<LtlPackageItemViewModel> AllParentShipOrderItemPackageItems
        {
            get => AllParentShipOrderItemPackages?
                .SelectMany(x => x.ShipOrderItemPackageItems)
                .ToList();
        }

        public LtlPackageViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        public IList<ECommerceShipOrderItemDto> ShipOrderItems
        {
            get => _shipOrderItems;
            set => SetProperty(() => ShipOrderItems, ref _shipOrderItems, value);
        }

        [RequiredRule(ErrorMessage = "Item Missing")]
        public ECommerceShipOrderItemDto SelectedItem
        {
            get => _selectedItem;
            // QtyChanged runs only when SetProperty reports an actual change, so setting the same
            // item again does nothing.
            set { if (SetProperty(() => SelectedItem, ref _selectedItem, value)) QtyChanged(); }
        }

        public string QtyWarningMessage
        {
            // Shows the quantity still open. For example, an item Qty of 10 with 4 already in
            // labelled packages reads "qty is 6", in QtyShortStringFormat.
            get => $"{SelectedItem?.Name} qty is " + 
                   $"{string.Format(RoundConstants.QtyShortStringFormat, (SelectedItem?.Qty ?? 0) - GetPackageItemsWithLabelQty(SelectedItem?.Id))}";
        }

        public string QtyErrorMessage
        {
            get => $"Qty per package should not be more than " +
                   $"{string.Format(RoundConstants.QtyShortStringFormat, (SelectedItem?.Qty ?? 0) - GetPackageItemsWithLabelQty(SelectedItem?.Id))}";
        }

        /// <summary>
        /// True when ValidateQty(false) fails: the item is partly but not fully allocated, or the
        /// parent chain is missing.
        /// </summary>
        public bool ShowWarningQty
        {
            get => !ValidateQty(false);
        }

        [RequiredRule(ErrorMessage = "Items Qty Missing", Order = 0)]
        [NotZeroQtyRule(Order = 1)]
        [NotNegativeRule(Order = 2)]
        [ActionRule(Action = nameof(RevalidateQty), ErrorMessageProperty = nameof(QtyErrorMessage), Order = 3)]
        public decimal? ItemQty
        {
            get => _itemQty;
            set { if (SetProperty(() => ItemQty, ref _itemQty, value)) QtyChanged(); }
        }

        public decimal? TotalItemQty
        {
            // For example, 3 per package with a PackageQty of 4 gives 12; a missing qty on either
            // side gives null.
            get => ItemQty.HasValue && ParentViewModel?.PackageQty.HasValue == true ?
                ItemQty * ParentViewModel.PackageQty : null;
        }

        public bool IsValid => !HasErrors && !HasUnhandledErrors;

        #endregion

        #region Methods

        /// <summary>
        /// Validates this line first, then its siblings, whose limits depend on this line's
        /// quantity.
        /// </summary>
        public void Revalidate()
        {
            Validate();
            RevalidateShipOrderItemPackageItems();
            RaiseErrorsChanged();
        }

        /// <summary>
        /// A line's item or qty per package changes what the lines of that item may hold and the
        /// package's weight.
        /// </summary>
        private void QtyChanged()
        {
            RaiseQtyChanged();
            RevalidateShipOrderItemPackageItems();
            ParentViewModel?.RecalculateWeight();
        }

        public void RaiseQtyChanged()
        {
            RaisePropertyChanged(() => TotalItemQty);
            RaiseParentsCanExecuteChanged();
            RaisePropertyChanged(() => ShowWarningQty);
        }

        public void RevalidateShipOrderItemPackageItems()
        {
            if (AllParentShipOrderItemPackageItems != null)
            {
                // Skips this line and snapshots the rest with ToList before validating each one.
                foreach (var packageItem in AllParentShipOrderItemPackageItems.Where(x => x != this).ToList())
                {
                    packageItem.Validate();
                    packageItem.RaiseErrorsChanged();
                }
            }
        }

        private void RaiseParentsCanExecuteChanged()
        {
            ParentViewModel?.RaiseCanExecuteChanged();
            ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged();
        }
        private void RaiseParentsErrorsChanged()
        {
            ParentViewModel?.RaiseErrorsChanged();
            ParentViewModel?.ParentViewModel?.RaiseErrorsChanged();
        }

        private bool RevalidateQty()
        {
            return ValidateQty(true);
        }

        private bool ValidateQty(bool isValidator)
        {
            if (ParentViewModel?.ParentViewModel == null || ParentViewModel?.ShipOrderItemPackageItems == null)
            {
                return false;
            }

            if (SelectedItem == null)
            {
                return true;
            }

            // This total includes this line. For example, 3 per package × 2 plus 4 × 1 gives 10.
            // Sum skips a null product, so a null ItemQty or PackageQty drops that package from
            // the total.
            var totalAddedQty = AllParentShipOrderItemPackages?.Sum(package =>
                package.ShipOrderItemPackageItems.Where(packageItem =>
                        packageItem.SelectedItem?.Id == SelectedItem?.Id)
                    .Sum(packageItem => packageItem.ItemQty) * package.PackageQty);
            var maxValue = SelectedItem?.Qty;

            // Quantity already in labelled packages is subtracted only when labelled packages
            // exist; otherwise the limit is the item's Qty.
            if (AllParentShipOrderItemPackagesWithLabel?.Count > 0)
            {
                var packageItemQtyWithLabel = GetPackageItemsWithLabelQty(SelectedItem?.Id);

                maxValue = (maxValue ?? 0) - packageItemQtyWithLabel;
            }

            // With a limit of 10, a total of 12 fails validation, 6 only shows the warning, and 10
            // passes both. A null on either side makes the comparisons false, so the validator
            // passes.
            return isValidator ?
                !(totalAddedQty > maxValue)
                :
                !(totalAddedQty < maxValue && totalAddedQty > 0);
        }

        /// <summary>
        /// Each matching item's quantity is multiplied by its package's PackageCount; two units in
        /// a package counted 3 times give 6. Items with no Item match only a null itemId, and the
        /// result is 0 when no labelled list is reachable.
        /// </summary>
        private decimal GetPackageItemsWithLabelQty(long? itemId)
        {
            return AllParentShipOrderItemPackagesWithLabel?.Sum(package =>
                package.Items.Where(packageItem =>
                        packageItem.Item is null ? itemId is null : packageItem.Item.Id == itemId)
                    .Sum(packageItem => packageItem.Qty) * package.PackageCount) ?? 0;
        }
        #endregion
    }
}
