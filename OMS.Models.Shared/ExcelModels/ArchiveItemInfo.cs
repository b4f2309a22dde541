/*
 * Holds one item row of a spreadsheet: name, description, part number and barcode, three price
 * levels, costs, item type, sync rules, vendor, accounts, departments, brands, classes and
 * categories, plus the row's error state. Most lookups appear twice: once as a name string
 * (IncomeAccountName, BrandNames, CategoryNames, and so on) and once as a typed object or list
 * beside it (IncomeAccount, Brands, Categories). GetPriceByPriceLevel reads one of the three
 * nullable prices by level.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.ExcelModels
{
    public class ArchiveItemInfo
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public string ImageLink { get; set; }
        public string Description { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public string Barcode { get; set; }
        public decimal? PriceLevelA { get; set; }
        public decimal? PriceLevelB { get; set; }
        public decimal? PriceLevelC { get; set; }
        public decimal? Cost { get; set; }
        public decimal? ListCost { get; set; }
        public ItemType? ItemType { get; set; }
        public string IncomeAccountName { get; set; }
        public long? ReplaceOnSyncItemId { get; set; }
        public string ReplaceOnSyncItemName { get; set; }
        public ItemSyncRuleType? SyncItemAs { get; set; }
        public long? VendorId { get; set; }
        public string VendorName { get; set; }

        public ChartOfAccountShortInfoDto IncomeAccount { get; set; }
        public string ExpenseAccountName { get; set; }
        public ChartOfAccountShortInfoDto ExpenseAccount { get; set; }
        public string AssetAccountName { get; set; }
        public ChartOfAccountShortInfoDto AssetAccount { get; set; }
        public bool CreatePoRequest { get; set; }
        public bool VendorPreferred { get; set; }
        public bool SyncToQb { get; set; }
        public string ItemClassNames { get; set; }
        public List<NameDescriptionDto> ItemClasses { get; set; }
        public string DepartmentName { get; set; }
        public NameDto Department { get; set; }
        public IList<NameDto> Departments { get; set; }
        public string BrandNames { get; set; }
        public List<BrandDto> Brands { get; set; }
        public string CategoryNames { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public long? ItemId { get; set; }

        /// <summary>
        /// Flag and reason for a row in error.
        /// </summary>
        public bool Error { get; set; }
        public string ErrorReason { get; set; }

        /// <summary>
        /// Picks the price matching the level and turns an unset price into 0. For example,
        /// PriceLevelB = 12.5 with PriceLevelType.PriceLevelB returns 12.5, and a null PriceLevelB
        /// returns 0, so callers cannot tell a blank cell from a real zero. Any other enum value
        /// goes to the default branch and also returns 0.
        /// </summary>
        public decimal GetPriceByPriceLevel(PriceLevelType type)
        {
            switch (type)
            {
                case PriceLevelType.PriceLevelA:
                    return PriceLevelA.GetValueOrDefault();
                case PriceLevelType.PriceLevelB:
                    return PriceLevelB.GetValueOrDefault();
                case PriceLevelType.PriceLevelC:
                    return PriceLevelC.GetValueOrDefault();
                default:
                    return decimal.Zero;
            }
        }
    }
}
