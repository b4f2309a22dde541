namespace OMS.Models.Shared.Item.Dimensions;

/// <summary>
/// All three members are strings, including Type and Values, so they must be parsed before use.
/// </summary>
public class BulkCreateDimensionsModel
{
    public string Name { get; set; }
    public string Type { get; set; }
    public string Values { get; set; }
}
