namespace OMS.Models.Shared.Item.Dimensions;

/// <summary>
/// Name, Type and Values are strings, including Type and Values, so they must be parsed before use.
/// </summary>
public class BulkCreateDimensionsModel
{
    public string Name { get; set; }
    public string Type { get; set; }
    public string Values { get; set; }

    /// <summary>
    /// Identifies the row in a bulk create: the server answers with the numbers of the rows it
    /// created. Each row gets its own number when it is made.
    /// </summary>
    public string Number { get; set; } = Guid.NewGuid().ToString("N");
}
