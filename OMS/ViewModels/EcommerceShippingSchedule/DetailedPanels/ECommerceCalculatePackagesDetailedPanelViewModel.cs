/*
 * Builds a two-level view model tree for one package calculation: the package view model wraps a
 * package DTO and, in Initialize, creates one item view model per DTO item. Each child is resolved
 * from the dependency container, linked back to its package and given its DTO before its own
 * Initialize runs. OverStock and Items are computed only inside Initialize, so they are unset
 * until it has finished. Parent links go through WeakReferenceEx wrappers, which are replaced on
 * every set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;

public class ECommerceCalculatePackagesDetailedPanelPackageItemViewModel : EditViewModel<ECommerceOrderPackageCalculationInfoItemDto>
{
    /// <summary>
    /// Stays null until ParentViewModel is assigned, so the getter returns null through the
    /// null-conditional.
    /// </summary>
    private WeakReferenceEx<ECommerceCalculatePackagesDetailedPanelPackageViewModel> _parentViewModel;

    public ECommerceCalculatePackagesDetailedPanelPackageItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public ECommerceCalculatePackagesDetailedPanelPackageViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public long? Id => Model.Id;
    public string Name => Model.Name;
    public string Description => Model.Description;
    public decimal? TotalQty => Model.TotalQty;
}

public class ECommerceCalculatePackagesDetailedPanelPackageViewModel : EditViewModel<ECommerceOrderPackageCalculationInfoDto>
{
    private WeakReferenceEx<ECommerceCalculatePackagesDetailedPanelViewModel> _parentViewModel;
    private ObservableRangeCollection<ECommerceCalculatePackagesDetailedPanelPackageItemViewModel> _items;
    /// <summary>
    /// Written only in Initialize, and the private setters only assign the fields, so readers
    /// should wait until Initialize completes.
    /// </summary>
    private bool _overStock;

    public ECommerceCalculatePackagesDetailedPanelPackageViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public ECommerceCalculatePackagesDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public long? Id => Model.Id;
    public string PackagingName => Model.PackagingName;
    public decimal? PackageQty => Model.PackageQty;
    public decimal? InStock => Model.InStock;
    public int? PackageType => Model.PackageType;

    public bool OverStock
    {
        get => _overStock;
        private set => _overStock = value;
    }

    public ObservableRangeCollection<ECommerceCalculatePackagesDetailedPanelPackageItemViewModel> Items
    {
        get => _items;
        private set => _items = value;
    }

    public async override Task Initialize()
    {
        await base.Initialize();

        var packageQty = PackageQty;
        var inStock = InStock;
        // A lifted comparison on nullable decimals is already false when either side is null, so
        // the flag is true only when both values are known and the quantity exceeds stock: 5
        // against 3 gives true, and 5 against null gives false.
        OverStock = packageQty > inStock && packageQty != null && inStock != null;

        var itemsList = new List<ECommerceCalculatePackagesDetailedPanelPackageItemViewModel>();
        // Model.Items must not be null, because foreach over a null collection throws.
        foreach (var package in Model.Items)
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ECommerceCalculatePackagesDetailedPanelPackageItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Model = package;
            await viewModel.Initialize();
            itemsList.Add(viewModel);
        }
        // The collection is built once all children are initialized and replaces any earlier list,
        // so a repeated Initialize rebuilds the whole set.
        Items = new ObservableRangeCollection<ECommerceCalculatePackagesDetailedPanelPackageItemViewModel>(itemsList);
    }
}
