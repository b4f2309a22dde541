/*
 * Defines what a barcode editor needs from the item that owns its barcodes. It covers item
 * identity and descriptions, brands, attached files, a default image, price levels, and the
 * editable barcode rows. The owner also removes a row, rechecks validation, and settles which
 * barcode is the default for printing once one changes.
 */
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.ViewModels.Core.AttachFiles;
using System.Collections.Generic;

namespace OMS.ViewModels.Item.Interfaces
{
    public interface IBarcodesOwner
    {
        long? Id { get; set; }
        string Name { get; }
        string Description { get; set; }
        string ManufacturerPartNumber { get; set; }
        List<BrandDto> SelectedBrands { get; set; }
        string SecondaryDescription { get; set; }
        AttachFilesListViewModel AttachFilesList { get; }
        DefaultItemDescriptionType DefaultDescriptionType { get; }
        ObservableRangeCollection<ItemPriceLevelViewModel> ItemPriceLevels { get; }
        ObservableRangeCollection<ItemBarcodeEditViewModel> Barcodes { get; }
        /// <summary>
        /// Unlike Barcodes, this holds DTOs rather than edit view models.
        /// </summary>
        List<OMS.Models.Shared.Item.Barcode.ItemBarcodeDto> BarcodesForRemove { get; set; }
        FileModel DefaultImage { get; set; }

        void RemoveBarcode(ItemBarcodeEditViewModel item);
        void CheckValidationStatus();
        void CheckDefaultForPrint(ItemBarcodeEditViewModel currentItem);
    }
}
