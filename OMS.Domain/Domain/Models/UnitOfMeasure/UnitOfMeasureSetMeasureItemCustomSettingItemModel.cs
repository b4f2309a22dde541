/*
 * Adds a selection flag and a unit abbreviation to an item custom-setting unit entry so it can be
 * shown in a list.
 */
using OMS.UnitOfMeasure.Models;
namespace OMS.Domain.Models.UnitOfMeasure;

/// <summary>
/// UOM for item custom settings view
/// </summary>
public class UnitOfMeasureSetMeasureItemCustomSettingItemModel : UnitOfMeasureSetMeasureItemCustomSettingItemDto
{
    public bool IsSelected { get; set; }

    public string UnitOfMeasureAbbreviation { get; set; }

    public override string ToString()
    {
        // The format 0.##### keeps at most five decimals and drops trailing zeros, so a value of
        // 2.50000 shows as 2.5 followed by the abbreviation.
        return $"{Value:0.#####} {UnitOfMeasureAbbreviation}";
    }
}
