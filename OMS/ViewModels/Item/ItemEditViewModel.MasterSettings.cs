/*
 * Selects every non-empty category and brand, then sets up the item's custom fields and custom
 * dictionaries from the selected master setting, or from item-level custom data when no setting is
 * loaded.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Item.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        public async Task InitializeByItemMasterSettingsAsync()
        {
            // A setting is fetched only when one is selected and its Id is non-null; otherwise it
            // stays null and the fallback below runs.
            var itemMasterSetting = SelectedItemMasterSetting?.Id is not null
                ? await _itemMasterSettingsService.Get((long)SelectedItemMasterSetting.Id)
                : null;

            SelectedCategories = [.. Categories.Where(x => !x.IsEmptyItem)];
            SelectedBrands = [.. Brands.Where(x => !x.IsEmptyItem)];

            // Stays null when a loaded setting has no text fields; that null is passed on, since
            // the fallback runs only when the setting itself is null.
            var customFields = itemMasterSetting?.TextFields?
                .Select(x => x.Field)
                .ToList();

            var customDictionaries = itemMasterSetting?.Dictionaries?
                .Select(x => x.Dictionary)
                .ToList();

            if (itemMasterSetting is null)
            {
                var info = await _customFieldService.LoadParentOrderItemCustomData(BusinessObjectType.Item);

                // A null field Index becomes 0, while dictionary Index is copied unchanged.
                customFields = [.. info.Fields.Select(x => new CustomFieldValueModel { Id = x.Id, Name = x.Name, Index = x.Index ?? default })];
                customDictionaries = [.. info.Dictionaries.Select(x => new CustomDictionaryOrderValueModel { Dictionary = new AvailableCustomDictionaryDto { Id = x.Id, Name = x.Name, Index = x.Index } })];
            }

            InitCustomFields(customFields);
            InitCustomDictionaries(customDictionaries);
        }
    }
}
