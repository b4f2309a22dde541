using OMS.Models.Shared.Storage;

using OMS.Utils;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.AttachFiles;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Models.Shared.Item.Barcode;

namespace OMS.ViewModels.Item.Interfaces;

/// <summary>
/// Contract an item editor exposes so its barcode rows can call back into it for removal,
/// validation and the print default.
/// </summary>
public interface IBarcodesOwner
{
    #region Properties

    #region SyncProperties

    long? Id { get; set; }

    string Name { get; set; }

    string Description { get; set; }

    string ManufacturerPartNumber { get; set; }

    List<BrandDto> SelectedBrands { get; set; }

    string SecondaryDescription { get; set; }

    AttachFilesListViewModel AttachFilesList { get; }

    DefaultItemDescriptionType DefaultDescriptionType { get; }

    ObservableRangeCollection<ItemPriceLevelViewModel> ItemPriceLevels { get; }

    ObservableRangeCollection<ItemBarcodeEditViewModel> Barcodes { get; }

    /// <summary>
    /// Barcodes taken off the list are kept here so they can still be processed after they leave
    /// Barcodes.
    /// </summary>
    List<ItemBarcodeDto> BarcodesForRemove { get; set; }

    FileModel DefaultImage { get; set; }

    ObservableCollection<BrandDto> Brands { get; }

    /// <summary>
    /// Filled by the barcode lookup: Barcode is the looked-up code text (cleared after a result)
    /// and Image the product picture the lookup returned.
    /// </summary>
    string Barcode { get; set; }

    System.Drawing.Image Image { get; set; }

    /// <summary>
    /// The category slots of the item's group; null when the owner has no item group.
    /// </summary>
    ObservableRangeCollection<ItemGroupCategoryViewModel> GroupCategories { get; }

    #endregion

    #endregion

    #region Methods

    #region SyncMethods

    void RemoveBarcode(ItemBarcodeEditViewModel item);

    void CheckValidationStatus();

    /// <summary>
    /// Takes the row whose print default changed, so the owner can treat it apart from the other
    /// rows.
    /// </summary>
    void CheckDefaultForPrint(ItemBarcodeEditViewModel currentItem);

    /// <summary>
    /// Every brand is selected except the placeholder empty entries.
    /// </summary>
    void SelectAllBrands() => SelectedBrands = [.. Brands.Where(x => !x.IsEmptyItem)];

    /// <summary>
    /// A brand was created for the item (by the barcode lookup): it ends up among the selected
    /// brands.
    /// </summary>
    void OnBrandCreated(BrandDto brand, EventArgs e)
    {
        if (SelectedBrands == null || !SelectedBrands.Contains(brand))
        {
            SelectedBrands = [.. SelectedBrands ?? [], brand];
        }
    }

    #endregion

    #endregion
}
