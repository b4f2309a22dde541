/*
 * Describes one grid column for a dimension: its header text and dimension id, whose string form
 * is the key that row cells are stored under.
 */
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Item.Dimensions;

public class Column : NotificationObject
{
    private string _header;
    private long? _dimensionId;

    public string Header
    {
        get => _header;
        set => _header = value;
    }
    
    public long? DimensionId
    {
        get => _dimensionId;
        set => _dimensionId = value;
    }
    
    public string Key => DimensionId.HasValue ? DimensionId.Value.ToString() : null;
}
