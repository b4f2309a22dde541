/*
 * Describes a dimension: its type, usage, table flag, order, enum name and short name.
 */
using OMS.Domain.Base;

namespace OMS.Measurements.Models.ItemSelector;

public class DimensionModel : NameModel
{
    /// <summary>
    /// Hides the inherited Name, so code holding a DimensionModel reads ShortName, while code
    /// holding it as NameModel still reads the base Name.
    /// </summary>
    public new string Name => ShortName;

    public long TypeId { get; set; }

    public bool IsInUse { get; set; }
    
    public string ShortName { get; set; }
    
    public bool IsTableDimension { get; set; }
    
    public int Order { get; set; }
    
    public string EnumName { get; set; }
}
