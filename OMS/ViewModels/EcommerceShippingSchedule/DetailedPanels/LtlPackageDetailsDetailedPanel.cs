/*
 * Edits the LTL packages of one label line before they are written back to it. InitData takes the
 * line, keeps its packages that have no label as editable package view models, and keeps the
 * labelled ones in PackagesWithLabel. The commands then add, remove, expand or allocate packages,
 * and Apply turns them back into DTOs on the line. AddItem and GetInvalidPackages both build a
 * running total per ship order item: the labelled packages' TotalQty plus each editable line's
 * ItemQty times its PackageQty, which they compare with the item's ordered Qty. InitData must run
 * first, since the commands and InitPackages read the stored line (_item).
 */
namespace OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using MoreLinq;
    using OMS.ECommerce.Models.EcommerceShippingSchedule;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Item.Packaging;
    using OMS.Models.Shared.Packing;
    using OMS.Remote.Services.ECommerce;
    using OMS.Shared.Common.Managers.Weight.Interfaces;
    using OMS.UserControls.EcommerceShippingSchedule;
    using OMS.Utils.Helpers.Messenger;
    using OMS.View.Core.Controls.Dialog;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Locators;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;

    public partial class LtlPackageDetailsDetailedPanel : DetailedPanelViewModel<CreateLtlLabelItemViewModel>
    {
        // Parameter
        private CreateLtlLabelItemViewModel _item;

        // Services
        private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;

        // Managers
        private readonly IWeightManager _weightManager;

        /// <summary>
        /// The weight manager converts between a total weight and pound/ounce parts; the service
        /// builds packages from the allocation dialog's result.
        /// </summary>
        public LtlPackageDetailsDetailedPanel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, IWeightManager weightManager, EcommerceShippingScheduleService ecommerceShippingScheduleService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _weightManager = weightManager;
            _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
        }

        /// <summary>
        /// Adds a package with a quantity of one, prefilled with every ship order item quantity
        /// that is not yet packed.
        /// </summary>
        public DelegateCommand AddPackageCommand => GetCommand(() => AddPackageCommand, AddItem);

        public DelegateCommand AllocatePackagesCommand => GetCommand(() => AllocatePackagesCommand, AllocatePackages);

        public DelegateCommand ExpandAllCommand => GetCommand(() => ExpandAllCommand, () =>
        {
            // The null-conditional makes this do nothing before any packages are loaded.
            ShipOrderItemPackages?.ForEach(x =>
            {
                x.IsExpanded = true;
            });
        });

        public DelegateCommand CollapseAllCommand => GetCommand(() => CollapseAllCommand, () =>
        {
            ShipOrderItemPackages?.ForEach(x =>
            {
                x.IsExpanded = false;
            });
        });

        /// <summary>
        /// The command parameter is the package view model to remove.
        /// </summary>
        public DelegateCommand RemovePackageCommand => GetCommand<DelegateCommand, LtlPackageViewModel>(() => RemovePackageCommand, RemoveItem);

        /// <summary>
        /// Enabled only while CanApplyResult holds; AddItem and RemoveItem call
        /// RaiseCanExecuteChanged so the button follows the package count.
        /// </summary>
        public DelegateCommand ApplyCommand => GetCommand(() => ApplyCommand, ApplyResult, CanApplyResult);

        // Data
        private ObservableCollection<LtlPackageViewModel> _shipOrderItemPackages;

        public ObservableCollection<LtlPackageViewModel> ShipOrderItemPackages { get => _shipOrderItemPackages; private set { _shipOrderItemPackages = value; RaisePropertyChanged(() => ShipOrderItemPackages); } }

        /// <summary>
        /// Packages of the line that already have a label; they are not editable, but their items'
        /// TotalQty counts toward each item's total.
        /// </summary>
        private IList<ECommerceSendToPickPackageDto> _packagesWithLabel;

        public IList<ECommerceSendToPickPackageDto> PackagesWithLabel { get => _packagesWithLabel; private set { _packagesWithLabel = value; RaisePropertyChanged(() => PackagesWithLabel); } }

        public IList<ECommerceShipOrderItemDto> ShipOrderItems { get; set; }

        /// <summary>
        /// Recomputed by ValidateItems; holds the ship order items that no package line selects.
        /// </summary>
        public ECommerceShipOrderItemDto[] UnusedShipOrderItems { get; private set; }

        public string FirstUnUsedShipOrderItemName => UnusedShipOrderItems?.FirstOrDefault()?.Name;

        /// <summary>
        /// A null PackageQty counts as zero, e.g. quantities 2, null and 3 give 5. It is computed,
        /// so callers raise its change after editing packages.
        /// </summary>
        public decimal LabelsCount => ShipOrderItemPackages?.Sum(x => x.PackageQty ?? 0) ?? 0;

        public decimal? TotalOrderWeight { get; set; }

        /// <summary>
        /// Computed from the packages, so it notifies bindings only when RaiseQtyChanged raises it.
        /// </summary>
        public bool ShowWarningQty => ShipOrderItemPackages?.Any(x => x.ShowWarningQty) ?? false;

        public void RaiseQtyChanged()
        {
            RaisePropertyChanged(() => ShowWarningQty, false, true);
        }

        /// <summary>
        /// Collects the ids of the items selected on every package line and keeps the ship order
        /// items whose id is not among them. Example: items with ids 1, 2 and 3, with lines
        /// selecting 1 and 3, leave only item 2 unused. Every ship order item is expected to have
        /// an id here.
        /// </summary>
        public void ValidateItems()
        {
            var usedItemIds = ShipOrderItemPackages
                .Where(x => x.ShipOrderItemPackageItems != null)
                .SelectMany(x => x.ShipOrderItemPackageItems)
                .Where(x => x.SelectedItem?.Id != null)
                .Select(x => x.SelectedItem.Id!.Value)
                .ToList();

            UnusedShipOrderItems = ShipOrderItems.Where(x => !usedItemIds.Contains(x.Id!.Value)).ToArray();
        }

        /// <summary>
        /// The unused-item list is refreshed first, then each package revalidates itself.
        /// </summary>
        public void Revalidate()
        {
            ValidateItems();

            foreach (var item in ShipOrderItemPackages)
            {
                item.Revalidate();
            }
        }

        /// <summary>
        /// A null parameter leaves the panel as it is.
        /// </summary>
        protected override void InitData(CreateLtlLabelItemViewModel param)
        {
            if (param == null)
            {
                return;
            }

            _item = param;
            TotalOrderWeight = _item.Model.TotalOrderWeight;
            // TotalOrderWeight is a plain auto-property, so its change is raised by hand.
            RaisePropertyChanged(() => TotalOrderWeight, false, true);

            ShipOrderItems = _item.Model.ShipOrderItems;
            PackagesWithLabel = _item.PackagesWithLabel;

            // InitPackages reads _item, so it has to run after the assignment above.
            InitPackages(_item.Packages);
        }

        /// <summary>
        /// Replaces all editable packages with ones built from the DTOs, skipping any that have a
        /// label. Each package view model and each of its line view models points back to its
        /// parent through ParentViewModel.
        /// </summary>
        protected void InitPackages(IList<ECommerceSendToPickPackageDto> initPackages)
        {
            var items = new List<LtlPackageViewModel>();

            foreach (var package in initPackages.Where(x => !x.HasLabel))
            {
                var item = DependencyLocatorBase.Initialize<LtlPackageViewModel>();
                item.ParentViewModel = this;
                item.PackageTypes = _item.PackageTypes ?? new List<NameDto>();
                item.Package = package.PackageItem;
                item.PackageQty = package.PackageCount;
                // Matched by id; a type missing from the list leaves the selection null.
                item.SelectedPackageType = item.PackageTypes.FirstOrDefault(x => x?.Id == package.PackageType?.Id);
                item.CountryOfManufacture = package.CountryOfManufacture;
                item.CommodityDescription = package.CommodityDescription;
                // Commodity fields are shown only for an international service type; with no
                // service type selected they stay hidden.
                item.ShowCommodityInfo = _item.SelectedServiceType?.International ?? false;
                item.Height = package.Height;
                item.Width = package.Width;
                item.Length = package.Length;

                var sendToPackageItems = new List<LtlPackageItemViewModel>();

                foreach (var packageItem in package.Items)
                {
                    var sendPackageItem = DependencyLocatorBase.Initialize<LtlPackageItemViewModel>();

                    sendPackageItem.ParentViewModel = item;
                    sendPackageItem.ShipOrderItems = ShipOrderItems;
                    // Matched by id against ShipOrderItems; an item that is not found leaves the
                    // line with no selection.
                    sendPackageItem.SelectedItem = ShipOrderItems.FirstOrDefault(x => x.Id == packageItem.Item?.Id);
                    sendPackageItem.ItemQty = packageItem.Qty;
                    sendPackageItem.RaiseErrorsChanged();

                    sendToPackageItems.Add(sendPackageItem);
                }

                item.ShipOrderItemPackageItems = new ObservableCollection<LtlPackageItemViewModel>(sendToPackageItems);

                // With no stored total weight the package works out its own weight; otherwise the
                // total is split into pounds and ounces.
                if (!package.TotalWeight.HasValue)
                {
                    item.RecalculateWeight();
                }
                else
                {
                    _weightManager.WeightToPoundsOunces(package.TotalWeight, out var weightLbs, out var weightOz);
                    item.WeightLb = weightLbs;
                    item.WeightOz = weightOz;
                }

                item.Validate();
                item.RaiseErrorsChanged();

                items.Add(item);
            }

            // Validation runs again after the collection is assigned, when every package and line
            // exists and is reachable from this panel.
            ShipOrderItemPackages = new ObservableCollection<LtlPackageViewModel>(items);

            foreach (var item in items)
            {
                foreach (var packageItem in item.ShipOrderItemPackageItems)
                {
                    packageItem.Validate();
                }

                item.Validate();
            }

            // LabelsCount is computed, so its change is raised after the packages are replaced.
            RaisePropertyChanged(() => LabelsCount, false, true);
            ValidateItems();
        }

        protected override void ClearDataInternal()
        {
            // Reset to an empty collection rather than null, so CanApplyResult is false until new
            // data arrives.
            ShipOrderItemPackages = new ObservableCollection<LtlPackageViewModel>();
            ShipOrderItems = null;
        }

        protected override void InitModel()
        {
        }

        /// <summary>
        /// Opens the allocation dialog; a null result means it was cancelled, and nothing changes.
        /// </summary>
        private async void AllocatePackages()
        {
            var dialog = new DialogControl<CreatePackagesByCBMDto>(typeof(AllocatePackagesDialog));

            var result = await dialog.ShowDialog<object>();

            if (result == null)
            {
                return;
            }

            // Ship orders without an id are left out of the request.
            result.ShipOrderIds = _item.ShipOrders.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();

            var allocatedPackages = await _ecommerceShippingScheduleService.CreatePackagesByCbmCommand(result);

            // The service's packages replace every editable package and pass through the same
            // label filter as on load.
            InitPackages(allocatedPackages.ToList());
        }

        private bool CanApplyResult()
        {
            // Null or empty collections give false, because a null count does not compare greater
            // than zero.
            return ShipOrderItemPackages?.Count > 0;
        }

        /// <summary>
        /// Writes the edited packages back to the label line and closes the panel. While any
        /// package is invalid nothing is written and the invalid packages are expanded.
        /// </summary>
        private void ApplyResult()
        {
            // Revalidation runs first, so the check below uses current errors and the current
            // unused-item list.
            Revalidate();

            var invalidPackages = GetInvalidPackages();

            if (invalidPackages.Count > 0)
            {
                // Invalid packages are expanded to show their errors; the line is not changed and
                // the panel stays open.
                invalidPackages.ForEach(x => x.IsExpanded = true);
                return;
            }

            // The projection is deferred and only runs when the collection is built below.
            var packages = ShipOrderItemPackages.Select(package =>
            {
                // Local copies are needed because the conversion takes them by ref. Initializers
                // run in order, so WeightLb and WeightOz get the values read before the call.
                var weightLb = package.WeightLb;
                var weightOz = package.WeightOz;

                return new ECommerceSendToPickPackageDto
                {
                    PackageItem = package.Package,
                    PackageCount = package.PackageQty ?? 0,
                    PackageType = package.SelectedPackageType,
                    CountryOfManufacture = package.CountryOfManufacture,
                    CommodityDescription = package.CommodityDescription,
                    Height = package.Height,
                    Width = package.Width,
                    Length = package.Length,
                    WeightLb = weightLb,
                    WeightOz = weightOz,
                    TotalWeight = _weightManager.WeightPoundsOuncesToTotalWeight(ref weightLb, ref weightOz),
                    Items = package.ShipOrderItemPackageItems.Select(x => new ECommerceSendToPickPackageItemDto
                    {
                        Item = x.SelectedItem,
                        Qty = x.ItemQty,
                        TotalQty = x.TotalItemQty
                    }).ToList()
                };
            });

            // Replaces the line's packages, then makes the line recheck its errors before the
            // panel closes.
            _item.Packages = new ObservableCollection<ECommerceSendToPickPackageDto>(packages);
            _item.RevalidateErrors();

            ClosePanel();
        }

        /// <summary>
        /// A package is invalid if its own IsValid is false, if it has no quantity or no lines, if
        /// a line lacks an item, an item id or a quantity, or if it selects an item whose running
        /// total is over the ordered Qty. Contains checks keep each package in the list once.
        /// </summary>
        private IList<LtlPackageViewModel> GetInvalidPackages()
        {
            var invalidPackages = ShipOrderItemPackages.Where(x => !x.IsValid).ToList();

            var itemQtyByItemId = new List<NameQtyDescriptionDto>();

            if (PackagesWithLabel?.Count > 0)
            {
                foreach (var usedPackage in PackagesWithLabel)
                {
                    foreach (var usedPackageItem in usedPackage.Items)
                    {
                        // Labelled packages start the total with their TotalQty per item.
                        var nameQtyDto = itemQtyByItemId.FirstOrDefault(x => x.Id == usedPackageItem.Item.Id);

                        if (nameQtyDto != null)
                        {
                            nameQtyDto.Qty += usedPackageItem.TotalQty;
                        }
                        else
                        {
                            itemQtyByItemId.Add(new NameQtyDescriptionDto
                            {
                                Id = usedPackageItem.Item.Id,
                                Qty = usedPackageItem.TotalQty
                            });
                        }
                    }
                }
            }

            foreach (var package in ShipOrderItemPackages)
            {
                // Such a package cannot take part in the total, so it is marked invalid and
                // skipped.
                if (package.PackageQty == null || package.ShipOrderItemPackageItems == null || package.ShipOrderItemPackageItems.Count == 0)
                {
                    if (!invalidPackages.Contains(package))
                    {
                        invalidPackages.Add(package);
                    }

                    continue;
                }

                foreach (var packageItem in package.ShipOrderItemPackageItems)
                {
                    if (packageItem.SelectedItem == null || packageItem.SelectedItem.Id == null || packageItem.ItemQty == null)
                    {
                        if (!invalidPackages.Contains(package))
                        {
                            invalidPackages.Add(package);
                        }

                        continue;
                    }

                    // Units of this item across all copies of the package, e.g. 3 per package
                    // times 4 packages gives 12.
                    var qty = packageItem.ItemQty.Value * package.PackageQty.Value;

                    var id = packageItem.SelectedItem.Id.Value;

                    var nameQtyDto = itemQtyByItemId.FirstOrDefault(x => x.Id == id);

                    if (nameQtyDto != null)
                    {
                        nameQtyDto.Qty += qty;
                    }
                    else
                    {
                        itemQtyByItemId.Add(new NameQtyDescriptionDto
                        {
                            Id = id,
                            Qty = qty
                        });
                    }
                }
            }

            foreach (var shipOrderItem in ShipOrderItems)
            {
                var id = shipOrderItem.Id!.Value;

                var nameQtyDto = itemQtyByItemId.FirstOrDefault(x => x.Id == id);

                // Items at or below their ordered Qty pass, and so does an item whose Qty is null,
                // because the comparison is then false. An item with no total is not selected by
                // any line, so the lookup below finds nothing to mark. Example: ordered 10,
                // labelled 4, and 2 packages of 4 give 12, so every package holding the item is
                // marked.
                if (nameQtyDto != null && !(nameQtyDto.Qty > shipOrderItem.Qty))
                {
                    continue;
                }

                var packages = ShipOrderItemPackages
                    .Where(p => p.ShipOrderItemPackageItems.Any(y => y.SelectedItem?.Id == id))
                    .ToList();

                foreach (var package in packages)
                {
                    if (!invalidPackages.Contains(package))
                    {
                        invalidPackages.Add(package);
                    }
                }
            }

            return invalidPackages;
        }

        /// <summary>
        /// Builds one new package and fills it with the amount still missing for each ship order
        /// item.
        /// </summary>
        private void AddItem()
        {
            NameDto packageType = null;
            PackageItemDto package = null;

            if (ShipOrderItemPackages?.Count > 0)
            {
                var groupedPackages = ShipOrderItemPackages.GroupBy(x => new { PackageId = x.Package?.Id, PackageTypeId = x.SelectedPackageType?.Id });

                // Package and type are copied only when every existing package shares the same
                // pair; mixed packages leave the new one unset.
                if (groupedPackages.Count() == 1)
                {
                    var firstPackage = ShipOrderItemPackages.First();
                    package = firstPackage.Package;
                    packageType = firstPackage.SelectedPackageType;
                }
            }

            var item = DependencyLocatorBase.Initialize<LtlPackageViewModel>();
            item.ParentViewModel = this;
            item.ShipOrderItemPackageItems = new ObservableCollection<LtlPackageItemViewModel>();
            item.PackageTypes = _item.PackageTypes ?? new List<NameDto>();
            item.PackageQty = 1;

            if (package != null)
            {
                item.Package = package;
            }

            if (packageType != null)
            {
                item.SelectedPackageType = packageType;
            }
            else if (item.PackageTypes?.Count == 1)
            {
                item.SelectedPackageType = item.PackageTypes.FirstOrDefault();
            }

            var qtyByOrderItem = new List<NameQtyDescriptionDto>();

            // Builds the same per-item total as GetInvalidPackages, from labelled TotalQty and
            // existing lines.
            if (PackagesWithLabel?.Count > 0)
            {
                foreach (var usedPackage in PackagesWithLabel)
                {
                    foreach (var usedPackageItem in usedPackage.Items)
                    {
                        var dto = qtyByOrderItem.FirstOrDefault(x => x.Id == usedPackageItem.Item.Id);

                        if (dto != null)
                        {
                            dto.Qty += usedPackageItem.TotalQty;
                        }
                        else
                        {
                            qtyByOrderItem.Add(new NameQtyDescriptionDto
                            {
                                Id = usedPackageItem.Item.Id,
                                Qty = usedPackageItem.TotalQty
                            });
                        }
                    }
                }
            }

            foreach (var vm in ShipOrderItemPackages)
            {
                // Packages without lines or quantity add nothing.
                if (vm.ShipOrderItemPackageItems == null || vm.PackageQty == null)
                {
                    continue;
                }

                foreach (var packageItem in vm.ShipOrderItemPackageItems)
                {
                    if (packageItem.SelectedItem == null || packageItem.SelectedItem.Id == null)
                    {
                        continue;
                    }

                    // A null line quantity counts as zero, unlike GetInvalidPackages, which treats
                    // it as invalid.
                    var newQty = packageItem.ItemQty.GetValueOrDefault() * vm.PackageQty.Value;

                    var dto = qtyByOrderItem.FirstOrDefault(x => x.Id == packageItem.SelectedItem.Id);

                    if (dto != null)
                    {
                        dto.Qty += newQty;
                    }
                    else
                    {
                        qtyByOrderItem.Add(new NameQtyDescriptionDto
                        {
                            Id = packageItem.SelectedItem.Id,
                            Qty = newQty
                        });
                    }
                }
            }

            // Added after the totals are built, so the new, still empty package is not counted.
            ShipOrderItemPackages.Add(item);

            var modified = new Dictionary<ECommerceShipOrderItemDto, decimal>();

            foreach (var orderItem in ShipOrderItems)
            {
                var shipQty = orderItem.Qty ?? 0;

                var qty = qtyByOrderItem.FirstOrDefault(x => x.Id == orderItem.Id);

                var qtyItem = qty?.Qty ?? 0;

                // Only items that are still short get a line, e.g. ordered 10 with 7 counted gives
                // a line of 3. Items already full or over get none.
                if (qtyItem < shipQty)
                {
                    modified[orderItem] = shipQty - qtyItem;

                    if (qty != null)
                    {
                        qty.Qty = qty.Qty + (shipQty - qtyItem);
                    }
                    else
                    {
                        qtyByOrderItem.Add(new NameQtyDescriptionDto
                        {
                            Id = orderItem.Id,
                            Qty = shipQty - qtyItem
                        });
                    }
                }
            }

            foreach (var currentModified in modified)
            {
                var sendPackageItem = DependencyLocatorBase.Initialize<LtlPackageItemViewModel>();
                sendPackageItem.ParentViewModel = item;
                sendPackageItem.ShipOrderItems = ShipOrderItems;
                sendPackageItem.SelectedItem = currentModified.Key;
                sendPackageItem.ItemQty = currentModified.Value;

                item.ShipOrderItemPackageItems.Add(sendPackageItem);
                sendPackageItem.Validate();
                sendPackageItem.RaisePropertiesChanged();
            }

            // False when no line was added, so the dimensions stay unset then.
            var packageHasSingleItem = item.ShipOrderItemPackageItems?.Select(x => x.SelectedItem)?.GroupBy(x => x.Id)?.Count() == 1;

            if (packageHasSingleItem)
            {
                var shipOrderItem = item.ShipOrderItemPackageItems
                    .Select(x => x.SelectedItem)
                    .First();

                // With a single distinct item, its dimensions become the package's.
                item.Length = shipOrderItem.Length;
                item.Width = shipOrderItem.Width;
                item.Height = shipOrderItem.Height;
            }

            // The whole set has changed, so each package, the new one included, revalidates.
            foreach (var vm in ShipOrderItemPackages)
            {
                vm.Revalidate();
            }

            // Runs after the lines and dimensions are set.
            item.RecalculateWeight();

            ShipOrderItemPackages?.ForEach(x =>
            {
                x.RaiseErrorsChanged();
            });

            RaisePropertyChanged(() => LabelsCount, false, true);
            ValidateItems();

            // The first package added can enable Apply.
            RaiseCanExecuteChanged();
        }

        private void RemoveItem(LtlPackageViewModel item)
        {
            // Removing the last package disables Apply once can-execute is raised below.
            ShipOrderItemPackages.Remove(item);

            RaisePropertyChanged(() => LabelsCount, false, true);

            ShipOrderItemPackages?.ForEach(x => x.Revalidate());

            RaiseCanExecuteChanged();
            // Removed lines may leave ship order items unused, so the list is rebuilt.
            ValidateItems();
        }
    }
}
