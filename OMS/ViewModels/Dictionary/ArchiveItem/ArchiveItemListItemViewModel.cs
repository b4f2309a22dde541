/*
 * Wraps an archived item record for display as one row of a list, exposing its fields as read-only
 * properties that fall back to null when no model is set. Selection state is kept in the wrapper
 * itself. Each selection change notifies bindings and asks the owning list view model to refresh
 * its commands.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.Item;

namespace OMS.ViewModels.Dictionary.ArchiveItem;

public class ArchiveItemListItemViewModel : NotificationObject<ArchiveItemDto>, IBaseUListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// Held weakly so a row does not keep its parent list alive; the getter returns null once the
    /// parent has been collected.
    /// </summary>
    private WeakReferenceEx<ArchiveItemListViewModel> _parentViewModel;

    private bool _selected;

    public ArchiveItemListViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<ArchiveItemListViewModel>(value); }
    }

    public Guid? Id { get => Model?.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }

    /// <summary>
    /// Notifies even when the value is unchanged, then lets the parent re-check selection-dependent
    /// commands; with no parent, only the notification is raised.
    /// </summary>
    public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.RaiseCanExecuteChanged(); } }
    /// <summary>
    /// Routes interface writes through the public setter so they get the same notifications.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

    public string Name => Model?.Name;

    public string Description => Model?.Description;

    public string ManufacturerPartNumber => Model?.ManufacturerPartNumber;

    public string Barcode => Model?.Barcode;

    /// <summary>
    /// Unlike the other prices, gives 0 rather than null when no model is set.
    /// </summary>
    public decimal ListCost => Model?.ListCost ?? decimal.Zero;

    public decimal? Cost => Model?.Cost;

    public decimal? PriceLevelA => Model?.PriceLevelA;

    public decimal? PriceLevelB => Model?.PriceLevelB;

    public decimal? PriceLevelC => Model?.PriceLevelC;

    /// <summary>
    /// Null if either the model or the referenced entity is missing.
    /// </summary>
    public string Department => Model?.Department?.Name;

    public string AssignedVendor => Model?.AssignedVendor?.VendorName;

    public string AssetChartOfAccount => Model?.AssetChartOfAccount?.Name;

    public string IncomeChartOfAccount => Model?.IncomeChartOfAccount?.Name;

    public string SoldChartOfAccount => Model?.SoldChartOfAccount?.Name;

    public bool? SyncToQb => Model?.SyncToQb;

    public string ReplaceOnSyncItem => Model?.ReplaceOnSyncItem?.Name;

    public bool? CreatePoRequest => Model?.CreatePoRequest;

    public bool? VendorPreferred => Model?.VendorPreferred;

    public List<BrandDto> Brands => Model?.Brands;

    public List<NameDescriptionDto> Categories => Model?.Categories;

    public List<NameDescriptionDto> ItemClasses => Model?.ItemClasses;

    public long? ImageId => Model?.ImageId;
}
