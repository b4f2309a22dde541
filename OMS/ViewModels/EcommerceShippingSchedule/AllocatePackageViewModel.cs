/*
 * Dialog view model for picking a package type from a paged, name-filtered lookup, entering a
 * package count and a weight in pounds and ounces, and closing with either a package-creation
 * request or null. SearchPackages fills PackagingTypes from the item service page by page.
 * SaveDialog builds the request from whatever is selected at that moment. The save command is
 * enabled only while validation reports no errors.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Packing;
using OMS.Remote.Services.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.EcommerceShippingSchedule;

/// <summary>
/// Dialog for choosing a package type, package count and weight; Save returns a
/// CreatePackagesByCBMDto as the dialog result.
/// </summary>
public class AllocatePackageViewModel : ValidationViewModel
{
    private readonly ItemService _itemService;

    private ObservableRangeCollection<PackageItemDto> _packagingTypes;
    private PackageItemDto _selectedPackageType;
    private int? _packagesCount;
    
    private decimal? _weightLb;
    private decimal? _weightOz;
    
    public AsyncDelegateCommand<SearchFilterModel> SearchPackagesCommand => GetAsyncCommand(() => SearchPackagesCommand, SearchPackages);
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);
    
    public ObservableRangeCollection<PackageItemDto> PackagingTypes { get => _packagingTypes; private set => _packagingTypes = value; }
    public PackageItemDto SelectedPackageType { get => _selectedPackageType; set => SetProperty(() => SelectedPackageType, ref _selectedPackageType, value); }

    /// <summary>
    /// The required rule feeds the errors that CanSaveDialog checks, yet SaveDialog still falls
    /// back to a count of 1 when this is null.
    /// </summary>
    [RequiredRule]
    public int? PackagesCount { get => _packagesCount; set => SetProperty(() => PackagesCount, ref _packagesCount, value); }
    /// <summary>
    /// Both weight setters write the field directly, so no change notification or validation runs
    /// for them.
    /// </summary>
    public decimal? WeightLb { get => _weightLb; set => _weightLb = value; }
    public decimal? WeightOz { get => _weightOz; set => _weightOz = value; }
    
    public AllocatePackageViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, 
        ViewParams viewParams, ItemService itemService) : base(validationManager, navigationManager, messenger, viewParams)
    {
        _itemService = itemService;
    }

    /// <summary>
    /// Skip of 0 replaces the package list and larger values append a page; the return value is
    /// true while the page has rows.
    /// </summary>
    private async Task<bool> SearchPackages(SearchFilterModel filter)
    {
        var data = await _itemService.SearchPackageItems(filter.GetNameFilter());
        
        if (filter.Skip == 0)
        {
            PackagingTypes = new ObservableRangeCollection<PackageItemDto>(data);
            // The setter does not raise change notification, so the new collection is announced
            // here; without it, bindings would keep showing the old list.
            RaisePropertyChanged(() => PackagingTypes);
        }
        else
        {
            // Appending relies on an earlier Skip 0 search having created the collection.
            PackagingTypes.AddRange(data);
        }

        return data.Any();
    }

    private void CancelDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);

    private void SaveDialog(BaseDialogContent dialog)
    {
        // PackageId is null when no type is selected, because the selection carries no validation
        // rule.
        var createInfo = new CreatePackagesByCBMDto
        {
            PackageId = SelectedPackageType?.Id,
            PackagesCount = PackagesCount ?? 1,
            WeightLb = WeightLb,
            WeightOz = WeightOz
        };
        // Cancel sets a null result, so the caller can tell a save from a cancel by whether the
        // result is null.
        dialog?.DialogContainer.SetResult(createInfo);
    }
    /// <summary>
    /// The dialog argument is ignored; only the view model's own error state decides.
    /// </summary>
    private bool CanSaveDialog(BaseDialogContent dialog) => !HasErrors && !HasUnhandledErrors;
}
