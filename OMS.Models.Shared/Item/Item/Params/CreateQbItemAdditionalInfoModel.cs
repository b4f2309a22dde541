/*
 * Gathers the lookup lists used when creating an item: brands, categories, item classes,
 * departments and carton CBM rules. Beside the Departments list it also holds one Department as a
 * single value.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;

namespace OMS.Models.Shared.Item.Item.Params;

public class CreateQbItemAdditionalInfoModel
{
    public IList<BrandDto> Brands { get; set; }
    public IList<CategoryDto> Categories { get; set; }
    public IList<NameDescriptionDto> ItemClasses { get; set; }
    public IList<NameDto> Departments { get; set; }
    public NameDto Department { get; set; }

    public IList<CartonCBMRuleDto> CartonCBMRules { get; set; }
}
