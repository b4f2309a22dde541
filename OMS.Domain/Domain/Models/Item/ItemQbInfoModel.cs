/*
 * Holds one item row with its QuickBooks-related and catalog data. Each related entity is held
 * both as an object and as a display string, for example Brands with BrandNames, or AssetAccount
 * with AssetAccountName, and nothing here keeps the two in step. Most flags and numbers are
 * nullable, so a row can leave them unset. Only Selected and Saved raise changes on set. Id, and
 * the model as a whole, are announced only through the two explicit Raise methods. Error and
 * ErrorReason let a row carry a failure message alongside its data.
 */
using System.Collections.Generic;
using OMS.Domain.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.Item
{
    /// <summary>
    /// Selected and Saved come with IBaseListItemModel-style selection. CustomColumns, CustomFields
    /// and CustomDictionaries carry the extra columns and are null until assigned.
    /// </summary>
    public class ItemQbInfoModel : SimpleNotifyModel, IBaseListItemModel, ICustomColumnsInfoModel
    {
        private bool _selected;
        private bool _saved;

        /// <summary>
        /// Raises a change on every set, even when the value is unchanged.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        /// <summary>
        /// Like Selected, this raises a change on every set. Nothing in this class sets it.
        /// </summary>
        public bool Saved
        {
            get => _saved;
            set
            {
                _saved = value;
                OnPropertyChanged(nameof(Saved));
            }
        }

        public string SKU { get; set; }
        /// <summary>
        /// Kept beside SKU as a separate flag. Nothing in this class sets it from SKU, and
        /// UPCNotOriginal works the same way for UPC.
        /// </summary>
        public bool SKUNotOriginal { get; set; }

        public string UPC { get; set; }
        public bool UPCNotOriginal { get; set; }

        public string ItemName { get; set; }

        public string ItemImageLink { get; set; }

        public NameDto ParentItem { get; set; }

        public string Description { get; set; }

        public bool? Orderable { get; set; }

        public string DepartmentName { get; set; }

        public NameDto Department { get; set; }

        /// <summary>
        /// The list and BrandNames are independent properties. Changing one does not rebuild the
        /// other; the same holds for Categories, ItemClasses, Colors, Sizes and DynamicItems.
        /// </summary>
        public List<BrandDto> Brands { get; set; }

        public string BrandNames { get; set; }

        public List<CategoryDto> Categories { get; set; }

        public string CategoryNames { get; set; }

        public List<NameDescriptionDto> ItemClasses { get; set; }

        public string ItemClassNames { get; set; }

        public string VendorName { get; set; }

        public NameDto Vendor { get; set; }

        public string ManufacturingSku { get; set; }

        public decimal? SafetyStock { get; set; }

        public bool? StockItem { get; set; }

        public bool? CreatePoRequest { get; set; }

        public ItemSyncRuleType? SyncItemAs { get; set; }

        public string ReplaceOnSyncItemName { get; set; }

        public NameDto ReplaceOnSyncItem { get; set; }

        public bool? IsDropShip { get; set; }

        public bool? Package { get; set; }

        public bool? RawMaterial { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? ListCost { get; set; }

        public decimal? MSRP { get; set; }

        public decimal? PriceLevelA { get; set; }

        public decimal? PriceLevelB { get; set; }

        public decimal? PriceLevelC { get; set; }

        public string TaxCode { get; set; }

        public long? UomSetId { get; set; }

        public string UomSet { get; set; }

        public long? LowestCaseUomId { get; set; }

        public string LowestCaseUom { get; set; }

        public decimal? LowestQtyInCase { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }


        public decimal? Height { get; set; }


        public decimal? Length { get; set; }


        public decimal? Width { get; set; }


        public decimal? Weight { get; set; }


        public decimal? Adjustment { get; set; }


        public decimal? PiecesPerUnit { get; set; }


        public decimal? UnitsPerCase { get; set; }

        public decimal? CaseLength { get; set; }

        public decimal? CaseWidth { get; set; }


        public decimal? CaseHeight { get; set; }

        /// <summary>
        ///     Item weight in Case.
        /// </summary>
        public decimal? CaseWeight { get; set; }

        public decimal? CasePerPallet { get; set; }

        public decimal? SqFtPerCase { get; set; }

        public decimal? SqFtPerPallet { get; set; }

        public decimal? WeightPerPallet { get; set; }

        public bool? IsDefaultCaseRule { get; set; }


        public bool? RoundupCaseRule { get; set; }


        public IList<NameDto> Colors { get; set; }

        public string ColorValues { get; set; }


        public IList<NameDto> Sizes { get; set; }

        public string SizeValues { get; set; }

        public IList<NameDto> DynamicItems { get; set; }

        public string DynamicItemValues { get; set; }

        public string AssetAccountName { get; set; }

        public ChartOfAccountShortInfoDto AssetAccount { get; set; }

        public string IncomeAccountName { get; set; }

        public ChartOfAccountShortInfoDto IncomeAccount { get; set; }

        public string SoldAccountName { get; set; }

        public ChartOfAccountShortInfoDto SoldAccount { get; set; }

        public ItemType? ItemType { get; set; }

        /// <summary>
        ///     Item Id in Db
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// Starts as true on every new instance, unlike the other nullable flags, which start as
        /// null.
        /// </summary>
        public bool? MarkVendorAsPreferred { get; set; } = true;

        /// <summary>
        /// Error and ErrorReason are set independently, so a row can have a reason with Error
        /// false, or Error true with no reason.
        /// </summary>
        public bool Error { get; set; }

        public string ErrorReason { get; set; }

        public string Keywords { get; set; }

        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public Dictionary<string, string> CustomColumns { get; set; }

        public IList<CustomFieldValueModel> CustomFields { get; set; }

        public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; }

        public bool? Trackable { get; set; }

        public bool? LotNumbered { get; set; }

        #region Methods

        /// <summary>
        /// Id is an auto-property that raises nothing, so code that assigns Id must call this for
        /// bound views to see the new value.
        /// </summary>
        public void RaiseIdChanged() => OnPropertyChanged(nameof(Id));

        /// <summary>
        /// Raises a change whose property name is the method's own name, "RaiseModelChanged".
        /// Listeners must match that exact string.
        /// </summary>
        public void RaiseModelChanged() => OnPropertyChanged(nameof(RaiseModelChanged));

        #endregion
    }
}
